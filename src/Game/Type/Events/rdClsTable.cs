/*
 * Icon index entry with event number, background number, count and position, all of them ushort.
 */
using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 图标索引
    /// </summary>
    public struct rdClsTable
    {
        [UnityEngine.SerializeField]
        public ushort EveNo;
        public ushort BGroundNo;
        public ushort Num;
        public ushort Pos;
    }
}
