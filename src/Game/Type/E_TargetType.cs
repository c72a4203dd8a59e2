namespace Game.Type
{
    /// <summary>
    /// 目标类型
    /// </summary>
    public enum E_TargetType : byte
    {
        //敵方
        Enemy,      //敌人
        /// <summary>
        /// Enemy is 0, so a zeroed field targets enemies.
        /// </summary>
        Partner,    //伙伴
        Both,       //玩家及伙伴
        Me,         //自己
        Else,       //玩家以外
        OnlyPartner, //除玩家之外的第一只随行NPC
    }
}
