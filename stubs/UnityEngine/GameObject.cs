// Stand-in for UnityEngine.GameObject: a Transform, components, active state and the life cycle it drives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelf_ = true;
    internal bool template;   // a prefab template (and its subtree): not in the scene, never woken
    readonly Transform transform_;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    internal GameObject(string name, bool template) {
        objName = name;
        this.template = template;
        transform_ = (Transform)AddComponentRaw(typeof(Transform));
        Runtime.all.Add(this);
    }

    public Transform transform { get { return transform_; } }
    public GameObject gameObject { get { return this; } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public int layer { get; set; }
    public bool activeSelf { get { return activeSelf_; } }
    public bool activeInHierarchy {
        get {
            if (destroyed || !activeSelf_) return false;
            var p = transform_.parentT;
            return p is null ? !template : p.go.activeInHierarchy;
        }
    }
    internal bool InScene { get { var r = transform_.root.go; return !r.template && !destroyed; } }

    public void SetActive(bool value) {
        if (activeSelf_ == value || destroyed) return;
        activeSelf_ = value;
        Refresh();
    }

    // Runs pending Awake and OnEnable/OnDisable through the subtree after an activity change.
    internal void Refresh() {
        foreach (var c in components.ToArray()) (c as MonoBehaviour)?.UpdateState();
        foreach (var t in transform_.children.ToArray()) t.go.Refresh();
    }

    internal Component AddComponentRaw(Type type) {
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        components.Add(c);
        if (c is MonoBehaviour mb) Runtime.behaviours.Add(mb);
        return c;
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    /// <summary>
    /// DisallowMultipleComponent is not checked, so a second copy of such a component is added,
    /// whereas Unity refuses it.
    /// </summary>
    public Component AddComponent(Type type) {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.type) is null) AddComponent(r.type);
        var c = AddComponentRaw(type);
        (c as MonoBehaviour)?.UpdateState();
        return c;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
    public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
    public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
    public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) {
        var found = new List<T>();
        Collect(found, includeInactive);
        return found.ToArray();
    }
    void Collect<T>(List<T> found, bool includeInactive) {
        if (!includeInactive && !activeSelf_) return;
        found.AddRange(GetComponents<T>());
        foreach (var t in transform_.children) t.go.Collect(found, includeInactive);
    }

    // Calls the method on every component that has it (any visibility, 0 or 1 parameter); inactive objects get none.
    public void SendMessage(string methodName) { SendMessage(methodName, null); }
    /// <summary>
    /// When no component has the method, the call does nothing, whereas Unity's default
    /// RequireReceiver option logs an error.
    /// </summary>
    public void SendMessage(string methodName, object value) {
        if (!activeInHierarchy) return;
        foreach (var c in components.ToArray()) {
            if (c.destroyed) continue;
            var m = Runtime.FindMethod(c.GetType(), methodName);
            if (m != null) Runtime.Call(c, m, value);
        }
    }
}

}
