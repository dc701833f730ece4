// Stand-in for the Unity engine: input, fed by the host with the names of what is held and the mouse position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>Host: held now, of Left, Right, Jump, Escape, Mouse0 and Mouse1.</summary>
        public static HashSet<string> held = new HashSet<string>();
        public static Vector3 mousePosition;
        static HashSet<string> s_Before = new HashSet<string>(), s_Down = new HashSet<string>();

        internal static void NextFrame()
        {
            s_Down = new HashSet<string>(held.Except(s_Before));
            s_Before = new HashSet<string>(held);
        }

        /// <summary>Host: lets go of everything, so that the next hold begins a press.</summary>
        public static void ReleaseAll()
        {
            held.Clear();
            s_Before.Clear();
        }

        public static float GetAxisRaw(string axisName)
        {
            return axisName == "Horizontal" ? (held.Contains("Right") ? 1f : 0f) - (held.Contains("Left") ? 1f : 0f) : 0f;
        }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_Down.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key.ToString()); }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains("Mouse" + button); }
    }
}
