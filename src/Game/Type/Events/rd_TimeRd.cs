/*
 * Two byte-wide date and time points, with a day/night kind and a comparison kind.
 */
using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 时间计算用
    /// </summary>
    public struct rd_TimeRd
    {
        [UnityEngine.SerializeField]
        public byte Kind;  //昼夜选择
        /// <summary>
        /// Year is a byte, like the other parts, so it can hold at most 255.
        /// </summary>
        public byte Year1, Month1, Day1, Hour1, Min1, Sec1;
        public byte Year2, Month2, Day2, Hour2, Min2, Sec2;
        public byte Kind2;  // >= or <=
    }
}
