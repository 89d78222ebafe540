public class WorldData
{
    //MsgDispatch 的消息号
    public enum MSG
    {
        Item2BAG_update = 1001,//背包物品变化
    }

    //对话窗口号 (Wn_talk 的 windowid)
    public enum Window
    {
        WindowWashPoint = 1,//洗点
    }
}
