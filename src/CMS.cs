/*
 * Static helpers that page templates call to fetch articles and article types from the NewsFun
 * service. Overloads without arguments read the type, page, id or url pattern from the current
 * route values, parse them and forward to the overload that takes explicit values. Article data is
 * mapped into WebSite_NewsSimplyInfo or WebSite_MyType, with image names turned into http URLs on
 * the configured ImgUrl host, and the list page bar comes from PageSource. The static UserId,
 * ImgUrl and IsDev settings are shared by every call, and IsDev pads empty or short results with
 * placeholder articles.
 */
using Common;
using DC.ApiData.datacenter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Xml;
using OBSATRO;
using UtilityLibrary.Api;

public class cms
{
    /// <summary>
    /// 文章列表
    /// </summary>
    public static NewsPage list(int count = 1)
    {
        // A missing route value becomes "0" for the type and "1" for the page; int.Parse throws on
        // any non-numeric value.
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "0";
        var p = HttpContext.Current.Request.RequestContext.RouteData.Values["p"] ?? "1";
        // An empty page segment falls back to page 1, e.g. route t "5" with p "" calls list(5, 1,
        // count).
        return list(t == null ? 0 : int.Parse(t.ToString()), string.IsNullOrEmpty(p.ToString()) ? 1 : int.Parse(p.ToString()), count);
    }
    /// <summary>
    /// 文章列表
    /// </summary>
    /// <param name="t">新闻类型</param>
    public static NewsPage list(int t, int count = 1)
    {
        var p = HttpContext.Current.Request.RequestContext.RouteData.Values["p"] ?? "1";
        return list(t, string.IsNullOrEmpty(p.ToString()) ? 1 : int.Parse(p.ToString()), count);
    }
    /// <summary>
    /// 文章列表
    /// </summary>
    public static NewsPage list(int t, int p = 1, int count = 1)
    {
        // Every non-empty query-string key becomes an extra filter condition next to the user and
        // type filters.
        var querys = HttpContext.Current.Request.QueryString;
        NewsFun nf = new NewsFun();
        var ncondition = new Dictionary<string, object>();
        ncondition.Add("UserId", UserId);
        ncondition.Add("NewsTypeId", t);
        if (querys.Keys.Count > 0)
        {
            foreach (var item in querys.Keys)
            {
                // A null query key is turned into "" so the emptiness check below skips it.
                var key = item ?? "";
                if (!string.IsNullOrEmpty(key.ToString()))
                {
                    if (item.ToString().ToLower() == "title")
                    {
                        // A key spelled title in any letter case is stored as Title, and other
                        // keys keep their spelling. Only the first value of a repeated key is
                        // used, wrapped in % on both sides, e.g. ?title=abc gives Title = "%abc%".
                        // A key spelled exactly UserId or NewsTypeId makes Dictionary.Add throw,
                        // because those keys are already present.
                        ncondition.Add("Title", "%" + querys.GetValues(key.ToString())[0] + "%");
                    }
                    else
                    {
                        ncondition.Add(item.ToString(), "%" + querys.GetValues(key.ToString())[0] + "%");
                    }
                }
            }
        }
        // Asks for page p with count rows per page. A reply whose data is not a NewsPageApi
        // becomes null and takes the empty branch below.
        var returncode = nf.NewsInfoList(p, count, ncondition, true, true);
        var data = returncode.data as DC.ApiData.appcenter.NewsPageApi;
        // Page size and fragment size are both count, so the bar pages by whole pages. The
        // constructor reads an index from the request, and the next line overwrites it with p.
        PageSource pagesource = new PageSource(count, count);
        pagesource.PageIndex = p;
        NewsPage newspage = new NewsPage() { list = new List<WebSite_NewsSimplyInfo>() };
        // The page bar, the totals and the type fields are filled only when at least one row came
        // back; otherwise they keep their defaults.
        if (data != null && data.PageList.Count > 0)
        {
            pagesource.ResultCount = data.TotalCount;
            newspage.pagebar = pagesource.PageBar;
            newspage.totalcount = data.TotalCount;
            newspage.t = t;
            var mytypemodel = get_mytype(t);
            if (mytypemodel != null)
            {
                newspage.sname = mytypemodel.Name ?? "";
                newspage.skeywords = mytypemodel.Keywords ?? "";
                newspage.sdescription = mytypemodel.Description ?? "";
            }
            data.PageList.ForEach(x =>
            {
                newspage.list.Add(new WebSite_NewsSimplyInfo("")
                {
                    id = x.Id,
                    userid = x.UserId,
                    title = x.Title,
                    keywords = x.Keywords,
                    author = x.Author,
                    t = x.NewsTypeId,
                    summary = x.Summary,
                    publishtime = x.PublishTime,
                    label = x.Label,
                    istop = x.IsTop,
                    htmlcontent = x.HtmlContent,
                    imgs = getimgs((x.Model ?? "").TrimEnd(',').Split(',').ToList()),
                    img = string.IsNullOrEmpty(x.Model) ? "" : "http://" + ImgUrl + "/" + x.Model.Split(',')[0],
                    attr = JsonHelper.DeserializeObject<newdic<string, string>>(x.Attr)
                });
            });
            // In dev mode a short result is padded with placeholders, e.g. count 10 and TotalCount
            // 7 adds 3.
            if (IsDev && data.TotalCount < count)
            {
                for (int i = 1; i <= (count - data.TotalCount); i++)
                {
                    newspage.list.Add(new WebSite_NewsSimplyInfo("test"));
                }
            }
        }
        else
        {
            // With no rows in dev mode, the bar is built as if exactly count results existed and
            // count placeholders are returned. Outside dev mode the list stays empty and pagebar
            // is left unset.
            if (IsDev)
            {
                pagesource.ResultCount = count;
                newspage.pagebar = pagesource.PageBar;
                for (int i = 1; i <= count; i++)
                {
                    newspage.list.Add(new WebSite_NewsSimplyInfo("test"));
                }
            }
        }

        return newspage;
    }
    /// <summary>
    /// 文章平级列表
    /// </summary>
    public static NewsPage siblingslist(int id, int t, int count = 1)
    {
        // Lists the parent type's articles, dropping the current one. A missing type lists none.
        var mytype = get_mytype(t);
        if (mytype == null)
        {
            return new NewsPage() { list = new List<WebSite_NewsSimplyInfo>() };
        }
        // This overload takes the page number from the route, so the sibling list follows the
        // current p value.
        var data = list(mytype.Parent, count);
        data.list = data.list.Where(e => e.id != id).ToList();
        return data;
    }
    /// <summary>
    /// 文章详情
    /// </summary>
    public static WebSite_NewsSimplyInfo detail()
    {
        // A missing id route value is parsed as 0.
        var id = HttpContext.Current.Request.RequestContext.RouteData.Values["id"] ?? "0";
        return detail(id == null ? 0 : int.Parse(id.ToString()));
    }
    /// <summary>
    /// 文章详情
    /// </summary>
    public static WebSite_NewsSimplyInfo detail(int id)
    {
        var nf = new NewsFun();
        var returncode = nf.NewsModel(UserId, id);
        var ap = returncode.data as DC.ApiData.appcenter.WebSite_NewsSimplyInfoAPI;
        // The result starts as a non-null empty instance. It is replaced by the mapped article
        // when the service returns WebSite_NewsSimplyInfoAPI data, or by the "test" placeholder in
        // dev mode.
        WebSite_NewsSimplyInfo wnsi = new WebSite_NewsSimplyInfo("");
        if (ap != null)
        {
            wnsi = new WebSite_NewsSimplyInfo("")
            {
                id = ap.Id,
                userid = ap.UserId,
                title = ap.Title,
                keywords = ap.Keywords,
                author = ap.Author,
                t = ap.NewsTypeId,
                summary = ap.Summary,
                publishtime = ap.PublishTime,
                label = ap.Label,
                istop = ap.IsTop,
                htmlcontent = ap.HtmlContent,
                imgs = getimgs((ap.Model ?? "").TrimEnd(',').Split(',').ToList()),
                img = string.IsNullOrEmpty(ap.Model) ? "" : "http://" + ImgUrl + "/" + ap.Model.Split(',')[0],
                attr = JsonHelper.DeserializeObject<newdic<string, string>>(ap.Attr),
            };
            // Only the type name is copied here, while list also copies keywords and description.
            var mytypemodel = get_mytype(ap.NewsTypeId);
            if (mytypemodel != null)
            {
                wnsi.sname = mytypemodel.Name ?? "";
            }
        }
        else
        {
            if (IsDev)
            {
                wnsi = new WebSite_NewsSimplyInfo("test");
            }
        }
        return wnsi;
    }
    /// <summary>
    /// 单页文章详情
    /// </summary>
    public static WebSite_NewsSimplyInfo page()
    {
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "0";
        // t is typed object, so the parsed number is boxed back into it before it goes into the
        // condition.
        t = t == null ? 0 : int.Parse(t.ToString());
        var nf = new NewsFun();
        var ncondition = new Dictionary<string, object>();
        ncondition.Add("UserId", UserId);
        ncondition.Add("NewsTypeId", t);
        // Fetches only the first row of page 1 for the type and loads its full record through
        // detail. An empty type falls back to detail(0).
        var returncode = nf.NewsInfoList(1, 1, ncondition, true, true);
        var ap = returncode.data as DC.ApiData.appcenter.NewsPageApi;
        if (ap != null && ap.PageList.Count > 0)
        {
            return detail(ap.PageList.First().Id);
        }
        else
        {
            return detail(0);
        }
    }
    /// <summary>
    /// 文章类型
    /// </summary>
    /// <param name="path">当前路径前缀</param>
    public static List<WebSite_MyType> typelist(string path = "")
    {
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "0";
        return typelist(t == null ? 0 : int.Parse(t.ToString()), path);
    }
    /// <summary>
    /// 文章类型
    /// </summary>
    /// <param name="path">当前路径前缀</param>
    public static List<WebSite_MyType> typelist(int t, string path = "")
    {
        var nf = new NewsFun();
        var returncode = nf.NewsTypeList(UserId, t);
        List<WebSite_MyType> tlist = new List<WebSite_MyType>();
        var data = returncode.data as List<DC.ApiData.appcenter.WebSite_MyTypeAPI>;
        if (data != null)
        {
            data.ForEach(x =>
            {
                // Each url comes from geturl, which reloads Url.xml for every type. When no item
                // matches, it falls back to "/" + path + "/" + id, e.g. path "news" and id 7 give
                // "/news/7".
                tlist.Add(new WebSite_MyType()
                {
                    id = x.Id,
                    name = x.Name,
                    t = x.NewsTypeId,
                    pid = x.Parent,
                    userid = x.UserId,
                    keywords = x.Keywords,
                    description = x.Description,
                    url = geturl(x.Id) ?? ("/" + path + "/" + x.Id)
                });
            });
        }

        return tlist;
    }
    /// <summary>
    /// 文章平级类型
    /// </summary>
    /// <param name="path">当前路径前缀</param>
    public static List<WebSite_MyType> sametypelist(string path = "")
    {
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "0";
        return sametypelist(t == null ? 0 : int.Parse(t.ToString()), path);
    }
    /// <summary>
    /// 文章平级类型
    /// </summary>
    /// <param name="path">当前路径前缀</param>
    public static List<WebSite_MyType> sametypelist(int t, string path = "")
    {
        // An unknown type gives an empty list; otherwise the types are listed by calling typelist
        // with the parent id.
        var mytype = get_mytype(t);
        if (mytype == null)
        {
            return new List<WebSite_MyType>();
        }
        return typelist(mytype.Parent, path);
    }
    /// <summary>
    /// 上一条信息下一条信息
    /// </summary>
    /// <param name="t"></param>
    /// <param name="notitle"></param>
    public static PrevNext prevandnext(int t, string notitle = "没有了")
    {
        // The url route value is a link pattern, and {id} inside it is replaced with each
        // neighbour's id.
        var url = HttpContext.Current.Request.RequestContext.RouteData.Values["url"] ?? "";
        return prevandnext(t, url == null ? "" : url.ToString(), notitle);
    }
    /// <summary>
    /// 上一条信息下一条信息
    /// </summary>
    /// <param name="t"></param>
    /// <param name="notitle"></param>
    public static PrevNext prevandnext(int t, string url, string notitle = "没有了")
    {
        // Unlike the other overloads, a missing id is null here rather than a default string, and
        // it becomes 0.
        var id = HttpContext.Current.Request.RequestContext.RouteData.Values["id"];
        return prevandnext(t, id == null ? 0 : int.Parse(id.ToString()), url, notitle);
    }
    /// <summary>
    /// 上一条信息下一条信息
    /// </summary>
    /// <param name="t"></param>
    /// <param name="notitle"></param>
    public static PrevNext prevandnext(int t, int id, string url, string notitle = "没有了")
    {
        var nf = new NewsFun();
        PrevNext pn = new PrevNext();
        List<DC.ApiData.appcenter.WebSite_NewsSimplyInfoAPI> data = null;
        var ncondition = new Dictionary<string, object>();
        ncondition.Add("UserId", UserId);
        ncondition.Add("NewsTypeId", t);
        // A non-zero return_code leaves every PrevNext field at its default.
        var returncode = nf.NewsInfoNextAndPev(id, ncondition);
        if (returncode.return_code == 0)
        {
            data = returncode.data as List<DC.ApiData.appcenter.WebSite_NewsSimplyInfoAPI>;
            foreach (var item in data)
            {
                // With exactly one row, the side it falls on is filled: an id lower than the
                // current one is previous, otherwise next. The other side gets notitle and the "#"
                // link, e.g. id 10 with a single row 9 gives pid 9 and nid 0.
                if (data.Count == 1)
                {
                    if (item.Id < id)
                    {
                        pn.pid = item.Id;
                        pn.ptitle = item.Title;
                        pn.purl = "/" + url.Replace("{id}", item.Id.ToString());
                        pn.nid = 0;
                        pn.ntitle = notitle;
                        pn.nurl = "#";
                    }
                    else
                    {
                        pn.nid = item.Id;
                        pn.ntitle = item.Title;
                        pn.nurl = "/" + url.Replace("{id}", item.Id.ToString());
                        pn.pid = 0;
                        pn.ptitle = notitle;
                        pn.purl = "#";
                    }
                }
                else
                {
                    // With two or more rows, each row is placed by comparing it to id, so a later
                    // row on the same side overwrites an earlier one. An empty side keeps default
                    // values, not notitle.
                    if (item.Id < id)
                    {
                        pn.pid = item.Id;
                        pn.ptitle = item.Title;
                        pn.purl = "/" + url.Replace("{id}", item.Id.ToString());
                    }
                    else
                    {
                        pn.nid = item.Id;
                        pn.ntitle = item.Title;
                        pn.nurl = "/" + url.Replace("{id}", item.Id.ToString());
                    }
                }
            }
        }
        return pn;
    }
    /// <summary>
    /// 获取自定义频道
    /// </summary>
    public static DC.ApiData.appcenter.WebSite_MyTypeAPI get_mytype()
    {
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "0";
        return get_mytype(t == null ? 0 : int.Parse(t.ToString()));
    }
    /// <summary>
    /// 获取自定义频道
    /// </summary>
    /// <param name="t"></param>
    public static DC.ApiData.appcenter.WebSite_MyTypeAPI get_mytype(int t)
    {
        // An exception from the service yields a blank type with zero ids instead of propagating,
        // so it passes the callers' null checks. Data of another type yields null.
        try
        {
            var nf = new NewsFun();
            var returncode = nf.NewsTypeModel(UserId, t);
            return returncode.data as DC.ApiData.appcenter.WebSite_MyTypeAPI;
        }
        catch (Exception)
        {
            return new DC.ApiData.appcenter.WebSite_MyTypeAPI() { Id = 0, UserId = 0, NewsTypeId = 0, ParentId = 0, Name = "", Keywords = "", Description = "" };
        }
    }
    /// <summary>
    /// 获取图片完整地址
    /// </summary>
    /// <param name="imgs"></param>
    public static List<string> getimgs(List<string> imgs)
    {
        List<string> resultlist = new List<string>();
        foreach (var item in imgs)
        {
            resultlist.Add("http://" + ImgUrl + "/" + item);
        }
        return resultlist;
    }
    /// <summary>
    /// 当前类型与指定类型相同时返回样式名
    /// </summary>
    /// <param name="_t"></param>
    /// <param name="classname"></param>
    public static string selected(int _t, string classname)
    {
        string htmlAttr = string.Empty;
        // A missing t gives "", and a non-numeric t makes int.Parse throw.
        var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "";
        if (!string.IsNullOrEmpty(t.ToString()))
        {
            if (int.Parse(t.ToString()) == _t)
            {
                htmlAttr = classname;
            }
        }
        return htmlAttr;
    }

