/*
 * Byte-sized guide condition kinds from None 0 to NoCampPet 16. Max is 17 and marks the end of the
 * range.
 */
namespace Game.Type
{
    public enum E_GuideConditionType : byte
    {
        None = 0,
        Mark,
        Item,
        Lv,      
        NonePet,       
        Pet,
        Traffic,
        Fur,
        Gold,
        Money,
        BeenScene,       
        NotNowScene,       
        NowScene,
        InnPet,
        CampPet,
        NoInnPet,
        NoCampPet,
        Max
    }
}
