/*
 * Rectangle for an NPC trace, given as top, left, width and height in ints.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 走向类型
    /// </summary>
    public struct FTraceNode
    {
        [UnityEngine.SerializeField]
        public int NPCTraceTop;
        public int NPCTraceLeft;
        public int NPCTraceWidth;
        public int NPCTraceHeight;
    }

}
