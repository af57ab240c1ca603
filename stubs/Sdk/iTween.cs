// Stand-in for the iTween tweening script (global namespace) as the game calls it: Hash, MoveTo,
// MoveBy, MoveFrom and ValueTo really interpolate over time. Each tween is a component on the
// target that advances in Update (unscaled time with "ignoretimescale") and sends its onstart,
// onupdate and oncomplete callbacks by method name (SendMessage), then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, spring }

    enum Kind { MoveTo, MoveBy, MoveFrom, ValueTo }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // A trailing key with no value is dropped silently; real iTween logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveFrom); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ValueTo); }

    Kind kind;
    Hashtable args;
    EaseType ease;
    float duration, delay, elapsed, fromValue, toValue;
    bool started, done, unscaled, local, intValues;
    Vector3 from, to;

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only time, delay, ignoretimescale, islocal and easetype are read here; other iTween keys
        // such as speed or looptype are ignored.
        tween.duration = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        tween.unscaled = object.Equals(args["ignoretimescale"], true);
        tween.local = object.Equals(args["islocal"], true);
        object ease = args["easetype"];
        // Only six ease names exist here, and any other name makes Enum.Parse throw; real iTween
        // has many more curves.
        tween.ease = ease is EaseType ? (EaseType)ease
            : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : EaseType.easeOutExpo;
        if (kind == Kind.MoveFrom)
        {
            // The object jumps to the given place and comes back to where it stands.
            tween.to = tween.Position;
            tween.Position = tween.Destination(tween.to);
        }
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Position
    {
        get { return local ? transform.localPosition : transform.position; }
        set { if (local) transform.localPosition = value; else transform.position = value; }
    }

    // "position" (a Vector3 or a Transform), then "x"/"y"/"z", replace parts of the given place.
    Vector3 Destination(Vector3 place)
    {
        object position = args["position"];
        if (position is Vector3) place = (Vector3)position;
        else if (position is Transform) place = local ? ((Transform)position).localPosition : ((Transform)position).position;
        return new Vector3(Number(args, "x", place.x), Number(args, "y", place.y), Number(args, "z", place.z));
    }

    void Begin()
    {
        started = true;
        if (kind == Kind.ValueTo)
        {
            // Only numbers are tweened; real ValueTo also takes Vector3, Color and Rect values,
            // which Convert.ToSingle rejects here.
            fromValue = Number(args, "from", 0f);
            toValue = Number(args, "to", 0f);
            intValues = args["from"] is int && args["to"] is int;
        }
        else
        {
            from = Position;
            if (kind == Kind.MoveTo) to = Destination(from);
            else if (kind == Kind.MoveBy)
            {
                // "amount" or "x"/"y"/"z", in the object's own axes.
                Vector3 amount = args["amount"] is Vector3 ? (Vector3)args["amount"]
                    : new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
                Vector3 step = transform.rotation * amount;
                to = new Vector3(from.x + step.x, from.y + step.y, from.z + step.z);
            }
        }
        Send("onstart", args["onstartparams"]);
    }

    void Update()
    {
        if (done) return;
        // With ignoretimescale each frame moves on by Player.FixedStep, not by the real time that
        // has passed, which real iTween measures.
        float dt = unscaled ? Player.FixedStep : Time.deltaTime;
        if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
        if (!started) Begin();
        elapsed += dt;
        float p = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        float e = Ease(ease, p);
        if (kind == Kind.ValueTo)
        {
            float value = fromValue + (toValue - fromValue) * e;
            Send("onupdate", intValues ? (object)(int)Math.Round(value) : value);
        }
        else
        {
            Position = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
            Send("onupdate", args["onupdateparams"]);
        }
        if (p >= 1f)
        {
            done = true;
            Send("oncomplete", args["oncompleteparams"]);
            Destroy(this);
        }
    }

    void Send(string callback, object value)
    {
        string method = args[callback] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject receiver = args[callback + "target"] as GameObject;
        if (receiver == null) receiver = gameObject;
        if (value == null) receiver.SendMessage(method);
        else receiver.SendMessage(method, value);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            // A damped swing that overshoots and settles exactly on the end at t = 1.
            case EaseType.spring: return 1f - (float)(Math.Cos(t * Math.PI * 2.5) * Math.Exp(-6 * t));
            default: return t;
        }
    }
}
