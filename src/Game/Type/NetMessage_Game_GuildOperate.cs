namespace Game.Type
{
    /// <summary>
    /// 帮派 (组织) 操作封包的种类.
    /// COrganManager 的註解給出的編號照用 (修改組織規章 NewOrg 104, 開除 108, 主動離開 111, 詢問設為組織長 99);
    /// 其餘依序編號.
    /// </summary>
    public enum NetMessage_Game_GuildOperate
    {
        AskJoinGuildReqAns = 1,
        AskSetSubChief = 2,
        AskSetChief = 3,
        DissmissTeam = 4,
        UpdateTeamDeclaration = 104,
        UpdateMemberDuty = 6,
        ExpelTeamMember = 108,
        UnSetSubChief = 8,
        LeaveTeam = 111,
        AskDoChief = 99,
        ApplyOrg = 11,
        ApplyOrgAns = 12,
        ApplyOrgAll = 13,
        SearchTeamWithName = 14,
        GetTeamWarehouseReward = 15,
    }
}
