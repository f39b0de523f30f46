// Stand-in for NGUI's NGUITools helpers and IgnoreTimeScale (real-time deltas that ignore Time.timeScale).
using UnityEngine;

public static class NGUITools {
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    // Instantiates the prefab under parent (a root when parent is null), keeping the prefab's local placement.
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        var go = (GameObject)Object.Instantiate(prefab);
        if (parent != null) {
            var t = go.transform;
            Vector3 pos = t.localPosition, scale = t.localScale;
            Quaternion rot = t.localRotation;
            t.parent = parent.transform;
            t.localPosition = pos;
            t.localRotation = rot;
            t.localScale = scale;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj) { if (obj != null) Object.Destroy(obj); }

    public static void DestroyImmediate(Object obj) { if (obj != null) Object.DestroyImmediate(obj); }

    // Fits the box to the widget on the same object.
    public static void UpdateWidgetCollider(BoxCollider box) {
        if (box == null) return;
        var w = box.GetComponent<UIWidget>();
        if (w == null) return;
        box.center = Vector3.zero;
        box.size = new Vector3(w.width, w.height, 0f);
    }
}

public class IgnoreTimeScale : MonoBehaviour {
    float mLastTime;
    int mLastFrame = int.MinValue;

    // Real seconds since the previous call; a first call (or one after frames without calls) counts this frame.
    protected float UpdateRealTimeDelta() {
        float now = Time.realtimeSinceStartup;
        float delta = mLastFrame >= Time.frameCount - 1 ? now - mLastTime : Runtime.FrameTime;
        mLastTime = now;
        mLastFrame = Time.frameCount;
        return Mathf.Max(0f, delta);
    }
}
