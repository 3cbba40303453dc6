/*
 * Drives the running site over HTTP through the shared SiteFixture and checks the markup that the
 * detail, list and navigation pages build from the test data. A detail page must show the
 * article's fields, its images and custom fields, its two nearest neighbours and its parent type's
 * articles. Missing ids must still give a 200 page. NewdicTests checks the error that newdic
 * raises for an absent key.
 */
using System;
using Xunit;

namespace OBSATRO.Tests
{
    /// <summary>
    /// Joining the "site" collection makes every class in it share one SiteFixture, and so one site
    /// process, and xUnit runs those classes one after another.
    /// </summary>
    [Collection("site")]
    public class DetailAndNavigationTests
    {
        private readonly SiteFixture site;

        public DetailAndNavigationTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void DetailShowsTheArticleAndItsNeighbours()
        {
            // Item1 of the tuple is the HTTP status and Item2 is the body.
            var first = site.Get("/detail/11").Item2;
            Assert.Contains("<title>Alpha eleven</title>", first);
            Assert.Contains("content=\"kw11\"", first);
            Assert.Contains("content=\"sum11\"", first);
            Assert.Contains("<span class=\"type\">Company</span> <span class=\"time\">2026-01-11</span>", first);
            Assert.Contains("<b>body11</b>", first);
            // Both comma-joined paths in the article's Model field should appear as absolute image
            // URLs.
            Assert.Contains("<img src=\"http://localhost/upload/a.jpg\"", first);
            Assert.Contains("<img src=\"http://localhost/upload/b.jpg\"", first);
            // The Attr JSON object is expected as one dt/dd pair per custom field.
            Assert.Contains("<dt>color</dt><dd>red</dd>", first);
            Assert.Contains("<dt>size</dt><dd>XL</dd>", first);
            // The neighbours are the nearest lower and higher ids among the matching articles, so
            // article 11 has no previous article and its first slot falls back to a "#" link.
            Assert.Contains("<a href=\"#\">没有了</a> <a href=\"/detail/12\">Beta twelve</a>", first);

            Assert.Contains("<a href=\"/detail/12\">Beta twelve</a> <a href=\"/detail/14\">Beta fourteen</a>", site.Get("/detail/13").Item2);
            Assert.Contains("<h1>Headline</h1>", site.Get("/detail/1").Item2);
        }

        [Fact]
        public void DetailListsTheParentTypesArticles()
        {
            var page = site.Get("/detail/13").Item2;
            // The search starts at the siblings list so that the navigation and neighbour links
            // above it can't satisfy the assertions.
            var siblings = page.Substring(page.IndexOf("<ul class=\"siblings\">", StringComparison.Ordinal));
            Assert.Contains("<li><a href=\"/detail/1\">Headline</a></li>", siblings);
            Assert.DoesNotContain("Beta", siblings);
        }

        [Fact]
        public void NavigationLinksTypesAndMarksTheCurrentOne()
        {
            var index = site.Get("/").Item2;
            Assert.Contains("<a href=\"/news/1/1\">News</a>", index);
            Assert.Contains("<a href=\"/list/4\">About</a>", index);
            // Only top-level types of this site's user belong in the menu, so the child type
            // Company and the other user's type must be absent.
            Assert.DoesNotContain("Company", index);
            Assert.DoesNotContain("Other user", index);

            var list = site.Get("/list/2").Item2;
            // The type named in the URL gets class "selected", and each other type gets an empty
            // class.
            Assert.Contains("<li class=\"selected\"><a href=\"/list/2\">Company</a></li>", list);
            Assert.Contains("<li class=\"\"><a href=\"/list/3\">Trade</a></li>", list);
        }

        [Fact]
        public void MissingArticleAndTypeStillRender()
        {
            // The site should fall back to the sample article instead of failing when an id is
            // unknown.
            var article = site.Get("/detail/999");
            Assert.Equal(200, article.Item1);
            Assert.Contains("<h1>测试-这是一篇测试内容,请在后台及时添加真实内容</h1>", article.Item2);
            Assert.Equal(200, site.Get("/list/99").Item1);
        }
    }

    public class NewdicTests
    {
        [Fact]
        public void MissingKeyThrowsNamingIt()
        {
            var fields = new newdic<string, string>();
            fields["color"] = "red";
            Assert.Equal("red", fields["color"]);
            // Assert.Throws matches the exact type, so newdic must throw Exception itself and not
            // a subclass.
            var error = Assert.Throws<Exception>(() => fields["size"]);
            Assert.Contains("size", error.Message);
        }
    }
}
