namespace Game.Const
{
    public static class gVenderConst
    {
        /// <summary>
        /// 摊位出售物品个数
        /// </summary>
        public const byte ItemStall_SellNum = 5;
        /// <summary>
        /// 小摊种类: 路边摊
        /// </summary>
        public const byte C_StallKind = 3;
        /// <summary>
        /// 商店名称长度
        /// </summary>
        public const byte C_StoreNameLength = 14;
    }
}
