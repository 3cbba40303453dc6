using Common;
using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// 文章的实体对象
/// </summary>
public class WebSite_NewsSimplyInfo
{
    //数据库中新增属性
    /// <summary>
    /// 新闻ID，主键
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 用户ID
    /// </summary>
    public int userid { get; set; }
    /// <summary>
    /// 新闻标题
    /// </summary>
    public string title { get; set; }
    /// <summary>
    /// 新闻关键词
    /// </summary>
    public string keywords { get; set; }
    /// <summary>
    /// 作者
    /// </summary>
    public string author { get; set; }
    /// <summary>
    /// 所属栏目ID
    /// </summary>
    public int t { get; set; }
    /// <summary>
    /// 导读摘要
    /// </summary>
    public string summary { get; set; }
    /// <summary>
    /// 发布时间
    /// </summary>
    public DateTime publishtime { get; set; }
    /// <summary>
    /// 新闻标签
    /// </summary>
    public string label { get; set; }
    /// <summary>
    /// 是否置顶
    /// </summary>
    public int istop { get; set; }
    /// <summary>
    /// 新闻内容
    /// </summary>
    public string htmlcontent { get; set; }
    /// <summary>
    /// 所属内容模型，名字变更
    /// </summary>
    public string model { get; set; }
    /// <summary>
    /// 新闻缩略图
    /// </summary>
    public string img { get; set; }
    /// <summary>
    /// 模型添加的自定义字段，多个图片
    /// </summary>
    public List<string> imgs { get; set; }

    /// <summary>
    /// 模型添加的自定义字段，其他类型值，最多10个
    /// </summary>
    public newdic<string, string> attr { get; set; }
    /// <summary>
    /// 栏目名称
    /// </summary>
    public string sname { get; set; }

    /// <summary>
    /// Stored as given; any {内容} placeholder handling happens in the code that reads it.
    /// </summary>
    private string _skeywords;
    /// <summary>
    ///seo关键字，如果包含{内容}则以此来查找新闻本身的seo，如果不包含{内容} 直接输出
    /// </summary>
    public string skeywords
    {
        get { return _skeywords; }
        set { _skeywords = value; }
    }

    private string _sdescription;
    /// <summary>
    ///seo描述，如果包含{内容}则以此来查找新闻本身的seo,如果不包含{内容} 直接输出
    /// </summary>
    public string sdescription
    {
        get { return _sdescription; }
        set { _sdescription = value; }
    }

    /// <summary>
    /// Only "test" fills fields; any other value, including the default, leaves every property at
    /// its type default, with strings, imgs and attr null.
    /// </summary>
    public WebSite_NewsSimplyInfo(string type = "")
    {
        if (type == "test")
        {
            id = 0;
            userid = 0;
            title = "测试-这是一篇测试内容,请在后台及时添加真实内容";
            keywords = "测试-这是一篇测试内容,请在后台及时添加真实内容";
            author = "测试-master";
            t = 0;//typeid
            summary = "测试-这是一篇测试内容,请在后台及时添加真实内容";
            // A fixed publish time keeps test output the same on every run.
            publishtime = DateTime.Parse("2017-01-01 0:00:00");
            label = "测试-这是一篇测试内容,请在后台及时添加真实内容";
            istop = 0;
            htmlcontent = "测试-这是一篇测试内容,请在后台及时添加真实内容";
            // One empty entry, so a template reading the first image finds an item.
            imgs = new List<string>() { "" };
            img = "";
            // Test attr comes from deserializing an empty string, so its result depends on
            // JsonHelper; reading a missing key still throws if it is a newdic.
            attr = JsonHelper.DeserializeObject<newdic<string, string>>("");
        }
    }

    /// <summary>
    /// 上一篇，下一篇
    /// </summary>
    private PrevNext _prevnext;
    /// <summary>
    /// Read-only and loaded on first access using this article's t, then cached for the life of the
    /// object.
    /// </summary>
    public PrevNext prevnext
    {
        get
        {
            if (_prevnext == null)
            {
                // A null lookup result falls back to the PrevNext defaults, so callers never get
                // null here.
                _prevnext = cms.prevandnext(this.t, "没有了") ?? new PrevNext();
            }
            return _prevnext;
        }
    }

}
