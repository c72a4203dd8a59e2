/*
 * Crew action codes 1 to 4 for members of a shared vehicle.
 */
namespace Game.Type
{
    /// <summary>
    /// 共乘交通工具的成员动作 (CTrafficOrgManager.RevCrewInfo)
    /// </summary>
    public enum E_CrewAct : byte
    {
        eCrew_Join = 1,
        eCrew_Board = 2,
        eCrew_Leave = 3,
        eCrew_MasterLeave = 4,
    }
}
