using UnityEngine;

/// <summary>
/// Real-time timer (Time.realtimeSinceStartup): runs on while the game is paused or slowed.
/// </summary>
public class RealTimer
{
    private readonly float start;
    private readonly float duration;

    public RealTimer(float seconds)
    {
        start = Time.realtimeSinceStartup;
        duration = seconds;
    }

    public bool IsEnded()
    {
        return Time.realtimeSinceStartup >= start + duration;
    }

    public float GetCompletePercent()
    {
        return duration <= 0f ? 1f : Mathf.Clamp01((Time.realtimeSinceStartup - start) / duration);
    }
}
