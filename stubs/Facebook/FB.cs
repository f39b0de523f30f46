// Stand-in for the Facebook SDK for Unity's FB calls: a sign-in that is never logged in.
using System.Collections.Generic;
using Facebook;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text)
    {
        Text = text;
    }

    public string Text { get; private set; }
}

/// <summary>
/// Init reports back at once; Login answers "not logged in"; every other call answers with an
/// error, as the SDK does without a session.
/// </summary>
public static class FB
{
    private const string NotLoggedIn = "{\"error\":\"Not logged in\"}";

    /// <summary>
    /// In this stub these are an empty string and false, while the SDK gives the configured app id
    /// and the session's user, token and login state.
    /// </summary>
    public static string AppId { get { return string.Empty; } }
    public static string UserId { get { return string.Empty; } }
    public static string AccessToken { get { return string.Empty; } }
    public static bool IsLoggedIn { get { return false; } }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    /// <summary>
    /// The scope is ignored here, and no login dialog opens, as one does in the SDK.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Answer(callback, "{\"is_logged_in\":false}");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Answer(callback, NotLoggedIn);
    }

    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Answer(callback, NotLoggedIn);
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
        string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
        string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
        FacebookDelegate callback = null)
    {
        Answer(callback, NotLoggedIn);
    }

    private static void Answer(FacebookDelegate callback, string text)
    {
        if (callback != null)
        {
            callback(new FBResult(text));
        }
    }
}
