/*
 * Where a source asset comes from: None 0, _Resource 1, _Download 2.
 */
using UnityEngine;

namespace Game.Type
{
    public enum E_SrcFrom
    {
        None,
        _Resource,      //内建的预置物件
        _Download,      //在资源目录下的档案，需要做档名转换
    }
}
