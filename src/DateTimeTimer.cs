using System;

/// <summary>
/// Wall-clock timer in UTC; endTime is used as the time of the income it schedules.
/// </summary>
public class DateTimeTimer
{
    public DateTime endTime;

    public DateTimeTimer(double seconds)
    {
        endTime = DateTime.UtcNow.AddSeconds(seconds);
    }

    public bool IsEnded()
    {
        return DateTime.UtcNow >= endTime;
    }

    /// <summary>
    /// Seconds until endTime, never below 0.
    /// </summary>
    public float Left()
    {
        return (float) Math.Max(0.0, (endTime - DateTime.UtcNow).TotalSeconds);
    }
}
