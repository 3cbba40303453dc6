/*
 * Builds a PageSource against a hand-made HttpContext and checks two things: which page numbers
 * its page bar shows, and how GetPageUrl builds a page's address. The address comes either from
 * the route template with its {t} and {p} slots or from the request's query string.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace OBSATRO.Tests
{
    public class PageSourceTests
    {
        /// <summary>
        /// Sets HttpContext.Current and the route values "url" and "t" (t is "2"), which is the 2
        /// that the expected URLs contain.
        /// </summary>
        private static PageSource Paged(string path, string query, string url, int resultCount, int pageIndex)
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(TextWriter.Null));
            HttpContext.Current = context;
            context.Request.RequestContext.RouteData.Values["url"] = url;
            context.Request.RequestContext.RouteData.Values["t"] = "2";
            return new PageSource(10, 10) { ResultCount = resultCount, PageIndex = pageIndex };
        }

        private static string Window(PageSource source)
        {
            // The pattern takes the number from both the plain links (class="") and the current
            // span (class="current"). Other classes, such as lastPage, are left out.
            var pages = Regex.Matches(source.PageBar, "class=\"(current)?\">(\\d+)<").Cast<Match>().Select(m => m.Groups[2].Value);
            return string.Join(",", pages);
        }

        [Fact]
        public void WindowWidensAwayFromTheFirstAndLastPage()
        {
            // With 100 results the test expects ten pages and a window five wide: page 6 shows two
            // pages on each side, and page 9 is held against the last page, so the window is 6 to
            // 10.
            Assert.Equal("1,2,3,4,5", Window(Paged("/list/2/1", "", "list/{t}/{p}", 100, 1)));
            Assert.Equal("4,5,6,7,8", Window(Paged("/list/2/6", "", "list/{t}/{p}", 100, 6)));
            Assert.Equal("6,7,8,9,10", Window(Paged("/list/2/9", "", "list/{t}/{p}", 100, 9)));
            // With 15 results there are only two pages, so the window shrinks to them.
            Assert.Equal("1,2", Window(Paged("/list/2/2", "", "list/{t}/{p}", 15, 2)));
        }

        [Fact]
        public void PageUrlFollowsTheRouteTemplateOrTheQuery()
        {
            // The template's {t} becomes 2 and {p} becomes the requested page, and the request's
            // query is appended. This holds whether the current path carries a page number or not.
            Assert.Equal("/list/2/3?title=x", Paged("/list/2/1?title=x", "title=x", "list/{t}/{p}", 100, 1).GetPageUrl(3));
            Assert.Equal("/list/2/3", Paged("/list", "", "list/{t}/{p}", 100, 1).GetPageUrl(3));
            Assert.Equal("/list/2/3?title=x", Paged("/list/2?title=x", "title=x", "list/{t}/{p}", 100, 1).GetPageUrl(3));
            // An empty template switches to the query string, where the value of p is replaced and
            // the other parameters stay.
            Assert.Equal("/search?q=x&p=3", Paged("/search?q=x&p=1", "q=x&p=1", "", 100, 1).GetPageUrl(3));
        }

        [Fact]
        public void PageUrlIsClampedToThePages()
        {
            // With 25 results the test expects three pages, so page 0 goes to 1 and page 9 goes to
            // 3.
            var source = Paged("/list/2/1", "", "list/{t}/{p}", 25, 1);
            Assert.Equal("/list/2/1", source.GetPageUrl(0));
            Assert.Equal("/list/2/3", source.GetPageUrl(9));
        }
    }
}
