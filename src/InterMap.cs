using System;
using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>The map the main character is on and the ghosts seen on it (keyed by id as a string).</summary>
    public class InterMap
    {
        public string mMap_ID = string.Empty;
        public string mName = string.Empty;
        public string mMapFile = string.Empty;
        public int mMaskType;
        public int mWeather;
        public int mOptionAutoAlive;
        public Dictionary<string, InterGhost> mGhosts = new Dictionary<string, InterGhost>();
        public Dictionary<uint, InterGhost> mMiniGhosts = new Dictionary<uint, InterGhost>();
        public List<InterMapSafeArea> mSafeAreas = new List<InterMapSafeArea>();

        public bool IsInSafeArea(int x, int y)
        {
            foreach (InterMapSafeArea a in mSafeAreas)
                if (Math.Abs(x - a.mX) + Math.Abs(y - a.mY) < a.mSize) return true;
            return false;
        }
    }
}
