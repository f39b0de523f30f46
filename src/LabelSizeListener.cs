using UnityEngine;

/// <summary>
/// On a UILabel whose background (and collider) should fit its text; SetSize() after the text
/// changes. There are no font metrics here: a character is taken as half the font size wide.
/// </summary>
public class LabelSizeListener : MonoBehaviour
{
    public UIWidget background;
    public int padding = 10;

    public void SetSize()
    {
        UILabel label = GetComponent<UILabel>();
        label.width = Mathf.Max(1, label.text.Length) * label.fontSize / 2;
        UIWidget target = label;
        if (background != null)
        {
            background.width = label.width + padding * 2;
            target = background;
        }
        BoxCollider box = target.GetComponent<BoxCollider>();
        if (box != null)
        {
            NGUITools.UpdateWidgetCollider(box);
        }
    }
}
