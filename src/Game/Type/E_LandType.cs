namespace Game.Type
{
    /// <summary>
    /// Byte-backed; the members from None through Piece_Desert take 0 to 13 by order.
    /// </summary>
    public enum E_LandType : byte
    {
        None,
        /// <summary>
        /// 郊外
        /// </summary>
        Outskirts,
        /// <summary>
        /// 街外
        /// </summary>
        InCity,
        /// <summary>
        /// 室内
        /// </summary>
        InRoom,
        /// <summary>
        /// 洞穴
        /// </summary>
        Cave,
        /// <summary>
        /// 船上
        /// </summary>
        Ship,
        Piece_Grass,//零件地表(草原)
        FightBG,//战斗背景地形
        WorldMap,//世界地图
        Piece_SuspensionLava,//熔岩块
        Piece_SeaIsland,//海島地塊
        Piece_SuspensionWater,//淡水
        Piece_Desert, //沙漠島
        /// <summary>
        /// Pinned to 14, one past Piece_Desert; a member added before it would collide with this
        /// value.
        /// </summary>
        InWater=14, // 水中
    }
}
