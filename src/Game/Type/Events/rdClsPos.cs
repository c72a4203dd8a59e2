using Game.Type;

namespace Game.Type.Events
{
    /// <summary>
    /// 开始位置图标对应
    /// </summary>
    public struct rdClsPos
    {
        [UnityEngine.SerializeField]
        public uint NpcBgn;
        /// <summary>
        /// Ten fields share this declaration, so there are eleven start fields in all. Their order
        /// differs from the E_ClsType numbering.
        /// </summary>
        public uint DoorBgn,
            MineBgn,
            GoodsBgn,
            EventBgn,
            GroupBgn,
            CvyBgn,
            ItrBgn,
            BattleBgn,
            LeadEveBgn,
            LeadGroupBgn;
    }
}
