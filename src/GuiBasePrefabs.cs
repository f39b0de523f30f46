/*
 * Scene component that holds the camera, UI root and prefab references used by GuiBase. It
 * registers itself as GuiBase.GuiPrefabs in Awake and clears that in OnDestroy. ManualAwake can
 * run from Awake and again from the GuiBase.GuiCamera getter, and it creates the cursor and
 * tooltip only in play mode and only when they are missing.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class GuiBasePrefabs : MonoBehaviour
{
    public Camera GuiCamera;
    public UIRoot uiRoot2D;
    public Screenshot screenShotPopupPrefab;
    Screenshot screenShotPopup;
    public UICursor cursor;
    UICursor currentCursor;
    public UITooltip tooltip;
    UITooltip currentTooltip;
    public TextAnimation floatingTextRedPrefab;
    public TextAnimation floatingTextPurplePrefab;
    public TextAnimation floatingTextPrefab;
    public FloatingSprite floatingSpritePrefab;

    private void OnDestroy()
    {
        GuiBase.GuiPrefabs = null;
    }

    internal void ManualAwake()
    {
        // Without a camera the whole setup is skipped, including the UI root position, the
        // language refresh and the cursor and tooltip.
        if (GuiCamera == null)
        {
            return;
        }

        uiRoot2D.transform.localPosition = new Vector3(10000, 10000, 10000);

        GuiBase.GuiCamera = GuiCamera;

        UpdateLanguage();

        if (currentCursor == null && Application.isPlaying)
        {
            GameObject cursorGo = NGUITools.AddChild(uiRoot2D.gameObject, cursor.gameObject);
            currentCursor = cursorGo.GetComponent<UICursor>();
        }

        if (currentTooltip == null && Application.isPlaying)
        {
            currentTooltip = NGUITools.AddChild(uiRoot2D.gameObject, tooltip.gameObject).GetComponent<UITooltip>();
        }
    }

    void Awake()
    {
        GuiBase.GuiPrefabs = this;
        ManualAwake();
    }




    void Update()
    {
        if (Utils.GetKeyDown(KeyCode.ScrollLock, false, false, false))
        {
            TakeScreenshot();
        }

    }

    internal void TakeScreenshot()
    {

        if (GlobalSetup.allowScreenShots)
        {
            // One screenshot popup is created on first use and reused after that.
            if (screenShotPopup == null)
            {
                screenShotPopup = NGUITools.AddChild(uiRoot2D.gameObject, screenShotPopupPrefab.gameObject).GetComponent<Screenshot>();
            }

            screenShotPopup.StartScreenshot();
        }

    }
    public void ManualUpdate()
    {
    }

    public void UpdateLanguage()
    {
        // The check avoids invoking the delegate when nothing has subscribed.
        if (GuiBase.onLanguageChange != null)
            GuiBase.onLanguageChange();
    }

}
