// Stand-in for NGUI's UIScrollView, UIDragScrollView and UIProgressBar: settings, scroll bars and bar values.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer {
    [SerializeField] protected float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour {
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    // The content is not drawn, so only the scroll bars keep where it is scrolled to.
    public void SetDragAmount(float x, float y, bool updateScrollbars) {
        if (!updateScrollbars) return;
        if (horizontalScrollBar != null) horizontalScrollBar.value = x;
        if (verticalScrollBar != null) verticalScrollBar.value = y;
    }
}

public class UIDragScrollView : MonoBehaviour {
    public UIScrollView scrollView;
}
