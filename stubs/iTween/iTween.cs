// Stand-in for the iTween animation plug-in: MoveTo moves the object over frames to a position or
// along a path and sends the onstart/oncomplete messages, as the plug-in does.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear
    }

    const float DefaultTime = 1f;

    Vector3[] _points;
    bool _isLocal;
    float _speed;
    float _time;
    Hashtable _args;
    int _nextPoint;
    float _elapsed;
    Vector3 _from;
    bool _isStarted;
    bool _isPaused;

    /// <summary>Pairs of name and value into a table, as MoveTo takes them.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            Destroy(running);
        }
        iTween tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween._speed = args.ContainsKey("speed") ? System.Convert.ToSingle(args["speed"]) : 0f;
        tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : DefaultTime;
        if (args.ContainsKey("path"))
        {
            Transform[] path = (Transform[])args["path"];
            tween._points = new Vector3[path.Length];
            for (int i = 0; i < path.Length; i++)
            {
                tween._points[i] = tween._isLocal ? path[i].localPosition : path[i].position;
            }
        }
        else
        {
            tween._points = new[] { (Vector3)args["position"] };
        }
        tween._from = tween.current;
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween._isPaused = true;
        }
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween._isPaused = false;
        }
    }

    Vector3 current
    {
        get { return _isLocal ? transform.localPosition : transform.position; }
        set
        {
            if (_isLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    void Update()
    {
        if (_isPaused || _points == null)
        {
            return;
        }
        if (!_isStarted)
        {
            _isStarted = true;
            sendCallback("onstart");
        }
        Vector3 target = _points[_nextPoint];
        // Moves in straight lines at an even pace and ignores easetype, delay and any other key
        // not read above. iTween itself eases with easeOutExpo unless told otherwise, and it bends
        // a path into a smooth curve.
        if (_speed > 0f)
        {
            current = Vector3.MoveTowards(current, target, _speed * Time.deltaTime);
        }
        else
        {
            _elapsed += Time.deltaTime;
            float share = _time / _points.Length;
            current = Vector3.Lerp(_from, target, share <= 0f ? 1f : Mathf.Clamp01(_elapsed / share));
        }
        if (current == target)
        {
            _nextPoint++;
            _elapsed = 0f;
            _from = target;
            if (_nextPoint >= _points.Length)
            {
                _points = null;
                sendCallback("oncomplete");
                Destroy(this);
            }
        }
    }

    void sendCallback(string name)
    {
        if (!_args.ContainsKey(name))
        {
            return;
        }
        GameObject target = _args.ContainsKey(name + "target") ? (GameObject)_args[name + "target"] : gameObject;
        if (_args.ContainsKey(name + "params"))
        {
            target.SendMessage((string)_args[name], _args[name + "params"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage((string)_args[name], SendMessageOptions.DontRequireReceiver);
        }
    }
}
