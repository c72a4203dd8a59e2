// Stand-in of the Unity engine (ParticleSystem, ParticleEmitter, AnimationClip, AnimationCurve, Keyframe):
// written for this project's headless build, not the engine itself. No particles are simulated; values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;
    }

    public class ParticleEmitter : Component
    {
    }

    public class AnimationClip : Object
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float fTime, float fValue, float fInTangent, float fOutTangent)
        {
            time = fTime; value = fValue; inTangent = fInTangent; outTangent = fOutTangent;
        }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys { get { return m_Keys.ToArray(); } }

        // Cubic Hermite between the two keys around t (clamped to the first and last key).
        public float Evaluate(float t)
        {
            if (m_Keys.Count == 0) return 0f;
            if (t <= m_Keys[0].time) return m_Keys[0].value;
            if (t >= m_Keys[m_Keys.Count - 1].time) return m_Keys[m_Keys.Count - 1].value;
            int i = 1;
            while (m_Keys[i].time < t) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
