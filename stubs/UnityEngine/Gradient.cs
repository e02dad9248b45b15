// Stand-in for the Unity engine's Gradient and GradientColorKey (colour keys over 0..1, blended linearly; nothing from the engine's maker copied).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] gradientKeys = new GradientColorKey[0];

        // The keys in time order. Setting them sorts a copy.
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])gradientKeys.Clone(); }
            set
            {
                List<GradientColorKey> sorted = new List<GradientColorKey>(value ?? new GradientColorKey[0]);
                sorted.Sort((a, b) => a.time.CompareTo(b.time));
                gradientKeys = sorted.ToArray();
            }
        }

        // The colour at time (alpha included), blended between the keys either side of it; before
        // the first key and after the last the colour holds. No keys: white.
        public Color Evaluate(float time)
        {
            if (gradientKeys.Length == 0)
            {
                return Color.white;
            }
            if (time <= gradientKeys[0].time)
            {
                return gradientKeys[0].color;
            }
            GradientColorKey last = gradientKeys[gradientKeys.Length - 1];
            if (time >= last.time)
            {
                return last.color;
            }
            for (int i = 1; i < gradientKeys.Length; i++)
            {
                GradientColorKey after = gradientKeys[i];
                if (time <= after.time)
                {
                    GradientColorKey before = gradientKeys[i - 1];
                    float span = after.time - before.time;
                    if (span <= 0f)
                    {
                        return after.color;
                    }
                    float t = (time - before.time) / span;
                    Color c0 = before.color;
                    Color c1 = after.color;
                    return new Color(c0.r + (c1.r - c0.r) * t, c0.g + (c1.g - c0.g) * t, c0.b + (c1.b - c0.b) * t, c0.a + (c1.a - c0.a) * t);
                }
            }
            return last.color;
        }
    }
}
