// Stand-in for the iTween library: MoveTo/ScaleTo/RotateTo move the value to its target over "time" (after "delay"),
// linearly whatever the ease type, then send "oncomplete" to "oncompletetarget" (or the object) with "oncompleteparams".
// A tween launched while an identical one is running on the object is dropped, as iTween does for calls made each frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic, easeOutBack, easeOutElastic }

    string kind;
    Hashtable args;
    Vector3 from, to;
    float time, delay, elapsed;
    bool local, running, done;

    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable();
        // An odd last argument is silently dropped here; iTween logs an error and returns null.
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "position", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotation", args); }

    /// <summary>Stops every tween running on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) t.Finish();
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>()) if (old.kind == kind && !old.done && Same(old.args, args)) return; // as called each frame: the running one goes on
        foreach (var old in target.GetComponents<iTween>()) if (old.kind == kind) old.Finish();
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        t.to = (Vector3)t.args[kind];
        t.time = t.args.ContainsKey("time") ? Convert.ToSingle(t.args["time"]) : 1f;
        t.delay = t.args.ContainsKey("delay") ? Convert.ToSingle(t.args["delay"]) : 0f;
        t.local = t.args.ContainsKey("islocal") && (bool)t.args["islocal"];
    }

    static bool Same(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in b) if (!a.ContainsKey(e.Key) || !Equals(a[e.Key], e.Value)) return false;
        return true;
    }

    void Finish() { done = true; Destroy(this); }

    Vector3 Value
    {
        get
        {
            if (kind == "scale") return transform.localScale;
            if (kind == "position") return local ? transform.localPosition : transform.position;
            return local ? transform.localEulerAngles : transform.eulerAngles;
        }
        set
        {
            if (kind == "scale") transform.localScale = value;
            else if (kind == "position") { if (local) transform.localPosition = value; else transform.position = value; }
            else if (local) transform.localEulerAngles = value; else transform.eulerAngles = value;
        }
    }

    void Update()
    {
        if (done) return;
        // Always scaled time: an "ignoretimescale" argument is ignored here, unlike iTween.
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running) { running = true; from = Value; }
        float f = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Value = from + (to - from) * f;
        if (f < 1f) return;
        Finish();
        if (args.ContainsKey("oncomplete"))
        {
            var receiver = args["oncompletetarget"] as GameObject;
            if (receiver == null) receiver = gameObject;
            receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
