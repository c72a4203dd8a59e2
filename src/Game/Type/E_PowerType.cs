/*
 * Byte codes for power kinds, from None 0 to WoodManExp 14. Max is 15 and closes the range.
 */
namespace Game.Type
{
    public enum E_PowerType : byte
    {
        None,
        AtkUp,
        DefUp,
        MAtkUp,
        MDefUp,
        SpdUp,
        ExpUp,
        LuckyGrass,
        Spring,
        ReserveExp,
        Mercenary,
        BodyOff,
        PuSa,
        Train,  //训练师
        WoodManExp,  //木人桩累积经验
        Max,
    }
}
