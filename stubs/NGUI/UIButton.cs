// Stand-in for NGUI's input side: UICamera (event dispatch), UIEventListener, UIButton and its kin, UIToggle,
// UITooltip, UICursor. A click is UICamera.Notify(go, "OnClick", null).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
    public static GameObject selectedObject { get; set; }

    // Sends the event to the object's components when it is active. An object whose collider is disabled takes
    // no events, as the ray that finds the touched object would not hit it.
    public static void Notify(GameObject go, string funcName, object obj) {
        if (!NGUITools.GetActive(go)) return;
        var col = go.collider;
        if (col != null && !col.enabled) return;
        go.SendMessage(funcName, obj);
    }
}

public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onHover;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }

    public static UIEventListener Get(GameObject go) {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer {
    public GameObject tweenTarget;
    public Color hover;
    public Color pressed;
    public Color disabledColor;
}

public class UIButton : UIButtonColor {
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mIsEnabled = true;

    // Follows the collider when there is one: a disabled button's collider is off, so it takes no clicks.
    public virtual bool isEnabled {
        get {
            if (!enabled) return false;
            var col = gameObject.collider;
            return col != null ? col.enabled : mIsEnabled;
        }
        set {
            mIsEnabled = value;
            var col = gameObject.collider;
            if (col != null) col.enabled = value;
        }
    }

    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIImageButton : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour { }

public class UIButtonKeys : MonoBehaviour {
    public bool startsSelected;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnRight;
    public UIButtonKeys selectOnDown;
}

public class UIToggle : UIWidgetContainer {
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected bool mValue;

    // A change runs onChange with UIToggle.current set to this toggle.
    public bool value {
        get { return mValue; }
        set {
            if (mValue == value) return;
            mValue = value;
            var before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    void OnClick() { if (enabled) value = !value; }
}

public class UITooltip : MonoBehaviour {
    public static void ShowText(string tooltipText) {
        if (!string.IsNullOrEmpty(tooltipText)) Debug.Log("Tooltip: " + tooltipText);
    }
}

public class UICursor : MonoBehaviour { }
