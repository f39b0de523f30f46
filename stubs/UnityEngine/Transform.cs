// Stand-in for UnityEngine.Transform: the hierarchy (parent, ordered children) and local/world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    // Setting the parent keeps the world placement, as Unity does, and wakes or sleeps the subtree.
    public Transform parent {
        get { return parentT; }
        set {
            if (ReferenceEquals(value, parentT)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = value;
            value?.children.Add(this);
            position = pos;
            rotation = rot;
            var ps = value is null ? Vector3.one : value.lossyScale;
            // Scale is divided per axis without regard to rotation. Under a rotated, non-uniformly
            // scaled parent, the world scale kept here can therefore differ from Unity's.
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            go.Refresh();
        }
    }
    /// <summary>
    /// Unlike Unity, a zero divisor does not give infinity or NaN; this helper returns the
    /// numerator unchanged.
    /// </summary>
    static float Div(float a, float b) { return b == 0f ? a : a / b; }
    public void SetParent(Transform p) { parent = p; }

    public Transform root { get { var t = this; while (t.parentT is not null) t = t.parentT; return t; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }
    public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

    // Finds a child by name, or by a path of names separated by '/'.
    public Transform Find(string name) {
        var t = this;
        foreach (var part in name.Split('/')) {
            t = t.children.FirstOrDefault(c => !c.destroyed && c.go.objName == part);
            if (t is null) return null;
        }
        return t;
    }
    public Transform FindChild(string name) { return Find(name); }

    public Vector3 position {
        get { return parentT is null ? localPosition : parentT.TransformPoint(localPosition); }
        set { localPosition = parentT is null ? value : parentT.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
        get { return parentT is null ? localRotation : parentT.rotation * localRotation; }
        set { localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
    }
    public Vector3 localEulerAngles {
        get { return localRotation.eulerAngles; }
        set { localRotation = Quaternion.Euler(value); }
    }
    public Vector3 eulerAngles {
        get { return rotation.eulerAngles; }
        set { rotation = Quaternion.Euler(value); }
    }
    public Vector3 lossyScale {
        get { return parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
    }

    public Vector3 TransformPoint(Vector3 p) {
        var r = localPosition + localRotation * Vector3.Scale(localScale, p);
        return parentT is null ? r : parentT.TransformPoint(r);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
        if (parentT is not null) p = parentT.InverseTransformPoint(p);
        var v = Quaternion.Inverse(localRotation) * (p - localPosition);
        return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }
}

}
