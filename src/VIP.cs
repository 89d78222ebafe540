/*
 * Drives the VIP panel: it picks the NPC art, animates a scroll hint arrow, and switches one
 * button among claim, buy VIP and buy SVIP from the draw status and the remaining VIP seconds. A
 * one-second repeating invoke counts the seconds down. The button's UIButtonMessage calls the
 * message handlers by name, and the two buy handlers set the price that the confirm handler
 * checks.
 */
using UnityEngine;

public class VIP : MonoBehaviour {
	//npc
	public UITexture Nv;
	//特权图标
	public Transform atkTex;
	public Transform hpTex;
	//购买面板
	public GameObject BuyPanel;
	public GameObject TipPanel;
	public GameObject ShuZui;
	public UISprite mButton;
	
	public UILabel VIPTime;
	public UILabel NeedYB;
	//下拉箭头
	public UISprite Arrow;
	public UIScrollBar mScroll;
	
	public UIButtonMessage mButtonFunction;
	
	public int mFromID = -1;
	private int LimitTime;
	private int mDrawStatus = -1;
	
	private int VipCost;
	/// <summary>
	/// Multiplier from VipCost to the mVCoin amount required: 36 needs 360 and 72 needs 720.
	/// </summary>
	private const int DHL = 10;
	
	private void Start () {
		//NPC 图片
		if (config.SongShen) {
			ShuZui.SetActive(false);
			Nv.mainTexture = Global.TextAssetToTexture("Women/nan_2");
			Nv.MakePixelPerfect();
			Nv.transform.localPosition = new Vector3(-475, -232, 0);
		} else {
			ShuZui.SetActive(true);
			Nv.mainTexture = Global.TextAssetToTexture("Women/nv_2");
			Nv.MakePixelPerfect();
			Nv.transform.localPosition = new Vector3(-600, -360, 0);
		}
		
		BuyPanel.SetActive(false);
		TipPanel.SetActive(false);
		mButton.gameObject.SetActive(false);
	}
	
	private void Update () {
		//下拉箭头
		if (mScroll.scrollValue >= 0.999f) {
			Arrow.gameObject.SetActive(false);
		} else {
			Arrow.gameObject.SetActive(true);
			float y = Arrow.gameObject.transform.localPosition.y;
			y -= Time.deltaTime*60;
			Arrow.gameObject.transform.localPosition = new Vector3(0, y, 0);
			Arrow.alpha += Time.deltaTime*2;
			if( y <= -300 ) {
				Arrow.gameObject.transform.localPosition = new Vector3(0, -268, 0);
				Arrow.alpha = 0;
			}
		}
	}
	
	public void setDrawStatus( int drawstatus ) {
		mDrawStatus = drawstatus;
		
		// Status 0 reads LimitTime, so setTime must run first for the claim or buy choice to be
		// right. The attack icon sits 60 units above the button; in the default case it is fixed
		// at -130 with the HP icon 65 below.
		switch ( mDrawStatus ) {
		case 0 : //领取福利
				if(LimitTime > 0) {
					mButtonFunction.functionName = "lingqufuli";
					mButton.spriteName = "lingqu";
					mButton.transform.localPosition = new Vector3(-386,-165,0);
				} else {
					mButtonFunction.functionName = "buyvip";
					mButton.spriteName = "lijicz_b";
					mButton.transform.localPosition = new Vector3(-386,-255,0);
				}
				mButton.gameObject.SetActive(true);
				atkTex.gameObject.SetActive(true);
				atkTex.localPosition = new Vector3(-337,mButton.transform.localPosition.y + 60,0);;
				hpTex.gameObject.SetActive(false);
				mButton.MakePixelPerfect();
			break;
		case 2 : //购买svip
				mButtonFunction.functionName = "buysvip";
				mButton.spriteName = "lijicz_a";
				mButton.transform.localPosition = new Vector3(-386,-165,0);
				mButton.gameObject.SetActive(true);
				atkTex.gameObject.SetActive(true);
				atkTex.localPosition = new Vector3(-337,mButton.transform.localPosition.y + 60,0);;
				hpTex.gameObject.SetActive(false);
				mButton.MakePixelPerfect();
			break;
		default : //没有操作可进行
				mButtonFunction.functionName = string.Empty;
				mButton.spriteName = string.Empty;
				mButton.gameObject.SetActive(false);
				atkTex.gameObject.SetActive(true);
				atkTex.localPosition = new Vector3(-337,-130,0);
				hpTex.gameObject.SetActive(true);
				hpTex.localPosition = new Vector3(-337,atkTex.localPosition.y - 65,0);
			break;
		}
	}
	
