using Xunit;

public class WashPointTests
{
    [Fact]
    public void CostTextIsRedWhenShortAndCountsTenThousandsAsW()
    {
        var util = new XiDianUtil();
        Assert.Equal("[ff0000]9999/2w", util.MakeUILabelCostText(9999, 20000));
        Assert.Equal("[ffffff]3w/9999", util.MakeUILabelCostText(35000, 9999));
    }
}
