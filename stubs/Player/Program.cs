// The start program: stands in for the Unity player. It creates the scene's bootstrap object (AppLoader),
// runs frames, and reads one command a line on standard input (the player's touches and the engine's
// events); each command's output ends with a line "> ok" or "> error <why>". It adds no game logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HedgehogTeam.EasyTouch;
using Ixberex;
using Proyecto26;
using Spine.Unity;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Player
{
    public static class Program
    {
        private const int FramesPerCommand = 10;
        private static readonly Dictionary<GameObject, int> s_Handles = new Dictionary<GameObject, int>();

        public static void Main()
        {
            Engine.UrlOpened += url => Console.WriteLine("url " + url);
            new GameObject("AppLoader").AddComponent<AppLoader>();
            Step(60);
            Console.WriteLine("> ready");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string error;
                try
                {
                    error = Run(line);
                }
                catch (Exception e)
                {
                    e = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    Debug.LogException(e);
                    error = e.GetType().Name + ": " + e.Message;
                }
                Console.WriteLine(error == null ? "> ok" : "> error " + error);
                if (line == "quit") break;
            }
            Engine.Quit();
        }

        // Runs one command; returns null, or what went wrong.
        private static string Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                    var button = Find<Button>(arg, out string error);
                    if (button == null) return error;
                    if (!button.Press()) return arg + " is not interactable";
                    break;
                case "toggle":
                    var toggle = Find<Toggle>(arg, out error);
                    if (toggle == null) return error;
                    if (words.Length < 3 || words[2] != "on" && words[2] != "off") return "usage: toggle PATH on|off";
                    if (toggle.isOn != (words[2] == "on") && !toggle.Press()) return arg + " is not interactable";
                    break;
                case "type":
                    var input = Find<InputField>(arg, out error);
                    if (input == null) return error;
                    if (!input.IsActive() || !input.interactable) return arg + " is not interactable";
                    input.text = words.Length > 2 ? line.Substring(line.IndexOf(words[2], line.IndexOf(arg) + arg.Length)) : "";
                    break;
                case "touch":
                    if (words.Length < 3 || !float.TryParse(words[1], out float from) || !float.TryParse(words[2], out float to))
                        return "usage: touch FROM_X TO_X [on PATH]";
                    GameObject onElement = null;
                    if (words.Length > 4 && words[3] == "on" && (onElement = Find<Transform>(words[4], out error)?.gameObject) == null) return error;
                    EasyTouch.Touch(new Vector2(from, Screen.height / 2), new Vector2(to, Screen.height / 2), onElement);
                    Step(EasyTouch.DragFrames + 1);
                    break;
                case "tap":
                    GameObject body = Body(arg);
                    if (body == null) return "no body " + arg;
                    Engine.RaycastTarget = body;
                    EasyTouch.Touch(new Vector2(Screen.width / 2, Screen.height / 2), new Vector2(Screen.width / 2, Screen.height / 2));
                    Step(EasyTouch.DragFrames + 1);
                    Engine.RaycastTarget = null;
                    break;
                case "collide":
                    GameObject a = Body(arg), b = Body(words.Length > 2 ? words[2] : "");
                    if (a == null || b == null) return "usage: collide BODY BODY (a handle, name or tag from screen)";
                    Engine.Collide(a, b);
                    break;
                case "wait":
                    if (!float.TryParse(arg, out float seconds)) return "usage: wait SECONDS";
                    Step((int)Math.Round(seconds * 60));
                    return null;
                case "back":
                    Input.keyDown = KeyCode.Escape;
                    Step(1);
                    Input.keyDown = null;
                    break;
                case "open":
                    return Open(words);
                case "screen":
                    PrintScreen();
                    return null;
                case "quit":
                    return null;
                default:
                    return "unknown command " + words[0] + " (click, toggle, type, touch, tap, collide, back, wait, open, screen, quit)";
            }
            Step(FramesPerCommand);
            return null;
        }

        // Frames of 1/60 s. Before each one, the web requests on the wire are awaited, so their answers
        // reach the game on the next frame whatever the network's speed.
        private static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                DateTime deadline = DateTime.UtcNow.AddSeconds(30);
                while (RestClient.InFlight > 0 && DateTime.UtcNow < deadline) Thread.Sleep(1);
                Engine.Frame();
            }
        }

        // open UIID.ShopPanel 1 abc: the id's enum by simple name, then ints or strings as the panel's arguments.
        private static string Open(string[] words)
        {
            string[] id = words.Length > 1 ? words[1].Split('.') : new string[0];
            Type type = id.Length == 2 ? typeof(UIMgr).Assembly.GetTypes().FirstOrDefault(t => t.IsEnum && t.Name == id[0]) : null;
            if (type == null || !Enum.IsDefined(type, id[1])) return "usage: open ENUM.MEMBER [ARGS], e.g. open UIID.ShopPanel";
            object[] args = words.Skip(2).Select(w => int.TryParse(w, out int n) ? (object)n : w).ToArray();
            typeof(UIMgr).GetMethod("OpenPanel").MakeGenericMethod(type).Invoke(TMonoSingleton<UIMgr>.S, new[] { Enum.Parse(type, id[1]), args });
            Step(FramesPerCommand);
            return null;
        }

        #region screen
        private static IEnumerable<Transform> OpenPanels()
        {
            Transform root = GameObject.Find("UIRoot")?.transform.Find("PanelRoot");
            if (root == null) yield break;
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                if (root.GetChild(i).gameObject.activeSelf) yield return root.GetChild(i);
            }
        }

        private static void PrintScreen()
        {
            foreach (Transform panel in OpenPanels())
            {
                Console.WriteLine("panel " + panel.name);
                Print(panel, panel.name);
            }
            Transform floats = GameObject.Find("UIRoot")?.transform.Find("FloatRoot");
            foreach (Text text in floats == null ? new Text[0] : floats.GetComponentsInChildren<Text>())
                Console.WriteLine("float " + Quote(text.text));
            foreach (GameObject body in Bodies())
            {
                var skeleton = body.GetComponentInChildren<SkeletonAnimator>();
                string skin = skeleton?.skeleton.Skin == null ? "" : " skin=" + skeleton.skeleton.Skin.Name;
                Console.WriteLine("body " + Handle(body) + " " + body.name + " tag=" + body.tag + skin + " at " + body.transform.position);
            }
        }

        // The active controls and texts under an open panel, each with the path that the commands take.
        private static void Print(Transform node, string path)
        {
            foreach (Component c in node.gameObject.GetComponents<Component>())
            {
                if (c is Text text && text.enabled && text.text.Length > 0) Console.WriteLine("  text " + path + " " + Quote(text.text));
                else if (c is Button button) Console.WriteLine("  button " + path + (button.interactable ? "" : " (not interactable)"));
                else if (c is Toggle toggle) Console.WriteLine("  toggle " + path + (toggle.isOn ? " on" : " off") + (toggle.interactable ? "" : " (not interactable)"));
                else if (c is InputField input) Console.WriteLine("  input " + path + " " + Quote(input.text) + (input.interactable ? "" : " (not interactable)"));
                else if (c is Slider slider) Console.WriteLine("  slider " + path + " " + slider.value.ToString("0.###"));
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Transform child = node.GetChild(i);
                if (child.gameObject.activeSelf) Print(child, path + "/" + Segment(child));
            }
        }

        // One line whatever the text holds.
        private static string Quote(string text) { return "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\""; }

        // A name shared by siblings gets the index among them: Item[0], Item[1], ...
        private static string Segment(Transform t)
        {
            var same = Siblings(t.parent).Where(s => s.name == t.name).ToList();
            return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        }

        private static IEnumerable<Transform> Siblings(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++) yield return parent.GetChild(i);
        }

        // A path from an open panel (top first) or a scene root down, with the [i] of Segment.
        private static T Find<T>(string path, out string error) where T : Component
        {
            string[] parts = path.Split('/');
            Transform node = OpenPanels().FirstOrDefault(p => p.name == parts[0])
                ?? Engine.Roots.FirstOrDefault(r => r.activeSelf && r.name == parts[0])?.transform;
            for (int i = 1; i < parts.Length && node != null; i++)
            {
                string name = parts[i];
                int index = 0, open = name.IndexOf('[');
                if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index)) name = name.Substring(0, open);
                node = Siblings(node).Where(s => s.name == name).ElementAtOrDefault(index);
            }
            T found = node == null ? null : node.GetComponent<T>();
            error = node == null ? "no open object " + path : found == null ? path + " has no " + typeof(T).Name : null;
            return found;
        }

        // Active objects with a Collider2D (balls, walls), each with a number kept for the whole run.
        private static List<GameObject> Bodies()
        {
            return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Collider2D>()).Select(c => c.gameObject).Distinct().ToList();
        }

        private static int Handle(GameObject body)
        {
            if (!s_Handles.TryGetValue(body, out int handle)) s_Handles[body] = handle = s_Handles.Count + 1;
            return handle;
        }

        // A body by its handle, else the first by name or tag.
        private static GameObject Body(string key)
        {
            List<GameObject> bodies = Bodies();
            return bodies.FirstOrDefault(b => Handle(b).ToString() == key) ?? bodies.FirstOrDefault(b => b.name == key || b.tag == key);
        }
        #endregion
    }
}
