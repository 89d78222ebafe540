using System.Collections.Generic;

namespace InterSource
{
    /// <summary>Hands out animations by name ("m/0/0", "mount/1", ...), each made once and then shared.</summary>
    public class NetLoaderAnimation
    {
        Dictionary<string, DisplayAnim> mAnims = new Dictionary<string, DisplayAnim>();

        public DisplayAnim LoadAnim(string name, bool isMap)
        {
            if (!mAnims.ContainsKey(name)) mAnims[name] = new DisplayAnim(name);
            return mAnims[name];
        }
    }
}
