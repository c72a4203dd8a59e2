namespace Game.Type
{
    /// <summary>
    /// 移交隊長的子項 (E_RelatedOption.eOpkAssignLeader 之後的 byte)
    /// </summary>
    public enum E_AssignLeaderOption : byte
    {
        AckAssignLeaderTeaming = 1, // 隊長詢問是否接任
        RevMsg,                     // 結果訊息 (E_AssignLeaderResult)
        RevAssignNewLeaderTeaming,  // 新隊長廣播
        AskIsread,                  // 回覆不接任 (+ E_AssignLeaderRequest)
        Ack,                        // 回覆接任
    }
}
