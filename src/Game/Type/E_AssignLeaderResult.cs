namespace Game.Type
{
    /// <summary>
    /// 移交隊長的結果 (E_AssignLeaderOption.RevMsg 之後的 byte)
    /// </summary>
    public enum E_AssignLeaderResult : byte
    {
        No = 1,         // 對方拒絕 (+ 玩家 ID)
        NotResponse,    // 對方無回應
        isTeams,        // 已在隊伍中
        Busy,           // 對方忙碌
    }
}
