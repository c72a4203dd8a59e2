/*
 * Byte picture size codes 0 to 2. The numbers in the names are not the values.
 */
using UnityEngine;

namespace Game.Type.Role
{
    /// <summary>
    /// 读取ＪＭＡ图档的断行插入枚举 //字与字之间插入换行字约3.5PIXEL-->按汉字大小扩大1.45倍为5PIXEL
    /// </summary>
    public enum E_JmaPicSize : byte
    {
        _128 = 0,
        _256 = 1,
        _99 = 2,
    }
}
