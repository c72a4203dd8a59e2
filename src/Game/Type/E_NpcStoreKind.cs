/*
 * Byte NPC store kinds: Equip 0, Thing 1. There is no None value.
 */
namespace Game.Type
{
    public enum E_NpcStoreKind : byte
    {
        Equip,
        Thing
    }
}
