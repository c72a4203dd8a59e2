/*
 * Status changes for a role: hide, show, ride, grow and lie.
 */
namespace Game.Type.Events
{
    /// <summary>
    /// 人物状态
    /// </summary>
    public struct FRoleStatus
    {
        [UnityEngine.SerializeField]
        public bool ToHide;
        public bool ToVisible;
        /// <summary>
        /// This is a ushort and not a bool, so it holds a ride value rather than a flag.
        /// </summary>
        public ushort ToRide;
        public bool ToGrow;
        public bool ToLie;
    }
}
