using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small UI helpers. Timeouts run as coroutines on a hidden host object, so, like any scene object,
/// they end with the scene.
/// </summary>
public static class UIUtils
{
    class TimeoutHost : MonoBehaviour
    {
    }

    static TimeoutHost host;

    /// <summary>
    /// Runs the action once, after the given milliseconds of game time.
    /// </summary>
    public static void SetTimeout(Action action, int milliseconds)
    {
        if (host == null)
        {
            host = new GameObject("UIUtilsTimeouts").AddComponent<TimeoutHost>();
        }
        host.StartCoroutine(Timeout(action, milliseconds / 1000f));
    }

    static IEnumerator Timeout(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// A copy of the object, in its place, grows to scale times its size and fades out over time
    /// seconds; then the copy is destroyed and onFinish runs. The original is left as it is.
    /// </summary>
    public static void AnimateGhost(GameObject go, float scale, float time, Action onFinish = null)
    {
        Transform original = go.transform;
        GameObject ghost = NGUITools.AddChild(original.parent != null ? original.parent.gameObject : null, go);
        ghost.transform.localPosition = original.localPosition;
        ghost.transform.localScale = original.localScale;
        TweenScale.Begin(ghost, time, original.localScale * scale);
        TweenAlpha.Begin(ghost, time, 0f);
        SetTimeout(delegate
        {
            UnityEngine.Object.Destroy(ghost);
            if (onFinish != null)
            {
                onFinish();
            }
        }, (int)(time * 1000));
    }

    /// <summary>
    /// Enables or disables every button and collider under t, t included; the objects stay active
    /// and visible.
    /// </summary>
    public static void SetEnabled(Transform t, bool enabled)
    {
        foreach (UIButton button in t.GetComponentsInChildren<UIButton>(true))
        {
            button.isEnabled = enabled;
        }
        foreach (Collider collider in t.GetComponentsInChildren<Collider>(true))
        {
            collider.enabled = enabled;
        }
    }

    public static void Localize(UILabel label, string key)
    {
        label.text = Localization.Get(key);
    }
}
