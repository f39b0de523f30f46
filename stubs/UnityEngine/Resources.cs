// Stand-in for UnityEngine.Resources and TextAsset: files under RootPath, with JSON .prefab files as templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

public class TextAsset : Object {
    public byte[] bytes { get; }
    public string text { get { return Encoding.UTF8.GetString(bytes); } }
    public TextAsset(byte[] bytes) { this.bytes = bytes; }
}

public static class Resources {
    public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
    static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static Object Load(string path, Type systemTypeInstance) {
        if (!cache.TryGetValue(path, out var asset)) cache[path] = asset = LoadFile(path);
        if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
        return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
    }

    static Object LoadFile(string path) {
        // Only this one RootPath folder is searched; Unity looks through every Resources folder of
        // the project.
        var file = Path.Combine(RootPath, path);
        var name = Path.GetFileName(path);
        if (File.Exists(file + ".prefab")) return Prefab.Load(file + ".prefab");
        foreach (var ext in new[] { ".csv", ".txt", ".bytes", ".json" })
            if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
        foreach (var ext in new[] { ".png", ".jpg" })
            if (File.Exists(file + ext)) return new Texture2D() { name = name };
        return null;
    }
}

// Builds a prefab template from JSON:
// {"name":"X","active":true,"components":[{"type":"TypeName","fields":{...}}],"children":[{...}]}
// A string "@a/b" in a GameObject/Component field points at that child of the root ("@" is the root);
// another string in a field of an asset type is loaded with Resources.Load.
static class Prefab {
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    internal static GameObject Load(string file) {
        using var doc = JsonDocument.Parse(File.ReadAllText(file),
            new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        var pending = new List<(Component, JsonElement)>();
        var root = Build(doc.RootElement, null, pending);
        foreach (var (c, fields) in pending) SetFields(c, fields, root);
        return root;
    }

    static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending) {
        var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", parent is null);
        if (parent is not null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
        if (e.TryGetProperty("active", out var a)) go.activeSelf_ = a.GetBoolean();
        if (e.TryGetProperty("components", out var cs))
            foreach (var ce in cs.EnumerateArray()) {
                var typeName = ce.GetProperty("type").GetString();
                var type = FindType(typeName) ?? throw new Exception("prefab: unknown component type " + typeName);
                var c = type == typeof(Transform) ? go.transform : go.AddComponentRaw(type);
                if (ce.TryGetProperty("fields", out var f)) pending.Add((c, f));
            }
        if (e.TryGetProperty("children", out var ch))
            foreach (var ce in ch.EnumerateArray()) Build(ce, go.transform, pending);
        return go;
    }

    static Type FindType(string name) {
        if (types.TryGetValue(name, out var t)) return t;
        for (int pass = 0; pass < 2 && t == null; pass++) {
            if (pass == 1)   // the game's assembly may not be loaded yet: load what the loaded ones reference
                foreach (var r in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetReferencedAssemblies()).ToList())
                    try { Assembly.Load(r); } catch (Exception) { }
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? asms.Select(a => a.GetType("UnityEngine." + name)).FirstOrDefault(x => x != null);
        }
        return types[name] = t;
    }

    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Sets fields (or, failing that, settable properties) by name.
    static void SetFields(object target, JsonElement fields, GameObject root) {
        var type = target.GetType();
        foreach (var p in fields.EnumerateObject()) {
            FieldInfo f = null;
            for (var t = type; t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Members | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root)); continue; }
            var prop = type.GetProperty(p.Name, Members);
            if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
            else Debug.LogWarning("prefab: " + type.Name + " has no field " + p.Name);
        }
    }

    static object Convert(JsonElement e, Type t, GameObject root) {
        if (e.ValueKind == JsonValueKind.Null) return null;
        t = Nullable.GetUnderlyingType(t) ?? t;
        if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
        if (t == typeof(bool)) return e.GetBoolean();
        if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
        if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(e.GetDouble(), t);
        if (t == typeof(Vector2)) return new Vector2(Num(e, "x", 0), Num(e, "y", 0));
        if (t == typeof(Vector3)) return new Vector3(Num(e, "x", 0), Num(e, "y", 0), Num(e, "z", 0));
        if (t == typeof(Color)) return new Color(Num(e, "r", 0), Num(e, "g", 0), Num(e, "b", 0), Num(e, "a", 1));
        if (t.IsArray) {
            var items = e.EnumerateArray().Select(x => Convert(x, t.GetElementType(), root)).ToArray();
            var arr = Array.CreateInstance(t.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
            return arr;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
            var list = (IList)Activator.CreateInstance(t);
            foreach (var x in e.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], root));
            return list;
        }
        if (typeof(Object).IsAssignableFrom(t) || t.IsInterface) {
            var s = e.GetString();
            if (!s.StartsWith("@")) return Resources.Load(s, t);
            var found = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
            if (found is null) throw new Exception("prefab: no child " + s + " under " + root.name);
            return t == typeof(GameObject) ? found.go : (object)found.go.GetComponent(t);
        }
        var obj = Activator.CreateInstance(t, true);
        SetFields(obj, e, root);
        return obj;
    }

    static float Num(JsonElement e, string name, float def) { return e.TryGetProperty(name, out var v) ? v.GetSingle() : def; }
}

}
