// Part of the NGUI replacement (stubs/NGUI): motions that run in Update on the simulated clock, reach their end and report it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Pulls the object's local position toward target, faster the higher the strength; stops on arrival.</summary>
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    /// <summary>Called once the object has arrived.</summary>
    public OnFinished onFinished;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.AddMissingComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool arrived = (pos - target).sqrMagnitude < 0.01f;
        transform.localPosition = arrived ? target : pos;
        if (!arrived) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

/// <summary>Fades the color of the object's widget from what it was to the given color over the duration.</summary>
public class TweenColor : MonoBehaviour
{
    public Color from = Color.white;
    public Color to = Color.white;
    public float duration = 1f;
    /// <summary>Executed once the end color is reached.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tc = go.AddMissingComponent<TweenColor>();
        UIWidget widget = go.GetComponent<UIWidget>();
        tc.from = widget != null ? widget.color : color;
        tc.to = color;
        tc.duration = duration;
        tc.mFactor = 0f;
        tc.enabled = true;
        if (duration <= 0f) tc.Sample(1f);
        return tc;
    }

    void Update()
    {
        Sample(mFactor + Time.deltaTime / duration);
    }

    void Sample(float factor)
    {
        mFactor = Mathf.Clamp01(factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, mFactor);
        if (mFactor < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}
