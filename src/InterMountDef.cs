namespace InterMsg
{
    /// <summary>A mount type: base bonuses (those of InterMount), art, star grade. Type ids read TPPxxxxx: T = title kind (id / 10000000), PP = phase.</summary>
    public class InterMountDef : InterMount
    {
        public int mType_id;
        public int mResource_id;
        public int mGrade;

        public static int GetPhase(int typeId)
        {
            // The PP digits of TPPxxxxx: 12345678 / 100000 = 123, then % 100 = 23.
            return typeId / 100000 % 100;
        }
    }
}
