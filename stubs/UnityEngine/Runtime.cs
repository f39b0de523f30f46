// Stand-in for the Unity player loop: the host's handle on frames, destroys, coroutines, Invoke and level loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Runtime {
    /// <summary>
    /// Unlike Unity's measured, varying frame times, every Frame advances game time by exactly this
    /// fixed amount.
    /// </summary>
    public static float FrameTime = 0.02f;
    public static Action<int> LevelLoader;   // Application.LoadLevel(i) calls it after the frame's end
    public static string LevelName = "";     // Application.loadedLevelName
    public static bool QuitRequested;        // set by Application.Quit

    internal class Invocation { public MonoBehaviour owner; public string name; public float at; }
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
    static int? levelRequest;

    public static IEnumerable<GameObject> Roots() {
        return all.Where(g => !g.destroyed && g.transform.parent is null && !g.template).ToList();
    }
    internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => !g.destroyed && g.InScene).ToList(); }

    /// <summary>
    /// Unlike Unity's player loop, each frame sends only Start, Update and LateUpdate. FixedUpdate
    /// is never called.
    /// </summary>
    public static void Frame() {
        Input.NextFrame();
        Time.Advance(FrameTime);
        var list = behaviours.OrderBy(ExecutionOrder).ToArray();
        foreach (var b in list) Start(b);
        foreach (var b in list) {
            Start(b);
            if (b.live) b.Message("Update");
        }
        foreach (var i in invokes.ToArray()) {
            if (i.at > Time.time + 1E-04f || !invokes.Remove(i) || i.owner.destroyed) continue;
            var m = FindMethod(i.owner.GetType(), i.name);
            // For Invoke, Unity calls only parameterless methods. Here a one-parameter method
            // found by name is also called, with null or the type's default value.
            if (m != null) Call(i.owner, m, null);
        }
        foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready) c.Step();
        coroutines.RemoveAll(c => c.done);
        foreach (var b in list) if (b.live && b.started) b.Message("LateUpdate");
        EndOfFrame();
    }
    static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
    static int ExecutionOrder(MonoBehaviour b) {
        var type = b.GetType();
        if (orders.TryGetValue(type, out var order)) return order;
        var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder));
        return orders[type] = a == null ? 0 : a.order;
    }
    static void Start(MonoBehaviour b) {
        if (!b.live || b.started) return;
        b.started = true;
        b.Message("Start");
    }

    public static void RunFor(float seconds) {
        var end = Time.time + seconds - FrameTime * 0.001f;
        while (Time.time < end) Frame();
    }

    // A GameObject outside the scene, like a loaded prefab: it takes no part in frames and wakes nothing (parent
    // children to it before adding their components); Instantiate copies it into the scene.
    public static GameObject NewTemplate(string name) { return new GameObject(name, true); }

    // Destroys every scene object at once (prefab templates stay), drops coroutines and timers; game time goes on.
    public static void Reset() {
        foreach (var g in Roots()) DestroyNow(g);
        all.RemoveAll(g => g.destroyed);
        behaviours.RemoveAll(b => b.destroyed);
        coroutines.Clear();
        invokes.Clear();
        destroys.Clear();
        levelRequest = null;
        Time.Reset();
    }

    internal static void RequestLevel(int index) { levelRequest = index; }

    internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, Time.time + t)); }

    static void EndOfFrame() {
        while (true) {
            var due = destroys.Where(d => d.at <= Time.time + 1E-04f).ToList();
            if (due.Count == 0) break;
            destroys.RemoveAll(d => due.Contains(d));
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }
        all.RemoveAll(g => g.destroyed);
        behaviours.RemoveAll(b => b.destroyed);
        if (levelRequest is int level) {
            levelRequest = null;
            if (LevelLoader != null) LevelLoader(level); else Debug.LogWarning("LoadLevel(" + level + "): no LevelLoader");
        }
    }

    internal static void DestroyNow(Object obj) {
        if (obj is GameObject go) {
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            Kill(go);
        } else if (obj is Component c && !(c is Transform)) {
            Kill(c);
            c.go.components.Remove(c);
        } else if (!(obj is Transform)) obj.destroyed = true;
    }
    static void Kill(GameObject go) {
        foreach (var c in go.components.ToArray()) Kill(c);
        foreach (var t in go.transform.children.ToArray()) Kill(t.go);
        go.destroyed = true;
    }
    static void Kill(Component c) {
        if (c.destroyed) return;
        if (c is MonoBehaviour mb) {
            if (mb.live) { mb.live = false; mb.Message("OnDisable"); }
            if (mb.awoken) mb.Message("OnDestroy");
            StopCoroutines(mb, null);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }
        c.destroyed = true;
    }

    internal static void StopCoroutines(MonoBehaviour owner, string name) {
        foreach (var c in coroutines)
            if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name)) c.done = true;
    }

    // Methods called by name (life cycle, SendMessage, Invoke, StartCoroutine(string)): any visibility,
    // the most derived class first, 0 or 1 parameter.
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    internal static MethodInfo FindMethod(Type type, string name) {
        if (methods.TryGetValue((type, name), out var m)) return m;
        for (var t = type; t != null && m == null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
        return methods[(type, name)] = m;
    }

    // Calls a method by reflection; what it throws is logged and the frame goes on.
    internal static object Call(object target, MethodInfo m, object arg) {
        try {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) {
                var pt = ps[0].ParameterType;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            return m.Invoke(target, args);
        } catch (TargetInvocationException e) {
            Debug.LogException(e.InnerException ?? e);
        } catch (Exception e) {
            Debug.LogException(e);
        }
        return null;
    }
}

}
