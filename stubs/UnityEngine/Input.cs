// Stands in for UnityEngine.Input and KeyCode: the keys and tilt that the host feeds through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A,
        D,
        Escape,
        Keypad1,
        Keypad2,
        Keypad3,
        Keypad4,
        PageUp,
        PageDown
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 acceleration { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }
}
