/// <summary>
/// 据点争夺战: 伺服器送来的子类型 (COrgOccupiedBattleMgr.RevServerPacket)
/// </summary>
public enum EOrgOccSideServerKind : byte
{
    /// <summary>
    /// Values count up from 1 in the order listed, so Md5Check is 13 here, while the client-side
    /// enum's Md5Check is 3.
    /// </summary>
    State_Info = 1,
    StateAllOrgScore_Info,
    Making_Item,
    JoinFightResult,
    LeaveTeamResult,
    ActivityStatusResult,
    GetRewardResult,
    FightResult,
    InFight,
    ShowMsg,
    RevActivityResult,
    ActivityOpen,
    Md5Check,
}
