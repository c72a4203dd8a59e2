/*
 * Byte codes 1 to 5 for guide result kinds, with Max 6 as the end marker.
 */
namespace Game.Type
{
    public enum E_GuideResultType : byte
    {
        None = 0,
        ShowOnUI = 1,
        MarkDesc = 2,
        ChangeUIDesc = 3,
        GuidePoint = 4,
        AskChangePet = 5,
        Max
    }
}
