// Replaces the NGUI user interface library (RealTime: time that Time.timeScale does not slow down):
// own code written from the callers in src/.
using UnityEngine;

public static class RealTime
{
    static float s_fLast = -1f;
    static float s_fDelta;
    static int s_iFrame = -1;

    /// <summary>Seconds since start-up, not scaled.</summary>
    public static float time { get { return Time.realtimeSinceStartup; } }

    /// <summary>Unscaled seconds between the previous frame and this one (0 on the first use).</summary>
    public static float deltaTime
    {
        get
        {
            if (s_iFrame != Time.frameCount)
            {
                float f = Time.realtimeSinceStartup;
                s_fDelta = s_fLast < 0f ? 0f : f - s_fLast;
                s_fLast = f;
                s_iFrame = Time.frameCount;
            }
            return s_fDelta;
        }
    }
}
