/*
 * A UITweener that moves a UILabel's effect colour from its colour at the time of Begin to the
 * given one, setting it on each update from the tween factor.
 */
using UnityEngine;

/// <summary>
/// Tweens the effect (shadow/outline) colour of a UILabel.
/// </summary>
public class TweenLabelEffectColor : UITweener
{
    public Color from;
    public Color to;

    UILabel label;

    /// <summary>
    /// The label is looked up once on the tween's own object and then cached.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        label.effectColor = Color.Lerp(from, to, factor);
    }

    public static TweenLabelEffectColor Begin(GameObject go, float duration, Color color)
    {
        TweenLabelEffectColor tween = Begin<TweenLabelEffectColor>(go, duration);
        tween.from = go.GetComponent<UILabel>().effectColor;
        tween.to = color;
        return tween;
    }
}
