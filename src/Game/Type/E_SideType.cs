using UnityEngine;

namespace Game.Type
{
    /// <summary>
    /// 阵营类型
    /// </summary>
    public enum E_SideType
    {
        /// <summary>
        /// Starts at 1, so a zeroed field matches no side.
        /// </summary>
        My = 1,
        Player, //玩家
        FollowNpc, //随行NPC
    }
}
