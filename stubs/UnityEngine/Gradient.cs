// Stand-in for the Unity engine's Gradient: the game's gradients are set in its scenes, which are not written, so each is the engine's default gradient, white over 0..1 (nothing from the engine's maker copied).
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time)
        {
            return Color.white;
        }
    }
}
