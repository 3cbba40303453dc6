using System.Web;

/// <summary>
///当前分页对象
/// </summary>
public class PrevNext
{
    /// <summary>
    /// 上一篇文章的ID
    /// </summary>
    public int pid { get; set; }
    /// <summary>
    /// 下一篇文章的ID
    /// </summary>
    public int nid { get; set; }
    /// <summary>
    /// 上一篇的标题
    /// </summary>
    public string ptitle { get; set; }
    /// <summary>
    /// 下一篇的标题
    /// </summary>
    public string ntitle { get; set; }
    
    /// <summary>
    /// 上一篇的网址
    /// </summary>
    public string purl { get; set; }
    /// <summary>
    /// 下一篇的网址
    ///  </summary>
    public string nurl { get; set; }



    /// <summary>
    /// Defaults stand for "no previous or next article", so a page can render the links even when
    /// no neighbour is found.
    /// </summary>
    public PrevNext()
    {
        this.pid = 0;
        this.nid = 0;
        string nostr = "没有了";
        this.ptitle = nostr;
        this.ntitle = nostr;
        // "#" keeps the link pointing at the current page instead of leaving an empty href.
        this.purl = "#";
        this.nurl = "#";
    }
}
