/*
 * Maps each incoming request to a named view and a model chosen by route values. The routes
 * registered at startup in Global.asax supply `viewname`, `id`, `t`, `p`, `url`, `pagesize` and
 * `type`. `Index` reads these from `RouteData`, builds a `parameters` fallback model, then uses
 * `type` to pick which `cms` call supplies the model and page metadata. Any other or missing
 * `type` falls through to rendering the view with the fallback model.
 */
using System;
using System.Web;
using DC.ApiData.appcenter;
using System.Web.Mvc;
using System.Web.Routing;
using Log.SDK;
using Newtonsoft.Json;
using UtilityLibrary;

namespace OBSATRO.Controllers
{
    public class TemplateController : Controller
    {

        /// <summary>
        /// Fallback model: it carries the parsed route values to the view when no `type` branch
        /// returns.
        /// </summary>
        public class parameters
        {
            public int id { get; set; }
            public int t { get; set; }
            public int p { get; set; }
            public string url { get; set; }
        }

        // GET: /Template/
        public ActionResult Index(string viewname)
        {
            // An absent key gets a default such as "0". A key that is present but empty (route
            // defaults of `UrlParameter.Optional` render as "") stays empty and is handled below.
            var keyid = Request.RequestContext.RouteData.Values["id"] == null ? "0" : Request.RequestContext.RouteData.Values["id"];
            var keyt = Request.RequestContext.RouteData.Values["t"] == null ? "0" : Request.RequestContext.RouteData.Values["t"];
            var keyp = Request.RequestContext.RouteData.Values["p"] == null ? "1" : Request.RequestContext.RouteData.Values["p"];
            var keyurl = Request.RequestContext.RouteData.Values["url"] == null ? "" : Request.RequestContext.RouteData.Values["url"];
            var keypagesize = Request.RequestContext.RouteData.Values["pagesize"] == null ? "1" : Request.RequestContext.RouteData.Values["pagesize"];
            var type = Request.RequestContext.RouteData.Values["type"] == null ? "" : Request.RequestContext.RouteData.Values["type"];
            // Empty strings map to the same defaults, for example `id` "12", `t` absent and `p` ""
            // give `id`=12, `t`=0, `p`=1. A non-numeric value makes `int.Parse` throw
            // `FormatException`.
            parameters p = new parameters { id = string.IsNullOrEmpty(keyid.ToString()) ? 0 : int.Parse(keyid.ToString()), t = string.IsNullOrEmpty(keyt.ToString()) ? 0 : int.Parse(keyt.ToString()), p = string.IsNullOrEmpty(keyp.ToString()) ? 1 : int.Parse(keyp.ToString()), url = string.IsNullOrEmpty(keyurl.ToString()) ? "" : keyurl.ToString() };
            switch (type.ToString())
            {
                case "list":
                    // `keyt` is never null here, so this check fails only for an empty value,
                    // which drops to the fallback view.
                    if (!string.IsNullOrEmpty(keyt.ToString()))
                    {
                        // `pagesize` is parsed only in this branch, so its value matters only for
                        // list routes.
                        var list = cms.list(int.Parse(keypagesize.ToString()));
                        ViewBag.Title = list.sname ?? "";
                        ViewBag.KeyWords = list.skeywords ?? "";
                        ViewBag.Description = list.sdescription ?? "";
                     
                        return View(viewname, list);
                    }
                    break;
                case "detail":
                    if (!string.IsNullOrEmpty(keyid.ToString()))
                    {
                        var detail = cms.detail();
                        ViewBag.Title = detail.title ?? "";
                        ViewBag.KeyWords = detail.keywords ?? "";
                        ViewBag.Description = detail.summary ?? "";
                        return View(viewname, detail);
                    }
                    break;
                case "page":
                    if (!string.IsNullOrEmpty(keyt.ToString()))
                    {
                        WebSite_MyTypeAPI mytype = cms.get_mytype();
                        // With no type record, `Title`, `KeyWords` and `Description` stay unset,
                        // but the page is still rendered.
                        if (mytype != null)
                        {
                            ViewBag.Title = mytype.Name ?? "";
                            ViewBag.KeyWords = mytype.Keywords ?? "";
                            ViewBag.Description = mytype.Description ?? "";
                        }
                        var page = cms.page();
                        return View(viewname, page);
                    }
                    break;
            }
            // Reached for unknown types and for branches whose key was empty.
            return View(viewname, p);
        }
    }
}
