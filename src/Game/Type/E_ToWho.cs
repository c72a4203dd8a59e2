namespace Game.Type
{
    /// <summary>
    /// 攻击目标类型
    /// </summary>
    public enum E_ToWho
    {
        /// <summary>
        /// Starts at 1, the same numbering as E_SideType.
        /// </summary>
        EnemySide = 1,
        Player, //对玩家
        FollowNpc, //对随行NPC
    }
}
