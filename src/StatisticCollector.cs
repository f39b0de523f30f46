/*
 * Static queue of GameStat events gathered from across the game and handed in batches to one
 * reporter. Each public event method first compares GlobalSetup.LevelOfStatistic with its own
 * threshold, then requires statistics to be enabled and a reporter to exist. It then appends a
 * record and calls Apply, Flush or EarlyFlush. Init must run first, because every event is dropped
 * until it creates the reporter. Flushing wraps the whole queue in a GameUpdate, writes it and
 * clears the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticCollector
{
    /// <summary>
    /// Null before Init and after a failed Init. Every event method checks it before queuing.
    /// </summary>
    private static AbstractStatisticReporter client;

    /// <summary>
    /// With maxCount at 0, Apply flushes as soon as one record is queued, so events effectively go
    /// out one at a time. Raising the value batches them.
    /// </summary>
    private static int maxCount = 0;

    /// <summary>
    /// The capacity only sizes the initial list and does not cap it.
    /// </summary>
    private static List<GameStat> requests = new List<GameStat>(maxCount);
    /// <summary>
    /// Each key is the LogType name joined with the message. The same error is therefore reported
    /// once for the life of the process, whatever its stack trace.
    /// </summary>
    private static HashSet<string> reportedErrors = new HashSet<string>(); 

    public static void Init()
    {
        try
        {
            // A local address with this prefix turns statistics off without creating a reporter.
            string ipAddress = Network.player.ipAddress;
            if (ipAddress.StartsWith("203.0.113."))
            {
                GlobalSetup.StatisticEnabled = false;
                return;
            }
            
            client = new SplunkUdpReporter();
            client.Init();
			Debug.Log("Statistic enabled");
        }
        catch (Exception e)
        {
            Debug.Log("Failed to init stat client:" + e);
            // A reporter that threw partway through Init is shut down and dropped. Statistics stay
            // enabled, but every event is ignored because client is null.
            if (client != null)
            {
                client.Shutdown();
            }
            client = null;
        }
    }

    private static void Apply()
    {
        if (requests.Count > maxCount)
        {
            Flush();
        }
    }

    /// <summary>
    /// Unlike Flush, it does not require IntegrationService.IntegrationServiceExists(), which lets
    /// GameStart send before that check would pass.
    /// </summary>
    public static void EarlyFlush()
    {
        if (GlobalSetup.StatisticEnabled && client != null && Application.internetReachability != NetworkReachability.NotReachable)
        {
            string deviceId = string.Format("{0}", GlobalSetup.DeviceID);
            if (requests.Count == 0) return;
            GameUpdate gameUpdate = new GameUpdate(requests, deviceId, SystemInfo.processorType, SystemInfo.graphicsDeviceName, The.IntegrationService.GetClientUid());
            client.Write(gameUpdate);
            // The queue is cleared once Write returns. The UDP reporter catches its own send
            // errors, so a failed batch is still discarded.
            requests.Clear();
        }
    }

    public static void Flush()
    {
        // If any condition fails, records stay queued and go out with a later Flush, so the queue
        // grows while offline.
        if (GlobalSetup.StatisticEnabled && IntegrationService.IntegrationServiceExists() && Application.internetReachability != NetworkReachability.NotReachable && client != null)
        {
            string deviceId = string.Format("{0}", GlobalSetup.DeviceID);
            if (requests.Count == 0) return;
            GameUpdate gameUpdate = new GameUpdate(requests, deviceId, SystemInfo.processorType, SystemInfo.graphicsDeviceName, The.IntegrationService.GetClientUid());
            client.Write(gameUpdate);
            requests.Clear();
        }
    }

    public static void MainMenuLoading()
    {
        // Thresholds differ by event. Level 1 covers authorization, quit, stolen game, level
        // finish, hacking, transactions and signatures. Level 2 covers hero levels, errors and
        // save info. Level 3 covers menu loading, and level 4 covers generic and network events.
        // GameStart has no threshold.
        if (GlobalSetup.LevelOfStatistic < 3) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new MainMenuLoading());
            Apply();
        }
    }

    public static void HeroLevelReceived(int newHeroLevel)
    {
        if (GlobalSetup.LevelOfStatistic < 2) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new HeroLevelReceived(newHeroLevel));
            Apply();
        }
    }

    public static void PlayerAuthorized(AuthData currentAuth, SaveProgressState saveState, int diamonds, string platform)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            // A missing login gives the token "unauthorized".
            requests.Add(new GameInit(currentAuth != null ? currentAuth.loginToken : "unauthorized", saveState.localSaveHash, saveState.remoteSaveHash, diamonds, Localization.language, platform));
            Apply();
        }
    }

    public static void ApplicationQuit(AuthData currentAuth)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new GameQuit(currentAuth != null ? currentAuth.loginToken : "unauthorized"));
            // Apply runs before OnQuit, so GameQuit can be flushed while the reporter is still
            // open.
            Apply();
            OnQuit();
        }
    }

    private static void OnQuit()
    {
        // The reporter is closed, but client stays non-null, so the checks in the other methods
        // still pass.
        client.Shutdown();
    }

    public static void GameStolen(string domain)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client!=null)
        {
            requests.Add(new GameStolen(domain));
            Apply();
        }
    }

    public static void GenericEvent(string message, bool flush = true)
    {
        if (GlobalSetup.LevelOfStatistic < 4) return;
        if(GlobalSetup.StatisticEnabled && client!=null)
        {
            requests.Add(new GenericEvent(message));
            // flush defaults to true, so a generic event is sent at once unless the caller chooses
            // Apply.
            if (flush)
            {
                Flush();
            }
            else
            {
                Apply();
            }
        }
    }

    public static void Error(LogType type, string logString, string stackTrace, bool flush)
    {
        if (GlobalSetup.LevelOfStatistic < 2) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            // For example, LogType.Error with message "X" forms the key "ErrorX". A repeat is
            // dropped before queuing, even if the first send failed.
            if (reportedErrors.Contains(type + logString))
            {
                return;
            }
            reportedErrors.Add(type + logString);
            requests.Add(new ErrorEvent(type.ToString(), logString, stackTrace));
            if (flush)
            {
                Flush();
            }
            else
            {
                Apply();
            }
        }
    }

    public static void FinishLevel(FinishState finishState, DifficultyLevel difficulty, float duration)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new LevelFinish(difficulty, finishState, duration));
            Apply();
        }
    }

    public static void HackingAttempt(string hackedElement)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new HackingAttempt(hackedElement));
            Apply();
        }
    }

    public static void ReportConsume(WealthType resourceType, int delta, int balance, TransactionType txType)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            // The transaction type is stored by its enum name.
            requests.Add(new TransactionReport(resourceType, delta, balance, txType.ToString()));
            Apply();
        }
    }

    public static void SaveInfo(string localHash, string lastKnownServerHash, string serverHash, string description, string type)
    {
        if (GlobalSetup.LevelOfStatistic < 2) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            var saveInfo = new SaveInfo(localHash, lastKnownServerHash, serverHash, description, type);
            requests.Add(saveInfo);
            Apply();
        }
    }

    public static void SignatureWrong(string outsig, string url, string text, string byteArrayToHexString, string responseHeader)
    {
        if (GlobalSetup.LevelOfStatistic < 1) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            var signatureWrong = new SignatureWrong(outsig, url, text, byteArrayToHexString, responseHeader);
            requests.Add(signatureWrong);
            Apply();
        }
    }

    public static void GameStart()
    {
        // No level check, and EarlyFlush is used, so this event is sent at any statistic level
        // without the integration service check.
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            var gameStart = new GameStart();
            requests.Add(gameStart);
            EarlyFlush();
        }
    }

    public static void NetworkEvent(string eventType, string details)
    {
        if (GlobalSetup.LevelOfStatistic < 4) return;
        if (GlobalSetup.StatisticEnabled && client != null)
        {
            requests.Add(new NetworkEvent(eventType, details));
            Apply();
        }
    }
}
