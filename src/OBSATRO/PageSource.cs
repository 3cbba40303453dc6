/*
 * Computes paging numbers for a result set and renders an HTML page bar whose links rewrite the
 * current request URL. Callers set PageSize, an optional FragmentSize that splits each page into
 * slices, ResultCount and PageIndex. Every derived count and flag is computed on read, so these
 * can be set in any order before PageBar is read. PageBar runs SetStartPage and then SetEndPage to
 * choose a window of page numbers, and GetPageUrl builds each link from a query-string page number
 * or the route's url pattern.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Common;

namespace OBSATRO
{
    public class PageSource
    {
        /// <summary>
        /// 结果集中的记录总数
        /// </summary>
        public int ResultCount
        {
            get { return resultCount; }
            set { resultCount = value; }
        }
        /// <summary>
        /// 获取实际页面显示记录数
        /// </summary>
        public int BeReadCount
        {
            // For example, PageSize 10, FragmentSize 5, 23 results, page 3 and fragment 1 give
            // PageResultCount 3 and fragmentResultCount 3. Because the two sizes differ, the
            // result is 3.
            get
            {
                //如果两者相同，可视记录数为一页的记录数
                //否则可视记录数为一片段的记录数；记录数为0时取设定的条数
                return PageSize == FragmentSize ? (PageResultCount == 0 ? PageSize : PageResultCount) : (fragmentResultCount == 0 ? FragmentSize : fragmentResultCount);
            }
        }
        /// <summary>
        /// 获取当前页结果集记录数
        /// </summary>
        public int PageResultCount
        {
            get
            {
                // These are the rows left after skipping earlier pages, clamped to 0..pageSize.
                // For example, 23 results with size 10 give 10 on page 1, 3 on page 3 and 0 on
                // page 4.
                int nowResultSkip = (PageIndex - 1) * pageSize;
                int page = resultCount - nowResultSkip;
                return page > pageSize ? pageSize : (page > 0 ? page : 0);
            }
        }
        /// <summary>
        /// 获取当前水平片段的记录数
        /// </summary>
        public int fragmentResultCount
        {
            get
            {
                // This applies the same clamp inside the current page: the rows of this page after
                // earlier fragments, from 0 up to FragmentSize.
                int nowResultSkip = (FragmentIndex - 1) * FragmentSize;
                int fragment = PageResultCount - nowResultSkip;
                return fragment > FragmentSize ? FragmentSize : (fragment > 0 ? fragment : 0);
            }
        }
        /// <summary>
        /// 获取当前片段的结果集与结果集初始的偏移量
        /// </summary>
        public int SkipResultCount
        {
            // This is the offset of the current fragment's first row, e.g. page 3 of size 10 and
            // fragment 2 of size 5 give 20 + 5 = 25.
            get { return (PageIndex - 1) * pageSize + (FragmentIndex - 1) * FragmentSize; }
        }
        /// <summary>
        /// 获取或设置每页的记录数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
        /// <summary>
        /// 获取或设置当前页的索引值
        /// </summary>
        public int PageIndex
        {
            // Values below 1, including the 0 left by a failed TryParse, read as page 1. There is
            // no upper clamp here; GetPageUrl clamps its own target.
            get { return pageIndex < 1 ? 1 : pageIndex; }
            set { pageIndex = value; }
        }
        /// <summary>
        /// 获取总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                // This takes the ceiling of results over page size, with a minimum of 1, e.g. 23
                // over 10 gives 3 and 0 results give 1.
                int pageCount = (int)Math.Ceiling((double)resultCount / pageSize);
                return pageCount == 0 ? 1 : pageCount;
            }
        }
        /// <summary>
        /// 当前页是否为第一页
        /// </summary>
        public bool IsFirstPage
        {
            get { if (PageIndex == 1) return true; else return false; }
        }
        /// <summary>
        /// 当前页是否为最后一页
        /// </summary>
        public bool IsLastPage
        {
            // A PageIndex beyond PageCount also counts as the last page.
            get { if (PageIndex < PageCount) return false; else return true; }
        }
        /// <summary>
        /// 获取当前页的片段总数
        /// </summary>
        public int PageFragmentCount
        {
            get
            {
                // This takes the ceiling of the current page's rows over FragmentSize, with a
                // minimum of 1, e.g. 3 rows with size 5 give 1.
                int fragmentCount = (int)Math.Ceiling((double)PageResultCount / FragmentSize);
                return fragmentCount == 0 ? 1 : fragmentCount;
            }
        }
        /// <summary>
        /// 当前片段是否为当前页的第一个片段
        /// </summary>
        public bool IsFirstFragment
        {
            get { if (FragmentIndex == 1) return true; else return false; }
        }
        /// <summary>
        /// 当前片段是否为当前页的最后一个片段
        /// </summary>
        public bool IsLastFragment
        {
            get { if (FragmentIndex < PageFragmentCount) return false; else return true; }
        }
        /// <summary>
        /// 获取可视页码条
        /// </summary>
        public string PageBar
        {
            get { return GetPageBar(); }
        }
        /// <summary>
        /// 获取或设置每一页中的水平片段的记录数
        /// </summary>
        public int FragmentSize
        {
            // Zero or a negative value falls back to pageSize, so by default a page is a single
            // fragment.
            get { return fragmentSize <= 0 ? pageSize : fragmentSize; }
            set { fragmentSize = value; }
        }
        /// <summary>
        /// 获取或设置当前片段的索引值
        /// </summary>
        public int FragmentIndex
        {
            get
            {
                return fragmentIndex <= 1 ? 1 : fragmentIndex;
            }
            set { fragmentIndex = value; }
        }
        /// <summary>
        /// 获取或设置当前页的数据
        /// 这些数据是经过分页切分后的记录集
        /// </summary>
        public object PageData
        {
            get
            {
                // Returns a copy made by a JSON round trip, so callers get Json.NET objects rather
                // than the stored instance, and changing them leaves pageData untouched.
                return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(pageData));
            }
            set { pageData = value; }
        }

        #region 构造方法
        public PageSource() { }
        /// <param name="pageParam">页码参数名称（使用相对路径）</param>
        /// <param name="pageSize">每页的记录条数</param>
        /// <param name="fragmentSize">每页中的水平片段的记录数</param>
        public PageSource(string pageParam, int pageSize, int fragmentSize = 0, string fragmentParam = "fragment")
        {
            // A missing or non-numeric parameter leaves the index at 0, which PageIndex and
            // FragmentIndex read as 1.
            int.TryParse(HttpContext.Current.Request[pageParam], out pageIndex);
            int.TryParse(HttpContext.Current.Request[fragmentParam], out fragmentIndex);
            this.fragmentParam = fragmentParam;
            this.pageParam = pageParam;
            this.pageSize = pageSize;
            this.fragmentSize = fragmentSize;
        }
        /// <param name="pageSize">每页的记录条数</param>
        /// <param name="fragmentSize">每页中的水平片段的记录数</param>
        public PageSource(int pageSize, int fragmentSize)
        {
            // Field initializers run before this body, so the default names p and fragment are
            // used.
            int.TryParse(HttpContext.Current.Request[pageParam], out pageIndex);
            int.TryParse(HttpContext.Current.Request[fragmentParam], out fragmentIndex);
            this.pageSize = pageSize;
            this.fragmentSize = fragmentSize;
        }
        /// <param name="pageSize">每页的记录条数</param>
        /// <param name="fragmentSize">每页中的水平片段的记录数</param>
        /// <param name="pbs">页码条样式</param>
        public PageSource(int pageSize, int fragmentSize, PageBarStyle pbs)
        {
            int.TryParse(HttpContext.Current.Request[pageParam], out pageIndex);
            int.TryParse(HttpContext.Current.Request[fragmentParam], out fragmentIndex);
            this.pageSize = pageSize;
            this.fragmentSize = fragmentSize;
            // Only this constructor sets the style; the others keep the enum default,
            // defaultPageBar.
            this._pagebarstyle = pbs;
        }
        #endregion
        /// <summary>
        /// 获取可视页码条
        /// </summary>
        private string GetPageBar()
        {
            System.Text.StringBuilder html = new System.Text.StringBuilder();
            // The simple style emits only previous and next links. GetPageUrl clamps their
            // targets, so on page 1 the previous link points back to page 1.
            if (_pagebarstyle == PageBarStyle.simplePageBar)
            {
                html.Append("<div class=\"page\">");
                html.Append(string.Format("<span class=\"l ml30\"><a href=\"{0}\">上一页</a></span>",
                    HttpUtility.HtmlAttributeEncode(GetPageUrl(PageIndex - 1))));
                html.Append(
                    string.Format("<span class=\"r mr30\"><a href=\"{0}\">下一页</a></span>",
                        HttpUtility.HtmlAttributeEncode(GetPageUrl(PageIndex + 1))));
                html.Append("</div>");
            }
            else
            {
                html.Append("<div class=\"pageList\">");
                // SetStartPage must run first, because SetEndPage reads startPage to decide how
                // far right to extend.
                SetStartPage();
                SetEndPage();
                html.Append(
                    string.Format("<a href=\"{0}\" class=\"lastPage\" >上一页</a>",
                        HttpUtility.HtmlAttributeEncode(GetPageUrl(PageIndex - 1))));
                for (int i = startPage; i <= endPage; i++)
                {
                    // The current page renders as a span with class current; every other number
                    // becomes a link to its page.
                    if (i == PageIndex)
                    {
                        html.Append(
                           string.Format("<span href=\"{0}\" class=\"{1}\">{2}</span>",
                               i == PageIndex ? "javascript:;" : HttpUtility.HtmlAttributeEncode(GetPageUrl(i)),
                               i == PageIndex ? "current" : "",
                               i));
                    }
                    else
                    {
                        html.Append(
                            string.Format("<a href=\"{0}\" class=\"{1}\">{2}</a>",
                                i == PageIndex ? "javascript:;" : HttpUtility.HtmlAttributeEncode(GetPageUrl(i)),
                                i == PageIndex ? "current" : "",
                                i));
                    }

                }
                html.Append(
                    string.Format("<a href=\"{0}\" class=\"lastPage\">下一页</a>",
                        HttpUtility.HtmlAttributeEncode(GetPageUrl(PageIndex + 1))));
                html.Append("</div>");
            }
            return html.ToString();
        }
        private void SetStartPage()
        {
            // The window aims for previousPageCount + AfterPageCount + 1 numbers. Near the front
            // it starts at 1; otherwise it starts previousPageCount back and moves left while too
            // few pages remain to the end. For example, at page 9 of 10, colSpan is 4 and leftPage
            // is 7, and one step gives a start of 6.
            if (PageIndex <= previousPageCount)
            {
                startPage = 1;
            }
            else
            {
                if (PageIndex > previousPageCount + 1) showPrevious = true;
                int colSpan = PageCount - PageIndex + 1 + previousPageCount;
                int leftPage = PageIndex - previousPageCount;
                while (colSpan < previousPageCount + AfterPageCount + 1 && leftPage > 1)
                {
                    colSpan++;
                    leftPage--;
                }
                startPage = leftPage;
            }
        }
        private void SetEndPage()
        {
            // Near the end the window stops at PageCount; otherwise it reaches AfterPageCount past
            // the current page and extends right while the left side was short. For example, at
            // page 1 of 10, colSpan starts at 3 and rightPage grows from 3 to 5.
            if (PageIndex + AfterPageCount >= PageCount)
            {
                endPage = PageCount;
            }
            else
            {
                int colSpan = PageIndex - startPage + 1 + AfterPageCount;
                int rightPage = PageIndex + AfterPageCount;
                while (colSpan < previousPageCount + AfterPageCount + 1 && rightPage < PageCount)
                {
                    colSpan++;
                    rightPage++;
                }
                if (rightPage < PageCount) showNext = true;
                endPage = rightPage;
            }
        }

        public string GetPageUrl(int pageIndex)
        {
            // The target is clamped to 1..PageCount before any rewrite.
            pageIndex = pageIndex > PageCount ? PageCount : pageIndex;
            pageIndex = pageIndex < 1 ? 1 : pageIndex;
            //取请求的相对地址
            string path = HttpContext.Current.Request.RawUrl;
            //匹配地址中的页码
            string pattern = "(?<=[?&]" + pageParam + "=)(\\d+)\\b";
            // The lookbehind matches only the digits right after ?p= or &p= for the current
            // pageParam, so for page 4, /news?p=3&x=1 becomes /news?p=4&x=1 and other parameters
            // are kept.
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
            //如果地址中含有页码，替换页码
            if (reg.IsMatch(path))
            {
                path = reg.Replace(path, pageIndex.ToString());
            }
            else
            {
                // When the query has no page number, the route's url pattern is split on / to
                // locate {p} and {t}, and the request path is rebuilt to match it.
                var url = HttpContext.Current.Request.RequestContext.RouteData.Values["url"] ?? "";
                var t = HttpContext.Current.Request.RequestContext.RouteData.Values["t"] ?? "";
                if (!string.IsNullOrEmpty(url.ToString()))
                {
                    var tmpurl = url.ToString();
                    var tmpurlArr = tmpurl.Split('/');
                    //找出{p}的位置
                    int tmppIndex = -1;
                    // If no segment is {p}, the loop ends on the last index, so the last segment
                    // is treated as the page position; {t} is found the same way.
                    foreach (var tmp in tmpurlArr)
                    {
                        tmppIndex++;
                        if (tmp == "{p}")
                        {
                            break;
                        }
                    }
                    //找出{t}的位置
                    int tmptIndex = -1;
                    foreach (var tmp in tmpurlArr)
                    {
                        tmptIndex++;
                        if (tmp == "{t}")
                        {
                            break;
                        }
                    }

                    // Segment counts compare the path without its query string and outer slashes,
                    // e.g. pattern news/{t}/{p} and path /news/5/2 both have 3.
                    var pathArr = path.Split('?')[0].TrimStart('/').TrimEnd('/').Split('/');
                    if (pathArr.Length == tmpurlArr.Length)
                    {
                        //找到了{p}位置，直接替换当前值
                        int i = 0;
                        string getpath = "";
                        // Here the query is kept, so the last segment may carry it. At the {p}
                        // position the number is replaced and any query re-attached, e.g.
                        // /news/5/2?x=1 becomes /news/5/3?x=1 for page 3.
                        foreach (var tmp in path.TrimStart('/').TrimEnd('/').Split('/'))
                        {
                            if (i == tmppIndex)
                            {
                                if (tmp.Contains("?"))
                                {
                                    getpath = getpath + "/" + pageIndex + "?" + tmp.Split('?')[1];
                                }
                                else
                                {
                                    getpath = getpath + "/" + pageIndex;
                                }
                            }
                            else
                            {
                                getpath = getpath + "/" + tmp;
                            }
                            i++;
                        }
                        path = getpath;
                    }
                    else
                    {
                        //地址段数不足时，补上{t}和页码
                        if (path.Split('?')[0].TrimStart('/').TrimEnd('/').Split('/').Length < tmpurlArr.Length)
                        {
                            // If the segment at the {t} position already equals the route t, only
                            // the page is appended; otherwise t and the page are both appended.
                            // For example, pattern news/{t}/{p}, path /news, t 5 and page 3 give
                            // /news/5/3, or /news/5/3?x=1 when the query is ?x=1.
                            if (path.Contains("?"))
                            {
                                var pathData = path.TrimStart('/').TrimEnd('/').Split('?');
                                if (pathData[0].Split('/').Length - 1 >= tmptIndex && pathData[0].Split('/')[tmptIndex] == t.ToString())
                                {
                                    path = "/" + pathData[0] + "/" + pageIndex + "?" + pathData[1];
                                }
                                else
                                {
                                    path = "/" + pathData[0] + "/" + t + "/" + pageIndex + "?" + pathData[1];
                                }
                            }
                            else
                            {
                                var pathData = path.TrimStart('/').TrimEnd('/').Split('/');
                                if (pathData.Length - 1 >= tmptIndex && pathData[tmptIndex] == t.ToString())
                                {
                                    path = path + "/" + pageIndex;
                                }
                                else
                                {
                                    path = path + "/" + t + "/" + pageIndex;
                                }
                            }
                        }
                    }
                }
            }

            // When neither rewrite applies, e.g. there is no url route value or the path has more
            // segments than the pattern, the raw URL is returned unchanged.
            return path;
        }

        public enum PageBarStyle
        {
            defaultPageBar,
            simplePageBar
        }

        #region 变量、字段
        /// <summary>
        /// 显示的页码的起始页码
        /// </summary>
        private int startPage;
        /// <summary>
        /// 显示的页码的终止页码
        /// </summary>
        private int endPage;
        /// <summary>
        /// 当前页的前几页或后几页
        /// </summary>
        private int previousPageCount = 2;
        /// <summary>
        /// These counts set how many numbers sit on each side of the current page; with 2 each, the
        /// bar aims for 5 numbers.
        /// </summary>
        private int AfterPageCount = 2;
        private bool showPrevious = true;
        private bool showNext = true;
        /// <summary>
        /// This is the page parameter name used by GetPageUrl's regex and by the constructors when
        /// they read the request.
        /// </summary>
        private string pageParam = "p";
        private string fragmentParam = "fragment";
        private PageBarStyle _pagebarstyle;
        private int resultCount;
        private int pageSize;
        private int pageIndex;
        private int fragmentSize;
        private int fragmentIndex;
        private object pageData;
        #endregion
    }
}
