/*
 * Chat-line variant of ChatText: its deferred decode skips the base's spacingY change, AfterFill
 * sets every child UISprite to 28 units high and 28 wide (44 for the one named "vip"), and
 * RealHeight drops the base's 20-unit pre-decode padding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatMessageChatText : ChatText
{
	protected override IEnumerator decodeEmo ()
	{
        
        yield return 0;
        
        if (isDecoded == true)
            yield break;
        
        isDecoded = true;
       
        RealDecodeEmo();
	}
	
	public override void AfterFill ()
	{
        UISprite[] tSpList = GetComponentsInChildren<UISprite>();//查找出所有的表情
        for (int i = 0; i < tSpList.Length; i++)
        {
            tSpList[i].height = 28;
            //设置高度
            if (tSpList[i].gameObject.name == "vip")
            {
                tSpList[i].width = 44;
                continue;
            }
            tSpList[i].width = 28;
        }
    }
	public override int RealHeight ()
	{
		return label.height;
	}
}
