/*
 * Width and height radii of an NPC trace, stored as unsigned 16-bit values.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 垂直走向类型
    /// </summary>
    public struct FSVerTraceNode
    {
        [UnityEngine.SerializeField]
        public ushort NPCTraceRadiusW;
        public ushort NPCTraceRadiusH;
    }
}
