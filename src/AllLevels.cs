using UnityEngine;

/// <summary>
/// Fills the campaigns' level lists in CampaignSetup from the Resources prefab "Levels", whose
/// children each carry a LevelConfig with its Campaign and Index. The map scene carries this
/// component; the game scene and tests may call Fill directly, which works only once.
/// </summary>
public class AllLevels : MonoBehaviour
{
    public static bool levelsFilled;

    void Awake()
    {
        Fill();
    }

    public static void Fill()
    {
        if (levelsFilled)
        {
            return;
        }

        foreach (Transform child in (Resources.Load("Levels") as GameObject).transform)
        {
            LevelConfig level = child.GetComponent<LevelConfig>();
            level.NormalizeName();
            CampaignSetup.Campaigns[level.Campaign].Levels.Add(level);
        }

        // Lookups go by Index, and Progress unlocks levels in list order.
        foreach (CampaignConfig campaign in CampaignSetup.Campaigns.Values)
        {
            campaign.Levels.Sort((a, b) => a.Index - b.Index);
        }

        levelsFilled = true;
    }
}
