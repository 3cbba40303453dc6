/*
 * Checks the list and single-page views of the running site: their title and meta tags, the paging
 * and page bar, the title filter carried in the query, and the sample entries the site shows when
 * a type has few or no articles.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace OBSATRO.Tests
{
    [Collection("site")]
    public class ListAndPageTests
    {
        /// <summary>
        /// This is the heading the site renders for its sample entries, and the tests count it to
        /// see how many were added.
        /// </summary>
        private const string Sample = "测试-这是一篇测试内容,请在后台及时添加真实内容";
        private readonly SiteFixture site;

        public ListAndPageTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void ListShowsThePageItsFiltersAndItsPageBar()
        {
            // This is type 2, page 2.
            var page2 = site.Get("/list/2/2").Item2;
            Assert.Contains("<title>Company</title>", page2);
            Assert.Contains("content=\"company-kw\"", page2);
            Assert.Contains("content=\"company-desc\"", page2);
            Assert.Contains("<a href=\"/detail/13\">Alpha thirteen</a>", page2);
            Assert.Contains("<a href=\"/detail/11\">Alpha eleven</a> <img src=\"http://localhost/upload/a.jpg\"", page2);
            Assert.Contains("2026-01-12", page2);
            // Pinned articles sort first, so the pinned article belongs on page 1 and not on page
            // 2.
            Assert.DoesNotContain("Pinned sixteen", page2);
            // An article of another user must never be listed, even when it matches by type.
            Assert.DoesNotContain("Alpha foreign", page2);
            // Page 1 is a link and the current page is a span, with nothing between them.
            Assert.Contains("<a href=\"/list/2/1\" class=\"\">1</a><span href=\"javascript:;\" class=\"current\">2</span>", page2);

            var filtered = site.Get("/list/2?title=Beta").Item2;
            Assert.Contains("Beta fourteen", filtered);
            Assert.Contains("Beta twelve", filtered);
            Assert.DoesNotContain("Alpha", filtered);
            // The page links must keep the query string so that the filter holds across pages.
            Assert.Contains("href=\"/list/2/1?title=Beta\"", filtered);

            var typed = site.Get("/news").Item2;
            Assert.Contains("<title>News</title>", typed);
            Assert.Contains("Headline", typed);
        }

        [Fact]
        public void DevPadsShortListsWithSamples()
        {
            var shortList = site.Get("/list/3").Item2;
            Assert.Contains("Trade one", shortList);
            // Type 3 has one real article, so two samples should fill the list up to three
            // entries.
            Assert.Equal(2, Regex.Matches(shortList, Sample + "</a>").Count);

            var empty = site.Get("/list/5").Item2;
            Assert.Equal(3, Regex.Matches(empty, Sample + "</a>").Count);
            // Even with no articles there is one page, which shows as current, and the last-page
            // link points back to page 1.
            Assert.Contains("<span href=\"javascript:;\" class=\"current\">1</span><a href=\"/list/5/1\" class=\"lastPage\">", empty);
        }

        [Fact]
        public void PageShowsTheTypesFirstArticle()
        {
            var about = site.Get("/page/4").Item2;
            Assert.Contains("<title>About</title>", about);
            Assert.Contains("content=\"about-kw\"", about);
            Assert.Contains("content=\"about-desc\"", about);
            Assert.Contains("<h1>About us</h1>", about);
            Assert.Contains("<p>We are here</p>", about);

            // Type 5 has no articles, so the page shows the sample heading instead.
            Assert.Contains("<h1>" + Sample + "</h1>", site.Get("/page/5").Item2);
        }
    }
}
