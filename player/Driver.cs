/*
 * Drives the running scene as a person on the phone would: frames, touches, the back key, focus, presses of UI
 * controls (a method of a scene component), typing, screenshots, and a listing of the UI on screen.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Driver
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        // the Animator bools the scripts set on UI objects, shown after an object's line while true
        static readonly string[] animatorBools = { "up", "Up", "ColorBarUp", "StampBarUp", "shown", "showPrimary", "Waiting" };

        // Resets the engine to the folders given and builds the scene: Awake has run, Start comes with the first frame.
        public static void Load(string dataFolder, string resourcesFolder)
        {
            Host.Reset(dataFolder, resourcesFolder);
            Host.BeginLoad();
            Scene.Build();
            Host.EndLoad();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Host.QuitRequested; i++)
            {
                Host.Frame();
            }
        }

        public static void Wait(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / Host.FrameTime - 0.001f));
        }

        // A touch at a screen pixel (origin bottom left): down one frame, up the next.
        public static void Tap(float x, float y)
        {
            Gesture(0, new Vector2(x, y), new Vector2(x, y));
        }

        // Down at the start, steps frames of moves, up at the end.
        public static void Drag(float x1, float y1, float x2, float y2, int steps = 10)
        {
            Gesture(steps, new Vector2(x1, y1), new Vector2(x2, y2));
        }

        // Two fingers on a horizontal line through (x, y), from one distance apart to another.
        public static void Pinch(float x, float y, float fromDistance, float toDistance, int steps = 10)
        {
            Vector2 c = new Vector2(x, y), a = new Vector2(fromDistance / 2, 0), b = new Vector2(toDistance / 2, 0);
            Gesture(steps, c - a, c - b, c + a, c + b);
        }

        // Each finger moves from fingers[2i] to fingers[2i+1]: Began, steps frames of Moved, Ended. A touch that starts
        // on a collider sends OnMouseDown to its object first, as Unity does with the first finger.
        public static void Gesture(int steps, params Vector2[] fingers)
        {
            MouseDown(fingers[0]);
            Vector2[] previous = new Vector2[fingers.Length / 2];
            for (int frame = 0; frame <= steps + 1 && !Host.QuitRequested; frame++)
            {
                Touch[] touches = new Touch[previous.Length];
                for (int i = 0; i < touches.Length; i++)
                {
                    Vector2 a = fingers[2 * i], b = fingers[2 * i + 1];
                    Vector2 p = frame == 0 ? a : frame > steps ? b : a + (b - a) * ((float)frame / steps);
                    TouchPhase phase = frame == 0 ? TouchPhase.Began : frame > steps ? TouchPhase.Ended : TouchPhase.Moved;
                    touches[i] = new Touch { fingerId = i, position = p, deltaPosition = frame == 0 ? Vector2.zero : p - previous[i], phase = phase };
                    previous[i] = p;
                }
                Host.SetTouches(touches);
                Host.Frame();
            }
        }

        static void MouseDown(Vector2 screen)
        {
            if (Camera.main == null)
            {
                return;
            }
            Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
            Collider2D hit = null;
            foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && c.OverlapPoint(world) && (hit == null || c.transform.position.z < hit.transform.position.z))
                {
                    hit = c;
                }
            }
            if (hit != null)
            {
                hit.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static void Back()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
        }

        public static void Focus(bool focus)
        {
            Host.SendToAll("OnApplicationFocus", focus);
        }

        // An object by a path of names and child indices, e.g. "ColoringPages/0/image"; the first name is any active object's.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform t = null;
            foreach (Transform candidate in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (candidate.name == parts[0])
                {
                    t = candidate;
                    break;
                }
            }
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                int index;
                t = int.TryParse(parts[i], out index) ? (index < t.childCount ? t.GetChild(index) : null) : t.Find(parts[i]);
            }
            return t == null ? throw new ArgumentException("no object " + path) : t.gameObject;
        }

        // "Type" (the first active one) or "path:Type" (the one on that object).
        public static Component FindComponent(string target)
        {
            int colon = target.LastIndexOf(':');
            Type type = TypeNamed(target.Substring(colon + 1));
            Component c = colon < 0 ? (Component)UnityEngine.Object.FindObjectOfType(type) : Find(target.Substring(0, colon)).GetComponent(type);
            return c == null ? throw new ArgumentException("no " + target) : c;
        }

        static Type TypeNamed(string name)
        {
            foreach (Assembly a in new[] { typeof(Coloring).Assembly, typeof(GameObject).Assembly })
            {
                foreach (Type t in a.GetTypes())
                {
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            throw new ArgumentException("no component type " + name);
        }

        // A UI control's press: calls a public method of a scene component with no argument or one (a number,
        // true/false, an enum name, text, or a scene object by path), converted to the method's parameter.
        // A coroutine it returns is started on the component.
        public static object Press(string target, string method, string arg = null)
        {
            Component c = FindComponent(target);
            Exception last = new ArgumentException("no method " + method + " with " + (arg == null ? "no" : "one") + " argument on " + target);
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != (arg == null ? 0 : 1))
                {
                    continue;
                }
                object[] args;
                try
                {
                    args = arg == null ? new object[0] : new[] { Convert(arg, ps[0].ParameterType) };
                }
                catch (Exception e)
                {
                    last = e;
                    continue;
                }
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
                return result;
            }
            throw last;
        }

        static object Convert(string arg, Type type)
        {
            if (type == typeof(string))
            {
                return arg;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(arg);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, arg);
            }
            if (type == typeof(GameObject))
            {
                return Find(arg);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Find(arg).GetComponent(type) ?? throw new ArgumentException(arg + " has no " + type.Name);
            }
            return System.Convert.ChangeType(arg, type, inv);
        }

        // Typing into a text field: its Text takes the text, and its change event runs.
        public static void Type(string path, string text)
        {
            GameObject field = Find(path);
            field.GetComponent<Text>().text = text;
            field.GetComponent<ValueChanged>()?.listener(text);
        }

        public static void Screenshot(string file)
        {
            File.WriteAllBytes(file, Host.Screenshot().EncodeToPNG());
        }

        // The page and popup shown, then one line per active object with a Text or an Image: its path, its text or
        // sprite, and its colour. A popup's content (a child of the popups named after its type) is listed while it is open.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("page: ").Append(WindowManager.instance != null ? WindowManager.instance.ActivePage : "-")
                .Append("  popup: ").Append(PopupScreen.CurrentlyOpenPopup).Append('\n');
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null)
                {
                    List(t, t.name, sb);
                }
            }
            return sb.ToString();
        }

        static void List(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf || (t.parent != null && t.parent.GetComponent<PopupScreen>() != null && t.name != PopupScreen.CurrentlyOpenPopup.ToString()))
            {
                return;
            }
            Text text = t.GetComponent<Text>();
            Image image = t.GetComponent<Image>();
            Animator animator = t.GetComponent<Animator>();
            string bools = "";
            foreach (string b in animatorBools)
            {
                bools += animator != null && animator.GetBool(b) ? " {" + b + "}" : "";
            }
            if (text != null)
            {
                sb.Append(path).Append("  \"").Append(text.text).Append("\" ").Append(Hex(text.color)).Append(bools).Append('\n');
            }
            if (image != null)
            {
                sb.Append(path).Append("  [").Append(image.sprite != null ? image.sprite.name : "").Append("] ").Append(Hex(image.color)).Append(bools).Append('\n');
            }
            for (int i = 0; i < t.childCount; i++)
            {
                List(t.GetChild(i), path + "/" + t.GetChild(i).name, sb);
            }
        }

        static string Hex(Color c)
        {
            Color32 c32 = c;
            return "#" + c32.r.ToString("x2") + c32.g.ToString("x2") + c32.b.ToString("x2") + (c32.a == 255 ? "" : c32.a.ToString("x2"));
        }

        // the words of a line, the last of at most max words holding the rest, without surrounding quotes
        static string[] Words(string line, int max)
        {
            string[] w = line.Trim().Split((char[])null, max, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length > 0)
            {
                w[w.Length - 1] = w[w.Length - 1].Trim().Trim('"');
            }
            return w;
        }

        // One command line (see README); false when the app is to end.
        public static bool Run(string line)
        {
            string[] w = Words(line, int.MaxValue);
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                return !Host.QuitRequested;
            }
            Func<int, float> f = i => float.Parse(w[i], inv);
            try
            {
                switch (w[0])
                {
                    case "frames": Frames(int.Parse(w[1])); break;
                    case "wait": Wait(f(1)); break;
                    case "tap": Tap(f(1), f(2)); break;
                    case "drag": Drag(f(1), f(2), f(3), f(4), w.Length > 5 ? int.Parse(w[5]) : 10); break;
                    case "pinch": Pinch(f(1), f(2), f(3), f(4), w.Length > 5 ? int.Parse(w[5]) : 10); break;
                    case "back": Back(); break;
                    case "focus": Focus(w[1] == "on"); break;
                    // a touch on the ad banner, or on every interstitial shown from now on (off: they are closed)
                    case "click": if (w[1] == "banner") Host.ClickBanner(); else Host.ClickInterstitials = w[2] == "on"; break;
                    // the phone's screen changes size (e.g. its system bar shows or hides)
                    case "screen": Screen.width = int.Parse(w[1]); Screen.height = int.Parse(w[2]); break;
                    case "call":
                        w = Words(line, 4);
                        object result = Press(w[1], w[2], w.Length > 3 ? w[3] : null);
                        if (result != null && !(result is IEnumerator))
                        {
                            Console.WriteLine("= " + result);
                        }
                        break;
                    case "type": w = Words(line, 3); Type(w[1], w.Length > 2 ? w[2] : ""); break;
                    case "shot": Screenshot(w[1]); Console.WriteLine("screenshot " + Path.GetFullPath(w[1])); break;
                    case "show": Console.Write(Show()); break;
                    case "quit": return false;
                    default: Console.Error.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e)
            {
                // as in Unity, an exception in a press is printed and the app goes on
                Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException.ToString() : "error: " + e.Message);
            }
            return !Host.QuitRequested;
        }
    }
}
