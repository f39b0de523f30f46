using UnityEngine;

/// <summary>
/// Tweens the value of a UIProgressBar (a scroll bar of WorldMap's scroll view).
/// </summary>
public class TweenSliderValue : UITweener
{
    public float from;
    public float to;

    UIProgressBar bar;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (bar == null)
        {
            bar = GetComponent<UIProgressBar>();
        }
        bar.value = from + (to - from) * factor;
    }

    public static TweenSliderValue Begin(GameObject go, float duration, float value)
    {
        TweenSliderValue tween = Begin<TweenSliderValue>(go, duration);
        tween.from = go.GetComponent<UIProgressBar>().value;
        tween.to = value;
        return tween;
    }
}
