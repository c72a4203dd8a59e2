/*
 * Multi-sound kinds, with only two values: None 0 and SEB 1.
 */
using UnityEngine;

namespace Game.Type
{
    public enum E_MutiSoundKind
    {
        None,

        SEB,
    }
}
