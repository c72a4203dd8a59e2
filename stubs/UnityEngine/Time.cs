// Stand-in of the Unity engine (UnityEngine.Time): written for this project's headless build, not the engine itself.
// Engine.Step advances it by each frame's time.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_fTime, s_fDeltaTime, s_fLevelLoadTime, s_fRealBase, s_fRealLast;
        internal static int s_iFrameCount;
        internal static Stopwatch s_swFrame = Stopwatch.StartNew();

        public static float time { get { return s_fTime; } }
        public static float deltaTime { get { return s_fDeltaTime; } }
        public static int frameCount { get { return s_iFrameCount; } }
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get { return s_fTime - s_fLevelLoadTime; } }
        // 不受 timeScale 影響: 各幀時間的總和, 加上本幀已經過的實際時間
        public static float realtimeSinceStartup
        {
            get
            {
                float f = s_fRealBase + (float)s_swFrame.Elapsed.TotalSeconds;
                if (f < s_fRealLast) f = s_fRealLast;
                s_fRealLast = f;
                return f;
            }
        }

        internal static void Advance(float fDelta)
        {
            s_fRealBase = System.Math.Max(s_fRealBase + fDelta, s_fRealLast);
            s_swFrame.Restart();
            // Not capped by a maximum delta, unlike Unity, which limits deltaTime to
            // Time.maximumDeltaTime.
            s_fDeltaTime = fDelta * timeScale;
            s_fTime += s_fDeltaTime;
            s_iFrameCount++;
        }
        internal static void Reset()
        {
            s_fTime = s_fDeltaTime = s_fLevelLoadTime = s_fRealBase = s_fRealLast = 0f;
            s_iFrameCount = 0;
            timeScale = 1f;
            s_swFrame.Restart();
        }
    }
}
