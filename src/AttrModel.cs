/// <summary>
/// One named custom attribute value, both kept as strings.
/// </summary>
public class AttrModel
{
    /// <summary>
    /// 索性属性名称
    /// </summary>
    public string name { get; set; }
    /// <summary>
    /// 属性值
    /// </summary>
    public string value { get; set; }
}