    /// <summary>
    /// 读取url配置
    /// </summary>
    public static Dictionary<string, urlmodel> GetUrlInfo()
    {
        // Url.xml is loaded from disk on every call with external resolution off. Each item needs
        // pagename, url, type and name attributes, while data defaults to "" and pagesize to "1".
        var vpath = HttpContext.Current.Server.MapPath("~/Url.xml");
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(vpath);
        XmlNodeList nodeList = doc.SelectNodes("//item");
        Dictionary<string, urlmodel> tlist = new Dictionary<string, urlmodel>();
        foreach (XmlNode n in nodeList)
        {
            urlmodel tmodel = new urlmodel();
            tmodel.pagename = n.Attributes["pagename"].Value;
            tmodel.url = n.Attributes["url"].Value;
            tmodel.data = n.Attributes["data"] == null ? "" : n.Attributes["data"].Value;
            tmodel.pagesize = n.Attributes["pagesize"] == null ? "1" : n.Attributes["pagesize"].Value;
            tmodel.type = n.Attributes["type"].Value;

            // Items are keyed by name, so a repeated name makes Dictionary.Add throw.
            tlist.Add(n.Attributes["name"].Value, tmodel);
        }
        return tlist;
    }
    public static string geturl(int t)
    {
        var vpath = HttpContext.Current.Server.MapPath("~/Url.xml");
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(vpath);
        XmlNodeList nodeList = doc.SelectNodes("//item");
        foreach (XmlNode n in nodeList)
        {
            // Only the first data entry starting with "t:" is compared, and it must equal "t:" + t
            // exactly, e.g. data "t:5,x:1" matches t 5. The matched url gets {t} replaced and {p}
            // set to 1; null means no item matched.
            var data = n.Attributes["data"] == null ? "" : n.Attributes["data"].Value;
            var url = n.Attributes["url"].Value;
            if (!string.IsNullOrEmpty(data))
            {
                var datalist = data.Split(',');
                var r = datalist.Where(e => e.StartsWith("t:")).FirstOrDefault();
                if (r == "t:" + t)
                {
                    return "/" + url.Replace("{t}", t.ToString()).Replace("{p}", "1");
                }
            }
        }
        return null;
    }
    /// <summary>
    /// These are read once when the type initializes. A missing or non-numeric UserId, or a missing
    /// ImgUrl or Dev setting, makes the first use of cms fail.
    /// </summary>
    public static int UserId = int.Parse(ConfigurationManager.AppSettings["UserId"]);
    public static string ImgUrl = ConfigurationManager.AppSettings["ImgUrl"].ToString();
    /// <summary>
    /// Dev mode is on only when the setting is exactly "1". It enables the placeholder articles in
    /// list and detail.
    /// </summary>
    public static bool IsDev = ConfigurationManager.AppSettings["Dev"].ToString() == "1";
}
