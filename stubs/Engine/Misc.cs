// Stand-in for Unity's services: PlayerPrefs, Time, Input, Screen, Application, Debug, WWW, yield instructions, attributes, SceneManager, Social, ScreenCapture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static SortedDictionary<string, object> data;
        static string file;
        static SortedDictionary<string, object> D { get { if (data == null) Load(); return data; } }
        public static IEnumerable<string> Keys => D.Keys.ToList();

        internal static void Load()
        {
            file = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";
            data = new SortedDictionary<string, object>(StringComparer.Ordinal);
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Unesc(p[0]), v = Unesc(p[2]);
                data[k] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        static void Write() => File.WriteAllLines(file, data.Select(kv => Esc(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
            + Esc(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
        static void Set(string key, object v) { D[key] = v; Write(); }

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Write(); }
        public static void DeleteAll() { D.Clear(); Write(); }
        /// <summary>
        /// Empty because every Set, DeleteKey and DeleteAll already rewrites the whole file; Unity
        /// instead holds changes until Save or quit.
        /// </summary>
        public static void Save() { }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)Player.timeD;
        public static float unscaledTime => (float)Player.realD;
        public static float realtimeSinceStartup => (float)Player.realD;
        public static float fixedDeltaTime => Player.FixedStep;
        public static int frameCount => Player.FrameCount;
    }

    public static class Input
    {
        static bool held, pendingDown, pendingUp, down, up;
        public static Vector3 mousePosition { get; private set; }
        public static void Set(Vector3 position, bool buttonDown)
        {
            mousePosition = position;
            if (buttonDown && !held) pendingDown = true;
            if (!buttonDown && held) pendingUp = true;
            held = buttonDown;
        }
        internal static void BeginFrame() { down = pendingDown; up = pendingUp; pendingDown = pendingUp = false; }
        internal static void Clear() { held = pendingDown = pendingUp = down = up = false; mousePosition = Vector3.zero; }
        /// <summary>
        /// Only button 0 is tracked, so any other button number always reads false here, unlike
        /// Unity. A press and release inside one frame still counts as held for that frame through
        /// down.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }
    public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Application
    {
        public static string version => Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0.0";
        /// <summary>
        /// Only prints the URL to the console and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => Player.QuitRequested = true;
    }

    public static class Debug
    {
        public static bool Quiet;
        static void Print(string kind, object m) { if (!Quiet) Console.WriteLine("[" + kind + "] " + (m == null ? "Null" : m.ToString())); }
        public static void Log(object message) => Print("log", message);
        public static void LogWarning(object message) => Print("warning", message);
        public static void LogError(object message) => Print("error", message);
        public static void LogException(Exception e) { Player.Errors.Add(e); Print("error", e); }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = Player.realD + time; }
        public override bool keepWaiting => Player.realD < until - 1e-6;
    }

    // A real HTTP GET off the main thread; UNITY_WWW_BASE replaces scheme, host and port of every URL.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        internal static int pending;
        volatile bool done;
        public string url { get; }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                try
                {
                    var r = await http.GetAsync(Map(url));
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    text = Encoding.UTF8.GetString(bytes);
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                finally { Interlocked.Decrement(ref pending); done = true; }
            });
        }
        static Uri Map(string url)
        {
            var b = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
            var u = new Uri(url);
            if (string.IsNullOrEmpty(b)) return u;
            var to = new Uri(b);
            return new UriBuilder(u) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
        }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    /// <summary>
    /// The arguments are dropped, so unlike Unity's RangeAttribute no min or max can be read back;
    /// HeaderAttribute and TextAreaAttribute discard theirs the same way.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SerializeField : Attribute { }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }

    public static class ScreenCapture
    {
        /// <summary>
        /// Returns a new texture of screen size with no rendered pixels copied into it, unlike
        /// Unity, which captures the current frame.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public static class Social { public static SocialPlatforms.ISocialPlatform Active { get; set; } }
}

namespace UnityEngine.SocialPlatforms { public interface ISocialPlatform { } }
namespace UnityEngine.Rendering { public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly } }
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(string sceneName) => Player.pendingScene = sceneName; }
}
namespace UnityEngine.Events { internal class Placeholder { } }
namespace UnityEngine.EventSystems { internal class Placeholder { } }
