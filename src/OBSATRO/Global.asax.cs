/*
 * Builds the route table once at application start from the URL entries returned by
 * `cms.GetUrlInfo`, and logs unhandled request errors. Every mapped route sends requests to
 * `TemplateController.Index`, passing the view name and preset values as route defaults. Changes
 * to those entries take effect only after the application restarts.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Routing;
using Log.SDK;

namespace OBSATRO
{
    public class MvcApplication : System.Web.HttpApplication
    {

        /// <summary>
        /// Static, so one logger is shared by all application instances.
        /// </summary>
        private static LogHelper logger = LogHelper.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        protected void Application_Error(object sender, EventArgs e)
        {
            // Logs the last unhandled exception. The error is not cleared, so normal error
            // handling still follows.
            Exception ex = Server.GetLastError();
            logger.Error(ex);
        }

      

        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
        }
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Routes match in registration order. Handler requests for .axd files are excluded
            // first, and the empty site root goes to the Index view before any `cms` route.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapRoute("Default", "", new { controller = "Template", action = "Index", viewname = "Index" });
            var list = cms.GetUrlInfo();
            foreach (var value in list)
            {
                var model = value.Value;
                if (!string.IsNullOrEmpty(model.data))
                {
                    // For example, data "id:5,t:2" yields id "5" and t "2". With no "p:" entry,
                    // `p` becomes `UrlParameter.Optional.ToString()`, which is "".
                    string[] dataarray = model.data.Split(',');
                    var id = dataarray.Where(e => e.StartsWith("id:")).FirstOrDefault();
                    var t = dataarray.Where(e => e.StartsWith("t:")).FirstOrDefault();
                    var p = dataarray.Where(e => e.StartsWith("p:")).FirstOrDefault();
                    // `Split(':')[1]` keeps the text between the first and second colon.
                    routes.MapRoute(value.Key, model.url, new { controller = "Template", action = "Index", viewname = model.pagename, id = id == null ? UrlParameter.Optional.ToString() : id.Split(':')[1], t = t == null ? UrlParameter.Optional.ToString() : t.Split(':')[1], p = p == null ? UrlParameter.Optional.ToString() : p.Split(':')[1], url = model.url, pagesize = model.pagesize, type = model.type });
                }
                else
                {
                    // Without data, the preset values stay `UrlParameter.Optional`, which the
                    // controller reads as empty.
                    routes.MapRoute(value.Key, model.url, new { controller = "Template", action = "Index", viewname = model.pagename, id = UrlParameter.Optional, t = UrlParameter.Optional, p = UrlParameter.Optional, url = model.url, pagesize = model.pagesize, type = model.type });
                }
            }
        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            Database.DefaultConnectionFactory = new SqlConnectionFactory("Data Source=(localdb)\\v11.0; Integrated Security=True; MultipleActiveResultSets=True");
            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
          
        }
    }

    /// <summary>
    /// One URL entry. Every field is passed to the route as a string default, so `pagesize` is
    /// parsed only in the controller.
    /// </summary>
    public class urlmodel
    {
        public string pagename { get; set; }
        public string url { get; set; }
        public string data { get; set; }
        public string pagesize { get; set; }
        public string type { get; set; }
    }
}
