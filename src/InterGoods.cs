namespace InterMsg
{
    /// <summary>One line of a shop.</summary>
    public class InterGoods
    {
        public int pos;
        public int good_id;
        public int type_id;
        public int price;
        public int price_type;//0 金币 1 元宝 2 绑定元宝 3 绑定金币
        public bool hot;//热卖
        public bool guild;//行会物品 (贡献度, 限购)
        public int limit;//行会限购数
    }
}
