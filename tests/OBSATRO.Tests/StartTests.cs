/*
 * Checks that the started site renders the index page with its default route values, and that an
 * exception in a request gives status 500 and shows up in the process output through the
 * application's error log.
 */
using System.Threading;
using Xunit;

namespace OBSATRO.Tests
{
    [Collection("site")]
    public class StartTests
    {
        private readonly SiteFixture site;

        public StartTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void RootRendersIndexWithRouteParameters()
        {
            var page = site.Get("/");
            Assert.Equal(200, page.Item1);
            Assert.Contains("<h1>Index</h1>", page.Item2);
            // The root URL gives no values, so id and t default to 0 and p to 1.
            Assert.Contains("id: 0, t: 0, p: 1", page.Item2);
        }

        [Fact]
        public void RequestExceptionIsLogged()
        {
            // "abc" is not a number, so the request fails with a FormatException and a 500 status.
            Assert.Equal(500, site.Get("/detail/abc").Item1);
            // Output is captured asynchronously, so the test polls for up to about five seconds
            // before asserting.
            for (int i = 0; i < 20 && !site.Output.Contains("FormatException"); i++)
            {
                Thread.Sleep(250);
            }
            Assert.Contains("ERROR OBSATRO.MvcApplication: System.FormatException", site.Output);
        }
    }
}
