/*
 * Base for request objects. Each subclass supplies a relative url and may override Serialize,
 * which returns "{}" by default. Callers attach headers through AddHeader, which creates the
 * header list on first use, so a request with no headers keeps it null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;

public abstract class AbstractRequest
{
    internal List<KeyValuePair<string, string>> additionalHeaders;

    public abstract string url
    {
        get;
    }

    public void AddHeader(string key, string value)
    {
        if (additionalHeaders == null)
        {
            additionalHeaders = new List<KeyValuePair<string, string>>();
        }
        additionalHeaders.Add(new KeyValuePair<string, string>(key, value));
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder(64);
        if (additionalHeaders != null)
        {
            foreach (var header in additionalHeaders)
            {
                // Pairs are appended with no separator between them, so headers a=1 and b=2 print
                // as "a:1b:2".
                stringBuilder.Append(header.Key + ":" + header.Value);
            }
        }
        return String.Format("Request: {0}, headers {1} url: {2}",base.ToString(), stringBuilder, url);
    }

    public virtual String Serialize()
    {
        return "{}";
    }
}
