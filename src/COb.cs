/// <summary>
/// 客户端送出的封包主类型与子类型, 以及跟随宠物数
/// </summary>
public class COb
{
    /// <summary>跟随宠物 (CBasePlayer.Npc) 的最大数目, 索引由 1 起算</summary>
    public const byte C_MAX_FOLLOW_NPC_NUM = 4;

    /// <summary>封包主类型</summary>
    public enum CLIENT_PACKAGE : byte
    {
        CS_HANDLE_FOLLOW_NPC = 40,  //跟随宠物
        CS_FIGHTING = 41,           //战斗 (子类型 CS_FIGHT_3, CFightManager.C_FightKind_*)
        CS_HANDLE_TEAM_1 = 42,      //队伍
    }

    /// <summary>CS_HANDLE_FOLLOW_NPC 的子类型</summary>
    public enum CS_HANDLE_FOLLOW_NPC_2 : byte
    {
        Assign_Leave = 1,           //放逐
        /// <summary>
        /// Values continue from 1 implicitly (TakeRide 2, Ride 3, CharacterName 4), so inserting a
        /// member renumbers every member after it.
        /// </summary>
        Assign_TakeRide,            //下骑
        Assign_Ride,                //骑乘
        CharacterName,              //改名
    }

    /// <summary>CS_FIGHTING 的子类型 (1 ~ 6 为 CFightManager.C_FightKind_*)</summary>
    public enum CS_FIGHT_3 : byte
    {
        /// <summary>
        /// Starts at 7 because 1 to 6 are taken by CFightManager.C_FightKind_*, which share this
        /// byte, so new values must not overlap them.
        /// </summary>
        Packet_ChangeFighter = 7,
        Packet_CancelFighter = 8,
    }

    /// <summary>CS_HANDLE_TEAM_1 的子类型</summary>
    public enum CS_HANDLE_TEAM_2 : byte
    {
        ReqAssignLeader = 1,        //指定队长
        ReqBanMember,               //踢出队员
        ReqTeamLeave,               //离开队伍
    }
}
