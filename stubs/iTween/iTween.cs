// Stand-in for the iTween tween library: MoveBy, ScaleTo and Stop, running linearly over game time.
using System;
using UnityEngine;

/// <summary>
/// Each call adds one iTween component to the target; its Update moves or scales the target until
/// the time is up and then removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
    private bool scaling;
    private Vector3 amount;
    private Vector3 fromScale;
    private float duration;
    private float elapsed;

    /// <summary>
    /// Moves by amount in the target's own axes (its z rotation), as iTween's default space does,
    /// so a copy turned 180 degrees moves the other way.
    /// </summary>
    public static void MoveBy(GameObject target, Vector3 amount, float time)
    {
        double angle = target.transform.localEulerAngles.z * Math.PI / 180;
        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);
        iTween tween = target.AddComponent<iTween>();
        tween.amount = new Vector3(amount.x * cos - amount.y * sin, amount.x * sin + amount.y * cos, amount.z);
        tween.duration = time;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.scaling = true;
        tween.amount = scale;
        tween.fromScale = target.transform.localScale;
        tween.duration = time;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    private void Update()
    {
        float step = duration > 0 ? Mathf.Min(Time.deltaTime, duration - elapsed) : 0;
        elapsed += step;
        if (scaling)
        {
            transform.localScale = Vector3.Lerp(fromScale, amount, duration > 0 ? elapsed / duration : 1);
        }
        else
        {
            transform.position = transform.position + amount * (duration > 0 ? step / duration : 1);
        }
        if (elapsed >= duration)
        {
            enabled = false;
            Destroy(this);
        }
    }
}
