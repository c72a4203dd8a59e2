/*
 * Sources that item strengthening opens from, numbered 0 to 3 in declared order.
 */
namespace Game.Type
{
    public enum E_OpenItemStengthenKind
    {
        None,
        ByBodyEquipment,//身上裝備
        ByEquipedEquipment,//護身符
        ByBodyConfuseStone,//身上混亂石
    }
}
