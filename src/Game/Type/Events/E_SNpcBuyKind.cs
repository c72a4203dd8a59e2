/*
 * Byte bit flags for NPC purchase kinds. All equals 3, with both flags set.
 */
namespace Game.Type.Events
{
    //Npc购买的种类
    public enum E_SNpcBuyKind : byte
    {
        None,

        aWeapon = 1,
        aItem = 2,

        All = aWeapon | aItem,
    }
}
