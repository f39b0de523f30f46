// Stand-in for UnityEngine's WWW (over System.Net.Http), WWWForm, Network and SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

// A GET request run in the background; a coroutine may `yield return` it until isDone.
public class WWW : IEnumerator, IDisposable {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    readonly Task task;
    byte[] data;
    string error_;

    public WWW(string url) {
        task = Task.Run(async () => {
            try {
                using var response = await client.GetAsync(url);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
            } catch (Exception e) {
                error_ = e.GetBaseException().Message;
            }
        });
    }

    public bool isDone { get { return task.IsCompleted; } }
    public string error { get { return isDone ? error_ : null; } }
    public byte[] bytes { get { return isDone ? data : null; } }
    public string text { get { return isDone && data != null ? Encoding.UTF8.GetString(data) : ""; } }
    /// <summary>
    /// Unlike Unity, which decodes the downloaded image into the texture, this stub returns a new
    /// blank 8×8 texture and ignores the bytes.
    /// </summary>
    public Texture2D texture { get { return isDone && error_ == null ? new Texture2D(8, 8) : null; } }
    public void Dispose() { }

    public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

    object IEnumerator.Current { get { return null; } }
    bool IEnumerator.MoveNext() { return !isDone; }
    void IEnumerator.Reset() { }
}

public class WWWForm {
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    public Dictionary<string, string> headers { get; } = new Dictionary<string, string> {
        { "Content-Type", "application/x-www-form-urlencoded" } };
    public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    public byte[] data {
        get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
    }
}

public struct NetworkPlayer {
    /// <summary>
    /// This stub always returns the loopback address, whereas Unity reports the machine's own
    /// address.
    /// </summary>
    public string ipAddress { get { return "127.0.0.1"; } }
}
public static class Network {
    public static NetworkPlayer player { get { return new NetworkPlayer(); } }
}

public static class SystemInfo {
    public static string deviceName { get { return Environment.MachineName; } }
    public static string deviceUniqueIdentifier {
        get {
            var hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
    public static string processorType { get { return Environment.ProcessorCount + " x " + System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture; } }
    public static string graphicsDeviceName { get { return "Null Device"; } }
}

}
