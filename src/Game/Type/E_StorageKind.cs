/*
 * Byte storage kinds numbered 0 to 11, from None to ExpBox in declared order.
 */
namespace Game.Type
{
    public enum E_StorageKind : byte
    {
        None,
        S5,
        S10,
        S15,
        S20,
        S50,
        IceBox,
        StoreBox,
        PotionBox,
        MedicalBox,
        CarCase,
        ExpBox,
    }
}
