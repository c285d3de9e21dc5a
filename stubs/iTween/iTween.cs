// Stand-in for the iTween tweening library: ValueTo, MoveTo and ScaleTo with their Hashtable arguments,
// and Stop. Each tween is a component on the target that runs over the engine's frames: after "delay" it
// goes from the start to the end value in "time" seconds along "easetype", sends "onupdate" (with the
// value, for ValueTo) each frame and "oncomplete" (with "oncompleteparams") at the end; "looptype" loop
// restarts it and pingPong turns it back, forever. Argument names are matched without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInCirc,
        easeInCubic,
        easeInExpo,
        easeInOutBounce,
        easeInOutQuad,
        easeInOutQuint,
        easeOutCubic,
        easeOutExpo,
        easeOutQuart,
        easeOutQuint,
        easeOutSine,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private string type;
    private Dictionary<string, object> args;
    private float time, delay, elapsed;
    private EaseType ease;
    private LoopType loop;
    private bool started, stopped, isLocal;
    private object from, to;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Halt();
    }

    public static void Stop(GameObject target, string type)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (string.Equals(tween.type, type, StringComparison.OrdinalIgnoreCase)) tween.Halt();
        }
    }

    private static void Launch(GameObject target, string type, Hashtable hashtable)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in hashtable) tween.args[(string)entry.Key] = entry.Value;
        // Only "time" sets the length here, and the "speed" argument that iTween accepts is not
        // read.
        tween.time = tween.Number("time", 1f);
        tween.delay = tween.Number("delay", 0f);
        tween.ease = tween.Enum("easetype", EaseType.easeOutExpo);
        tween.loop = tween.Enum("looptype", LoopType.none);
        tween.isLocal = tween.Arg("islocal") is bool local && local;
    }

    private object Arg(string name)
    {
        object value;
        return args.TryGetValue(name, out value) ? value : null;
    }

    private float Number(string name, float fallback)
    {
        object value = Arg(name);
        return value == null ? fallback : Convert.ToSingle(value);
    }

    private T Enum<T>(string name, T fallback) where T : struct
    {
        object value = Arg(name);
        T parsed;
        if (value is T) return (T)value;
        return (value is string && System.Enum.TryParse((string)value, true, out parsed)) ? parsed : fallback;
    }

    private void Halt()
    {
        stopped = true;
        Destroy(this);
    }

    /// <summary>
    /// This stub never sends "onstart", which iTween sends when a tween begins.
    /// </summary>
    private void Begin()
    {
        started = true;
        if (type == "value")
        {
            from = Arg("from");
            to = Arg("to");
            if (!(from is Vector3 || from is Vector2 || from is Color)) from = Convert.ToSingle(from);
            if (!(to is Vector3 || to is Vector2 || to is Color)) to = Convert.ToSingle(to);
            return;
        }
        // Only "x", "y" and "z" set the end here, and a whole "position" or "scale" Vector3, which
        // iTween accepts, is ignored.
        Vector3 start = type == "scale" ? transform.localScale : (isLocal ? transform.localPosition : transform.position);
        Vector3 end = start;
        if (Arg("x") != null) end.x = Number("x", 0f);
        if (Arg("y") != null) end.y = Number("y", 0f);
        if (Arg("z") != null) end.z = Number("z", 0f);
        from = start;
        to = end;
    }

    private void Update()
    {
        if (stopped) return;
        // Time.deltaTime is always used, and iTween's "ignoretimescale" argument is not read.
        float dt = Time.deltaTime;
        if (!started)
        {
            if (delay > 0f)
            {
                delay -= dt;
                return;
            }
            Begin();
            dt = 0f;
        }
        elapsed += dt;
        float percent = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(Ease(ease, percent));
        if (percent < 1f) return;
        switch (loop)
        {
            case LoopType.loop:
                elapsed = 0f;
                break;
            case LoopType.pingPong:
                object swap = from;
                from = to;
                to = swap;
                elapsed = 0f;
                break;
            default:
                stopped = true;
                Send("oncomplete", "oncompletetarget", Arg("oncompleteparams"));
                Destroy(this);
                break;
        }
    }

    private void Apply(float t)
    {
        if (type == "value")
        {
            object value;
            if (from is Vector3) value = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
            else if (from is Vector2) value = Vector2.LerpUnclamped((Vector2)from, (Vector2)to, t);
            else if (from is Color) value = Color.LerpUnclamped((Color)from, (Color)to, t);
            else value = (float)from + ((float)to - (float)from) * t;
            Send("onupdate", "onupdatetarget", value);
            return;
        }
        Vector3 v = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
        if (type == "scale") transform.localScale = v;
        else if (isLocal) transform.localPosition = v;
        else transform.position = v;
        // Move and scale tweens send null with "onupdate" here, where iTween passes the
        // "onupdateparams" argument.
        Send("onupdate", "onupdatetarget", null);
    }

    private void Send(string method, string target, object value)
    {
        string name = Arg(method) as string;
        if (string.IsNullOrEmpty(name)) return;
        GameObject receiver = Arg(target) as GameObject;
        if (receiver == null) receiver = gameObject;
        receiver.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInExpo: return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(2f - 2f * t, 2f) / 2f;
            case EaseType.easeInOutQuint: return t < 0.5f ? 16f * Mathf.Pow(t, 5f) : 1f - Mathf.Pow(2f - 2f * t, 5f) / 2f;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            default: return t;
        }
    }

    private static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
