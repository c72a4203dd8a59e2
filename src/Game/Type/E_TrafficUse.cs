/*
 * Byte traffic use codes: None 0, Throw 1, Use 2.
 */
namespace Game.Type
{
    public enum E_TrafficUse : byte
    {
        None = 0,
        Throw,//抛物
        Use, //使用
    }
}
