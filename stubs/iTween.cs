// Stand-in for iTween: each tween is a component on its target that the frame loop runs. After "delay" seconds
// it runs for "time" seconds along its ease and ends exactly on its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInExpo, easeOutExpo, easeInOutExpo }

    Hashtable args;
    string kind;
    float elapsed;
    Vector3 from;
    bool begun;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch"); }

    static void Launch(GameObject target, Hashtable args, string kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
    }

    float Get(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    bool local { get { return kind != "move" || Equals(args["islocal"], true); } }

    /// <summary>
    /// The stub reads only delay, time, easetype, x, y, z, amount, islocal, from, to and onupdate.
    /// Keys that iTween honours, such as oncomplete, are ignored.
    /// </summary>
    void Update()
    {
        float delay = Get("delay", 0f), time = Get("time", 1f);
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!begun) from = kind == "move" ? (local ? transform.localPosition : transform.position) : transform.localScale;
        begun = true;
        float t = Math.Min(1f, (elapsed - delay) / time), e = t < 1f ? Ease(t) : 1f;
        if (kind == "value")
        {
            gameObject.SendMessage((string)args["onupdate"], Get("from", 0f) + (Get("to", 0f) - Get("from", 0f)) * e);
        }
        else
        {
            var to = new Vector3(Get("x", from.x), Get("y", from.y), Get("z", from.z));
            var v = kind == "punch" ? from + (Vector3)args["amount"] * ((1f - t) * (float)Math.Sin(t * 4f * Math.PI)) : from + (to - from) * e;
            if (kind == "move" && !local) transform.position = v;
            else if (kind == "move") transform.localPosition = v;
            else transform.localScale = v;
        }
        if (t >= 1f) Destroy(this);
    }

    float Ease(float t)
    {
        switch (args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo)
        {
            case EaseType.easeInExpo: return (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo: return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : 1f - (float)Math.Pow(2, 10 - 20 * t) / 2f;
            default: return t;
        }
    }
}
