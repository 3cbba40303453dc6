// Stand-in for the maker's data-center client DC.ApiData.datacenter.NewsFun. The data center is a
// server that can't be had, so each call reads the site's articles and types afresh from
// App_Data/datacenter.json ({"Types": [WebSite_MyTypeAPI...], "News": [WebSite_NewsSimplyInfoAPI...]})
// and answers from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using DC.ApiData.appcenter;
using Newtonsoft.Json;
using UtilityLibrary.Api;

namespace DC.ApiData.datacenter
{
    public class NewsFun
    {
        private class datacenter
        {
            public List<WebSite_MyTypeAPI> Types { get; set; }
            public List<WebSite_NewsSimplyInfoAPI> News { get; set; }
        }

        private static datacenter load()
        {
            var path = HttpContext.Current.Server.MapPath("~/App_Data/datacenter.json");
            return JsonConvert.DeserializeObject<datacenter>(File.ReadAllText(path));
        }

        /// <summary>
        /// The articles that meet every condition: a value written "%text%" is contained in the
        /// field of that name, any other value equals it; a key that names no field is passed over.
        /// </summary>
        private static List<WebSite_NewsSimplyInfoAPI> match(Dictionary<string, object> conditions)
        {
            return load().News.Where(n => conditions.All(c =>
            {
                var field = typeof(WebSite_NewsSimplyInfoAPI).GetProperty(c.Key);
                if (field == null)
                {
                    return true;
                }
                var value = Convert.ToString(field.GetValue(n, null));
                var wanted = Convert.ToString(c.Value);
                if (wanted.Length > 1 && wanted.StartsWith("%") && wanted.EndsWith("%"))
                {
                    return value.Contains(wanted.Substring(1, wanted.Length - 2));
                }
                return value == wanted;
            })).ToList();
        }

        /// <summary>
        /// Page pageIndex of pageSize of the matching articles, the top ones first and then the
        /// newest first, when the flags ask for it.
        /// </summary>
        public returncode NewsInfoList(int pageIndex, int pageSize, Dictionary<string, object> conditions, bool topfirst, bool newestfirst)
        {
            var news = match(conditions);
            var page = news.OrderByDescending(n => topfirst ? n.IsTop : 0)
                .ThenByDescending(n => newestfirst ? n.PublishTime : DateTime.MinValue)
                .Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            return new returncode { data = new NewsPageApi { PageList = page, TotalCount = news.Count } };
        }

        public returncode NewsModel(int userId, int id)
        {
            return new returncode { data = load().News.FirstOrDefault(n => n.UserId == userId && n.Id == id) };
        }

        public returncode NewsTypeList(int userId, int t)
        {
            return new returncode { data = load().Types.Where(e => e.UserId == userId && e.Parent == t).ToList() };
        }

        public returncode NewsTypeModel(int userId, int t)
        {
            return new returncode { data = load().Types.FirstOrDefault(e => e.UserId == userId && e.Id == t) };
        }

        /// <summary>
        /// Of the matching articles, the nearest one below id and the nearest one above it, where
        /// they exist.
        /// </summary>
        public returncode NewsInfoNextAndPev(int id, Dictionary<string, object> conditions)
        {
            var news = match(conditions);
            var neighbours = new List<WebSite_NewsSimplyInfoAPI>
            {
                news.Where(n => n.Id < id).OrderByDescending(n => n.Id).FirstOrDefault(),
                news.Where(n => n.Id > id).OrderBy(n => n.Id).FirstOrDefault()
            };
            return new returncode { data = neighbours.Where(n => n != null).ToList() };
        }
    }
}
