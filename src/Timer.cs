using UnityEngine;

/// <summary>
/// Game-time timer (Time.time, so it follows timeScale). The parameterless one is already ended.
/// </summary>
public class Timer
{
    private readonly float start;
    private readonly float duration;

    public Timer() : this(0f)
    {
    }

    public Timer(float seconds)
    {
        start = Time.time;
        duration = seconds;
    }

    public bool IsEnded()
    {
        return Time.time >= start + duration;
    }

    /// <summary>
    /// 0 at the start, 1 once ended.
    /// </summary>
    public float GetCompletePercent()
    {
        return duration <= 0f ? 1f : Mathf.Clamp01((Time.time - start) / duration);
    }
}
