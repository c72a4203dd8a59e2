namespace Game.Type
{
    /// <summary>
    /// 不接任隊長的原因 (E_AssignLeaderOption.AskIsread 之後的 byte; 2 拒絕, 3 無回應同組隊回覆碼)
    /// </summary>
    public enum E_AssignLeaderRequest : byte
    {
        Error = 1,      // 不在該隊伍中
        Reject = 2,
        NoResPonse = 3,
    }
}
