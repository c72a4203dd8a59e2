/*
 * Extra message syntax kinds: None 0, PlaySEB 1, BigFace 2.
 */
using UnityEngine;

namespace Game.Type
{
    /// <summary>
    /// 额外的消息语法
    /// </summary>
    public enum E_MsgSyntaxExtraKind
    {
        None,

        PlaySEB,
        
        BigFace,

    }

}
