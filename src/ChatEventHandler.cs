/*
 * Base chat handler: it supplies the face atlas, and HadleLink does nothing unless a subclass
 * overrides it.
 */
using UnityEngine;

//聊天文字 (ChatText) 的表情与链接
public class ChatEventHandler : MonoBehaviour
{
    public UIAtlas mFaceAtlas;//表情图集

    public UIAtlas GetFaceAtlas()
    {
        return mFaceAtlas;
    }

    public virtual void HadleLink(string url, ChatText chatText)
    {
    }
}
