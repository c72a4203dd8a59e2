/*
 * Callbacks for a float tween: start, completion and an update that gets a float.
 */
using UnityEngine;
using System;

namespace Game.Type
{
    public interface iTweenFloatToInterface
    {
        void OniTweenStart();
        void OniTweenComplete();
        void OniTweenUpdate(float fParameter);
    }
}
