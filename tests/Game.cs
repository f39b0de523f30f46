using System.Linq;
using UnityEngine;

// Starts the game as the example does: a fresh memory-only save, scene 0, or a level of scene 1.
public static class Game
{
    public static void StartMap(string storedWealth = null)
    {
        Debug.Quiet = true;
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        if (storedWealth != null) PlayerPrefs.SetString("wealth", storedWealth);
        Session.Progress = null;
        Session.CurrentLevel = null;
        Runtime.LevelLoader = Scenes.Load;
        Scenes.Load(0);
        Runtime.RunFor(1f);
    }

    // Opens a level through the game's own path (Session.LoadCurrentGameLevelOrComix) and waits past its mission popup.
    public static void StartLevel(Campaign campaign, int index)
    {
        StartMap();
        Session.CurrentLevel = CampaignSetup.Campaigns[campaign].GetLevelByIndex(index);
        Session.LoadCurrentGameLevelOrComix();
        Runtime.RunFor(5f);
    }

    public static string Screen()
    {
        return Host.Screen();
    }
}
