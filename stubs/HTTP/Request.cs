// Stand-in for the UnityHTTP library's HTTP.Request (with the game's local additions): real HTTP over System.Net.Http.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    /// <summary>
    /// The request runs on a worker task; Send's callback and WaitForResponse's end both come on the
    /// game thread, in a frame after the task is done. exception is set only when no answer came;
    /// an HTTP error status is an answer. Both fallback switches are kept but change nothing: there
    /// is one transport here.
    /// </summary>
    public class Request
    {
        public static bool LogAllRequests;
        public static bool VerboseLogging;
        public static bool wwwGlobalFallback;

        private static readonly HttpClient client = new HttpClient();
        private static RequestHost host;

        public Uri uri;
        public Response response;
        public Exception exception;
        public bool wwwFallback;

        private readonly string method;
        private readonly byte[] bytes;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private Task task;

        public Request(string method, string uri)
        {
            this.method = method.ToUpperInvariant();
            this.uri = new Uri(uri);
        }

        public Request(string method, string uri, byte[] bytes) : this(method, uri)
        {
            this.bytes = bytes;
        }

        public Request(string method, string uri, WWWForm form) : this(method, uri, form.data)
        {
            foreach (var pair in form.headers)
            {
                AddHeader(pair.Key, pair.Value);
            }
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Starts the request (again, if it was sent before) and calls back from a frame once it ends.
        /// </summary>
        public void Send(Action<Request> callback)
        {
            Start();
            if (host == null)
            {
                host = new GameObject("HTTP").AddComponent<RequestHost>();
            }
            host.StartCoroutine(Deliver(callback));
        }

        private IEnumerator Deliver(Action<Request> callback)
        {
            yield return host.StartCoroutine(WaitForResponse());
            callback(this);
        }

        /// <summary>
        /// For StartCoroutine: starts the request when it was not sent yet, then waits until it ends.
        /// </summary>
        public IEnumerator WaitForResponse()
        {
            if (task == null)
            {
                Start();
            }
            while (!task.IsCompleted)
            {
                yield return null;
            }
            if (LogAllRequests)
            {
                Debug.Log(InfoString());
            }
        }

        private void Start()
        {
            response = null;
            exception = null;
            var message = new HttpRequestMessage(new HttpMethod(method), uri);
            if (bytes != null)
            {
                message.Content = new ByteArrayContent(bytes);
            }
            foreach (var pair in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && message.Content != null)
                {
                    message.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                }
            }
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage answer = await client.SendAsync(message))
                    {
                        var received = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                        foreach (var header in answer.Headers.Concat(answer.Content.Headers))
                        {
                            received[header.Key] = header.Value.ToList();
                        }
                        response = new Response((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync(), received);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            });
        }

        public string ResponseText()
        {
            return response != null ? response.Text : null;
        }

        public byte[] ResponseBytes()
        {
            return response != null ? response.bytes : null;
        }

        public string GetResponseHeader(string name)
        {
            List<string> values;
            return response != null && response.headers.TryGetValue(name, out values) ? string.Join(", ", values) : null;
        }

        /// <summary>
        /// One "Name: value" entry for each header of the answer.
        /// </summary>
        public List<string> GetResponseHeaders()
        {
            var list = new List<string>();
            if (response != null)
            {
                foreach (var pair in response.headers)
                {
                    list.Add(pair.Key + ": " + string.Join(", ", pair.Value));
                }
            }
            return list;
        }

        public string InfoString()
        {
            string info = method + " " + uri + " ";
            if (exception != null)
            {
                return info + "failed: " + exception.Message;
            }
            if (response == null)
            {
                return info + "(no answer yet)";
            }
            return info + response.status + (VerboseLogging ? " " + response.Text : string.Empty);
        }
    }

    /// <summary>
    /// Hidden object whose coroutines deliver Send's callbacks on the game thread.
    /// </summary>
    internal class RequestHost : MonoBehaviour
    {
    }
}
