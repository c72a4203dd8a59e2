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
        /// <summary>邀請加入組織 (CUI_ClickPlayer.InviteLegion): 組織的 9/08 封包 (COrganManager 9/8/02 邀請, 9/08/33 回應) 都在 87 (NetMessageState.NJ_GuildOperate)</summary>
        Battlefield = 87,
        TrafficOrg = 83,
    }
}
