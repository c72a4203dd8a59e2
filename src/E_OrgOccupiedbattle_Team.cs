/// <summary>
/// 据点争夺战队伍站位: 队长与三名队员, 队员与 TCY_Team.Partner 的索引一致
/// </summary>
public enum E_OrgOccupiedbattle_Team
{
    Captain = 0,
    Member_1,
    Member_2,
    Member_3,
    TotalTeamPeople,
}
