/*
 * Equipment packet subtypes; unlisted values follow on, so FitEquip is 3.
 */
namespace Game.Type
{
    /// <summary>
    /// 装备封包的种类.
    /// </summary>
    public enum E_EquipCtsSmallId
    {
        UnFitEquip = 1,
        UnFitEquipToNpcByIndex,
        FitEquip,
        FitEquipToNpcByIndex,
    }
}
