namespace Game.Type
{
    /// <summary>
    /// 点选玩家後送出的封包主类型.
    /// </summary>
    public enum E_ConnectOpCode
    {
        /// <summary>好友 (CFriendManager, CUI_FriendForm 的好友封包都是 14)</summary>
        Friend = 14,
        AttackBattleChange = 81,
        Battlefield,
        TrafficOrg,
    }
}
