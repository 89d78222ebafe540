using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>The last shop list the server sent (InterClient.mVcoinShopNpc).</summary>
    public class InterVcoinShop
    {
        public uint mSrcID;
        public int mNpcGoodPage;
        public List<InterGoods> mGoods = new List<InterGoods>();
    }
}
