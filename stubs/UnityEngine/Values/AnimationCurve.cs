// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve of keys evaluated by cubic Hermite segments.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        Keyframe[] mKeys;

        // A copy of the keys, sorted by time.
        public AnimationCurve(params Keyframe[] keys)
        {
            mKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time));
        }

        // Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }

        // Flat tangents at both ends: smooth start and stop.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        // Value at time; held at the first/last key outside the keys' range.
        public float Evaluate(float time)
        {
            if (mKeys.Length == 0)
            {
                return 0f;
            }
            if (time <= mKeys[0].time)
            {
                return mKeys[0].value;
            }
            int i = 1;
            while (i < mKeys.Length && mKeys[i].time < time)
            {
                i++;
            }
            if (i == mKeys.Length)
            {
                return mKeys[i - 1].value;
            }
            Keyframe k0 = mKeys[i - 1], k1 = mKeys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return dt <= 0f ? k1.value : k0.value;
            }
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
