/*
 * Shows a task hint. AddTaskTips converts simple HTML to NGUI markup, fades the panel in over 0.25
 * s and resets the timer. Once the panel has been fully opaque for 2.5 s, Update sends
 * Task_Tips_Hide through uiToui.
 */
using UnityEngine;
using System;

public class TaskTips : MonoBehaviour {//任务提示

    public UILabel TaskLabel;//任务文本

    private float time = 0;

    public UIPanel mUIPanel;
   
    void Update() 
    {
        // time is not reset when the message is sent, so the hide message repeats every frame
        // while alpha stays at 1.
        if (mUIPanel.alpha == 1)
        {
            time += Time.unscaledDeltaTime;

            if (time > 2.5f)//显示时间
            {
                CloseTaskTipStart();
            }
        }
    }

    public void AddTaskTips(object msg) 
    {
        TaskLabel.text = TipStringHander((string)msg);

        TweenAlpha tween = UITweener.Begin<TweenAlpha>(gameObject, 0.25f);
        tween.from = 0;
        tween.to = 1;

        time = 0;
    }

    string TipStringHander(string desp)
    {
        if (!string.IsNullOrEmpty(desp))
        {
            // For example, "<font color='#ff0000'>Go</font>" becomes "[ff0000]Go[-]"; every "'>"
            // anywhere in the text turns into "]".
            desp = desp.Replace("<br>", "\n");
            desp = desp.Replace("<br/>", "\n");
            desp = desp.Replace("</br>", "");
            desp = desp.Replace("<font color='#", "[");
            desp = desp.Replace("'>", "]");
            desp = desp.Replace("</font>", "[-]");
        }
        return desp;
    }

    void OnDestroy()
    {
        iTween.Stop(gameObject);
    }

    void CloseTaskTipStart(bool gc_clean = true)
    {
        InterSource.Msgparam Mp = new InterSource.Msgparam();
        Mp.msgType = (int)EnumUItoUI.Task_Tips_Hide;
        Mp.param = gc_clean;
        Global.mUIReceive.SendMessage("uiToui", Mp);
        Mp = null;
    }

}
