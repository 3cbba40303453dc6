#!/usr/bin/env bash
# Serves the built site on 127.0.0.1 through fastcgi-mono-server4 behind nginx, in the foreground
# until stopped. Settings: SITE_DIR (the site folder, default src/OBSATRO), PORT (nginx's HTTP
# port, default 8080), FCGI_PORT (fastcgi-mono-server4's port, default 9000).
set -eu
site=$(cd "${SITE_DIR:-$(dirname "$0")/src/OBSATRO}" && pwd)
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$port;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $site\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:"$fcgi" &
server=$!
nginx -c "$run/nginx.conf" &
proxy=$!
trap 'kill $server $proxy 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
echo "serving $site on http://127.0.0.1:$port/"
wait -n
