// Stand-in for iTween: MoveTo (a transform's world position) and AudioTo (an AudioSource's volume)
// driven by the "position", "audiosource", "volume", "time", "delay" and "easetype" keys. As iTween
// does, each tween is a component added to the target object; its Update advances it by
// Time.deltaTime and it removes itself at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInExpo, easeOutExpo, easeInOutExpo }

    string _kind;
    float _time, _delay, _elapsed;
    EaseType _ease;
    Func<Action<float>> _begin;
    Action<float> _apply;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var position = (Vector3)args["position"];
        var t = target.transform;
        Launch(target, "move", args, () => { var from = t.position; return v => t.position = from + (position - from) * v; });
    }

    public static void AudioTo(GameObject target, Hashtable args)
    {
        var source = args["audiosource"] as AudioSource ?? target.GetComponent<AudioSource>();
        float volume = args.Contains("volume") ? Convert.ToSingle(args["volume"]) : source.volume;
        Launch(target, "audio", args, () => { float from = source.volume; return v => { if (source != null) source.volume = from + (volume - from) * v; }; });
    }

    static void Launch(GameObject target, string kind, Hashtable args, Func<Action<float>> begin)
    {
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._begin = begin;
        tween._time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween._delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween._ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (_delay > 0) { _delay -= dt; if (_delay > 0) return; dt = -_delay; _delay = 0; }
        if (_apply == null)
        {
            // A tween of the same kind that started before this one gives way to it.
            foreach (var other in GetComponents<iTween>())
                if (other != this && other._kind == _kind && other._apply != null) Destroy(other);
            _apply = _begin();
        }
        _elapsed += dt;
        float t = _time <= 0 ? 1 : Mathf.Clamp01(_elapsed / _time);
        _apply(Ease(_ease, t));
        if (t >= 1) { enabled = false; Destroy(this); }
    }

    static float Ease(EaseType ease, float t)
    {
        if (ease == EaseType.linear || t <= 0 || t >= 1) return t;
        if (ease == EaseType.easeInExpo) return Mathf.Pow(2, 10 * (t - 1));
        if (ease == EaseType.easeOutExpo) return 1 - Mathf.Pow(2, -10 * t);
        return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, 10 - 20 * t)) / 2;
    }
}
