// Host: generic scene-building helpers (what a scene or prefab file would hold, made in code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class SceneKit
    {
        static readonly Assembly engine = typeof(GameObject).Assembly;

        // a new active scene GameObject with those components (added in order), under parent if given
        public static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (var t in components) g.AddComponent(t);
            return g;
        }

        // a prefab (belongs to no scene, never updates); children via Make(name, prefab.transform, ...)
        public static GameObject Prefab(string name, params Type[] components)
        {
            var g = Player.NewPrefab(name);
            foreach (var t in components) g.AddComponent(t);
            return g;
        }

        // the live component of that type (a DontDestroyOnLoad manager kept from an earlier scene), else a new root
        // object with it, added to the scene's roots
        public static T Keep<T>(List<GameObject> roots) where T : Component
        {
            var live = Player.Find<T>();
            if (live) return live;
            var g = Make(typeof(T).Name, null, typeof(T));
            roots.Add(g);
            return g.GetComponent<T>();
        }

        // One child of parent per named field of owner ("a b c", or "a=Object Name, b=Other Name"), with those components,
        // assigned to the field; inactive unless active. Returns the last one made.
        public static GameObject Put(object owner, GameObject parent, bool active, string fields, params Type[] components)
        {
            GameObject g = null;
            foreach (var entry in fields.Split(fields.Contains('=') ? ',' : ' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var p = entry.Trim().Split('=');
                g = Make(p.Length > 1 ? p[1] : p[0], parent.transform, components);
                g.SetActive(active);
                Set(owner, p[0], g);
            }
            return g;
        }

        // the field of owner set to g, or to g's component of the field's type
        public static void Set(object owner, string field, GameObject g)
        {
            var f = owner.GetType().GetField(field) ?? throw new MissingFieldException(owner.GetType().Name, field);
            f.SetValue(owner, f.FieldType == typeof(GameObject) ? g : (object)g.GetComponent(f.FieldType));
        }

        public static AnimationClip Clip(string name, float length, params (float time, string method)[] events) => new AnimationClip
        {
            name = name, length = length,
            events = events.Select(e => new AnimationEvent { time = e.time, functionName = e.method }).ToArray()
        };

        // Unassigned serialized fields of the game components under these roots get what a scene file would give:
        // blank placeholders for engine objects and assets, the scene's live component for a game component type,
        // empty arrays/lists, new [Serializable] class instances, "" strings, and "<field>.Korean/.English" texts
        // for empty Korean/English pairs. [HideInInspector] references stay null (the Inspector cannot set them).
        public static void Fill(params GameObject[] roots)
        {
            foreach (var root in roots)
                foreach (var c in root.GetComponentsInChildren<Component>(true).ToArray())
                    if (c.GetType().Assembly != engine) FillObject(c, c.GetType(), c.gameObject, 0);
        }

        static void FillObject(object o, Type t, GameObject owner, int depth)
        {
            for (; t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
#pragma warning disable SYSLIB0050
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
#pragma warning restore SYSLIB0050
                    var v = f.GetValue(o);
                    var ft = f.FieldType;
                    if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                    {
                        if ((UnityEngine.Object)v == null && !f.IsDefined(typeof(HideInInspector)))
                        {
                            var p = Placeholder(ft, f.Name, owner);
                            if (p != null) f.SetValue(o, p);
                        }
                    }
                    else if (ft == typeof(string)) { if (v == null) f.SetValue(o, ""); }
                    else if (ft.IsArray)
                    {
                        if (v == null) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (Plain(ft.GetElementType()) && depth < 8) foreach (var e in (Array)v) if (e != null) FillObject(e, e.GetType(), owner, depth + 1);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (v == null) f.SetValue(o, Activator.CreateInstance(ft));
                        else if (Plain(ft.GetGenericArguments()[0]) && depth < 8) foreach (var e in (IList)v) if (e != null) FillObject(e, e.GetType(), owner, depth + 1);
                    }
                    else if (Plain(ft) && depth < 8)
                    {
                        if (v == null) f.SetValue(o, v = Activator.CreateInstance(ft, true));
                        FillObject(v, ft, owner, depth + 1);
                        foreach (var lang in new[] { "Korean", "English" })
                        {
                            var lf = ft.GetField(lang);
                            if (lf != null && lf.FieldType == typeof(string) && string.IsNullOrEmpty((string)lf.GetValue(v))) lf.SetValue(v, f.Name + "." + lang);
                        }
                    }
                }
        }

        static bool Plain(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
            && t.Assembly != typeof(object).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        static object Placeholder(Type t, string name, GameObject owner)
        {
            if (t == typeof(GameObject)) { var g = Make(name, owner.transform); g.SetActive(false); return g; }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.Assembly != engine)   // a game component: the scene's live one of that type, if any
                    return Player.Objects.Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t.IsAbstract) return null;
                var child = Make(name, owner.transform);
                if (t == typeof(TextMesh)) child.AddComponent<MeshRenderer>();
                return child.AddComponent(t);
            }
            if (t == typeof(AnimationClip)) return Clip(name, 0.5f);
            if (!t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) { var a = (UnityEngine.Object)Activator.CreateInstance(t); a.name = name; return a; }
            return null;
        }
    }
}
