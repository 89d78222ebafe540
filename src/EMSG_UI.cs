// 登录相关的 uiToui 消息码 (0x14xx, 与 5120 返回登录同组)
public enum EMSG_UI
{
    MSG_LOGIN_CONNECT = 5120,//返回登录
    MSG_LOGIN_CONTINUE = 5121,//SDK 登录完成, 继续登录
}
