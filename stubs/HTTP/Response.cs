// Stand-in for the UnityHTTP library's HTTP.Response: the status, body and headers of an answer.
using System.Collections.Generic;
using System.Text;

namespace HTTP
{
    public class Response
    {
        internal readonly int status;
        internal readonly byte[] bytes;
        internal readonly Dictionary<string, List<string>> headers;

        internal Response(int status, byte[] bytes, Dictionary<string, List<string>> headers)
        {
            this.status = status;
            this.bytes = bytes;
            this.headers = headers;
        }

        public string Text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }
}
