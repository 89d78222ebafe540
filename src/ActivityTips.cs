/*
 * Shows queued text tips one at a time on a panel. Each tip stays fully visible for AliveTime
 * seconds, then fades over disappearTime seconds. After that Update shows the next queued tip or
 * posts a close message. Incoming HTML-like markup is turned into NGUI color tags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityTips : MonoBehaviour {
	public UIPanel panel;
	public UILabel label;
	public UITexture BG;
	private float time;
	public float AliveTime;
	public float disappearTime = .5f;
	private Queue<string> messages;
	
	void Start()
	{
		messages=new Queue<string>();
		panel.transform.localPosition=new Vector3(0,210,0);
	}
	
	/// <summary>
	/// For example, AliveTime 3 and disappearTime 0.5 lower alpha by 2 per second from 3 s to 3.5
	/// s, and then the next tip appears.
	/// </summary>
	void Update () {
		time +=Time.unscaledDeltaTime;
		if(time>AliveTime)
		{
			panel.alpha-=1.0f/disappearTime*Time.deltaTime;
			if(time>AliveTime+disappearTime)
			{
				if(messages.Count>0)
				{
					ShowAcitivityTips(messages.Dequeue());
				}
				else
				{
					CloseActivity();
				}
			}
		}
	}
	
	/// <summary>
	/// isFirst replaces the current tip at once and restarts its timer. Otherwise the tip waits in
	/// the queue, which Start must have created.
	/// </summary>
	public void AddAcitivityTips(string msg,bool isFirst = false)
	{
		if(isFirst)
		{
			ShowAcitivityTips(msg);
		}
		else
		{
			messages.Enqueue(msg);
		}
	}
	
	public void ShowAcitivityTips(string msg)
	{
		label.text=TipStringFilter(msg);
		// A label taller than 25 is taken as multi-line and left-aligned.
		if(label.height>25)
		{
			label.alignment=NGUIText.Alignment.Left;
		}
		else
		{
			label.alignment=NGUIText.Alignment.Center;
		}
		time=0;
		panel.alpha=1;
	}
	
	//关闭界面
	public void CloseActivity(bool gc_clean = true)
	{
		InterSource.Msgparam param = new InterSource.Msgparam();
		param.param = gc_clean;
		param.msgType = 4867;
		Global.mUIReceive.SendMessage("uiToui",param);
		param =null;
	}
	/// <summary>
	/// For example, "&lt;font color='#ff0000'&gt;Hi&lt;/font&gt;" becomes "[ff0000]Hi[-]". Null or
	/// empty input still returns the wrapping tags.
	/// </summary>
	private string TipStringFilter(string desp)
	{
		if(desp!=null && desp!=string.Empty)
		{
			desp=desp.Replace("<br>","\n");
			desp=desp.Replace("</br>",string.Empty);
			
			desp=desp.Replace("<font color='#","[");
			desp=desp.Replace("'>","]");
			desp=desp.Replace("' >","]");
			desp=desp.Replace("</font>","[-]");	
		}
		return "[f9ee1c]"+desp+"[-]";
	}
}
