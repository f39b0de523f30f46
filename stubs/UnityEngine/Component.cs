// Stand-in for UnityEngine.Component and Behaviour.
using System;

namespace UnityEngine {

public class Component : Object {
    internal GameObject go;

    public GameObject gameObject { get { return go; } }
    public Transform transform { get { return go.transform; } }
    public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }

    public T GetComponent<T>() { return go.GetComponent<T>(); }
    public Component GetComponent(Type type) { return go.GetComponent(type); }
    public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    /// <summary>
    /// An unhandled message is dropped silently; Unity logs an error by default.
    /// </summary>
    public void SendMessage(string methodName) { go.SendMessage(methodName, null); }
    public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
}

public class Behaviour : Component {
    internal bool enabled_ = true;
    public bool enabled {
        get { return enabled_; }
        set {
            if (enabled_ == value) return;
            enabled_ = value;
            (this as MonoBehaviour)?.UpdateState();
        }
    }
}

}
