using UnityEngine;

/// <summary>
/// The UI's virtual resolution for the current screen: the layouts are made for manualWidth by the
/// UI root's manualHeight, and the side the screen has more of grows to the screen's aspect, so
/// that the whole layout always fits (GuiBase.UpdateResizeKoef).
/// </summary>
public static class UIRootAdjustment
{
    public static int manualWidth = 1280;

    static int ManualHeight
    {
        get
        {
            UIRoot root = GuiBase.GuiPrefabs != null ? GuiBase.GuiPrefabs.uiRoot2D : null;
            return root != null ? root.manualHeight : Screen.height;
        }
    }

    public static int GetTargetWidth()
    {
        return Mathf.Max(manualWidth, ManualHeight * Screen.width / Screen.height);
    }

    public static int GetTargetHeight()
    {
        return Mathf.Max(ManualHeight, manualWidth * Screen.height / Screen.width);
    }
}
