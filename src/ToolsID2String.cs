/// <summary>
/// 图标编号转为资源文件名（data/i/&lt;名&gt;.png）。
/// </summary>
public class ToolsID2String
{
    /// <summary>
    /// Returns the number in decimal, so icon 1024 maps to data/i/1024.png.
    /// </summary>
    public static string tran(int id)
    {
        return id.ToString();
    }
}
