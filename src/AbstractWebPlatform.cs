/*
 * Web-platform version of the payment service. Init stores the callbacks through the base class
 * and starts authentication at once with the subclass's AuthRequest. Once authorized, a coroutine
 * re-syncs wealth balances from the server over and over. Payments are posted as InitPayment
 * requests, and the external link from the reply is handed to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

abstract class AbstractWebPlatform : AbstractPaymentService
{
    protected string uid;
    protected string data;
    /// <summary>
    /// Only ever set to true by InitJsLocationCheck.
    /// </summary>
    private bool jsChecked;


    #region Overrides 

    public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
    {
        
    }
    public override void IncomeTimerEnded(WealthType wealthType)
    {
        // When an income timer runs out, the pending income entry for that wealth type is dropped.
        The.IntegrationService.RemoveNextIncome(wealthType);
    }

    public override void ParseParams(string userid = "")
    {
    }


    public override void OverwriteUserId(string userid)
    {
        uid = userid;
    }

    /// <summary>
    /// The userID argument is ignored; the request comes entirely from GetAuthRequest.
    /// </summary>
    public override void Auth(string userID)
    {
        AuthRequest request = GetAuthRequest();
        StartCoroutine(RequestAuthCoroutine(request));
    }


    public override void OnAuthorized()
    {
        Debug.Log("Authorized!");
        // Each call starts another sync loop, so OnAuthorized is expected to run once per login.
        StartCoroutine(SyncWealthCoroutine());
    }

    /// <summary>
    /// Never stops: it waits 1 second, syncs, then waits 20 more, so one sync goes out about every
    /// 21 seconds for the life of the component.
    /// </summary>
    private IEnumerator SyncWealthCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            SyncWealth();
            yield return new WaitForSeconds(20);
        }
    }

    protected void ProcessPayment(InitPayment payment, Action<string> onSuccess)
    {
        StartCoroutine(SendPostRequest(payment, (WWWRequest request) =>
        {
            try
            {
                // Null results are only logged. Exceptions other than ErrorException are not
                // caught here and escape from the callback.
                Payment paymentCallback = WWWRequestEncoder.DecodeResponse<Payment>(request, Payment.Deserialize);
                if (paymentCallback != null)
                {
                    onSuccess.Invoke(paymentCallback.externalLink);
                }
                else
                {
                    Debug.Log("Failed to process a payment");
                }
            }
            catch (ErrorException vkException)
            {
                Debug.Log("Error when processing payments:" + vkException);
            }
        }
        ));
    }

    protected void SyncWealth()
    {
        GetWealthRequest request = The.IntegrationService.GetWealthRequest();

        
        StartCoroutine(SendPostRequest(request, (WWWRequest request1) =>
        {
            // Server balances are applied only when no local transactions are waiting to be
            // reported, so pending local changes are not overwritten by older server values.
            if (The.IntegrationService.GetUnreportedTransactionsCount() == 0)
            {
                try
                {
                    List<WealthResponse> wealths = WWWRequestEncoder.DecodeResponseArray<WealthResponse>(request1,WealthResponse.DeserializeJson);
                    foreach (WealthResponse w in wealths)
                    {
                        // Enum.Parse throws on an unknown type name. The catch below then skips
                        // that entry and every later one in the response.
                        WealthType wealthType = (WealthType) Enum.Parse(typeof (WealthType), w.type);
                        The.IntegrationService.Set(wealthType, w.balance);
                        The.IntegrationService.SetSecondsTilNextIncome(wealthType, w.secondsTillNext);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Error while sync wealth: " + e);
                }
            }
        }));
    }

    public override void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
    {
        Debug.Log("Initializing " + GetType());
        base.Init(anPurchaseCallback, aCallback, userid);

        // Authentication begins as soon as initialization finishes, using the userid only through
        // the base Init.
        this.Auth(userid);
    }

    public override void OnFirstRun()
    {
    }

    public override string GetClientId()
    {
        return uid;
    }

    protected void InitJsLocationCheck(string domain)
    {
        if (!jsChecked)
        {
            jsChecked = true;
        }
    }

    public void GameStolen(string data)
    {
        Debug.Log("##########################################################################################");
        Debug.Log("##########################################################################################");
        Debug.Log("##########################################################################################");
        Debug.Log("#####################GAME IS STOLEN:CURRENT LOCATION:" + data + "#########################");
        Debug.Log("##########################################################################################");
        Debug.Log("##########################################################################################");
        Debug.Log("##########################################################################################");
        // Passes the reported location string on to StatisticCollector after the log banner.
        StatisticCollector.GameStolen(data);
    }

    #endregion
}
