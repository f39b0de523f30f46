// Stand-in for UnityEngine's Time, Debug, Input, Screen, Application, GUI and the engine's enums and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public static class Time {
    static double time_;   // summed in double so that fixed steps stay exact enough over long runs
    public static float time { get { return (float)time_; } }
    public static float deltaTime { get; private set; }
    static double realtime;
    public static float realtimeSinceStartup { get { return (float)realtime; } }
    public static int frameCount { get; private set; }
    public static float timeScale { get; set; } = 1f;
    internal static void Advance(float frameTime) {
        frameCount++;
        deltaTime = frameTime * timeScale;
        time_ += (double)frameTime * timeScale;
        realtime += frameTime;
    }
    internal static void Reset() { deltaTime = 0; timeScale = 1f; }   // as in Unity, game time goes on across scene loads
}

public static class Debug {
    public static bool Quiet;   // silences plain Log lines
    public static void Log(object message) { if (!Quiet) Console.WriteLine("[Log] " + message); }
    public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
    public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    public static void LogException(Exception exception) { Console.WriteLine("[Error] " + exception); }
}

// Keys and mouse are fed by the host: a pressed key is down during the next frame and up the frame after.
public static class Input {
    static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
    public static Vector3 mousePosition { get; private set; }
    public static void SetMousePosition(Vector3 position) { mousePosition = position; }
    public static void PressKey(KeyCode key) { pressed.Add(key); }
    public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
    /// <summary>
    /// Reads the same set as GetKeyDown, so it is true only in the frame after PressKey; in Unity,
    /// GetKey stays true in every frame the key is held.
    /// </summary>
    public static bool GetKey(KeyCode key) { return down.Contains(key); }
    internal static void NextFrame() {
        up = down;
        down = new HashSet<KeyCode>(pressed);
        pressed.Clear();
    }
}

public static class Screen {
    public static int width { get; private set; } = 1280;
    public static int height { get; private set; } = 720;
    public static bool fullScreen { get; set; }
    public static void SetResolution(int width, int height, bool fullscreen) {
        Screen.width = width;
        Screen.height = height;
        fullScreen = fullscreen;
    }
}

public static class Application {
    public static bool isPlaying { get { return true; } }
    public static bool isEditor { get { return false; } }
    /// <summary>
    /// Returns a fixed value on any machine, whereas Unity reports the real network state;
    /// systemLanguage and platform below are fixed the same way.
    /// </summary>
    public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
    public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
    public static string loadedLevelName { get { return Runtime.LevelName; } }
    public static string absoluteURL { get { return ""; } }
    public static string dataPath { get { return ""; } }
    /// <summary>
    /// Only logs the URL, whereas Unity opens it.
    /// </summary>
    public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    /// <summary>
    /// Only logs the script, whereas Unity runs it in the page hosting the web player.
    /// </summary>
    public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
    public static void Quit() { Runtime.QuitRequested = true; PlayerPrefs.Save(); }   // Unity saves prefs on quit
    public static void LoadLevel(int index) { Runtime.RequestLevel(index); }
}

public static class GUI {
    public static Matrix4x4 matrix { get; set; }
}

public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    KeypadMinus = 269, KeypadPlus = 270, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
}
public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }
public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }
public enum TextureWrapMode { Repeat, Clamp }

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    internal readonly Type type;
    public RequireComponent(Type t) { type = t; }
}
// A script's place in the frame (Script Execution Order): lower runs first, 0 by default.
[AttributeUsage(AttributeTargets.Class)]
public sealed class DefaultExecutionOrder : Attribute {
    public readonly int order;
    public DefaultExecutionOrder(int order) { this.order = order; }
}

}
