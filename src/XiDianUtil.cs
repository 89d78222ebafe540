/*
 * Formats "has/need" cost text, prefixed with an NGUI colour tag: white when enough, red
 * otherwise. Values of 10000 or more are shown in whole units of ten thousand with "w".
 */
using UnityEngine;

public class XiDianUtil
{
	public string MakeUILabelCostText(int has, int need)
	{
		string hasString = MakeMonerString(has);
		string needString = MakeMonerString(need);
		// For example, has 15000 and need 20000 gives "[ff0000]1w/2w".
		return GetEnoughColor(has, need) + hasString + "/" + needString;
	}

    private string MakeMonerString(int value)
    {
        if (value < 10000)
        {
            return value.ToString();
        }
        // Integer division truncates, so 25999 shows "2w".
        return (value / 10000) + "w";
    }

    private string GetEnoughColor(int has, int need)
    {
        return has >= need ? "[ffffff]" : "[ff0000]";
    }
}
