// Stand-in for the Unity engine (AnimationCurve, Keyframe): keys evaluated by linear interpolation, clamped at the ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] m_Keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys)
        {
            var l = new List<Keyframe>(keys);
            l.Sort((a, b) => a.time.CompareTo(b.time));
            m_Keys = l.ToArray();
        }
        /// <summary>
        /// Keys are joined by straight lines here, while Unity follows each key's tangents, so
        /// values between keys can differ from the engine's.
        /// </summary>
        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    return span <= 0 ? k[i].value : Mathf.LerpUnclamped(k[i - 1].value, k[i].value, (time - k[i - 1].time) / span);
                }
            return k[k.Length - 1].value;
        }
    }
}
