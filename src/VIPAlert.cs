/*
 * Handles a VIP renewal prompt: renewing sends a buy request when mVCoin is at least 1200 and
 * alerts otherwise. Both buttons close the prompt by sending message 4881 with a cleanup flag.
 */
using UnityEngine;

public class VIPAlert : MonoBehaviour {
	
	private void xufei() {
		ButtonSound();
		if(Global.mInterClient.mMainCharacter.mVCoin >= 12*100) {
			Global.mInterClient.ReqToBuyVip(0);
			CloseThis();
		} else {
			Global.Alert("亲,元宝不足啦!赶紧去充值吧!");
		}
	}
	
	private void quxiao() {
		ButtonSound();
		
		CloseThis();
	}
	//关闭此界面
	private void CloseThis(bool gc_clean = true) {
		InterSource.Msgparam m = new InterSource.Msgparam();
		m.msgType = 4881;
		// The flag defaults to true and is passed on as the message's param.
		m.param = gc_clean;
		Global.mUIReceive.SendMessage("uiToui", m);
	}
	#region 按钮点击音效
	private void ButtonSound() {
		Global.OpenCloseSound();
	}
	#endregion
}
