/*
 * X and Y motion values for one NPC motion node.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 动作类型
    /// </summary>
    public struct FMotionNode
    {
        [UnityEngine.SerializeField]
        public int NPCMotionX;
        public int NPCMotionY;
    }
}
