/*
 * Holds per-campaign configuration and the static table of five campaigns. Each campaign lists the
 * campaigns it requires, forming a chain from FirstCampaign through Update, along with its music,
 * outro scene and levels. CampaignConfig looks up levels by index or name with linear scans. The
 * static constructor runs after the table is filled and stamps each level with the key it is
 * listed under, so levels added to a table entry get their Campaign set automatically.
 */
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class CampaignConfig {
    public Campaign Campaign;
    public List<Campaign> Requirements;
    public List<LevelConfig> Levels;
    public bool ComingSoon;
    public List<MusicTrackKind> MusicTrack;
    public string OutroScene;

    /// <summary>
    /// Returns "None" when no level has the index; an empty Levels list also logs a warning first.
    /// </summary>
    public string GetLevelName(int index) {
        if (Levels == null || Levels.Count == 0)
            Debug.LogWarning("Levels count for campaing: " + Campaign + " = " + Levels.Count);

        foreach (var level in Levels) {
            if (level.Index == index) {
                return level.Name;
            }
        }

        return "None";
    }

    /// <summary>
    /// A missing name returns 0, the same value a level with Index 0 returns.
    /// </summary>
    public int GetLevelIndex(string levelName) {
        foreach (var level in Levels) {
            if (level.Name == levelName) {
                return level.Index;
            }
        }

        return 0;
    }

    public LevelConfig GetLevelByName(string levelName) {
        foreach (var level in Levels) {
            if (level.Name == levelName) {
                return level;
            }
        }

        return null;
    }

    /// <summary>
    /// True only for a campaign with no requirements that is also in GlobalSetup.AllowedCampaigns;
    /// in the table below, only FirstCampaign can qualify.
    /// </summary>
    public bool IsUnlockedByDefault() {
        return Requirements.Count == 0 && GlobalSetup.AllowedCampaigns.Contains(Campaign);
    }

    /// <summary>
    /// Unlike GetLevelByName, a miss here logs an error with the level count before returning null.
    /// </summary>
    public LevelConfig GetLevelByIndex(int index) {
        foreach (var level in Levels) {
            if (level.Index == index) {
                return level;
            }
        }

        Debug.LogError("Index " + index + " not found for campaign " + Campaign + " ( Level count = " + Levels.Count + ")");
        return null;
    }
}

public static class CampaignSetup {
    /// <summary>
    /// Each campaign requires the previous one, and all five share the InGame track and the same
    /// outro scene.
    /// </summary>
    public static DictionaryFixed<Campaign, CampaignConfig> Campaigns = new DictionaryFixed<Campaign, CampaignConfig>() { 
        {Campaign.FirstCampaign, new CampaignConfig {
            Campaign = Campaign.FirstCampaign,
            MusicTrack = new List<MusicTrackKind> {MusicTrackKind.InGame},
            Requirements = new List<Campaign> {
            },
            OutroScene = "HumanFinishComix",
            Levels = new List<LevelConfig> {
            }}
        },
        {Campaign.SecondCampaign, new CampaignConfig {
            Campaign = Campaign.SecondCampaign,
            MusicTrack = new List<MusicTrackKind> {MusicTrackKind.InGame},
            Requirements = new List<Campaign> {
                Campaign.FirstCampaign
            },
            OutroScene = "HumanFinishComix",
            Levels = new List<LevelConfig> {
            }}
        },
        {Campaign.ThirdCampaign, new CampaignConfig {
            Campaign = Campaign.ThirdCampaign,
            MusicTrack = new List<MusicTrackKind> {MusicTrackKind.InGame},
            Requirements = new List<Campaign> {
                Campaign.SecondCampaign
            },
            OutroScene = "HumanFinishComix",
            Levels = new List<LevelConfig> {
            }}
        },
        {Campaign.FourthCampaign, new CampaignConfig {
            Campaign = Campaign.FourthCampaign,
            MusicTrack = new List<MusicTrackKind> {MusicTrackKind.InGame},
            Requirements = new List<Campaign> {
                Campaign.ThirdCampaign
            },
            OutroScene = "HumanFinishComix",
            Levels = new List<LevelConfig> {
            }}
        },
        {Campaign.Update, new CampaignConfig {
            Campaign = Campaign.Update,
            MusicTrack = new List<MusicTrackKind> {MusicTrackKind.InGame},
            Requirements = new List<Campaign> {
                Campaign.FourthCampaign
            },
            OutroScene = "HumanFinishComix",
            Levels = new List<LevelConfig> {
            }}
        }
    };

    static CampaignSetup() {
        foreach (var campaignConfig in Campaigns) {
            if (campaignConfig.Value.Levels != null) {
                foreach (var level in campaignConfig.Value.Levels) {
                    level.Campaign = campaignConfig.Key;
                }
            } else {
                Debug.LogWarning("No levels in campaign: " + campaignConfig.Key);
            }
        }
    }

    /// <summary>
    /// Collects configs in the dictionary's enumeration order; with the current table the result
    /// holds at most FirstCampaign.
    /// </summary>
    public static List<CampaignConfig> GetUnlockedByDefaultCampaigns() {
        List<CampaignConfig> campaignConfigs = new List<CampaignConfig>();
        foreach (CampaignConfig config in Campaigns.Values) {
            if (config.IsUnlockedByDefault()) {
                campaignConfigs.Add(config);
            }
        }

        return campaignConfigs;
    }
}
