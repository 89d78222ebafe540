namespace InterMsg
{
    /// <summary>One line of a shop.</summary>
    public class InterGoods
    {
        public int pos;
        public int good_id;
        public int type_id;
        public int price;
    }
}
