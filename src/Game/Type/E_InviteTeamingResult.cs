namespace Game.Type
{
    /// <summary>
    /// 邀請加入隊伍的回覆 (與 CTeamManager 送出的回覆碼相同: 1 同意, 2 拒絕, 3 忙碌)
    /// </summary>
    public enum E_InviteTeamingResult : byte
    {
        Yes = 1,
        No = 2,
        Busy = 3,
    }
}
