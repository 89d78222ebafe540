namespace InterMsg
{
    /// <summary>A safe zone: the tiles with |dx|+|dy| &lt; mSize around (mX, mY).</summary>
    public class InterMapSafeArea
    {
        public int mSize;
        public int mX;
        public int mY;
    }
}
