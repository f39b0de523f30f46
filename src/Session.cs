/*
 * Holds static session state (the loaded Progress, the game kind and the current level) along with
 * scene-switching helpers. LoadSave loads Progress once and reuses it afterwards. GetPlayer and
 * CheckProgress read it, and CheckProgress falls back to a fresh Progress when loading fails.
 * Starting a level sets GameKind and The.NextLevel before switching to scene 1.
 */
using UnityEngine;
using System.Xml.Serialization;

internal static class Session
{
    static Session()
    {
    }

    /// <summary>
    /// If exceptions is false, any load failure is logged and null is returned; if it is true, the
    /// error is rethrown with its original stack. A failed load leaves Progress null, so a later
    /// call tries again.
    /// </summary>
    public static Progress LoadSave(bool exceptions)
    {
        try
        {
            if (Progress == null)
            {
                Progress = Progress.LoadProgressRaw(string.Empty);

                if (Progress != null)
                {
                    Debug.LogWarning("<<<<<<< LoadProgress " + Progress.GetDescription());
                }
            }

            return Progress;
        }
        catch (System.Exception e)
        {
            if (exceptions)
            {
                throw;
            }
            else
            {
                Debug.LogError(e);
                return null;
            }
        }
    }
    
    public static void ShowMessageBox(string localize)
    {
        Debug.Log("Message: " + localize);
    }

    public static void LoadNextUnlockedLevel()
    {
        GuiBase.ShowReplayThisLevelPopup(Progress.GetMaxUnlockedLevelAndCampaign());
    }

    public static Progress GetPlayer()
    {
        if (Progress == null)
        {
            Debug.LogWarning("Session player not found");
        }
        return Progress;
    }

    public static void SaveProgressToServerIfNeeded()
    {
        if (The.IntegrationService != null)
        {
            // Saves only when an integration service exists and it reports an online save queued.
            if (The.IntegrationService.EnqueOnlineSave)
            {
                Progress.SaveProgress(true);
            }
        }
    }

    public static void LoadCurrentGameLevelOrComix()
    {
        GameKind = GameKind.Campaign;
        The.NextLevel = CurrentLevel;

        Debug.Log("Loaing " + CurrentLevel.Name);

        LoadGame();
    }

    public static MonsterKind GetMyMonsterKind()
    {
        return MonsterKind.Artisan;
    }

    public static void SaveProgress()
    {
        Progress.SaveProgress(true);
    }

    public static void LoadMenu()
    {
        Application.LoadLevel(0);
    }

    public static void LoadGame()
    {
        Application.LoadLevel(1);
    }
    
    /// <summary>
    /// Returns false while the Loader or ResourcesLoadStub scene is loaded.
    /// </summary>
    public static bool AllowResourceLoad()
    {
        return Application.loadedLevelName != "Loader" && Application.loadedLevelName != "ResourcesLoadStub";
    }

    public static void CheckProgress()
    {
        if (Progress == null)
        {
            Debug.LogError("Progress = NULL!! Creating DEV progress!");
            // LoadSave(false) yields null when loading fails, and an empty Progress is used in
            // that case.
            Progress = LoadSave(false) ?? new Progress();
        }
    }

    public static Progress Progress;
    public static GameKind GameKind;

    public static LevelConfig CurrentLevel;
}
