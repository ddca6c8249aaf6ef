// The start's typed commands: frames, call, tap, press, set, pause, resume, touch, screen, quit (one a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Reads one typed command at a time and carries it out against the running scene. Paths are
    /// resolved to GameObjects, and components are reached through reflection. Every failure is
    /// printed to output rather than thrown, so the caller's loop keeps going until "quit".
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Receives the error messages, the unknown-command notices and the screen dumps.
        /// </summary>
        readonly TextWriter output;

        public Shell(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>Runs one command line; false once the player quits.</summary>
        public bool Run(string line)
        {
            List<string> words = Split(line);
            // Blank lines and lines whose first word starts with "#" do nothing and keep the shell
            // running. Quotes are stripped before this check, so a quoted "#x" is skipped too.
            if (words.Count == 0 || words[0].StartsWith("#")) return true;
            // A command given too few words, such as "tap" with no path, fails on the list index
            // inside this block. That failure is reported like any other error.
            try
            {
                switch (words[0])
                {
                    case "frames":
                        // With no count, one frame is advanced. A count that is not an integer
                        // throws FormatException, which is caught below.
                        EngineHost.Frames(words.Count > 1 ? int.Parse(words[1]) : 1);
                        break;
                    case "call":
                        if (words.Count < 3) throw new ArgumentException("usage: call PATH METHOD [ARG ...]");
                        // Everything after the method name is passed as a string. Each argument is
                        // converted to its parameter's type by Convert.
                        Call(FindShown(words[1]), words[2], words.Skip(3).ToList());
                        break;
                    case "tap":
                        EngineHost.Tap(FindShown(words[1]), UICamera.currentCamera);
                        break;
                    case "press":
                        if (words.Count < 3) throw new ArgumentException("usage: press X Y");
                        // Coordinates are parsed with the invariant culture, so "1.5" reads the
                        // same in every locale, and z is always 0.
                        EngineHost.Press(new Vector3((float)Convert(words[1], typeof(float)), (float)Convert(words[2], typeof(float)), 0));
                        break;
                    case "set":
                        if (words.Count < 4) throw new ArgumentException("usage: set PATH FIELD VALUE");
                        // Find is used here rather than FindShown, so fields can also be set on
                        // inactive objects.
                        Set(Find(words[1]), words[2], words[3]);
                        break;
                    case "pause":
                    case "resume":
                        EngineHost.ApplicationPause(words[0] == "pause");
                        break;
                    case "touch":
                        // Both coordinates are needed for a position. "touch" or "touch 5" passes
                        // null.
                        EngineHost.Touch(words.Count > 2 ? new Vector2((float)Convert(words[1], typeof(float)), (float)Convert(words[2], typeof(float))) : (Vector2?)null);
                        break;
                    case "screen":
                        // Without a path, every root is dumped.
                        output.Write(Screen(words.Count > 1 ? words[1] : null));
                        break;
                    case "quit":
                        return false;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // TargetInvocationException wrappers from reflection are peeled off first. The
                // message shown is the one thrown inside the invoked method.
                output.WriteLine("error: " + e.Message);
            }
            return true;
        }

        static GameObject Find(string path)
        {
            GameObject go = EngineHost.FindPath(path);
            // FindPath's null becomes an exception here, so no caller ever handles a null object.
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        /// <summary>What a finger can press: an object shown on screen (active in the hierarchy).</summary>
        static GameObject FindShown(string path)
        {
            GameObject go = Find(path);
            if (!go.activeInHierarchy) throw new ArgumentException(path + " is not shown");
            return go;
        }

        /// <summary>Calls a public method of a component on the object, as a wired NGUI button does.</summary>
        public static object Call(GameObject go, string method, List<string> args)
        {
            // The search walks components in GetComponents order, then methods in reflection
            // order. The first name match whose parameters fit is invoked, and no later overload
            // is tried.
            foreach (Component c in go.GetComponents<Component>())
            {
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    // A method fits when it has at least as many parameters as arguments and every
                    // parameter past the supplied ones is optional. For example, Foo(int a, string
                    // b = "x") fits one argument but not zero, because a has no default.
                    if (m.Name != method || ps.Length < args.Count || ps.Skip(args.Count).Any(p => !p.IsOptional)) continue;
                    // Supplied arguments are converted, and the trailing optional parameters take
                    // their declared defaults.
                    object[] values = ps.Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                    return m.Invoke(c, values);
                }
            }
            throw new ArgumentException("no public method " + method + " with " + args.Count + " arguments on " + go.name);
        }

        /// <summary>Assigns a public field of a component on the object, as the Inspector does.</summary>
        static void Set(GameObject go, string field, string value)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                // Only public instance fields are searched, never properties. The first component
                // that declares the name wins.
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType)); return; }
            }
            throw new ArgumentException("no public field " + field + " on " + go.name);
        }

        /// <summary>
        /// The checks run in order, so string is matched before the class test and GameObject
        /// before the Component test. A Component-typed argument such as "UI Root/Button" is looked
        /// up as an object, and its component of that type is returned. Other class types read a
        /// field from the named object, and the remaining types go through ChangeType, so "true"
        /// becomes a bool.
        /// </summary>
        static object Convert(string arg, Type type)
        {
            if (type == typeof(string)) return arg;
            if (type == typeof(GameObject)) return Find(arg);
            if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type);
            if (type.IsEnum) return Enum.Parse(type, arg);
            if (type.IsClass) return FieldOf(Find(arg), type);
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A data argument: the value of the field of that type on a component of the object (an EventDelegate parameter bound to obj.field).</summary>
        static object FieldOf(GameObject go, Type type)
        {
            foreach (Component c in go.GetComponents<Component>())
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (f.FieldType == type) return f.GetValue(c);
            throw new ArgumentException("no " + type.Name + " field on " + go.name);
        }

        /// <summary>The renderer's stand-in: each active object under path with its label text, sprite, input value or immediate-GUI labels.</summary>
        public static string Screen(string path)
        {
            var sb = new StringBuilder();
            IEnumerable<GameObject> tops = path == null ? EngineHost.Roots : new[] { Find(path) };
            foreach (GameObject top in tops)
                Print(top.transform, path == null ? top.name : path, sb);
            return sb.ToString();
        }

        static void Print(Transform t, string path, StringBuilder sb)
        {
            // Returning here skips the whole inactive subtree, children included.
            if (!t.gameObject.activeInHierarchy) return;
            t.TryGetComponent(out UIInput input);
            t.TryGetComponent(out UILabel label);
            t.TryGetComponent(out UISprite sprite);
            // An input's value takes precedence over a label on the same object. The sprite line
            // is printed independently of both.
            if (input != null) sb.AppendLine(path + " [input] " + input.value);
            else if (label != null) sb.AppendLine(path + " \"" + label.text + "\"");
            if (sprite != null) sb.AppendLine(path + " [sprite] " + sprite.spriteName);
            foreach (string text in EngineHost.GuiLabels(t.gameObject)) sb.AppendLine(path + " [gui] " + text);
            // several rows of one name print as NAME#N, the form that reaches the N-th
            List<Transform> live = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject).ToList();
            // Numbering is 1-based in child order. Children A, B, A print as A#1, B and A#2.
            var count = live.GroupBy(c => c.name).ToDictionary(g => g.Key, g => g.Count());
            var seen = new Dictionary<string, int>();
            foreach (Transform c in live)
            {
                seen[c.name] = seen.GetValueOrDefault(c.name) + 1;
                Print(c, path + "/" + c.name + (count[c.name] > 1 ? "#" + seen[c.name] : ""), sb);
            }
        }

        /// <summary>Splits a line into words; "double quotes" keep spaces (paths such as "UI Root/...").</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            // Quotes toggle quoting and are dropped, so a"b c"d becomes the single word ab cd. An
            // unclosed quote runs to the end of the line.
            foreach (char ch in line.Trim())
            {
                // Setting any here makes "" produce an empty word, rather than being lost.
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    // Runs of spaces outside quotes separate words, with no empty words between
                    // them.
                    if (any) words.Add(sb.ToString());
                    sb.Clear(); any = false;
                }
                else { sb.Append(ch); any = true; }
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
    }
}
