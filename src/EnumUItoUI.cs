// UI 之间的 uiToui 消息码
public enum EnumUItoUI
{
    CHAT_SETTINGCHANGEUIPANEL_TOUPANNEL_Show = 3073,//点击聊天内容打开聊天面板
    REMOVE_EQUIP_TIPS = 4871,//关闭装备提示
    Task_Tips_Hide = 4873,//关闭任务提示
}
