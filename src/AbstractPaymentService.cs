/*
 * Base for integration and payment services on a singleton Unity component. It logs in to a
 * server, posts requests, and answers capability questions from the current partner configuration.
 * Init must run first: it stores the purchase and integration callbacks and builds the list of
 * sellable items. RequestAuthCoroutine posts the subclass's AuthRequest and decodes a LoginToken.
 * It then stores the auth and login data on The.IntegrationService, reports the result through the
 * integration callback and calls OnAuthorized. Server errors are sorted by
 * RequestAuthCoroutineCheckError, which shares the loginCredintialsWrong flag with the coroutine;
 * other failures fall into a retry loop that never ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object=UnityEngine.Object;

public abstract class AbstractPaymentService : SingletonScript, IPaymentService
{
    protected IntegrationCallback integrationCallback;
    protected PurchaseCallback purchaseCallback;
    /// <summary>
    /// Every priced item of the partner config except premium_account, filled in Init; stays null
    /// until Init has run.
    /// </summary>
    private ItemType[] rubiesForSell;

    /// <summary>
    /// Returned as-is by GetClientName; stays empty until something assigns it.
    /// </summary>
    internal string playerName = string.Empty;

    public abstract AuthRequest GetAuthRequest();

    public abstract void Auth(string userID);

    public abstract void InviteFriends();

    public abstract string GetPartnerName();

    public abstract void OverwriteUserId(string userid);

    public abstract void Purchase(ItemType type);

    public abstract void OnFirstRun();

    public abstract void SyncFriends(string syncData);

    public abstract void OnAuthorized();

    public abstract Language GetDefaultLanguage();

    public abstract string GetClientId();

    public abstract void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime);
    
    public abstract void ParseParams(string userid = "");

    public abstract void IncomeTimerEnded(WealthType wealthType);

    #region Overrides
    /// <summary>
    /// Overwrites both callbacks, so a second call replaces the ones given earlier. The userid
    /// argument is not used here.
    /// </summary>
    public virtual void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
    {
        this.integrationCallback = aCallback;
        this.purchaseCallback = anPurchaseCallback;
        // Starts from the keys of the partner's price table and drops premium_account. For
        // example, three priced items, one of them premium_account, leave two items in
        // rubiesForSell.
        var l = new List<ItemType>(PartnerSetup.CurrentPartnerConfig.Prices.Keys);
        l.Remove(ItemType.premium_account);
        rubiesForSell = l.ToArray();
    }

    /// <summary>
    /// Both branches build the same store page address from The.Config.BundleID, so the language
    /// check does not change the result.
    /// </summary>
    public virtual string GetPartnerUrl()
    {
        if (LanguageConfig.CurrentLanguage == Language.English)
        {
            return "https://play.google.com/store/apps/details?id=" + The.Config.BundleID;
        }
        return "https://play.google.com/store/apps/details?id=" + The.Config.BundleID;
    }

    /// <summary>
    /// Started as a coroutine, because it waits on the network between steps. It ends either once a
    /// login token has been applied or when the error handling gives up; otherwise it keeps
    /// retrying.
    /// </summary>
    public IEnumerator RequestAuthCoroutine(AuthRequest request)
    {
        Debug.Log("RequestAuthCoroutine");
        // Cleared at the start of each attempt so that a flag left over from an earlier run is not
        // carried into this one.
        loginCredintialsWrong = false;
        yield return new WaitForSeconds(0.1f);

        Debug.LogWarning(Time.time + ": WWWRequestEncoder.EncodeRequestWWWPost(request) : " + request);

        var auth = WWWRequestEncoder.EncodeRequestWWWPost(request);

        Debug.LogWarning(Time.time + ": request at " + request.url);
        var startTime = Time.time;
        yield return StartCoroutine(auth.www.WaitForResponse());
        // Time spent waiting for the response, measured with Time.time; it is only written to the
        // log.
        var duration = Time.time - startTime;
        
        Debug.LogWarning(Time.time + ": yield return auth");
        
        LoginToken loginToken = null;
        try
        {
            Debug.LogWarning(Time.time + ": Auth response received");

            // A transport failure is turned into a plain Exception, so it goes to the generic
            // catch below rather than the ErrorException handler.
            if (auth.www.exception != null)
            {
                throw new Exception("Connection problems: " + auth.www.exception);
            }

            loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(auth,LoginToken.Deserialize);
            
            Debug.LogWarning(Time.time + ": (" + duration + ") loginToken: " + loginToken + ". DeviceID: "
                            + GlobalSetup.DeviceID 
                            );
        }
        catch (ErrorException vkException)
        {
            Debug.LogWarning(Time.time + ": Error" + vkException);
            StatisticCollector.Error(LogType.Error,vkException.error,"RequestAuthCoroutine",true);
            
            // A true result means the error was fully handled (callbacks invoked, Ready set as
            // needed), so the coroutine stops without retrying.
            if (RequestAuthCoroutineCheckError(request, vkException))
            {
                yield break;
            }

            // Only reached for "Signature is wrong": the service is marked ready, but loginToken
            // stays null, so execution goes on into the retry loop.
            The.IntegrationService.Ready = true;
            
        }
        catch (Exception exception)
        {
            Debug.LogError("Error while connecting:" + exception);
            // Connection and decoding failures turn off the global WWW fallback before the retry
            // loop starts.
            HTTP.Request.wwwGlobalFallback = false;
        }

        Debug.LogWarning(Time.time + ": loginToken? " + loginToken);
        if (loginToken != null)
        {
            The.IntegrationService.CurrentAuth = new AuthData(loginToken.loginToken);

            The.IntegrationService.LoginData = new LoginData(loginToken);
            
            // The flag can only be set by RequestAuthCoroutineCheckError, and that path always
            // exits first, so in practice this branch sees the value reset at the start.
            if (loginCredintialsWrong)
            {
                loginCredintialsWrong = false;
                integrationCallback.OnLoginFailed("LoginCredentialsWrong");
            }
            
            else
            {
                integrationCallback.OnAuthorizationSuccessSaveReady();
            }
            OnAuthorized();
        }
        else
        {
            // With no network at all, readiness is signalled at once instead of after the first
            // failed retry.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                The.IntegrationService.Ready = true;
            }
            yield return new WaitForSeconds(1);
            while (true)
            {
                Debug.Log(Time.time + ": while (true)");
                // The request is encoded again on each attempt, using any credentials that the
                // error handling may have blanked on the request object.
                auth = WWWRequestEncoder.EncodeRequestWWWPost(request);
                yield return StartCoroutine(auth.www.WaitForResponse());
                if (auth.www.exception != null)
                {
                    Debug.Log(Time.time + ": onFail(auth.error)" + auth.www.exception);
                }
                else
                {
                    try
                    {
                        loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(auth, LoginToken.Deserialize);
                    }
                    catch (ErrorException vkException)
                    {
                        // Decode errors during a retry are only logged; loginToken stays null and
                        // the loop waits again.
                        Debug.LogWarning(Time.time + ": Error" + vkException);
                    }
                    if (loginToken != null)
                    {
                        The.IntegrationService.CurrentAuth = new AuthData(loginToken.loginToken);
                        The.IntegrationService.LoginData = new LoginData(loginToken);
                        integrationCallback.OnAuthorizationSuccessSaveReady();
                        OnAuthorized();
                        yield break;
                    }
                }
                // After each failed attempt the service is marked ready anyway, then waits 60
                // seconds before trying again.
                The.IntegrationService.Ready = true;
                yield return new WaitForSeconds(60);
            }
        }
    }

    /// <summary>
    /// Set for a "LoginCredentialsWrong" error and cleared at the start of each auth attempt.
    /// </summary>
    private  bool loginCredintialsWrong = false;
    
    /// <summary>
    /// Returns true when the caller should stop the auth coroutine, and false only for "Signature
    /// is wrong", which lets the caller go on into its retry loop.
    /// </summary>
    private bool RequestAuthCoroutineCheckError(AuthRequest request, ErrorException vkException)
    {
        switch (vkException.error)
        {
            case "TooManyDevices":
            case "AuthenticationException":
                this.integrationCallback.OnConnectionFailed(vkException.error);
                The.IntegrationService.Ready = true;
                return true;
            case "InvalidArguments":
            case "LoginCredentialsWrong":
                // Forgets the stored credentials and empties them on the request, so any later use
                // of this request does not send the rejected login again.
                PlayerPrefs.DeleteKey("login");
                PlayerPrefs.DeleteKey("password");
                request.email = string.Empty;
                request.password = string.Empty;
                integrationCallback.OnLoginFailed(vkException.error);
                if (vkException.error == "LoginCredentialsWrong")
                {
                    loginCredintialsWrong = true;
                }
                return true;
            case "Signature is wrong":
                HTTP.Request.wwwGlobalFallback = false;
                integrationCallback.OnConnectionFailed(vkException.error);
                break;
            default:
                integrationCallback.OnConnectionFailed(vkException.error);
                The.IntegrationService.Ready = true;
                return true;
        }
        return false;
    }

    /// <summary>
    /// Yields nothing after sending, so the coroutine finishes straight away. The callback runs
    /// later from the completion handler passed to Send, and always receives the request wrapper,
    /// whether or not an exception occurred. A null request is logged and the callback is never
    /// called.
    /// </summary>
    protected IEnumerator SendPostRequest(AbstractRequest request, 
        Action<WWWRequest> callback)
    {
        if (request == null)
        {
            Debug.LogWarning("Request = null");
            yield break;
        }
        var www = WWWRequestEncoder.EncodeRequestWWWPost(request);

        www.www.Send(sent =>
        {
            if (sent.exception != null)
            {
                Debug.Log("Exception while processing request " + www.www.exception);
                callback(www);
            }
            else
            {
                callback(www);
            }
        });
    }

    protected IEnumerator SendSimpleRequestToUrl(String url, Action<String> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Error while sending request to " + url + " error: " + www.error);
        }
        callback(www.text);
    }

    public void SetCallback(IntegrationCallback aCallback)
    {
        this.integrationCallback = aCallback;
    }

    public virtual void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
    }

    public virtual void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
    }

    public virtual void FetchFriendScores(string uid, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback)
    {
    }

    public virtual int FetchFriendScores(string uid, Campaign campaign, int levelIndex)
    {
        return 0;
    }

    public string GetClientName()
    {
        return playerName;
    }

    /// <summary>
    /// Fills the localized template with the float price from The.IntegrationService.
    /// </summary>
    public virtual string GetItemPrice(ItemType type)
    {
        return string.Format(Localization.Get("msa_item_name_template"), The.IntegrationService.GetItemPriceFloat(type));
    }

    public virtual bool IsFriendsSupported()
    {
        return PartnerSetup.CurrentPartnerConfig.IsFriendsSupported;
    }

    public virtual void ReportCampaignCompleted(Campaign campaign)
    {
    }

    /// <summary>
    /// Returns the shared array built in Init, not a copy, so callers that change it change the
    /// list for everyone.
    /// </summary>
    public virtual ItemType[] ListAvailableRubiesPacks()
    {
    
        return rubiesForSell;
    }

    public virtual float GetAuthTimeout()
    {
        return 8;
    }

    public virtual bool CanLoginWithFacebook()
    {
        return PartnerSetup.CurrentPartnerConfig.CanLoginWithFb;
    }

    public virtual bool CanLoginWithOk()
    {
        return PartnerSetup.CurrentPartnerConfig.CanLoginWithOk;
    }

    public virtual bool CanLoginWithGoogle()
    {
        return PartnerSetup.CurrentPartnerConfig.CanLoginWithGoogle;
    }

    public virtual bool CanShare()
    {
        return PartnerSetup.CurrentPartnerConfig.CanShare;
    }

    public virtual bool AutoShare()
    {
        return PartnerSetup.CurrentPartnerConfig.AutoShare;
    }

    public virtual bool EnabledLeaderboards()
    {
        return PartnerSetup.CurrentPartnerConfig.EnabledLeaderboards;
    }

    public virtual void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        var image_url = shareObject.imageUrl;
        var link_url = GetPartnerUrl();
        // Each newline becomes a space followed by CRLF before URL-escaping. Image and link are
        // escaped separately below, so all four query values are encoded.
        var description = WWW.EscapeURL(shareObject.message.Replace("\n", " \r\n"));
        var caption = WWW.EscapeURL(shareObject.title.Replace("\n", " \r\n"));
        image_url = WWW.EscapeURL(image_url);
        link_url = WWW.EscapeURL(link_url);


        // Builds a Facebook sharer link with title, summary, target URL and the first image, then
        // opens it through Utils.OpenUrl with fixed size arguments.
        var url = "http://www.facebook.com/sharer.php?m2w&s=100" + "&p[title]=" + caption + "&p[summary]=" + description
                     + "&p[url]=" + link_url + "&p[images][0]=" + image_url;
        Utils.OpenUrl(url,723,325,false);
    }

    /// <summary>
    /// Shares only the escaped partner URL, with no title, text or image.
    /// </summary>
    public void CallStreamPublish()
    {
        var url = "http://www.facebook.com/sharer.php?u=" + WWW.EscapeURL(GetPartnerUrl());
        Utils.OpenUrl(url, 723, 325, false);
    }


    public virtual void ProcessGift(GiftResponse giftResponse)
    {
    }
    #endregion
}
