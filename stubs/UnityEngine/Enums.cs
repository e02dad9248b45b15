// Stand-in for the Unity engine's small enums (KeyCode, ForceMode2D, RigidbodyConstraints, RuntimePlatform, ScreenOrientation, TextAnchor; nothing from the engine's maker copied).
using System;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 1 << 1,
        FreezePositionZ = 1 << 3
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4
    }
}
