/*
 * Run result codes. The numbering skips 7 to 10 and 12 to 13.
 */
namespace Game.Type.Events
{
    public enum E_RunResultType
    {
        ModifyValue = 0,
        RoleTalk,
        ChangeScene,
        Fight,
        RoleMove,
        PlaySty,
        MenuSelect,
        NpcFaceTo = 11,
        PlayerFaceTo = 14,
        /// <summary>
        /// Comes after PlayerFaceTo, so its value is 15.
        /// </summary>
        ChangeBGM,
    }
}
