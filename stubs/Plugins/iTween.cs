// Stand-in for the iTween Unity asset: MoveTo moves a GameObject over time on the engine clock and reports "oncomplete" by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 _from;
    private Vector3 _to;
    private bool _isLocal;
    private float _time;
    private float _delay;
    private float _elapsed;
    private bool _linear;
    private bool _started;
    private string _onComplete;
    private object _onCompleteParams;
    private GameObject _onCompleteTarget;
    private Hashtable _args;

    /// <summary>Builds the argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int k = 0; k + 1 < args.Length; k += 2)
        {
            table[args[k]] = args[k + 1];
        }
        return table;
    }

    /// <summary>Moves the object to a world position over the given seconds.</summary>
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>
    /// Moves the object to "position" (or the axes "x", "y", "z" given alone) over "time" seconds
    /// (default 1) after "delay", in local space when "islocal" is true. "easetype" "linear" moves
    /// evenly; any other ease starts fast and slows down. At the end "oncomplete" is sent to
    /// "oncompletetarget" (default the moved object) with "oncompleteparams". A new MoveTo on the
    /// same object replaces the one under way.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var running in target.GetComponents<iTween>())
        {
            running.enabled = false;
            Destroy(running);
        }
        var tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween._delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        tween._linear = args.ContainsKey("easetype") && args["easetype"].ToString().ToLowerInvariant() == "linear";
        tween._onComplete = args["oncomplete"] as string;
        tween._onCompleteParams = args["oncompleteparams"];
        tween._onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
    }

    void Update()
    {
        if (_delay > 0f)
        {
            _delay -= Time.deltaTime;
            return;
        }
        if (!_started)
        {
            // The start and end points are taken when the move begins, after any delay.
            _started = true;
            _from = _isLocal ? transform.localPosition : transform.position;
            _to = _args.ContainsKey("position") ? (Vector3)_args["position"] : _from;
            if (_args.ContainsKey("x")) _to.x = System.Convert.ToSingle(_args["x"]);
            if (_args.ContainsKey("y")) _to.y = System.Convert.ToSingle(_args["y"]);
            if (_args.ContainsKey("z")) _to.z = System.Convert.ToSingle(_args["z"]);
        }

        _elapsed += Time.deltaTime;
        float t = _time <= 0f ? 1f : Mathf.Clamp01(_elapsed / _time);
        float eased = _linear || t >= 1f ? t : 1f - Mathf.Pow(2f, -10f * t);
        Vector3 position = _from + (_to - _from) * eased;
        if (_isLocal) transform.localPosition = position;
        else transform.position = position;

        if (t >= 1f)
        {
            Destroy(this);
            if (!string.IsNullOrEmpty(_onComplete) && _onCompleteTarget != null)
            {
                _onCompleteTarget.SendMessage(_onComplete, _onCompleteParams, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
