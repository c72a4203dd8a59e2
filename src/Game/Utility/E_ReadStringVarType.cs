/*
 * Int codes for whether a string value is a number, English or text.
 */
namespace Game.Utility
{
    public enum E_ReadStringVarType:int
    {
        vIsNum=0,
        vIsEng=1,
        vIsStr=2
    }
}
