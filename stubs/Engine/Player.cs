// Stand-in for the Unity player loop: scenes, frames, script lifecycle by reflection, coroutines, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int frame = -1;
        internal double until;
        internal Coroutine waitFor;
        internal void Stop() { done = true; owner.routines.Remove(this); }
    }

    public static class Player
    {
        public static float FixedStep = 1f / 60f;
        public static int FrameCount { get; private set; }
        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static bool Building { get; private set; }
        public static event Action BeforeUpdate;
        public static readonly List<Exception> Errors = new List<Exception>();   // exceptions thrown by scripts (logged, play goes on)

        internal static readonly List<GameObject> objs = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static double timeD, realD;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static GameObject NewPrefab(string name) => new GameObject(name) { prefab = true };
        public static IEnumerable<GameObject> Objects => objs.Where(g => !g.destroyed && !g.prefab).ToList();
        public static T Find<T>() where T : Component => FindAll<T>().FirstOrDefault();
        public static IEnumerable<T> FindAll<T>() where T : Component => comps.OfType<T>().Where(c => !c.destroyed && !c.gameObject.prefab).ToList();

        public static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("No scene registered: " + name);
            foreach (var g in objs.ToArray()) if (!g.destroyed && !g.prefab && g.transform.parent == null && !g.keep) Kill(g);
            CurrentScene = name;
            Building = true;
            try { build(); } finally { Building = false; }
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
            Compact();
        }

        public static void Reset()
        {
            foreach (var g in objs.ToArray()) if (!g.destroyed && !g.prefab && g.transform.parent == null) Kill(g);
            Compact();
            routines.Clear(); destroyQueue.Clear(); Physics.contacts.Clear();
            pendingScene = null; CurrentScene = null; QuitRequested = false; FrameCount = 0;
            timeD = realD = 0; Time.timeScale = 1; Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.Clear(); PlayerPrefs.Load(); Errors.Clear();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            FrameCount++;
            // Every frame advances game time by exactly FixedStep (scaled by Time.timeScale),
            // whatever wall-clock time passed; Unity measures deltaTime from real frame time.
            Time.unscaledDeltaTime = FixedStep;
            Time.deltaTime = FixedStep * Time.timeScale;
            timeD += Time.deltaTime; realD += FixedStep;
            Input.BeginFrame();
            BeforeUpdate?.Invoke();
            int n = comps.Count;
            for (int i = 0; i < n; i++)
                if (comps[i] is MonoBehaviour b && !b.started && b.awoken && Runs(b))
                {
                    b.started = true;
                    if (Call(b, b.hooks.Start) is IEnumerator e) b.StartCoroutine(e);
                }
            // FixedUpdate runs exactly once per frame here whenever timeScale is above zero,
            // unlike Unity, which runs it zero or more times per frame to catch up with
            // accumulated time.
            if (Time.timeScale > 0) Pass(h => h.FixedUpdate);
            Physics.Step(Time.deltaTime);
            Pass(h => h.Update);
            RunRoutines(false);
            Pass(h => h.LateUpdate);
            n = comps.Count;
            for (int i = 0; i < n; i++) if (comps[i] is Animator a && !a.destroyed && a.enabled && !a.gameObject.prefab && a.gameObject.activeInHierarchy) a.Advance();
            RunRoutines(true);
            while (true)
            {
                var due = destroyQueue.Where(d => d.due <= timeD + 1e-6).ToList();
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => d.due <= timeD + 1e-6);
                foreach (var d in due) Kill(d.obj);
            }
            Compact();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; Load(s); }
            if (WWW.pending > 0) System.Threading.Thread.Sleep((int)(FixedStep * 1000));
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && !b.gameObject.prefab && b.gameObject.activeInHierarchy;
        static void Pass(Func<Hooks, MethodInfo> pick)
        {
            int n = comps.Count;
            for (int i = 0; i < n; i++)
                if (comps[i] is MonoBehaviour b && b.started && pick(b.hooks) != null && Runs(b)) Call(b, pick(b.hooks));
        }

        static void Compact()
        {
            objs.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            routines.RemoveAll(c => c.done);
        }

        // ---- lifecycle ----
        internal sealed class Hooks { public MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy; }
        static readonly Dictionary<Type, Hooks> hookCache = new Dictionary<Type, Hooks>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                l.AddRange(x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && !l.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
            return methodCache[(t, name)] = l.ToArray();
        }
        static MethodInfo Method0(Type t, string name) => Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == 0);

        internal static void Register(Component c)
        {
            comps.Add(c);
            if (c is MonoBehaviour b)
            {
                var t = b.GetType();
                if (!hookCache.TryGetValue(t, out var h))
                    hookCache[t] = h = new Hooks
                    {
                        Awake = Method0(t, "Awake"), OnEnable = Method0(t, "OnEnable"), OnDisable = Method0(t, "OnDisable"), Start = Method0(t, "Start"),
                        Update = Method0(t, "Update"), FixedUpdate = Method0(t, "FixedUpdate"), LateUpdate = Method0(t, "LateUpdate"), OnDestroy = Method0(t, "OnDestroy")
                    };
                b.hooks = h;
            }
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Sync(MonoBehaviour b)
        {
            var g = b.gameObject;
            if (b.destroyed || g.prefab || Building) return;
            bool act = g.activeInHierarchy;
            if (act && !b.awoken)
            {
                b.awoken = true;
                Call(b, b.hooks.Awake);
                if (b.destroyed) return;
                act = g.activeInHierarchy;
            }
            bool want = act && b.enabled && b.awoken;
            if (want != b.onEnabled)
            {
                b.onEnabled = want;
                Call(b, want ? b.hooks.OnEnable : b.hooks.OnDisable);
            }
            if (!g.activeInHierarchy) b.StopAllCoroutines();
        }
        internal static void SyncTree(GameObject g)
        {
            if (g.prefab || Building) return;
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Sync(b);
            foreach (var ch in g.transform.children.ToArray()) SyncTree(ch.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var c in g.components.ToArray()) KillComponent(c);
                foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
                g.destroyed = true;
                g.transform.parent_?.children.Remove(g.transform);
            }
            else if (o is Transform t) Kill(t.gameObject);
            else if (o is Component c) { KillComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }
        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b && !b.gameObject.prefab)
            {
                if (b.onEnabled) { b.onEnabled = false; Call(b, b.hooks.OnDisable); }
                if (b.awoken) Call(b, b.hooks.OnDestroy);
                b.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        // ---- messages ----
        internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                var ms = Methods(b.GetType(), name);
                var m = hasValue ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value)) : null;
                m ??= ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null && !hasValue) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                var arg = value != null && ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(value) && Numeric(value.GetType()) && Numeric(ps[0].ParameterType) ? Convert.ChangeType(value, ps[0].ParameterType) : value;
                Call(b, m, ps.Length == 0 ? new object[0] : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        static bool Fits(Type t, object v) => v == null ? !t.IsValueType : t.IsInstanceOfType(v) || Numeric(t) && Numeric(v.GetType());
        static bool Numeric(Type t) => t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long);

        // ---- coroutines ----
        internal static void Step(Coroutine c)
        {
            c.frame = FrameCount; c.until = 0; c.waitFor = null; c.endOfFrame = false;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) { c.Stop(); return; } continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.until = timeD + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine co: c.waitFor = co; return;
                    case IEnumerator e: c.stack.Push(e); continue;
                    // Any other yielded value, WaitForFixedUpdate included, resumes at the next
                    // frame's pass after Update; Unity resumes a WaitForFixedUpdate right after
                    // the next FixedUpdate.
                    default: return;
                }
            }
        }
        static void RunRoutines(bool endOfFrame)
        {
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = routines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.endOfFrame != endOfFrame || (!endOfFrame && c.frame == FrameCount)) continue;
                if (c.until > timeD + 1e-6 || (c.waitFor != null && !c.waitFor.done)) continue;
                Step(c);
            }
        }

        // ---- Instantiate ----
        static readonly Assembly stubs = typeof(Player).Assembly;
        static readonly HashSet<Type> bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var a = original.CloneAsset(); a.destroyed = false; a.name = original.name + "(Clone)"; return a; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var copy = CopyTree(src, null, map, pairs);
            foreach (var (s, d) in pairs)
            {
                if (s is Behaviour sb) ((Behaviour)d).enabled = sb.enabled;
                CopyFields(s, d, s.GetType(), map);
            }
            copy.name = src.name + "(Clone)";
            copy.transform.localPosition = pos ?? src.transform.position;
            copy.transform.localRotation = rot ?? src.transform.rotation;
            SyncTree(copy);
            return (Object)map[original];
        }
        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
            map[s] = d;
            if (s.transform is RectTransform rs) ((RectTransform)d.AddComponent(s.transform.GetType())).sizeDelta = rs.sizeDelta;
            map[s.transform] = d.transform;
            d.transform.parent_ = parent;
            parent?.children.Add(d.transform);
            d.transform.localPosition = s.transform.localPosition; d.transform.localRotation = s.transform.localRotation; d.transform.localScale = s.transform.localScale;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.transform.children) if (!ch.destroyed) CopyTree(ch.gameObject, d.transform, map, pairs);
            return d;
        }
        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map)
        {
            for (; t != null && !bases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
#pragma warning disable SYSLIB0050
                    if (f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
                    bool ours = t.Assembly == stubs;
                    if (!ours && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || !Serializable(f.FieldType))) continue;
                    f.SetValue(d, CopyValue(f.GetValue(s), map));
                }
        }
        static bool Serializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
            || PlainSerializable(t);
        static bool PlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Through map, an object reached twice stays one shared object in the copy. Unity's
            // serializer copies plain serializable objects per reference, so shared references
            // come out as separate copies there.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var x in (IList)v) n.Add(CopyValue(x, map));
                return n;
            }
            if (PlainSerializable(t))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }
    }
}
