/*
 * Sleep display states, numbered 0 to 3 in declared order.
 */
using UnityEngine;

namespace Game.Type
{
    public enum E_SleepState
    {
        None,
        Black,
        Sleep,
        ZZZ
    }
}
