using UnityEngine;

/// <summary>
/// Turns a dial's needle: startValue points at startAngle, endValue at endAngle (degrees about z).
/// </summary>
public class UI_NeedleAnimator : MonoBehaviour
{
    public float startAngle = 135.0f;
    public float endAngle = -135.0f;

    public int startValue;
    public int endValue = 1;

    public void SetUpDialValues(int start, int end)
    {
        startValue = start;
        endValue = end;
        UpdateNeedle(start);
    }

    /// <summary>
    /// Values outside the dial's range keep the needle at its stop.
    /// </summary>
    public void UpdateNeedle(float value)
    {
        float range = endValue - startValue;
        float t = range != 0.0f ? Mathf.Clamp((value - startValue) / range, 0.0f, 1.0f) : 0.0f;
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.Lerp(startAngle, endAngle, t));
    }

    public void Reset()
    {
        UpdateNeedle(startValue);
    }
}
