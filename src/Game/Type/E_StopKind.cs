/*
 * Byte reasons for a stop: None 0, e_Event 1, e_Making 2.
 */
namespace Game.Type
{
    public enum E_StopKind : byte
    {
        None,
        e_Event, //事件结束
        e_Making,//制作结束
    }
}
