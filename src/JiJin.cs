/*
 * Fills a fund panel from a message shaped like "typeN:f0_f1_...?...". With type1 it shows the
 * not-yet-bought text and a centred buy button. With type2 it shows the totals and remaining days,
 * then lays out the claim and renew buttons from flags in fields 6 and 8. Each button sends the
 * request string stored by SetDate through IconTalk with "foundation".
 */
using UnityEngine;
using System.Collections.Generic;
using InterMsg;
using NetMsg;
using InterSource;
public class JiJin : MonoBehaviour 
{
	public List<UILabel> mLab = new List<UILabel>();
	public List<GameObject> mButton = new List<GameObject>();
	public UITexture Nv;
	public UISprite LingQuBG;
	public GameObject YLQ;
	public int mFromID = -1;
	public UIMsgReceive _UIMsgReceive;
	string BuyMsg = string.Empty;
	string GetMsg = string.Empty;
	string XuMsg = string.Empty;
	bool HasGet = true;
	
	void Start()
	{
		if(config.SongShen)
		{
			Nv.mainTexture= Global.TextAssetToTexture("Women/nan_4");
			Nv.MakePixelPerfect();
		}
		else
		{
			Nv.mainTexture= Global.TextAssetToTexture("Women/nv_4");
			Nv.MakePixelPerfect();
			Nv.transform.localPosition = new Vector3(520f,-298f,0);
		}
		// Hides the three buttons until SetDate decides which ones to show.
		for(int i = 0; i < 3; i++)
		{
			mButton[i].SetActive(false);
			YLQ.SetActive(false);
		}
	}
	
	public void SetDate(string msg)
	{
		mLab[0].text = "您将从购买当天开始至购买后第10天,\n首日可领取 [fbc501]1000[-] 绑定元宝的基金返利,\n第二天开始每日可领取 [fbc501]500[-] 绑定元宝返利,\n累计返利达到 [fbc501]5500[-] 绑定元宝价值 [fbc501]550[-] 人民币.";
		mLab[0].gameObject.SetActive(true);
		// Takes the fields between ':' and the first '?'. Example: "type1:1000_req?x" gives
		// ["1000","req"]; 1000 is shown and "req" is stored for GouMai.
		string[] paramArr = msg.Split('?')[0].Split(':')[1].Split('_');
		if(msg.Split('?')[0].Split(':')[0] == "type1")
		{
			mLab[1].text = "您尚未购买基金,\n立即购买基金,您将在今日可以领取到 [00ff00]" + paramArr[0]  + "[-] 绑定元宝.";
			mLab[1].gameObject.SetActive(true);
			mLab[2].gameObject.SetActive(false);
			BuyMsg = paramArr[1];
			mButton[0].transform.localPosition = new Vector3(0f,-260f,0);
			mButton[0].SetActive(true);
			mButton[1].SetActive(false);
			mButton[2].SetActive(false);
		}
		if(msg.Split('?')[0].Split(':')[0] == "type2")
		{
			mLab[1].text = "您已经购买了基金,\n您将总计可以获得 [00ff00]" + paramArr[1]  + "[-] 绑定元宝的返利.";
			mLab[1].gameObject.SetActive(true);
			mLab[2].text = "剩余总计: [00ff00]" + paramArr[2]  + "[-] 绑元.\n" +
				"今日可领取: [00ff00]" + paramArr[3]  + "[-] 绑元.\n" +
				"距离基金到期还有: [00ff00]" + paramArr[4]  + "[-] 天.";
			mLab[2].gameObject.SetActive(true);
			GetMsg = paramArr[5];
			XuMsg = paramArr[7];
			mButton[0].SetActive(false);
			// Field 6 "E" makes the claim button clickable. "O" hides it and shows the claimed
			// marker in its place.
			if(paramArr[6] == "E")
			{
				// Field 8 "D" centres the single button. "E" places claim and renew at -120 and
				// 120.
				if(paramArr[8] == "D")
				{
					mButton[1].transform.localPosition = new Vector3(0f,-260f,0);
					mButton[2].SetActive(false);
				}
				if(paramArr[8] == "E")
				{
					mButton[1].transform.localPosition = new Vector3(-120f,-260f,0);
					mButton[2].transform.localPosition = new Vector3(120f,-260f,0);
					mButton[2].SetActive(true);
				}
				mButton[1].GetComponent<Collider>().enabled = true;
				LingQuBG.spriteName = "anniu_a";
				mButton[1].SetActive(true);
				YLQ.SetActive(false);
				HasGet = false;
			}
			if(paramArr[6] == "O")
			{
				if(paramArr[8] == "D")
				{
					mButton[1].transform.localPosition = new Vector3(0f,-260f,0);
					mButton[2].SetActive(false);
					YLQ.transform.localPosition = new Vector3(0f,-260f,0);
				}
				if(paramArr[8] == "E")
				{
					mButton[1].transform.localPosition = new Vector3(-120f,-260f,0);
					mButton[2].transform.localPosition = new Vector3(120f,-260f,0);
					mButton[2].SetActive(true);
					YLQ.transform.localPosition = new Vector3(-120f,-260f,0);
				}
				mButton[1].GetComponent<Collider>().enabled = false;
				LingQuBG.spriteName = "anniu_b";
				mButton[1].SetActive(false);
				YLQ.transform.localScale = new Vector3(1f,1f,1f);
				YLQ.SetActive(true);
				// HasGet starts true and is cleared by an "E" message, so this branch only runs
				// after a claimable state has been seen.
				if(!HasGet)
				{
					YLQ.transform.localScale = new Vector3(1f,1f,1f);
					HasGet = true;
				}
			}
		}
		// Hides the loading indicator after the layout is set.
		_UIMsgReceive.JiaZai.SetActive(false);
	}
	
	void GouMai()
	{
		Global.mInterClient.IconTalk("foundation",string.Empty,BuyMsg);
	}
	
	void LingQu()
	{
		Global.mInterClient.IconTalk("foundation",string.Empty,GetMsg);
	}
	
	void XuFei()
	{
		Global.mInterClient.IconTalk("foundation",string.Empty,XuMsg);
	}
}
