// Stand-in for UnityEngine.Input (Unity 4 API). There is no Input Manager: the host holds keys for a number
// of frames and sets axes and buttons by name; an axis it never set reads 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> heldFrames = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> axesBefore = new Dictionary<string, float>();
        static readonly bool[] mouseNow = new bool[3];
        static readonly bool[] mouseBefore = new bool[3];
        static readonly bool[] mouseHost = new bool[3];
        static string[] joysticks = new string[0];

        public static Vector3 mousePosition { get; private set; }

        // ------------------------------------------------------------ fed by the host

        /// <summary>Holds a key down for the next <paramref name="frames"/> frames.</summary>
        public static void HoldKey(KeyCode key, int frames) { heldFrames[key] = frames; }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0f); }

        public static void SetMouseButton(int button, bool down) { mouseHost[button] = down; }

        public static void SetJoystickNames(params string[] names) { joysticks = names; }

        internal static void Reset()
        {
            heldFrames.Clear();
            held.Clear();
            heldBefore.Clear();
            axes.Clear();
            axesBefore.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseNow[i] = mouseBefore[i] = mouseHost[i] = false;
            }
            joysticks = new string[0];
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            held.Clear();
            foreach (KeyValuePair<KeyCode, int> pair in new List<KeyValuePair<KeyCode, int>>(heldFrames))
            {
                if (pair.Value > 0)
                {
                    held.Add(pair.Key);
                    heldFrames[pair.Key] = pair.Value - 1;
                }
                else
                {
                    heldFrames.Remove(pair.Key);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                mouseNow[i] = mouseHost[i];
            }
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            axesBefore.Clear();
            foreach (KeyValuePair<string, float> pair in axes)
            {
                axesBefore[pair.Key] = pair.Value;
            }
            for (int i = 0; i < 3; i++)
            {
                mouseBefore[i] = mouseNow[i];
            }
        }

        // ------------------------------------------------------------ Unity's API

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

        /// <summary>
        /// An axis the host never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis missing from the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>
        /// A button is any axis name whose value is not 0, so an unset name reads false; Unity
        /// throws an ArgumentException for a button missing from the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0f; }

        public static bool GetButtonUp(string buttonName) { return !GetButton(buttonName) && WasButton(buttonName); }

        static bool WasButton(string name)
        {
            float value;
            return axesBefore.TryGetValue(name, out value) && value != 0f;
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode key in held)
                {
                    if (!heldBefore.Contains(key))
                    {
                        return true;
                    }
                }
                for (int i = 0; i < 3; i++)
                {
                    if (GetMouseButtonDown(i))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool GetMouseButton(int button) { return mouseNow[button]; }

        public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mouseBefore[button]; }

        public static bool GetMouseButtonUp(int button) { return !mouseNow[button] && mouseBefore[button]; }

        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
    }
}
