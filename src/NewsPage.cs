using System.Collections.Generic;
using System.Web;

/// <summary>
/// One page of an article list plus the category SEO text used to render it.
/// </summary>
public class NewsPage
{
    /// <summary>
    /// 分页栏
    /// </summary>
    public string pagebar { get; set; }
    /// <summary>
    /// 分页计算后的总数
    /// </summary>
    public int totalcount { get; set; }
    /// <summary>
    /// 分页栏目的seo关键词
    /// </summary>
    public string skeywords { get; set; }
    /// <summary>
    /// 分页栏目的seo描述
    /// </summary>
    public string sdescription { get; set; }
    /// <summary>
    /// 分页栏目的名称
    /// </summary>
    public string sname { get; set; }
    /// <summary>
    /// 当前列表的类型
    /// </summary>
    public int t { get; set; }
    /// <summary>
    /// 文章列表
    /// </summary>
    public List<WebSite_NewsSimplyInfo> list { get; set; }
}
