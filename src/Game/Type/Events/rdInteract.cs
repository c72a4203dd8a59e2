/*
 * Interaction point with its number and link count, both ushort.
 */
using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 交互点信息
    /// </summary>
    public struct rdInteract
    {
        [UnityEngine.SerializeField]
        public ushort No;
        public ushort LinkNum;
    }
}
