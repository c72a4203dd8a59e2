/*
 * Pet house packet subtypes; cTakeOutOfNpcHouse follows as 2.
 */
namespace Game.Type
{
    /// <summary>
    /// 宠物屋封包的种类.
    /// </summary>
    public enum NpcNetCmdDef
    {
        cPutOutOfNpcHouse = 1,
        cTakeOutOfNpcHouse,
    }
}
