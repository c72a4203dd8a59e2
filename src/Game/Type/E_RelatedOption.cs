namespace Game.Type
{
    /// <summary>
    /// 組隊訊息子類型 (主類型 E_Protocol.C_TeamRelated, CTeamManager.RevServerMsg)
    /// 15 為移交隊長 (其後再一個 byte 見 E_AssignLeaderOption)
    /// </summary>
    public enum E_RelatedOption : byte
    {
        eOpAskPlayerTeam = 1,       // 回覆加入要求 (1 同意, 2 拒絕, 3 忙碌/逾時 + 玩家 ID)
        eOpInviteTeaming,           // 回覆邀請 (同上)
        eOpAskPlayerTeamSC,         // 有人要求加入
        eOpAskPlayerTeamMsgSC,      // 要求加入的訊息
        eOpAskPlayerTeamRes,        // 要求加入的結果
        eOpLeaveTeamSC,             // 離開隊伍廣播
        eOpAcceptMsg,               // 加入隊伍廣播
        eOpLoginInitSC,             // 登入初始化隊伍
        eOpConsoleTeamingsc,        // 隊伍操控者
        eOpCutOffTeamingsc,         // 取消操控
        eOpInviteTeamingSC,         // 收到邀請
        eOpInviteTeamingResSC,      // 邀請結果
        eOpTeamFailedMsgSC,         // 成隊失敗
        eOpUseTrafficFailMsg,       // 搭乘交通工具失敗
        eOpkAssignLeader = 15,      // 移交隊長
        eOpAskPlayerTeamReq,        // 要求加入隊伍
        eOpInviteTeamingReq,        // 邀請加入隊伍
    }
}
