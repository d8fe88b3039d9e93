// The host's commands (see README): frames, keys, axes, mouse, a gamepad plugged in, NGUI clicks and typing,
// IMGUI buttons and text fields, level loads, and what `show` and `get` print.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        public void Run(string line)
        {
            // Blank lines and lines starting with "#" do nothing, so scripts can hold comments.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // Only the first space splits, so the command's argument text keeps its own spaces.
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                // Any exception prints "! command: message" and the caller goes on to the next
                // line; one failing line does not end a script.
                this.Execute(words[0], rest);
            }
            catch (Exception e)
            {
                this.output.WriteLine("! " + words[0] + ": " + e.Message);
            }
        }

        void Execute(string command, string rest)
        {
            // Empty entries are dropped, so repeated spaces do not shift the arguments. Commands
            // taking object names use rest whole, since names may hold spaces.
            string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "frames":
                    Engine.Frames(int.Parse(args[0]));
                    break;
                case "key":
                    // Key names match KeyCode in any case; the second number defaults to 1.
                    Input.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true), args.Length > 1 ? int.Parse(args[1]) : 1);
                    break;
                case "axis":
                    // The axis name is everything before the last space and the value is the last
                    // word. With no space, Substring(0, -1) throws and the line reports an error.
                    Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), float.Parse(args[args.Length - 1], CultureInfo.InvariantCulture));
                    break;
                case "mouse":
                    Input.SetMousePosition(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
                    // A third word "down" presses button 0 and any other word releases it. With no
                    // third word the button stays as it was.
                    if (args.Length > 2)
                    {
                        Input.SetMouseButton(0, args[2] == "down");
                    }
                    break;
                case "click":
                    UICamera.Click(Visible(rest));
                    break;
                case "type":
                    this.Type(rest);
                    break;
                case "gui":
                    int nth;
                    // "gui 2 OK" presses the second button captioned "OK". A single number alone
                    // is taken as the caption.
                    if (args.Length > 1 && int.TryParse(args[0], out nth))
                    {
                        GUI.PressButton(rest.Substring(args[0].Length).Trim(), nth);
                    }
                    else
                    {
                        GUI.PressButton(rest, 1);
                    }
                    break;
                case "joystick":
                    // An empty name leaves no joystick names at all.
                    Input.SetJoystickNames(rest.Length == 0 ? new string[0] : new[] { rest });
                    break;
                case "load":
                    Application.LoadLevel(rest);
                    break;
                case "show":
                    this.Show();
                    break;
                case "get":
                    this.Get(rest);
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        /// <summary>A GameObject by its full path from a root object, active or not.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in Engine.AllGameObjects())
            {
                // Only root objects can match the first segment. Transform.Find walks the rest and
                // also reaches inactive children. With same-named roots, the first whose path
                // resolves wins.
                if (go.transform.parent == null && go.name == parts[0])
                {
                    Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null)
                    {
                        return t.gameObject;
                    }
                }
            }
            throw new ArgumentException("no object at " + path);
        }

        static GameObject Visible(string path)
        {
            GameObject go = Find(path);
            if (!go.activeInHierarchy)
            {
                throw new ArgumentException(path + " is not shown");
            }
            return go;
        }

        public static string PathOf(Transform t)
        {
            // The inverse of Find: "UI Root/Camera/MainMenu".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        void Type(string rest)
        {
            // "type #N text" fills the IMGUI text field numbered N; with no text the field gets
            // "".
            if (rest.StartsWith("#"))
            {
                string[] field = rest.Substring(1).Split(new[] { ' ' }, 2);
                GUI.TypeText(int.Parse(field[0]), field.Length > 1 ? field[1] : "");
                return;
            }
            int split = LongestPathPrefix(rest);
            GameObject go = Visible(rest.Substring(0, split));
            // The text starts after the single space that ends the path.
            string text = split < rest.Length ? rest.Substring(split + 1) : "";
            UIPopupList popup = go.GetComponent<UIPopupList>();
            UISlider slider = go.GetComponent<UISlider>();
            if (popup != null)
            {
                // A popup only takes one of its own items.
                popup.value = popup.items.Contains(text) ? text : throw new ArgumentException("no item " + text);
            }
            else if (slider != null)
            {
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            }
            else
            {
                go.GetComponent<UIInput>().value = text;
            }
        }

        /// <summary>Object names may hold spaces ("UI Root"): the path is the longest prefix that names an object.</summary>
        static int LongestPathPrefix(string text)
        {
            // The longest candidate is tried first, so an object named "Foo bar" wins over "Foo".
            // Cuts fall only at spaces or at the end.
            for (int i = text.Length; i > 0; i--)
            {
                if (i == text.Length || text[i] == ' ')
                {
                    try
                    {
                        Find(text.Substring(0, i));
                        return i;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            throw new ArgumentException("no object at " + text);
        }

        void Show()
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                UILabel label = go.GetComponent<UILabel>();
                // Disabled labels are skipped, but inputs are printed whether enabled or not.
                if (label != null && label.enabled)
                {
                    this.output.WriteLine(PathOf(go.transform) + ": " + label.text);
                }
                UIInput input = go.GetComponent<UIInput>();
                if (input != null)
                {
                    this.output.WriteLine(PathOf(go.transform) + " [input]: " + input.value);
                }
            }
            foreach (GUI.Entry entry in GUI.Drawn)
            {
                this.output.WriteLine(entry.ToString());
            }
        }

        void Get(string rest)
        {
            // "path Component.member.member": the path may hold spaces, and the last word names
            // the component and the chain of members.
            int split = rest.LastIndexOf(' ');
            GameObject go = Find(rest.Substring(0, split));
            string[] member = rest.Substring(split + 1).Split('.');
            object value = go.GetComponent(member[0]);
            if (value == null)
            {
                throw new ArgumentException("no component " + member[0]);
            }
            for (int i = 1; i < member.Length; i++)
            {
                value = Member(value, member[i]);
            }
            this.output.WriteLine(rest + " = " + Format(value));
        }

        public static object Member(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            // The walk goes up the base types because private members of a base class are not
            // returned on the derived type. A field is preferred to a property of the same name.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    return f.GetValue(target);
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null)
                {
                    return p.GetValue(target);
                }
            }
            throw new ArgumentException("no member " + name + " on " + target.GetType().Name);
        }

        public static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }
            // A string is IEnumerable of chars but prints whole. Other collections print as "[a,
            // b]", nested ones recursively.
            if (value is string || !(value is IEnumerable))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            StringBuilder text = new StringBuilder("[");
            foreach (object item in (IEnumerable)value)
            {
                // Length above 1 means an item already follows the "[", so a separator goes first.
                text.Append(text.Length > 1 ? ", " : "").Append(Format(item));
            }
            return text.Append("]").ToString();
        }
    }
}
