/*
 * Checks that a timer counts game time advanced by Runtime: a default timer has already ended, and
 * a one-second timer ends at one second.
 */
using UnityEngine;
using Xunit;

public class TimerTests
{
    [Fact]
    public void TimerEndsAfterItsSecondsOfGameTime()
    {
        Runtime.Reset();
        var timer = new Timer(1f);
        Assert.True(new Timer().IsEnded());
        Runtime.RunFor(0.9f);
        Assert.False(timer.IsEnded());
        Runtime.RunFor(0.1f);
        Assert.True(timer.IsEnded());
        Assert.Equal(1f, timer.GetCompletePercent());
    }
}
