/*
 * Pet reborn packet subtypes numbered 1 to 8 in declared order; inserting a member shifts every
 * later value.
 */
namespace Game.Type
{
    /// <summary>
    /// 宠物转生封包的种类.
    /// </summary>
    public enum E_PetReborn_Event
    {
        Open = 1,
        SelectedNpc,
        DoReborn,
        ShowTalk,
        DelNpcId,
        RebornList,
        OpenRebornForm,
        PrintPriestTalk,
    }
}
