/*
 * Polls the screen size and fullscreen flag every frame. On any change it notifies subscribers,
 * re-anchors the UI and updates GuiBase's resize factor. Awake registers this instance with
 * GuiBase and runs one resize at once.
 */
using System.Collections;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public OnScreenSizeChange onScreenSizeChanged;

    private Vector2 lastScreenSize;
    private bool lastScreenState;

    private void Awake()
    {
        GuiBase.screenManager = this;
        lastScreenSize = new Vector2(0, 0);

        ResizeScreen();
    }

    private void Update()
    {
        var size = new Vector2(Screen.width, Screen.height);
        if (lastScreenSize != size || lastScreenState != Screen.fullScreen)
        {
            ResizeScreen();
        }
    }

    public void ResizeScreen()
    {
        var size = new Vector2(Screen.width, Screen.height);
        lastScreenSize = size;
        lastScreenState = Screen.fullScreen;
        if (onScreenSizeChanged != null)
        {
            onScreenSizeChanged();
        }
        UIOptimizedAnchor.OnResize();
        GuiBase.UpdateResizeKoef(false);
        // A second anchor pass runs 0.1 seconds later through a coroutine.
        StartCoroutine(ResizeOnceMore());
    }

    private IEnumerator ResizeOnceMore()
    {
        yield return new WaitForSeconds(0.1f);
        UIOptimizedAnchor.OnResize();
    }
}
