namespace Game.Connect
{
    /// <summary>
    /// 搭乘團子類型 (主類型 NetMessageType.TEAM)
    /// 21 回覆邀請, 22 回覆搭乘要求 (見 CTrafficOrgManager)，離開接在其後
    /// </summary>
    public enum TeamMessageType : byte
    {
        LETMELEAVE = 23,      // 自己離開搭乘團
        BELETMEMLEAVE = 24,   // 主人請成員離開 (+成員 ID)
    }
}
