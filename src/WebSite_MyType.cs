/// <summary>
/// 用于renew整站打标签
/// </summary>
public class WebSite_MyType
{
    /// <summary>
    /// Plain auto-properties with no validation; unset ints stay 0 and unset strings stay null.
    /// </summary>
    public int id { get; set; }
    public int userid { get; set; }
    public string name { get; set; }
    public int pid { get; set; }
    public int t { get; set; }
    public string keywords { get; set; }
    public string description { get; set; }
    public string url { get; set; }
}
