// Host: the start. Plays the Unity player's part: registers a builder per scene, loads Launcher, runs frames
// and reads typed input, one command a line, from stdin or --script FILE (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        static bool loaded;   // a scene was just built: its first frame (Start) runs before the next input, as in Unity

        static void Register(string name, Action build) => Player.RegisterScene(name, () => { loaded = true; build(); });

        static void Settle() { for (int i = 0; loaded && i < 10; i++) { loaded = false; Player.Frame(); } }

        public static void Setup()
        {
            Register("Launcher", LauncherScene.Build);
            Register("Tutorial", TutorialScene.Build);
            Register("Main", MainScene.Build);
            Register("Multiplay", MultiplayScene.Build);
        }

        public static int Main(string[] args)
        {
            Setup();
            int at = Array.IndexOf(args, "--script");
            TextReader input = at >= 0 && at + 1 < args.Length ? new StreamReader(args[at + 1]) : Console.In;
            bool echo = at >= 0 || Console.IsInputRedirected;
            Player.Load("Launcher");
            string line;
            while (!Player.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line);
                Execute(line, Console.Out);
            }
            return 0;
        }

        public static void Execute(string commandLine, TextWriter output)
        {
            var p = Regex.Matches(commandLine, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            if (p.Length == 0 || p[0].StartsWith("#")) return;
            try
            {
                Settle();
                switch (p[0])
                {
                    case "wait": Player.Run(F(p[1])); break;
                    case "click": Click(p[1], p.Skip(2).ToArray(), output); break;
                    case "touch": case "move": Input.Set(new Vector3(F(p[1]), F(p[2]), 0), true); Player.Frame(); break;
                    case "release": Input.Set(Input.mousePosition, false); Player.Frame(); break;
                    case "type": TypeText(p.Length > 1 ? p[1] : "", output); break;
                    case "show": Show(output); break;
                    case "prefs": foreach (var k in PlayerPrefs.Keys) output.WriteLine(k + "=" + Pref(k)); break;
                    case "scene": output.WriteLine(Player.CurrentScene); break;
                    case "quit": Application.Quit(); break;
                    default: output.WriteLine("error: unknown command " + p[0]); break;
                }
                Settle();
            }
            catch (Exception e) { output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // what a UI button or event trigger does: the public method on a component of the loaded scene
        // (active objects first), then the frame it happens in. A purchase's goods come only from the store
        // (an IAP button), so nothing of IAPManager or AdsPassManager is clicked.
        static void Click(string target, string[] args, TextWriter output)
        {
            int dot = target.LastIndexOf('.');
            string type = dot > 0 ? target.Substring(0, dot) : null, name = target.Substring(dot + 1);
            var found = Player.Objects.OrderBy(g => g.activeInHierarchy ? 0 : 1).SelectMany(g => g.GetComponents<MonoBehaviour>())
                .Where(c => !(c is QuasaBex.IAPManager || c is QuasaBex.AdsPassManager))
                .Where(c => type == null || c.GetType().Name == type || c.GetType().FullName == type || c.name == type)
                .SelectMany(c => c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == name && (m.DeclaringType.Assembly != typeof(GameObject).Assembly || c.name == type) && Fits(m, args.Length))
                    .Select(m => (c, m)))
                .FirstOrDefault();
            if (found.m == null) { output.WriteLine("error: no public method " + target + " with " + args.Length + " argument(s) in the scene"); return; }
            var ps = found.m.GetParameters();
            var values = ps.Select((q, i) => i < args.Length ? Arg(args[i], q.ParameterType) : q.DefaultValue).ToArray();
            var result = found.m.Invoke(found.c, values);
            if (result != null && !(result is System.Collections.IEnumerator)) output.WriteLine(result);
            Player.Frame();
        }

        // the keyboard: the text goes into the active input field (the one on screen)
        static void TypeText(string text, TextWriter output)
        {
            var field = Player.FindAll<InputField>().FirstOrDefault(f => f.gameObject.activeInHierarchy);
            if (field == null) { output.WriteLine("error: no input field on screen"); return; }
            field.text = text;
            Player.Frame();
        }

        static bool Fits(MethodInfo m, int n) { var ps = m.GetParameters(); return ps.Length >= n && ps.Skip(n).All(q => q.IsOptional); }

        // a GameObject argument is the scene object of that name, as a button's event hands it
        static object Arg(string s, Type t) =>
            t == typeof(GameObject) ? Player.Objects.FirstOrDefault(g => g.name == s) : t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

        // the active texts and the active windows (objects named *Window*/*Panel*) of the scene
        static void Show(TextWriter output)
        {
            foreach (var g in Player.Objects.Where(g => g.activeInHierarchy))
            {
                if (Regex.IsMatch(g.name, "window|panel", RegexOptions.IgnoreCase) && !g.name.EndsWith("Manager"))
                    output.WriteLine("window " + g.name);
                var text = g.GetComponent<Text>();
                string s = text != null && text.enabled ? text.text : g.GetComponent<TextMesh>()?.text;
                if (!string.IsNullOrEmpty(s)) output.WriteLine("text " + g.name + ": " + s.Replace("\n", "\\n"));
            }
            // what the screen shows of the course: where the next plane lies, and whether the buttons are exchanged
            var pc = Player.Find<QuasaBex.PlayerController>();
            var gm = Player.Find<NetworkGameManager>();
            var course = pc != null ? pc.parentPlane : gm?.parentCreatedPlane;
            var next = course?.transform.Find(((pc != null ? pc.currentJumpIndex : gm.currentJumpIndex) + 1).ToString());
            if (next == null) return;
            output.WriteLine("next plane: " + next.GetComponent<PlaneController>().plane);
            if (pc != null ? pc.reversalLeftButton.activeInHierarchy : gm.reversalButton)
                output.WriteLine("buttons exchanged: the left button jumps right, the right button left");
        }

        static string Pref(string key)
        {
            var s = PlayerPrefs.GetString(key, null);
            if (s != null) return s;
            int i = PlayerPrefs.GetInt(key, int.MinValue);
            return i != int.MinValue ? i.ToString(CultureInfo.InvariantCulture) : PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture);
        }
    }
}
