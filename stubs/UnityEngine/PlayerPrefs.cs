// Stand-in for UnityEngine.PlayerPrefs: typed key/values in memory, kept in a JSON file when FilePath is set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

public static class PlayerPrefs {
    static string filePath;
    static Dictionary<string, int> ints;
    static Dictionary<string, float> floats;
    static Dictionary<string, string> strings;

    // null: memory only. Setting it drops what is in memory; the file is read on the next use.
    public static string FilePath {
        get { return filePath; }
        set { filePath = value; ints = null; }
    }

    static void Load() {
        if (ints != null) return;
        ints = new Dictionary<string, int>();
        floats = new Dictionary<string, float>();
        strings = new Dictionary<string, string>();
        if (filePath == null || !File.Exists(filePath)) return;
        try {
            using var doc = JsonDocument.Parse(File.ReadAllText(filePath));
            var root = doc.RootElement;
            if (root.TryGetProperty("ints", out var e)) foreach (var p in e.EnumerateObject()) ints[p.Name] = p.Value.GetInt32();
            if (root.TryGetProperty("floats", out e)) foreach (var p in e.EnumerateObject()) floats[p.Name] = p.Value.GetSingle();
            if (root.TryGetProperty("strings", out e)) foreach (var p in e.EnumerateObject()) strings[p.Name] = p.Value.GetString();
        } catch (System.Exception ex) {
            Debug.LogError("PlayerPrefs: cannot read " + filePath + ": " + ex.Message);
        }
    }

    /// <summary>
    /// Only this call writes the file; Unity also saves PlayerPrefs by itself when the application
    /// quits.
    /// </summary>
    public static void Save() {
        Load();
        if (filePath == null) return;
        var dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
        Directory.CreateDirectory(dir);
        File.WriteAllText(filePath, JsonSerializer.Serialize(new { ints, floats, strings }, new JsonSerializerOptions { WriteIndented = true }));
    }

    public static string GetString(string key) { return GetString(key, ""); }
    public static string GetString(string key, string defaultValue) { Load(); return strings.TryGetValue(key, out var v) ? v : defaultValue; }
    public static int GetInt(string key) { return GetInt(key, 0); }
    public static int GetInt(string key, int defaultValue) { Load(); return ints.TryGetValue(key, out var v) ? v : defaultValue; }
    public static float GetFloat(string key) { return GetFloat(key, 0f); }
    public static float GetFloat(string key, float defaultValue) { Load(); return floats.TryGetValue(key, out var v) ? v : defaultValue; }

    public static void SetString(string key, string value) { DeleteKey(key); strings[key] = value; }
    public static void SetInt(string key, int value) { DeleteKey(key); ints[key] = value; }
    public static void SetFloat(string key, float value) { DeleteKey(key); floats[key] = value; }

    public static void DeleteKey(string key) { Load(); ints.Remove(key); floats.Remove(key); strings.Remove(key); }
    public static void DeleteAll() { Load(); ints.Clear(); floats.Clear(); strings.Clear(); }
}

}
