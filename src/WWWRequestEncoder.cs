/*
 * Builds signed HTTP requests for the lobby server, then checks and decodes its signed responses.
 * A request is serialized, or a list of requests is joined into a JSON array. A random hex token
 * is generated, and an MD5 hex signature over the salted body and token goes into the "r" and
 * "sig" headers, or into query parameters for GET. On the way back, CheckSignature recomputes an
 * MD5 over the salted response text and the request's outsig and compares it with the "SIG"
 * header. Only then do DecodeResponse or DecodeResponseArray parse the text, and a server error
 * object becomes an ErrorException.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

class WWWRequestEncoder
{
    public  static WWWRequest EncodeRequestWWWPost(AbstractRequest request)
    {
        var lobbyServerAddress = GlobalSetup.LobbyServerAddress;
        if (request != null)
        {
            // The exact runtime type is compared, so subclasses of these payment requests still go
            // to the default address.
            if (request.GetType() == typeof(GetWealthRequest) || request.GetType() == typeof(InitPayment))
            {
                lobbyServerAddress = GlobalSetup.LobbyServerAddressPayments;
            }
        }

        return EncodeRequestToUrl(request, lobbyServerAddress);
    }

    public  static WWWRequest EncodeRequestWWWPostArray(AbstractRequest request, List<AbstractRequest> objects)
    {
        var lobbyServerAddress = GlobalSetup.LobbyServerAddress;
        if (request != null)
        {
            // Only ReportTransactionsRequest is routed to the payments address for array posts.
            if (request.GetType() == typeof(ReportTransactionsRequest))
            {
                lobbyServerAddress = GlobalSetup.LobbyServerAddressPayments;
            }
        }

        return EncodeRequestToUrlArray(request, objects, lobbyServerAddress);
    }

    public static WWWRequest EncodeRequestToUrlArray(AbstractRequest request, List<AbstractRequest> objects, string lobbyServerAddress)
    {
        // The request only supplies the url and extra headers and is never serialized itself.
        // objects must be non-null.
        if (request == null)
            return null;

        var initString = new System.Text.StringBuilder(256);
        initString.Append("[");
        // Commas go only between elements, so an empty list gives "[]" and two requests give
        // "[a,b]".
        for (int i = 0; i < objects.Count; i++)
        {
            if (i != 0)
            {
                initString.Append(",");
            }
            var anotherRequest = objects[i];
            initString.Append(anotherRequest.Serialize());
        }
        initString.Append("]");

        var initStr = initString.ToString();
        Debug.Log("initString = " + initStr);
        var body = Utils.UTF8GetBytes(initStr.ToCharArray());
        var random = GetRandomData();
        // The signature covers exactly the string that is sent, so the body must not change after
        // this point.
        var sig = GetSig(initStr, random);
        var headers = new Hashtable { { "Content-Type", "application/json" }, { "r", random }, { "sig", sig } };
        // Hashtable.Add throws on a duplicate key, so extra headers cannot replace Content-Type, r
        // or sig.
        if (request.additionalHeaders != null)
        {
            foreach (KeyValuePair<string, string> pair in request.additionalHeaders)
            {
                headers.Add(pair.Key, pair.Value);
            }
        }
        return new WWWRequest(lobbyServerAddress + request.url, body, headers, random);
    }

    public static WWWRequest EncodeRequestToUrl(AbstractRequest request, string lobbyServerAddress)
    {
        var initString = request.Serialize();

        Debug.LogWarning(Time.time + "" + request + " = " + initString);
        var body = Utils.UTF8GetBytes(initString.ToCharArray());
        var random = GetRandomData();
        var sig = GetSig(initString, random);
        var headers = new Hashtable { { "Content-Type", "application/json" }, { "r", random }, { "sig", sig } };
        Debug.Log("Sig:" + sig + " from:" + initString + " random: " + random);
        if (request.additionalHeaders != null)
        {
            foreach (KeyValuePair<string, string> pair in request.additionalHeaders)
            {
                headers.Add(pair.Key, pair.Value);
            }
        }
        return new WWWRequest(lobbyServerAddress + request.url, body, headers, random);
    }

    internal static string GetSig(string body, string randomData)
    {
        // The server must hash the same concatenation in this order: prefix, body, infix, token.
        var digest = Encryption.Md5("SIGNATURE_SALT_PREFIX" + body + "SIGNATURE_SALT_INFIX" + randomData);
        return ByteArrayToHexString(digest);
    }

    private static string GetRandomData()
    {
        var chars = new System.Text.StringBuilder();
        // The random characters are hex-encoded, so the token holds only the digits 0-9 and a-f,
        // two per byte.
        for (int i = 0; i < Random.Range(10, 16); i++)
        {
            char c = System.Convert.ToChar(Random.Range(26, 65));
            chars.Append(c);
        }

        return ByteArrayToHexString(Utils.UTF8GetBytes(chars.ToString()));
    }

    static public WWWRequest EncodeRequestWWWGet(AbstractRequest request, string lobbyServerAddress)
    {
        var str = new System.Text.StringBuilder();
        str.Append(lobbyServerAddress).Append(request.url);
        var random = GetRandomData();
        str.Append("?");
        var sigOriginal = new System.Text.StringBuilder(64);
        // For GET, additionalHeaders become query parameters, so it must be non-null here. The
        // signed string is each key=value pair joined with no separators.
        foreach (KeyValuePair<string, string> pair in request.additionalHeaders)
        {
            if (sigOriginal.Length != 0)
            {
                str.Append('&');
            }
            str.Append(pair.Key).Append('=').Append(pair.Value);
            sigOriginal.Append(pair.Key).Append('=').Append(pair.Value);
        }
        // r and sig are placed after the parameters, and sig is computed over the parameter string
        // and this request's token.
        str.Append("&r=").Append(random).Append("&sig=" + GetSig(sigOriginal.ToString(), random));
        return new WWWRequest(str.ToString(), random);
    }

    static public T DecodeResponse<T>(WWWRequest data, System.Func<string, T> decoder) where T : class
    {
        // The result is null for an empty or unreadable response, and also when the decoded
        // object's exact runtime type is not T.
        var resp = DecodeResponseDirect(data, decoder);
        if (resp != null && resp.GetType() == typeof(T))
        {
            return (T)resp;
        }

        return null;
    }

    static public List<T> DecodeResponseArray<T>(WWWRequest request, System.Func<JsonObject, T> requestDecoder) where T : class
    {
        // CheckSignature accepts an empty response, which then returns null on the next check.
        if (!CheckSignature(request))
        {
            Debug.Log("Wrong signature!!!");

            throw new ErrorException { error = "Signature is wrong" };
        }
        try
        {
            if (string.IsNullOrEmpty(request.www.ResponseText()))
            {
                return null;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Failed to get response from server: " + ex + " url: " + request.www.uri);
            return null;
        }
        try
        {
            var text = request.www.ResponseText();
            Debug.Log("Response on url:" + request.www.uri.AbsoluteUri + ": <<<" + text + ">>>");
            // An error is found by searching the text for the "_t":"Error" type tag. The throw
            // happens inside the try, so it is logged below and rethrown.
            if (text.Contains("{\"_t\":\"" + "Error" + "\""))
                throw new ErrorException(ErrorResponse.Deserialize(text));
            var entries = Boomlagoon.JSON.JSONArray.Parse(text);
            var list = new List<T>();
            foreach (var entry in entries)
            {
                // Each array element's object goes to the decoder in order, so the list keeps the
                // server's order.
                list.Add(requestDecoder(entry.Obj));
            }
            return list;
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Failed to parse: " + request.www.ResponseText() + " exception: " + ex + " url: " + request.www.uri);
            // A bare throw rethrows the exception, ErrorException included, to the caller after
            // logging.
            throw;
        }
    }

    static private object DecodeResponseDirect<T>(WWWRequest request, System.Func<string, T> decoder) where T : class
    {
        // A bad or missing signature throws before any parsing, so a reply with no valid signature
        // is never decoded.
        if (!CheckSignature(request))
        {
            throw new ErrorException { error = "Signature is wrong" };
        }
        try
        {
            if (string.IsNullOrEmpty(request.www.ResponseText()))
            {
                return null;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Failed to get response from server: " + ex + " url: " + request.www.uri);
            return null;
        }
        try
        {
            var text = request.www.ResponseText();
            Debug.Log("Response on url:" + request.www.uri.AbsoluteUri + ": " + text);
            if (text.Contains("{\"_t\":\"" + "Error" + "\""))
                throw new ErrorException(ErrorResponse.Deserialize(text));
            // The decoder receives the raw response text.
            return decoder(text);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Failed to parse: " + request.www.ResponseText() + " exception: " + ex + " url: " + request.www.uri);
            throw;
        }
    }

    public static string ByteArrayToHexString(byte[] Bytes)
    {
        var Result = new System.Text.StringBuilder(Bytes.Length * 2);
        const string HexAlphabet = "0123456789abcdef";

        foreach (byte B in Bytes)
        {
            // The high nibble comes first, then the low one, so the byte 0x3C gives "3c".
            Result.Append(HexAlphabet[B >> 4]);
            Result.Append(HexAlphabet[B & 0xF]);
        }

        return Result.ToString();
    }

    static private bool CheckSignature(WWWRequest request)
    {
        // An empty body passes without needing a SIG header.
        if (string.IsNullOrEmpty(request.www.ResponseText()))
        {
            Debug.Log("Signature for " +  request.www.uri.AbsolutePath);
            return true;
        }

        var head = request.www.GetResponseHeader("SIG");
        // A missing SIG header is reported to StatisticCollector with "no_sig" and every received
        // header.
        if (string.IsNullOrEmpty(head))
        {
            var sb = new System.Text.StringBuilder(128);
            sb.Append("Headers:");
            foreach (var s in request.www.GetResponseHeaders())
            {
                sb.Append(s).Append(",");
            }
            StatisticCollector.SignatureWrong(request.outsig, request.www.uri.AbsolutePath, request.www.response.Text, "no_sig", sb.ToString());
            return false;
        }

        var value = new System.Text.StringBuilder(64);
        // Responses use their own salt pair and are hashed in this order: prefix, response text,
        // infix, outsig.
        value.Append("RESPONSE_SALT_PREFIX").Append(request.www.ResponseText()).Append("RESPONSE_SALT_INFIX").Append(request.outsig);
        var md5 = Encryption.Md5(value.ToString());
        var ss = ByteArrayToHexString(md5);

        // The comparison is case-sensitive and the local hex is lowercase, so the header must be
        // lowercase hex too.
        var res = (ss == request.www.GetResponseHeader("SIG"));
        if (!res)
        {
            StatisticCollector.SignatureWrong(request.outsig, request.www.uri.AbsoluteUri, request.www.ResponseText(), ss, request.www.GetResponseHeader("SIG"));
            Debug.Log("Signature check failed: local:" + ss + " remote:" + request.www.GetResponseHeader("SIG"));
            Debug.Log("Request: " + request.www.uri.AbsolutePath);
        }
        return res;
    }
}
