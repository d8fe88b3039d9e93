// Stand-in for UnityEngine.GUI (Unity 4 API): each OnGUI pass records what it would draw (GUI.Drawn); the host
// presses a button or toggle by its text and rank among the matches (PressButton) and types into a text field by
// number (TypeText).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>One thing an OnGUI pass drew.</summary>
        public sealed class Entry
        {
            /// <summary>"label", "box", "button", "toggle", "textfield" or "textarea".</summary>
            public string kind;
            public string text;
            /// <summary>A toggle's state after the pass.</summary>
            public bool value;
            /// <summary>Screen rectangle (groups applied); zero for GUILayout entries.</summary>
            public Rect rect;
            /// <summary>Text fields and areas are numbered in drawing order from 0 (GUI.TypeText's number); -1 for others.</summary>
            public int field = -1;
            /// <summary>The behaviour whose OnGUI drew it, and its GameObject's path ("Root/Child").</summary>
            public MonoBehaviour behaviour;
            public string owner;

            public override string ToString()
            {
                string what = this.kind == "toggle" ? this.kind + (this.value ? " [x]" : " [ ]") : this.field >= 0 ? this.kind + " #" + this.field : this.kind;
                return this.owner + ": " + what + " \"" + this.text + "\"";
            }
        }

        static readonly GUISkin defaultSkin = new GUISkin();
        static GUISkin currentSkin = defaultSkin;
        static List<Entry> drawing = new List<Entry>();
        static readonly List<Vector2> groups = new List<Vector2>();
        static string pendingPress;
        static string press;
        static int pendingSkip;
        static int pressSkip;
        static Dictionary<int, string> pendingTyped = new Dictionary<int, string>();
        static Dictionary<int, string> typed = new Dictionary<int, string>();
        static int fieldCount;

        /// <summary>What the last OnGUI pass drew, in drawing order.</summary>
        public static List<Entry> Drawn { get; private set; } = new List<Entry>();

        /// <summary>On the next OnGUI pass the `nth` (from 1) button or toggle whose text contains `text` is clicked
        /// (the button returns true, the toggle flips), once. True when the last pass drew that many.</summary>
        public static bool PressButton(string text, int nth)
        {
            pendingPress = text;
            pendingSkip = nth - 1;
            return Drawn.FindAll(e => (e.kind == "button" || e.kind == "toggle") && e.text != null && e.text.Contains(text)).Count >= nth;
        }

        /// <summary>On the next OnGUI pass text field (or area) number `field` (see Entry.field) returns `text`,
        /// once; the script keeps it from there. True when the last pass drew that field.</summary>
        public static bool TypeText(int field, string text)
        {
            pendingTyped[field] = text;
            return Drawn.Exists(e => e.field == field);
        }

        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value ?? defaultSkin; }
        }

        public static void Label(Rect position, string text) { Record("label", text, position); }

        public static void Box(Rect position, string text) { Record("box", text, position); }

        public static bool Button(Rect position, string text) { return Click("button", text, position); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            bool clicked = Pressed(text);
            Entry entry = Record("toggle", text, position);
            entry.value = clicked ? !value : value;
            return entry.value;
        }

        public static string TextField(Rect position, string text) { return Field("textfield", text, position); }

        public static string TextField(Rect position, string text, GUIStyle style) { return Field("textfield", text, position); }

        public static string TextArea(Rect position, string text) { return Field("textarea", text, position); }

        public static void BeginGroup(Rect position)
        {
            Vector2 offset = groups.Count > 0 ? groups[groups.Count - 1] : Vector2.zero;
            groups.Add(offset + new Vector2(position.x, position.y));
        }

        public static void EndGroup()
        {
            if (groups.Count == 0)
            {
                Debug.LogError("You are popping more GUIClips than you are pushing. Make sure they are balanced.");
                return;
            }
            groups.RemoveAt(groups.Count - 1);
        }

        internal static bool Click(string kind, string text, Rect position)
        {
            bool clicked = Pressed(text);
            Record(kind, text, position);
            return clicked;
        }

        static bool Pressed(string text)
        {
            if (press != null && text != null && text.Contains(press) && pressSkip-- == 0)
            {
                press = null;
                return true;
            }
            return false;
        }

        static string Field(string kind, string text, Rect position)
        {
            int number = fieldCount++;
            string value;
            if (typed.TryGetValue(number, out value))
            {
                typed.Remove(number);
                text = value;
            }
            Record(kind, text, position).field = number;
            return text;
        }

        internal static Entry Record(string kind, string text, Rect position)
        {
            if (groups.Count > 0)
            {
                Vector2 offset = groups[groups.Count - 1];
                position = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            }
            MonoBehaviour owner = Engine.CurrentBehaviour;
            Entry entry = new Entry { kind = kind, text = text ?? "", rect = position, behaviour = owner, owner = owner == null ? "" : PathOf(owner.transform) };
            drawing.Add(entry);
            return entry;
        }

        static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                path = p.name + "/" + path;
            }
            return path;
        }

        /// <summary>Before the frame's OnGUI pass: the host's press and typing become current.</summary>
        internal static void BeginFrame()
        {
            drawing = new List<Entry>();
            groups.Clear();
            fieldCount = 0;
            press = pendingPress;
            pressSkip = pendingSkip;
            pendingPress = null;
            typed = pendingTyped;
            pendingTyped = new Dictionary<int, string>();
        }

        /// <summary>After the pass: what it drew becomes GUI.Drawn; an unused press or typing is dropped.</summary>
        internal static void EndFrame()
        {
            Drawn = drawing;
            drawing = new List<Entry>();
            groups.Clear();
            press = null;
            typed.Clear();
        }

        internal static void Reset()
        {
            Drawn = new List<Entry>();
            drawing = new List<Entry>();
            groups.Clear();
            pendingPress = press = null;
            pendingTyped.Clear();
            typed.Clear();
            fieldCount = 0;
            currentSkin = defaultSkin;
            GUIUtility.hotControl = 0;
        }
    }
}
