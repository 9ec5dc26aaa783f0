// Stand-in for iTween (a tweening script not served by any registry), written from
// its callers in src/HUD.cs: MoveTo ("position"), MoveAdd ("x"/"y"/"z", world axes),
// ScaleTo ("scale"), with "time" (default 1 s) and "oncomplete" sent to
// "oncompletetarget" (default: the target) when done; Stop removes a target's tweens. Linear
// only. Each tween is a component on its target, driven by Time.deltaTime in Update; a new tween
// replaces a running one of the same kind (move or scale) on that target.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> _running = new List<iTween>();

    bool _scale, _add, _started, _done;
    Vector3 _from, _to;
    float _time, _elapsed;
    string _onComplete;
    GameObject _completeTarget;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false, (Vector3)args["position"], false);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Vector3 amount = new Vector3(Arg(args, "x", 0f), Arg(args, "y", 0f), Arg(args, "z", 0f));
        Launch(target, args, false, amount, true);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true, (Vector3)args["scale"], false);
    }

    public static void Stop(GameObject target)
    {
        _running.RemoveAll(t => t == null);
        foreach (iTween t in _running.ToArray())
            if (t.gameObject == target)
                t.End();
    }

    static float Arg(Hashtable args, string key, float byDefault)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : byDefault;
    }

    static void Launch(GameObject target, Hashtable args, bool scale, Vector3 to, bool add)
    {
        foreach (iTween old in _running.ToArray())
            if (old != null && old.gameObject == target && old._scale == scale)
                old.End();
        iTween t = target.AddComponent<iTween>();
        t._scale = scale;
        t._to = to;
        t._add = add;
        t._time = Arg(args, "time", 1f);
        t._onComplete = args["oncomplete"] as string;
        t._completeTarget = (args["oncompletetarget"] as GameObject) ?? target;
        _running.Add(t);
    }

    void End()
    {
        _done = true;
        _running.Remove(this);
        Destroy(this);
    }

    void Update()
    {
        if (_done)
            return;
        if (!_started)
        {
            _started = true;
            _from = _scale ? transform.localScale : transform.position;
            if (_add)
                _to += _from;
        }
        _elapsed += Time.deltaTime;
        float k = _time > 0f ? Mathf.Min(1f, _elapsed / _time) : 1f;
        Vector3 v = _from + (_to - _from) * k;
        if (_scale)
            transform.localScale = v;
        else
            transform.position = v;
        if (k >= 1f)
        {
            End();
            if (!string.IsNullOrEmpty(_onComplete) && _completeTarget != null)
                _completeTarget.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
        }
    }
}
