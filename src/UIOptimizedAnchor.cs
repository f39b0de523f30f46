using UnityEngine;

/// <summary>
/// Anchors are placed once; after a change of screen size OnResize runs every UIAnchor again.
/// </summary>
public static class UIOptimizedAnchor
{
    public static void OnResize()
    {
        foreach (UIAnchor anchor in Object.FindObjectsOfType(typeof(UIAnchor)))
        {
            anchor.enabled = true;
        }
    }
}
