/*
 * Starts the site once for the "site" test collection. It finds the folder that holds start.sh,
 * copies the site into a fresh temporary folder, puts the test data in its App_Data, and runs
 * start.sh with that folder and two free loopback ports. Then it polls "/" until the site answers.
 * Tests call Get for the status and body and read Output for what the process logged. Dispose
 * stops the script and deletes the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace OBSATRO.Tests
{
    /// <summary>
    /// Serves a copy of the built site, with this folder's datacenter.json as its data, through the
    /// README's start script on free loopback ports.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Both output handlers append to this buffer from their own threads, so every access takes
        /// its lock.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();
        private readonly string site;
        private readonly int port;

        public SiteFixture()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // The search climbs up from the test binaries' folder. TrimEnd drops a trailing slash
            // so that GetDirectoryName removes a whole folder level each time.
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            // A new GUID per run keeps each site copy apart from any other run.
            site = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(root, "src", "OBSATRO"), site);
            // The last argument is true so that this file replaces any datacenter.json copied with
            // the site.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datacenter.json"), Path.Combine(site, "App_Data", "datacenter.json"), true);
            port = FreePort();
            var start = new ProcessStartInfo("bash", Path.Combine(root, "start.sh"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The script takes the site folder and both ports from these environment variables.
            start.EnvironmentVariables["SITE_DIR"] = site;
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            process = new Process { StartInfo = start };
            // At end of stream e.Data is null, which appends an empty line.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            // The asynchronous reads must start after Start; without them the handlers never fire
            // and the output stays empty.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Polls at most 120 times, 500 ms apart (about a minute). If "/" never answers 200,
            // the fixture returns anyway and the tests then fail on their own requests.
            for (int i = 0; i < 120 && Get("/").Item1 != 200; i++)
            {
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// What the start script and the site wrote to standard output and error so far.
        /// </summary>
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        /// <summary>
        /// Error statuses arrive as a WebException that carries the response, so their body is
        /// still read. A failed connection has no response and gives status 0, which keeps the
        /// startup loop polling.
        /// </summary>
        public Tuple<int, string> Get(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + path);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return Read(response);
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                return response == null ? Tuple.Create(0, e.Message) : Read(response);
            }
        }

        private static Tuple<int, string> Read(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return Tuple.Create((int)response.StatusCode, reader.ReadToEnd());
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and then released for
            // the script to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        /// <summary>
        /// Copies the tree recursively and skips every folder named obj at any depth.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (var dir in Directory.GetDirectories(from))
            {
                if (Path.GetFileName(dir) != "obj")
                {
                    Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
                }
            }
        }

        public void Dispose()
        {
            // kill sends SIGTERM to the script. The fixture then waits up to 20 seconds for it to
            // exit before deleting the site copy.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit(20000);
            Directory.Delete(site, true);
        }
    }

    /// <summary>
    /// Binds SiteFixture to the collection name that the test classes give in their Collection
    /// attribute.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
