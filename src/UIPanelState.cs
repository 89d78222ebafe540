// UIMsgReceive.UIPanelState 的取值
public enum UIPanelState
{
    NORMAL = 0,
    CHATSETTING = 1,//聊天面板打开中
}
