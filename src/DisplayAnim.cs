using UnityEngine;

namespace InterSource
{
    /// <summary>An animation NetLoaderAnimation loaded: its sprite collection (blank art here) and frame offsets.</summary>
    public class DisplayAnim
    {
        public string mName;
        public VDD mVDD = new VDD();
        tk2dSpriteCollectionData mData;

        public DisplayAnim(string name)
        {
            mName = name;
        }

        public tk2dSpriteCollectionData GetGameObject()
        {
            if (mData == null) mData = new GameObject(mName).AddComponent<tk2dSpriteCollectionData>();
            return mData;
        }
    }
}
