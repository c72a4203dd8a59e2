namespace Game.Type
{
    /// <summary>
    /// 帮派 (组织) 操作封包的种类.
    /// </summary>
    public enum NetMessage_Game_GuildOperate
    {
        AskJoinGuildReqAns = 1,
        AskSetSubChief,
        AskSetChief,
        DissmissTeam,
        UpdateTeamDeclaration,
        UpdateMemberDuty,
        ExpelTeamMember,
        UnSetSubChief,
        LeaveTeam,
        AskDoChief,
        ApplyOrg,
        ApplyOrgAns,
        ApplyOrgAll,
        SearchTeamWithName,
        GetTeamWarehouseReward,
    }
}
