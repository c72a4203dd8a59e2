/*
 * Delegate types for callbacks that return void. Each takes either no argument, a byte, a Vector3,
 * a Vector2 or a UISprite.
 */
using UnityEngine;

namespace Game.Type
{
    public delegate void ProcOfVoid();

    public delegate void ProcOfVoidWithByte(byte byValue);

    public delegate void ProcOfVoidWithV3(Vector3 v3);

    public delegate void ProcOfVoidWithV2(Vector2 v2);

    public delegate void ProcOfVoidWihtSprite(UISprite uisprite);
}