	public void setTime( int viptime ) {
		// Cancelling first keeps repeated calls from running two countdowns at once.
		CancelInvoke("SetTimeLabel");
		LimitTime = viptime;
		
		int day = LimitTime/86400;
		int hour = (LimitTime%86400)/3600;
		int min = ((LimitTime%86400)%3600)/60;
		int sec = ((LimitTime%86400)%3600)%60;
		
		// A positive time only starts the countdown and does not move the button; the expired
		// layout is applied here at once.
		if(LimitTime > 0) {
			InvokeRepeating("SetTimeLabel", 0f, 1f);
		} else {
			mButtonFunction.functionName = "buyvip";
			mButton.spriteName = "lijicz_b";
			mButton.transform.localPosition = new Vector3(-386,-255,0);
			mButton.MakePixelPerfect();
			atkTex.gameObject.SetActive(true);
			atkTex.localPosition = new Vector3(-337,mButton.transform.localPosition.y + 60,0);
			hpTex.gameObject.SetActive(false);
		}
	}
	
	private void SetTimeLabel() {
		// Only the largest nonzero unit sets the format: 90061 s shows 1 day, and 3725 s shows 1
		// hour 2 min 5 sec. At 0 it shows 0 seconds; the next tick sees -1 and switches to the buy
		// layout.
		if(LimitTime >= 0) {
			int day = LimitTime/86400;
			int hour = (LimitTime%86400)/3600;
			int min = ((LimitTime%86400)%3600)/60;
			int sec = ((LimitTime%86400)%3600)%60;
			
			if(day != 0) {
				VIPTime.text = "剩余时间 : [00ff00]"+day.ToString()+"[-] 天";
			} else if( hour != 0 ) {
				VIPTime.text = "剩余时间 :\n    [00ff00]"+hour.ToString()+"[-]小时"+"[00ff00]"+min.ToString()+"[-]分"+"[00ff00]"+sec.ToString()+"[-]秒";
			} else if( min != 0 ) {
				VIPTime.text = "剩余时间 :\n    [00ff00]"+min.ToString()+"[-]分"+"[00ff00]"+sec.ToString()+"[-]秒";
			} else {
				VIPTime.text = "剩余时间 :\n    [00ff00]"+sec.ToString()+"[-]秒";
			}
			
			LimitTime--;
		} else {
			VIPTime.text = string.Empty;
			mButtonFunction.functionName = "buyvip";
			mButton.spriteName = "lijicz_b";
			mButton.transform.localPosition = new Vector3(-386,-255,0);
			mButton.MakePixelPerfect();
			atkTex.gameObject.SetActive(true);
			atkTex.localPosition = new Vector3(-337,mButton.transform.localPosition.y + 60,0);
			hpTex.gameObject.SetActive(false);
			CancelInvoke("SetTimeLabel");
		}
	}
	//[message]领取福利
	private void lingqufuli() {
		// Sends the draw request and a VIP info refresh only while time remains; otherwise the
		// click does nothing.
		if(LimitTime >0) {
			Global.mInterClient.ReqToDraw(0,1,0);
			Global.mInterClient.GetVipinfo(Global.mInterClient.mMainCharacter.mVip);
		}
	}
	//[message]购买VIP
	private void buyvip() {
		VipCost = 36;
		NeedYB.text = "仅需 [ff0000]"+VipCost+"[-] 元即可享有尊贵VIP特权!";
		BuyPanel.SetActive(true);
	}
	//[message]购买SVIP
	private void buysvip() {
		VipCost = 72;
		NeedYB.text = "花费 [ff0000]"+VipCost+"[-] 元加购两月VIP\n免费升级为SVIP";
		BuyPanel.SetActive(true);
	}
	//[message]购买界面_确认
	private void gm_click() {
		
		// VipCost is set only by buyvip or buysvip, so this confirm must follow one of them. Any
		// other price sends no request but still closes the panel.
		if(Global.mInterClient.mMainCharacter.mVCoin >= VipCost*DHL) {
			switch(VipCost) {
			case 36:
				Global.mInterClient.ReqToBuyVip(0);
				break;
			case 72:
				Global.mInterClient.ReqToDraw(1,0,0);
				Global.mInterClient.GetVipinfo(Global.mInterClient.mMainCharacter.mVip);
				break;
			}
			BuyPanel.SetActive(false);
		} else {
			BuyPanel.SetActive(false);
			TipPanel.SetActive(true);
		}
	}
	//[message]购买界面_取消
	private void qx_click() {
		BuyPanel.SetActive(false);
	}
	//[message]TIP确认
	private void qd_click() {
		TipPanel.SetActive(false);
		
		// Hides the tip and asks the UI receiver, via uiToui, to handle message type 5890.
		InterSource.Msgparam m = new InterSource.Msgparam();
		m.msgType = 5890;
		Global.mUIReceive.SendMessage("uiToui", m);
	}
	#region 按钮点击音效
	public void PlaySound()
	{
		Global.OpenCloseSound();
	}
	#endregion
}
