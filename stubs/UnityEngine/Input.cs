// Stand-in for the Unity engine's Input (and the phone keyboard flag): the host sets the mouse and keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], wanted = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysWanted = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        /// <summary>The pointer's screen position; the host sets it.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: holds (true) or releases (false) a mouse button from the next frame on.</summary>
        public static void SetMouseButton(int button, bool pressed) { wanted[button] = pressed; }
        /// <summary>Host: the key is pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) { keysWanted.Add(key); }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = wanted[i] && !held[i]; up[i] = !wanted[i] && held[i]; held[i] = wanted[i]; }
            keysDown.UnionWith(keysWanted);
            keysWanted.Clear();
        }
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            keysDown.Clear();
        }
        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) held[i] = wanted[i] = down[i] = up[i] = false;
            keysWanted.Clear(); keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}
