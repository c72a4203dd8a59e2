namespace Game.Type
{
    /// <summary>
    /// NPC类别
    /// </summary>
    public enum NpcKind
    {
        /// <summary>
        /// The members from None to Npc_Entrace take 0 to 10 by order.
        /// </summary>
        None,
        Npc_MasCot,     //吉祥物
        Npc_Famous,     //名人(特殊事件)
        Npc_Merchant,   //商人
        Npc_Village,    //村民
        Npc_FourFace,   //玩家房型
        Npc_Box,        //能量箱
        Npc_Minon,      //怪物
        Npc_AniPic,     //动画图素
        Npc_Pic,        //单张图素
        Npc_Entrace,    //转换场景点
        /// <summary>
        /// Pinned to 23, so the values from 11 to 22 are unused.
        /// </summary>
        Npc_Invisible = 23, //隐形NPC
        /// <summary>
        /// A companion (pet) model: data kind 1, as the other callers compare GetNpcKind with 1.
        /// </summary>
        FNpc = 1,
    }
}
