// The host's part: starts the stand-in servers, loads scene 0 and runs frames, reading commands from stdin.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 however the loop ends: at the end of stdin, on the quit command, or once
        /// Host.QuitRequested is set.
        /// </summary>
        public static int Main(string[] args)
        {
            Host.Reset();
            // UNITY_SPEED_HACK=3 runs the game's clock three times faster than the wall clock, as a speed hack does.
            Host.SpeedHack = float.Parse(Environment.GetEnvironmentVariable("UNITY_SPEED_HACK") ?? "1", System.Globalization.CultureInfo.InvariantCulture);
            // STANDIN_SERVERS=off starts the game with its servers unreachable, as with no connection.
            if (Environment.GetEnvironmentVariable("STANDIN_SERVERS") != "off") Servers.StandInServer.Start();
            GameScenes.Register();
            // With no scenes in the build settings nothing is loaded, but the first Host.Frame
            // still runs.
            if (SceneManager.sceneCountInBuildSettings > 0) Host.LoadScene(0);
            Host.Frame();
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped with no echo and no frame.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                if (!Run(line)) break;
            }
            Host.Quit();
            Servers.StandInServer.Stop();
            return 0;
        }

        /// <summary>Set by pause: a paused app runs no frames, and wait lets real time pass.</summary>
        static bool _paused;

        /// <summary>Runs one command; false on quit.</summary>
        public static bool Run(string line)
        {
            // Splits on whitespace but keeps a double-quoted run as one token without its quotes:
            // menu "Canvas/Main Panel" LebaranBonusTapController "Start Lebaran" gives four
            // tokens, the path with its space intact.
            var parts = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
            var arg = parts.Length > 1 ? parts[1] : null;
            switch (parts[0])
            {
                case "quit": return false;
                case "wait":
                    // A paused host runs no frames, so wait then only sleeps the thread for real
                    // seconds; otherwise the seconds go to Host.Run.
                    float seconds = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                    if (_paused) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds)); else Host.Run(seconds);
                    return true;
                // _paused is set in the same expression that passes it to Host.Pause, so the frame
                // step after the switch already follows it.
                case "pause": Host.Pause(_paused = true); break;
                case "resume": Host.Pause(_paused = false); break;
                case "scene": SceneManager.LoadScene(arg); break;
                case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                case "tap": Host.Touch(new Vector2(float.Parse(arg), float.Parse(parts[2]))); break;
                case "click":
                case "touch":
                    // click goes through Host.Click and touch through Host.MouseDown; either
                    // returning false is reported as not active or not interactable.
                    var go = Host.Find(arg);
                    if (go == null) Console.WriteLine("no object at " + arg);
                    else if (!(parts[0] == "click" ? Host.Click(go) : Host.MouseDown(go))) Console.WriteLine(arg + " is not active or not interactable");
                    break;
                case "menu": Menu(arg, parts[2], parts[3]); break;
                case "texts": Texts(arg); return true;
                case "tree": Tree(arg); return true;
                case "gui": Host.Gui(); break;
                default: Console.WriteLine("unknown command: " + parts[0]); return true;
            }
            // Every other handled command gets one frame to take effect, unless the host is
            // paused.
            if (!_paused) Host.Frame();
            return true;
        }

        static void Menu(string path, string component, string item)
        {
            var go = Host.Find(path);
            // The component is matched by short type name, first match wins; the method, public or
            // not, is found by its ContextMenu label, e.g. "Start Lebaran" reaches
            // LebaranBonusTapController.StartBonusNow.
            var target = go == null ? null : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component);
            var method = target == null ? null : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(ContextMenu), true).Cast<ContextMenu>().Any(c => c.menuItem == item));
            if (method == null) { Console.WriteLine("no menu \"" + item + "\" on " + path + " " + component); return; }
            // An exception thrown inside the menu method arrives wrapped; its inner exception is
            // logged and the command loop goes on.
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        static GameObject[] Start(string path)
        {
            var go = path == null ? null : Host.Find(path);
            if (path != null && go == null) Console.WriteLine("no object at " + path);
            // No path means every root; a path that finds nothing yields an empty array, so texts
            // or tree print only the message.
            return go != null ? new[] { go } : path == null ? Host.Roots : new GameObject[0];
        }

        static void Texts(string path)
        {
            foreach (var root in Start(path))
                foreach (var text in root.GetComponentsInChildren<UnityEngine.UI.Text>())
                    Console.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
        }

        static void Tree(string path)
        {
            foreach (var root in Start(path)) Tree(root.transform, 0);
        }

        static void Tree(Transform t, int depth)
        {
            // Skip(1) leaves out the first component, the Transform every GameObject has, so only
            // the others are listed.
            var comps = string.Join(", ", t.gameObject.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name));
            // Each level indents two spaces; (inactive) reflects the object's own activeSelf flag,
            // not whether a parent is off.
            Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (comps.Length > 0 ? " [" + comps + "]" : ""));
            for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1);
        }
    }
}
