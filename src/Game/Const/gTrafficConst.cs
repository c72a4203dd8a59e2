/*
 * Holds two fixed seat heights for vehicles: the unraised zero position and a position raised 20
 * units on Y.
 */
using UnityEngine;

namespace Game.Const
{
    /// <summary>
    /// 交通工具的座位位置
    /// </summary>
    public static class gTrafficConst
    {
        public static readonly Vector3 C_OrgPos = Vector3.zero;             //原高度
        public static readonly Vector3 C_HeightPos = new Vector3(0f, 20f, 0f);  //升高的位置
    }
}
