/*
 * One announcement record; sorting a list of them puts the higher ggID first.
 */
using System;

/// <summary>
/// 一条公告：编号、类型（21 文本，22 图片）、标题、起止时间、图片地址。
/// </summary>
public class BullentinData : IComparable<BullentinData>
{
    public int ggID = -1;
    public string Type = string.Empty;
    public string title = string.Empty;
    public string startTime = string.Empty;
    public string endTime = string.Empty;
    public string textureUrl = string.Empty;

    //新公告（编号大）排在前面
    public int CompareTo(BullentinData other)
    {
        // The arguments are swapped to sort in descending order: ids 5 and 9 put 9 before 5.
        return other.ggID.CompareTo(ggID);
    }
}
