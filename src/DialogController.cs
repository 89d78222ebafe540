/*
 * ShowTalk puts the NPC's words in the label and replaces the old option buttons with one label
 * for each [url=event:...] link in the message. Clicking an option sends its event to the NPC
 * found last and hides the dialog.
 */
using UnityEngine;
using System.Text.RegularExpressions;

//NPC 对话框: NPC 说的话; 话里的 [url=event:事件]选项[/url] 各是一个按钮, 点了把事件发给这个 NPC
public class DialogController : MonoBehaviour
{
    public UILabel mTalkLabel;
    private GameObject mOptions;

    public void ShowTalk(string msg)
    {
        // DestroyImmediate removes the old options right away, so none of them remain when the new
        // container is built.
        if (mOptions != null)
            DestroyImmediate(mOptions);
        mOptions = new GameObject("Options");
        mOptions.transform.parent = transform;
        mTalkLabel.text = msg;
        // Group 1 is the event name, stored as the option's object name, and group 2 is the
        // visible text: [url=event:a]Go[/url] gives an object named a labelled Go.
        foreach (Match m in Regex.Matches(msg, @"\[url=event:([^\]]*)\]([^\[]*)\[/url\]"))
        {
            GameObject option = new GameObject(m.Groups[1].Value);
            option.transform.parent = mOptions.transform;
            option.AddComponent<UILabel>().text = m.Groups[2].Value;
            UIEventListener.Get(option).onClick = ChooseEvent;
        }
    }

    //选了事件; 屠魔战场的层数 (Global.TmzcState) 记下, 进图时看背包
    void ChooseEvent(GameObject option)
    {
        // The prefix is added back only to compare against the battlefield floor marker; the NPC
        // receives the bare option name.
        string evt = "event:" + option.name;
        if (evt.StartsWith(Global.TmzcState.FIRST_FLOOR))
            DisplayMap.mTmzcState = evt;
        Global.mInterClient.NpcTalk((int)Global.mGameReceive.GetComponent<GameMsgReceive>().LastFindNpcID, option.name);
        gameObject.SetActive(false);
    }
}
