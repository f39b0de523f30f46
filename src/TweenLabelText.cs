using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Counts the number on a UILabel from the number it shows now to a new value; format, when set,
/// is the string.Format pattern of the text ({0} is the number).
/// </summary>
public class TweenLabelText : UITweener
{
    public int from;
    public int to;
    public string format;

    UILabel label;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        int value = isFinished ? to : (int)Math.Round(from + (to - from) * factor);
        label.text = string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value);
    }

    public static TweenLabelText Begin(GameObject go, float duration, int value)
    {
        TweenLabelText tween = Begin<TweenLabelText>(go, duration);
        // The first number in the text is where the count starts; with none it starts at value.
        Match shown = Regex.Match(go.GetComponent<UILabel>().text ?? string.Empty, "-?[0-9]+");
        tween.from = shown.Success && int.TryParse(shown.Value, out int start) ? start : value;
        tween.to = value;
        return tween;
    }
}
