// Stand-in for UnityEngine.Object: names, "destroyed equals null", Instantiate (deep copy), Destroy, Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

public class Object {
    internal bool destroyed;
    internal string objName = "";

    public string name {
        get { return this is Component c && c.go is not null ? c.go.objName : objName; }
        set { if (this is Component c && c.go is not null) c.go.objName = value; else objName = value; }
    }

    static bool IsNull(Object o) { return o is null || o.destroyed; }
    public static implicit operator bool(Object o) { return !IsNull(o); }
    public static bool operator ==(Object a, Object b) {
        if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return o is null ? destroyed : ReferenceEquals(this, o); }
    public override int GetHashCode() { return base.GetHashCode(); }
    public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

    public static Object Instantiate(Object original) { return Clone(original, null, null); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) {
        if (IsNull(obj)) return;
        Runtime.ScheduleDestroy(obj, t);
    }
    public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Runtime.DestroyNow(obj); }

    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
    public static Object[] FindObjectsOfType(Type type) {
        var found = new List<Object>();
        foreach (var go in Runtime.SceneObjects()) {
            if (!go.activeInHierarchy) continue;
            if (type.IsInstanceOfType(go)) found.Add(go);
            foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
        }
        var arr = (Object[])Array.CreateInstance(type, found.Count);
        for (int i = 0; i < found.Count; i++) arr[i] = found[i];
        return arr;
    }

    // Instantiate: copies the GameObject hierarchy (components' fields member-wise, with references into the
    // copied hierarchy re-pointed at the copies), then wakes it as Unity does.
    static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
        if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.go;
        if (src is null) {
            // For an asset that is neither a GameObject nor a Component, this stub makes only a
            // shallow member-wise copy, so lists and nested objects stay shared with the original.
            // Unity copies their serialized data.
            var copy = (Object)original.MemberwiseClone();
            copy.objName = original.objName + "(Clone)";
            return copy;
        }
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = CopyTree(src, null, map);
        root.objName = src.objName + "(Clone)";
        foreach (var pair in map.ToList())
            if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
        if (position.HasValue) root.transform.localPosition = position.Value;
        if (rotation.HasValue) root.transform.localRotation = rotation.Value;
        root.template = false;
        root.Refresh();
        return original is GameObject ? root : (Object)map[original];
    }

    static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
        var go = new GameObject(src.objName, parent is null) { activeSelf_ = src.activeSelf_, layer = src.layer };
        map[src] = go;
        map[src.transform] = go.transform;
        var t = go.transform;
        t.localPosition = src.transform.localPosition;
        t.localRotation = src.transform.localRotation;
        t.localScale = src.transform.localScale;
        if (parent is not null) { t.parentT = parent; parent.children.Add(t); }
        foreach (var c in src.components) {
            if (c is Transform) continue;
            map[c] = go.AddComponentRaw(c.GetType());
        }
        foreach (var child in src.transform.children) CopyTree(child.go, t, map);
        return go;
    }

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    internal static FieldInfo[] CopyableFields(Type type) {
        if (fieldCache.TryGetValue(type, out var fs)) return fs;
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        return fieldCache[type] = list.ToArray();
    }

    static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
        if (from is Behaviour b) ((Behaviour)to).enabled_ = b.enabled_;
        foreach (var f in CopyableFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
    }

    // References into the copied hierarchy go to the copies; lists, arrays, dictionaries and [Serializable]
    // plain objects are copied; anything else is shared.
    static object CopyValue(object v, Dictionary<object, object> map) {
        if (v is null || v is string || v.GetType().IsValueType) return v;
        if (map.TryGetValue(v, out var m)) return m;
        if (v is Object) return v;
        var type = v.GetType();
        // Unity does not copy plain delegate fields on Instantiate. This stub keeps them, and
        // re-binds each one whose target lies in the copied hierarchy to that target's copy.
        if (v is Delegate d) {
            Delegate result = null;
            foreach (var one in d.GetInvocationList())
                result = Delegate.Combine(result, one.Target != null && map.TryGetValue(one.Target, out var target)
                    ? Delegate.CreateDelegate(type, target, one.Method) : one);
            return result;
        }
        if (v is Array a) {
            var copy = Array.CreateInstance(type.GetElementType(), a.Length);
            map[v] = copy;
            for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
            return copy;
        }
        if (v is IList list && type.IsGenericType) {
            var copy = (IList)Activator.CreateInstance(type);
            map[v] = copy;
            foreach (var e in list) copy.Add(CopyValue(e, map));
            return copy;
        }
        if (v is IDictionary dict && type.IsGenericType) {
            var copy = (IDictionary)Activator.CreateInstance(type);
            map[v] = copy;
            foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
            return copy;
        }
        if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable)) {
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
        return v;
    }
}

}
