/*
 * Byte bit flags for how an event starts, which combine with OR.
 */
namespace Game.Type.Events
{
    //事件开始发生状态
    public enum E_SEveOccur : byte
    {
        None = 0,
        MouseClick = 1,
        PlayerTouch = 2,
        PlayerInRange = 4,
        SerTraceOccur = 8,

        /// <summary>
        /// Equals 15, with every trigger flag set.
        /// </summary>
        All = MouseClick | PlayerTouch | PlayerInRange | SerTraceOccur
    }
}
