// NetLoadData.LoadData 的消息号: 下载完成后以此 msgType 发给 uiToui
public class LoadNetData
{
	public enum ID
	{
		ID_ICON = 16645,
		ID_ICON2 = 16646
	}
}
