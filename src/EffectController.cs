using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a visual effect prefab (particles, animations, beams) and ends it after DestroyTime
/// seconds. At the end the OnDestroy callback runs, then the effect goes back to the object pool
/// (after AutoGiveBackPool), is destroyed (IsAutoDestroy) or simply stays as it is (looping
/// effects such as markers and tank base effects).
/// </summary>
public class EffectController : MonoBehaviour
{
    /// <summary>
    /// Set by the quality setting: at high quality every effect shows.
    /// </summary>
    public static bool IsHighQuality = true;

    /// <summary>
    /// Set by the quality setting: tells whether the current quality level reaches an effect's
    /// QualityRequired. Asked only when IsHighQuality is off.
    /// </summary>
    public static Func<QualityRequired, bool> IsQualityValidate;

    /// <summary>
    /// The lowest quality at which this effect is drawn by Play (set on the prefab).
    /// </summary>
    public QualityRequired QualityRequired;

    /// <summary>
    /// Destroy the object when the effect ends. Borrowed pool objects turn this off and use
    /// AutoGiveBackPool instead.
    /// </summary>
    public bool IsAutoDestroy = false;

    /// <summary>
    /// Seconds the effect runs before it ends; 0 or less never ends it.
    /// </summary>
    public int DestroyTime = 3;

    /// <summary>
    /// Play when the object starts, as set on the prefab or before the first frame.
    /// </summary>
    public bool IsPlayOnStart = false;

    /// <summary>
    /// Runs once when the effect ends, before it is given back or destroyed.
    /// </summary>
    public Action<EffectController> OnDestroy;

    private bool _isAutoGiveBackPool;
    private bool _hasEffectTargetPos;
    private Vector3 _effectTargetPos;
    private Coroutine _endRoutine;

    /// <summary>
    /// The end point of a beam effect (laser, magnetic): the effect's line renderers are drawn
    /// from their own position to here when it plays.
    /// </summary>
    public Vector3 EffectTargetPos
    {
        get
        {
            return _effectTargetPos;
        }
        set
        {
            _effectTargetPos = value;
            _hasEffectTargetPos = true;
        }
    }

    private void Start()
    {
        if (IsPlayOnStart)
        {
            Play();
        }
    }

    /// <summary>
    /// Plays the effect from the beginning. It is drawn at high quality, or when the current
    /// quality reaches its QualityRequired; otherwise it runs unseen, so its end still comes on
    /// time.
    /// </summary>
    public void Play()
    {
        bool isVisible = IsHighQuality || IsQualityValidate == null || IsQualityValidate(QualityRequired);
        playEffect(isVisible);
    }

    /// <summary>
    /// Plays the effect drawn whatever the quality setting (showcase effects of the lobby windows).
    /// </summary>
    public void PlayHighQuality()
    {
        playEffect(true);
    }

    /// <summary>
    /// The effect goes back to the object pool when it ends, instead of being destroyed. Called on
    /// a borrowed pool object before Play.
    /// </summary>
    public void AutoGiveBackPool()
    {
        _isAutoGiveBackPool = true;
    }

    /// <summary>
    /// Stops the effect now and gives it back to the object pool.
    /// </summary>
    public void GiveBackPoolImmediately()
    {
        stopEndRoutine();
        _isAutoGiveBackPool = false;
        _hasEffectTargetPos = false;
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Stop();
            particle.Clear();
        }
        GameSystem.Instance.ObjectPoolManager.GiveBackObj(gameObject);
    }

    /// <summary>
    /// The first T on this object or below it, inactive children included (Unity's own
    /// GetComponentInChildren skips inactive ones, such as an effect camera switched off).
    /// </summary>
    public T CustomGetComponentInChildren<T>() where T : Component
    {
        T[] components = GetComponentsInChildren<T>(true);
        return components.Length > 0 ? components[0] : null;
    }

    private void playEffect(bool isVisible)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        foreach (Renderer effectRenderer in GetComponentsInChildren<Renderer>(true))
        {
            effectRenderer.enabled = isVisible;
        }

        if (_hasEffectTargetPos)
        {
            foreach (LineRenderer line in GetComponentsInChildren<LineRenderer>(true))
            {
                line.useWorldSpace = true;
                line.SetVertexCount(2);
                line.SetPosition(0, line.transform.position);
                line.SetPosition(1, _effectTargetPos);
            }
        }

        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Stop();
            particle.Clear();
            if (isVisible)
            {
                particle.Play();
            }
        }

        foreach (Animation effectAnimation in GetComponentsInChildren<Animation>(true))
        {
            effectAnimation.Stop();
            if (isVisible)
            {
                effectAnimation.Play();
            }
        }

        // A new Play restarts the timer, so the effect ends DestroyTime seconds after the last
        // Play. An effect under a hidden parent has no timer (it cannot run one) until it is
        // played again while shown.
        stopEndRoutine();
        if (DestroyTime > 0 && gameObject.activeInHierarchy)
        {
            _endRoutine = StartCoroutine(waitEffectEnd(DestroyTime));
        }
    }

    private IEnumerator waitEffectEnd(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        _endRoutine = null;
        onEffectEnd();
    }

    private void onEffectEnd()
    {
        // The callback is one-shot, so a pooled effect does not carry it to its next user.
        Action<EffectController> onDestroy = OnDestroy;
        OnDestroy = null;
        onDestroy.Execute(this);

        if (_isAutoGiveBackPool)
        {
            GiveBackPoolImmediately();
        }
        else if (IsAutoDestroy)
        {
            Destroy(gameObject);
        }
    }

    private void stopEndRoutine()
    {
        if (_endRoutine != null)
        {
            StopCoroutine(_endRoutine);
            _endRoutine = null;
        }
    }
}
