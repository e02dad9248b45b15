// Stand-in for the Unity engine's AnimationCurve and Keyframe (a curve of (time, value) keys, linear between them; nothing from the engine's maker copied).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private readonly Keyframe[] curveKeys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        // The keys are kept in time order.
        public AnimationCurve(params Keyframe[] keys)
        {
            curveKeys = keys.OrderBy(k => k.time).ToArray();
        }

        // Straight lines between keys; before the first key and after the last the value holds.
        // An empty curve is 0 everywhere.
        public float Evaluate(float time)
        {
            if (curveKeys.Length == 0)
            {
                return 0f;
            }
            if (time <= curveKeys[0].time)
            {
                return curveKeys[0].value;
            }
            Keyframe last = curveKeys[curveKeys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            for (int i = 1; i < curveKeys.Length; i++)
            {
                Keyframe after = curveKeys[i];
                if (time <= after.time)
                {
                    Keyframe before = curveKeys[i - 1];
                    float span = after.time - before.time;
                    if (span <= 0f)
                    {
                        return after.value;
                    }
                    return before.value + (after.value - before.value) * ((time - before.time) / span);
                }
            }
            return last.value;
        }
    }
}
