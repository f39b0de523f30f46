/*
 * Keeps a player's campaign and level progress, unlock flags and booster counts, and moves them
 * between memory, a JSON text and Unity PlayerPrefs. SaveProgress serializes every dictionary
 * through SerializeJson, hashes the plain text, optionally encrypts it, writes it under per-user
 * keys and may pass it to the integration service. LoadProgressRaw reads those keys back,
 * decrypts, checks the encoding and optionally the hash, and rebuilds an instance through
 * DeserializeJson. Gameplay calls such as SetLevelCompleted, UnlockLevel and CastBooster change
 * the dictionaries and then save. Several queries fill in missing unlock and completion entries
 * while they read, so a read can change state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

public class Progress
{
    /// <summary>
    /// Per-campaign level records; GetCampaignProgress adds an empty entry for any campaign it is
    /// asked about, so queries grow this map and the grown map is saved.
    /// </summary>
    public DictionaryFixed<Campaign, CampaignProgress> ProgressByCampaign = new DictionaryFixed<Campaign, CampaignProgress>();
    /// <summary>
    /// Highest difficulty reached per level name; UpdateLevelStars only ever raises it, and
    /// DifficultyLevel.None counts as not completed.
    /// </summary>
    public DictionaryFixed<string, DifficultyLevel> CompletedLevels = new DictionaryFixed<string, DifficultyLevel>();

    /// <summary>
    /// Per level name, how many times it was completed at each difficulty; UpdateLevelStars adds
    /// one per completion.
    /// </summary>
    public DictionaryFixed<string, DictionaryFixed<DifficultyLevel, pint>> CompletedLevelsByDifficulty =
        new DictionaryFixed<string, DictionaryFixed<DifficultyLevel, pint>>();

    /// <summary>
    /// Flag per level name; only the value 1 counts as unlocked.
    /// </summary>
    public DictionaryFixed<string, pint> UnlockedLevels = new DictionaryFixed<string, pint>();
    /// <summary>
    /// The campaign flag maps below follow the same rule: a campaign counts only when its value is
    /// exactly 1.
    /// </summary>
    public DictionaryFixed<Campaign, pint> UnlockedCampaigns = new DictionaryFixed<Campaign, pint>();
    public DictionaryFixed<Campaign, pint> StartedCampaigns = new DictionaryFixed<Campaign, pint>();
    public DictionaryFixed<Campaign, pint> CompletedCampaigns = new DictionaryFixed<Campaign, pint>();
    /// <summary>
    /// Booster stock per spell kind; GetBoosterCount inserts a zero entry for a kind not seen
    /// before.
    /// </summary>
    public DictionaryFixed<SpellKind, pint> Boosters = new DictionaryFixed<SpellKind, pint>();

    internal Campaign CurrentCampaign;

    internal long giftAfter = 2;

    public Progress()
    {
    }


    /// <summary>
    /// Parses the text and builds a Progress from it.
    /// </summary>
    public static Progress Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }


    /// <summary>
    /// Returns null for a null source. Each section is read only if its key is present; an absent
    /// section keeps the empty dictionary from the constructor. Enum keys and values go through
    /// DecodeEncodedNonAsciiCharacters before Enum.Parse, so an unknown name throws, which
    /// LoadProgressRaw turns into an InvalidSaveException. Level-name keys are used as they stand.
    /// </summary>
    public static Progress DeserializeJson(JsonObject source)
    {
        Progress progress = null;
        if (source != null)
        {
            progress = new Progress();
            {
                // Every PushMemberName in this method is matched by a PopMemberName around the
                // same section or entry, keeping the helper's name stack balanced while pint
                // values are parsed.
                PintHelper.PushMemberName("ProgressByCampaign");
                JsonObject jsonObject = source.GetObject(new string[] {"ProgressByCampaign"});
                if (jsonObject != null)
                {
                    progress.ProgressByCampaign = new DictionaryFixed<Campaign, CampaignProgress>();
                    foreach (var kv in jsonObject)
                    {
                        var campaign =
                            (Campaign) Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(kv.Key));
                        PintHelper.PushMemberName(campaign.ToString());
                        CampaignProgress campaignProgress = CampaignProgress.DeserializeJson(kv.Value.Obj);
                        PintHelper.PopMemberName();
                        progress.ProgressByCampaign.Add(campaign, campaignProgress);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("CompletedLevels");
                JsonObject jsonObject = source.GetObject(new string[] {"CompletedLevels"});
                if (jsonObject != null)
                {
                    progress.CompletedLevels = new DictionaryFixed<string, DifficultyLevel>();
                    foreach (var kv in jsonObject)
                    {
                        // Level names are stored as raw JSON keys, with no decoding step.
                        var levelName = kv.Key;
                        PintHelper.PushMemberName(levelName.ToString());
                        // The value is a plain enum name such as the text SerializeJson writes
                        // from DifficultyLevel.ToString.
                        var difficulty =
                            (DifficultyLevel) Enum.Parse(typeof(DifficultyLevel),
                                Utils.DecodeEncodedNonAsciiCharacters(kv.Value.Str));
                        PintHelper.PopMemberName();
                        progress.CompletedLevels.Add(levelName, difficulty);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("CompletedLevelsByDifficulty");
                JsonObject jsonObject = source.GetObject(new string[] {"CompletedLevelsByDifficulty"});
                if (jsonObject != null)
                {
                    progress.CompletedLevelsByDifficulty =
                        new DictionaryFixed<string, DictionaryFixed<DifficultyLevel, pint>>();
                    foreach (var kv in jsonObject)
                    {
                        var levelName = kv.Key;
                        PintHelper.PushMemberName(levelName.ToString());
                        var countsJson = kv.Value.Obj;
                        // The inner object maps difficulty names to counts, mirroring the nested
                        // loop in SerializeJson.
                        DictionaryFixed<DifficultyLevel, pint> counts =
                            new DictionaryFixed<DifficultyLevel, pint>();
                        foreach (var countPair in countsJson)
                        {
                            var difficulty =
                                (DifficultyLevel) Enum.Parse(typeof(DifficultyLevel),
                                    Utils.DecodeEncodedNonAsciiCharacters(countPair.Key));
                            PintHelper.PushMemberName(difficulty.ToString());
                            // Counts are read with pint.Parse, the counterpart of EncryptForSave
                            // on the write side.
                            var count = pint.Parse(countPair.Value);
                            PintHelper.PopMemberName();
                            counts.Add(difficulty, count);
                        }

                        PintHelper.PopMemberName();

                        progress.CompletedLevelsByDifficulty.Add(levelName, counts);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("UnlockedLevels");
                JsonObject jsonObject = source.GetObject(new string[] {"UnlockedLevels"});
                if (jsonObject != null)
                {
                    progress.UnlockedLevels = new DictionaryFixed<string, pint>();
                    foreach (var kv in jsonObject)
                    {
                        var levelName = kv.Key;
                        PintHelper.PushMemberName(levelName.ToString());
                        // The remaining sections all hold pint values under enum or level-name
                        // keys and follow the same parse pattern.
                        var unlocked = pint.Parse(kv.Value);
                        PintHelper.PopMemberName();
                        progress.UnlockedLevels.Add(levelName, unlocked);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("UnlockedCampaigns");
                JsonObject jsonObject = source.GetObject(new string[] {"UnlockedCampaigns"});
                if (jsonObject != null)
                {
                    progress.UnlockedCampaigns = new DictionaryFixed<Campaign, pint>();
                    foreach (var kv in jsonObject)
                    {
                        var campaign =
                            (Campaign) Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(kv.Key));
                        PintHelper.PushMemberName(campaign.ToString());
                        var unlocked = pint.Parse(kv.Value);
                        PintHelper.PopMemberName();
                        progress.UnlockedCampaigns.Add(campaign, unlocked);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("StartedCampaigns");
                JsonObject jsonObject = source.GetObject(new string[] {"StartedCampaigns"});
                if (jsonObject != null)
                {
                    progress.StartedCampaigns = new DictionaryFixed<Campaign, pint>();
                    foreach (var kv in jsonObject)
                    {
                        var campaign =
                            (Campaign) Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(kv.Key));
                        PintHelper.PushMemberName(campaign.ToString());
                        var started = pint.Parse(kv.Value);
                        PintHelper.PopMemberName();
                        progress.StartedCampaigns.Add(campaign, started);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("CompletedCampaigns");
                JsonObject jsonObject = source.GetObject(new string[] {"CompletedCampaigns"});
                if (jsonObject != null)
                {
                    progress.CompletedCampaigns = new DictionaryFixed<Campaign, pint>();
                    foreach (var kv in jsonObject)
                    {
                        var campaign =
                            (Campaign) Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(kv.Key));
                        PintHelper.PushMemberName(campaign.ToString());
                        var completed = pint.Parse(kv.Value);
                        PintHelper.PopMemberName();
                        progress.CompletedCampaigns.Add(campaign, completed);
                    }
                }

                PintHelper.PopMemberName();
            }
            {
                PintHelper.PushMemberName("Boosters");
                JsonObject jsonObject = source.GetObject(new string[] {"Boosters"});
                if (jsonObject != null)
                {
                    progress.Boosters = new DictionaryFixed<SpellKind, pint>();
                    foreach (var kv in jsonObject)
                    {
                        var spell =
                            (SpellKind) Enum.Parse(typeof(SpellKind), Utils.DecodeEncodedNonAsciiCharacters(kv.Key));
                        PintHelper.PushMemberName(spell.ToString());
                        var count = pint.Parse(kv.Value);
                        PintHelper.PopMemberName();
                        progress.Boosters.Add(spell, count);
                    }
                }

                PintHelper.PopMemberName();
            }
        }

        return progress;
    }


    /// <summary>
    /// Produces the text that SaveProgress hashes and stores.
    /// </summary>
    public string Serialize()
    {
        return SerializeJson().ToString();
    }


    /// <summary>
    /// Writes one JSON object per dictionary under the same key names DeserializeJson looks up. A
    /// null dictionary is left out of the output, and on reading that section then stays empty.
    /// Enum keys are written with ToString; pint values go through EncryptForSave, while
    /// CompletedLevels values are written as plain enum names.
    /// </summary>
    public JsonObject SerializeJson()
    {
        JsonObject serialized = new JsonObject();
        {
            PintHelper.PushMemberName("ProgressByCampaign");
            if (this.ProgressByCampaign != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.ProgressByCampaign)
                {
                    // The member name pushed here is the same key the entry is written under, so
                    // the name stack matches the one built while deserializing.
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.SerializeJson());
                    PintHelper.PopMemberName();
                }

                serialized.Add("ProgressByCampaign", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("CompletedLevels");
            if (this.CompletedLevels != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.CompletedLevels)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.ToString());
                    PintHelper.PopMemberName();
                }

                serialized.Add("CompletedLevels", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("CompletedLevelsByDifficulty");
            if (this.CompletedLevelsByDifficulty != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.CompletedLevelsByDifficulty)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    JsonObject counts = new JsonObject();
                    foreach (var countPair in kv.Value)
                    {
                        PintHelper.PushMemberName(countPair.Key.ToString());
                        // Nested counts are encrypted one by one, so each inner value is a saved
                        // pint like every other pint field.
                        counts.Add(countPair.Key.ToString(), countPair.Value.EncryptForSave());
                        PintHelper.PopMemberName();
                    }

                    entries.Add(kv.Key.ToString(), counts);
                    PintHelper.PopMemberName();
                }

                serialized.Add("CompletedLevelsByDifficulty", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("UnlockedLevels");
            if (this.UnlockedLevels != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.UnlockedLevels)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                    PintHelper.PopMemberName();
                }

                serialized.Add("UnlockedLevels", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("UnlockedCampaigns");
            if (this.UnlockedCampaigns != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.UnlockedCampaigns)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                    PintHelper.PopMemberName();
                }

                serialized.Add("UnlockedCampaigns", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("StartedCampaigns");
            if (this.StartedCampaigns != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.StartedCampaigns)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                    PintHelper.PopMemberName();
                }

                serialized.Add("StartedCampaigns", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("CompletedCampaigns");
            if (this.CompletedCampaigns != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.CompletedCampaigns)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                    PintHelper.PopMemberName();
                }

                serialized.Add("CompletedCampaigns", entries);
            }

            PintHelper.PopMemberName();
        }
        {
            PintHelper.PushMemberName("Boosters");
            if (this.Boosters != null)
            {
                JsonObject entries = new JsonObject();
                foreach (var kv in this.Boosters)
                {
                    PintHelper.PushMemberName(kv.Key.ToString());
                    entries.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                    PintHelper.PopMemberName();
                }

                serialized.Add("Boosters", entries);
            }

            PintHelper.PopMemberName();
        }

        return serialized;
    }

    /// <summary>
    /// Returns the stored record or creates, stores and returns an empty one, so the result is
    /// never null and the lookup has a side effect.
    /// </summary>
    public CampaignProgress GetCampaignProgress(Campaign campaign)
    {
        CampaignProgress progress;
        if (!ProgressByCampaign.TryGetValue(campaign, out progress))
        {
            progress = new CampaignProgress();
            ProgressByCampaign.Add(campaign, progress);
        }
        return progress;
    }

    /// <summary>
    /// Records a finished level and unlocks what follows it, then saves and posts to the server. A
    /// new level record starts at the given score; an existing one keeps the higher of old and new.
    /// For example, a stored 300 and a new 250 leave 300.
    /// </summary>
    public void SetLevelCompleted(Campaign campaign, int levelIndex, int scores)
    {
        Debug.Log("Level completed:" + campaign + " #" + levelIndex + ":" + scores);
        // A life is returned on every completion, before any progress is recorded.
        The.IntegrationService.ReturnLife();
        CampaignProgress campaignProgress = GetCampaignProgress(campaign);
        LevelProgress levelProgress;
        if (!campaignProgress.levelProgress.TryGetValue(levelIndex, out levelProgress))
        {
            levelProgress = new LevelProgress(scores);
            campaignProgress.levelProgress[levelIndex] = levelProgress;
        }
        else
        {
            levelProgress.MaxScores = Mathf.Max(levelProgress.MaxScores, scores);
        }

        // The completion, and the level list scanned below, come from The.Level rather than from
        // the arguments, so The.Level must be the level that was just played.
        CompleteLevel(The.Level, scores);

        // Walks levels in Index order; because the flag is reassigned on each pass, a level is
        // unlocked when the level just before it is completed, and the first level is always
        // unlocked. With levels 1 to 4 and only 1 and 2 completed, levels 1, 2 and 3 are unlocked
        // and level 4 is not.
        bool allPrevCompleted = true;
        var levels = CampaignSetup.Campaigns[The.Level.Campaign].Levels;
        levels.Sort((config1, config2) => config1.Index - config2.Index);
        foreach (LevelConfig level in levels)
        {
            if (allPrevCompleted)
            {
                UnlockLevel(level);
            }
            allPrevCompleted = IsLevelCompleted(level);
        }

        SaveProgress(true);
    }

    /// <summary>
    /// The localized template receives device as {0}, date as {1} and completed count as {2}.
    /// </summary>
    public string GetNiceDescription(SaveNiceDescription niceDescription)
    {
        return string.Format(Localization.Get("SaveDescription"), niceDescription.Device, niceDescription.DateTime,
            niceDescription.LevelsCompleted);
    }

    /// <summary>
    /// Reads the semicolon-packed text written by GetPackedNiceDescription: field 0 is the date and
    /// field 1 the device. LevelsCompleted is not filled here.
    /// </summary>
    public static SaveNiceDescription GetDescriptionFromText(string descr)
    {
        SaveNiceDescription desc = new SaveNiceDescription();
        var values = descr.Split(';');
        if (values.Length > 0)
            desc.DateTime = values[0];
        else
            desc.DateTime = descr.Substring(0, 17); // Total chars: yyyy-MM-dd HH:mm
        if (values.Length > 1)
            desc.Device = values[1];
        return desc;
    }

    /// <summary>
    /// Returns the plain serialized text and its hash. The hash is taken before any encryption,
    /// which is what LoadProgressFromPlainData compares against after decrypting.
    /// </summary>
    public string GetSaveTextAndHash(out string localHash)
    {
        // Set to 0 here and again before deserializing in LoadProgressFromPlainData, so both sides
        // run with the same setting.
        PintHelper.SaveRandom = 0;
        string saveText = this.Serialize();
        Debug.Log("Save serialized to: \n" + saveText);
        localHash = Encryption.HashString(saveText);
        return saveText;
    }

    /// <summary>
    /// Treats the response bytes as plain save text, not encrypted text.
    /// </summary>
    public static Progress LoadProgressFromBytes(string saveHash, byte[] responseBytes)
    {
        string plainSaveData = Utils.GetString(responseBytes);
        // A save the server forces with the hash "overwrite" names no hash of its text, so only
        // that one is taken as it comes.
        return LoadProgressFromPlainData(saveHash == "overwrite" ? Encryption.HashString(plainSaveData) : saveHash, plainSaveData);
    }

    public string GetPlainSaveText()
    {
        Debug.LogError("Not implemented!");
        return string.Empty;
    }

    /// <summary>
    /// Serializes and hashes, encrypts only when GlobalSetup.EncryptSave is set, writes
    /// PlayerPrefs, then tells the integration service the new hash. The full text is posted only
    /// when postOnServer is true and the service exists. Any exception is logged and swallowed, so
    /// callers get no failure signal and PlayerPrefs may already hold part of the new save.
    /// </summary>
    public void SaveProgress(bool postOnServer)
    {
        if (postOnServer)
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! SaveProgress postOnServer=" + postOnServer + " " + GetDescription());
        try
        {
            string localHash;
            string saveText = GetSaveTextAndHash(out localHash);
            string niceDescription = GetPackedNiceDescription();
            string encryptedText;
            if (GlobalSetup.EncryptSave)
            {
                encryptedText = Encryption.Encrypt(saveText);
            }
            else
            {
                encryptedText = saveText;
            }
            SaveToPrefs(niceDescription, encryptedText, localHash);
            Debug.LogWarning("SAVE: Progress saved");
            if (IntegrationService.IntegrationServiceExists())
            {
                The.IntegrationService.SaveCurrentState(localHash);
            }
            else
            {
                Debug.LogWarning("SAVE: Integration Service is null");
            }
            if (postOnServer && IntegrationService.IntegrationServiceExists())
            {
                // The server receives the plain text, not the encrypted form written locally,
                // along with the same hash.
                The.IntegrationService.SaveProgress(saveText, niceDescription, localHash);
                The.IntegrationService.EnqueOnlineSave = false;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Packs the current local time as yyyy-MM-dd HH:mm, the device name and the completed level
    /// count, each passed to AppendSemicolon in the order GetDescriptionFromText reads them back.
    /// </summary>
    public string GetPackedNiceDescription()
    {
        StringBuilder stringBuilder = new StringBuilder();
        Utils.AppendSemicolon(stringBuilder, string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now));
        Utils.AppendSemicolon(stringBuilder, Utils.GetDeviceName());
        Utils.AppendSemicolon(stringBuilder, GetTotalLevelsCount().ToString());
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes the main save slot, whose key suffix is empty.
    /// </summary>
    private static void SaveToPrefs(string profileName, string saveText, string hash)
    {
        SaveToPrefsRaw(profileName, saveText, hash, string.Empty);
    }

    /// <summary>
    /// Stores hash, data, format version and description under four keys built from the same
    /// suffix, then calls PlayerPrefs.Save to write them out.
    /// </summary>
    private static void SaveToPrefsRaw(string profileDescription, string saveText, string hash, string suffix)
    {
        PlayerPrefs.SetString(SaveFileHash(suffix), hash);
        PlayerPrefs.SetString(SaveFileData(suffix), saveText);
        PlayerPrefs.SetInt(SaveFileFormat(suffix), GlobalSetup.CurrentSaveFormatVersion);
        PlayerPrefs.SetString(SaveFileName(suffix), profileDescription);
        PlayerPrefs.Save();
    }

    public static void DeleteLocalProgress()
    {
    }

    public void OnRubiesConsumed(int value)
    {
    }

    /// <summary>
    /// Builds a key as Save, the client id or "dev" when there is no integration service, an
    /// underscore, the suffix and the type. An empty suffix with type Data and no service gives
    /// "Savedev_Data"; suffix "B" gives "Savedev_BData". Saves therefore belong to one client id.
    /// </summary>
    private static string SaveKey(string prefix, string type)
    {
        return String.Format("Save{0}_{1}{2}", IntegrationService.IntegrationServiceExists()
            ? The.IntegrationService.GetClientUid()
            : "dev", prefix, type);
    }

    public static string SaveFileName(string prefix)
    {
        return SaveKey(prefix, "Name");
    }

    public static string SaveFileData(string prefix)
    {
        return SaveKey(prefix, "Data");
    }

    public static string SaveFileHash(string prefix)
    {
        return SaveKey(prefix, "Hash");
    }

    public static string SaveFileFormat(string prefix)
    {
        return SaveKey(prefix, "Format");
    }

    /// <summary>
    /// Reads data and stored hash for the given suffix and loads them. Every exception, including
    /// hash and encoding failures and unknown enum names, is rethrown as InvalidSaveException with
    /// the code CorruptedSaveFile, so callers handle one exception type.
    /// </summary>
    public static Progress LoadProgressRaw(string prefix)
    {
        try
        {
            string data = PlayerPrefs.GetString(SaveFileData(prefix));
            string needHash = PlayerPrefs.GetString(SaveFileHash(prefix));
            return LoadProgressFromData(needHash, data);
        }
        catch (FormatException ex)
        {
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + ex);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.ToString());
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + ex);
        }
    }

    /// <summary>
    /// AutoDecryptJson returning null means nothing is stored yet, and the caller gets null instead
    /// of an exception.
    /// </summary>
    public static Progress LoadProgressFromData(string needHash, string data)
    {
        var decryptedSaveData = Encryption.AutoDecryptJson(data);
        if (decryptedSaveData == null) // No save yet
        {
            return null;
        }
        return LoadProgressFromPlainData(needHash, decryptedSaveData);
    }

    /// <summary>
    /// Returns null for empty text. Throws WrongSaveEncoding when the text is not in decrypted
    /// form, and CorruptedSaveFile when GlobalSetup.CheckHash is on and the text's hash differs
    /// from needHash. Only then does it deserialize.
    /// </summary>
    public static Progress LoadProgressFromPlainData(string needHash, string plainSaveData)
    {
        if (string.IsNullOrEmpty(plainSaveData))
        {
            return null;
        }
        Debug.Log("Loading progress from: " + plainSaveData);
        string realHash = Encryption.HashString(plainSaveData);
        if (string.IsNullOrEmpty(plainSaveData))
        {
            Logger.LogWarning("No save file");
            Debug.Log("No save file");
            return null;
        }
        if (!Encryption.IsDecrypted(plainSaveData))
        {
            Debug.LogError("Wrong encoding: " + plainSaveData);
            throw new InvalidSaveException("WrongSaveEncoding", "!Encryption.IsDecrypted(decryptedSaveData)");
        }
        if (GlobalSetup.CheckHash && needHash != realHash)
        {
            Debug.LogError("Corrupt data");
            throw new InvalidSaveException("CorruptedSaveFile", "GlobalSetup.CheckHash && needHash != realHash");
        }
        Debug.Log("decryptedSaveData:" + plainSaveData);
        PintHelper.SaveRandom = 0;
        // CheckSave is switched on just before parsing, so the pint values read by Deserialize are
        // handled with it set.
        PintHelper.CheckSave = true;
        return Deserialize(plainSaveData);
    }

    /// <summary>
    /// Counts only the highest unlocked campaign, and may add an empty record for it through
    /// GetCampaignProgress.
    /// </summary>
    public string GetDescription()
    {
        int completed = GetCompletedLevelsCount(GetMaxUnlockedCampaign());

        return string.Format("Completed: {0}", completed);
    }

    /// <summary>
    /// Counts level records across all campaigns; a level has a record once SetLevelCompleted has
    /// run for it.
    /// </summary>
    public int GetTotalCompletedLevelsCount()
    {
        var result = 0;
        foreach (KeyValuePair<Campaign, CampaignProgress> kv in ProgressByCampaign)
        {
            result += kv.Value.levelProgress.Count;
        }
        return result;
    }

    public int GetCompletedLevelsCount(Campaign campaign)
    {
        CampaignProgress progress = GetCampaignProgress(campaign);
        return progress.levelProgress.Count;
    }

    /// <summary>
    /// Same count as GetTotalCompletedLevelsCount; this one feeds the packed save description.
    /// </summary>
    private int GetTotalLevelsCount()
    {
        int result = 0;
        foreach (KeyValuePair<Campaign, CampaignProgress> kv in ProgressByCampaign)
        {
            result += kv.Value.levelProgress.Count;
        }
        return result;
    }

    /// <summary>
    /// Best score for the level, or 0 when it has no record. The campaign's record is created if
    /// missing.
    /// </summary>
    internal int GetLevelScores(Campaign campaign, int levelIndex)
    {
        LevelProgress levelProgress;
        CampaignProgress progress = GetCampaignProgress(campaign);
        if (progress.levelProgress.TryGetValue(levelIndex, out levelProgress))
        {
            return levelProgress.MaxScores;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// True when the main slot's data key holds non-empty text; contents are not checked.
    /// </summary>
    public static bool HasSave()
    {
        return HasSaveRaw(String.Empty);
    }

    public static bool HasSaveRaw(string prefix)
    {
        return (!String.IsNullOrEmpty(PlayerPrefs.GetString(SaveFileData(prefix))));
    }

    /// <summary>
    /// Scans the highest unlocked campaign in configured order and keeps the last level that is
    /// unlocked but not completed, or null if there is none or the campaign is not configured. The
    /// checks it calls may write repaired unlock and completion entries.
    /// </summary>
    public LevelConfig DetectNextUnlockedLevel()
    {
        LevelConfig level = null;
        var campaign = GetMaxUnlockedCampaign();
        if (CampaignSetup.Campaigns.ContainsKey(campaign))
        {
            foreach (var levelConfig in CampaignSetup.Campaigns[campaign].Levels)
            {
                if (IsLevelUnlocked(levelConfig) && !IsLevelCompleted(levelConfig))
                {
                    level = levelConfig;
                }
            }
        }
        return level;
    }

    /// <summary>
    /// Pairs the highest unlocked campaign with its highest unlocked level index, raised to at
    /// least 1, so a campaign with no unlocked level reports level 1.
    /// </summary>
    public CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
    {
        return new CampaignLevelIndex(GetMaxUnlockedCampaign(),
            Math.Max(1, (int) GetCampaignProgress(GetMaxUnlockedCampaign()).maxUnlockedLevelIndex));
    }

    /// <summary>
    /// Records a Normal completion and reports it when the integration service exists. When every
    /// level of the campaign then reads as completed, the campaign is marked complete, which can
    /// unlock others.
    /// </summary>
    public void CompleteLevel(LevelConfig level, int scores)
    {
        Debug.Log("Complete level " + level.Name);
        UpdateLevelStars(level.Name, DifficultyLevel.Normal);
        if (IntegrationService.IntegrationServiceExists())
        {
            The.IntegrationService.UpdateLastLevel(level.Index, level.Campaign, true, scores);
        }
        if (AllLevelsCompleted(level.Campaign))
        {
            CompleteCurrentCampaign(level.Campaign);
        }
    }

    /// <summary>
    /// Pays rubies only when real-money purchases are disabled for the current partner. The
    /// every-win reward is paid on each call, and the once reward only when justCompleted is true;
    /// both amounts are looked up by campaign and level index, and each payment shows a popup.
    /// </summary>
    internal static void GetReward(LevelConfig level, bool justCompleted = false)
    {
        if (PartnerSetup.CurrentPartnerConfig.RealMoneyPurchaseDisabled)
        {
            int reward = GoldSetup.RubyRewardForMissionEveryWin[level.Campaign]
                .GetIntValue(level.Index, null);
            The.IntegrationService.Add(WealthType.RUBIES, reward, TransactionType.BonusIncome);
            GuiBase.ConfirmPopup(string.Format(Localization.Get("RewardEveryWin"), reward));
            Debug.Log("RewardEveryWin " + reward);
            if (justCompleted)
            {
                int onceReward = GoldSetup.RubyRewardForMissionOnce[level.Campaign]
                    .GetIntValue(level.Index, null);
                The.IntegrationService.Add(WealthType.RUBIES, onceReward, TransactionType.BonusIncome);
                GuiBase.ConfirmPopup(string.Format(Localization.Get("RewardOnce"), onceReward));
                Debug.Log("RewardOnce " + onceReward);
            }
        }
    }


    /// <summary>
    /// Raises the stored best difficulty if the new one ranks higher, then adds one to that
    /// difficulty's count. A first completion at Normal creates {Normal: 0} and then raises it to
    /// 1; a second makes 2.
    /// </summary>
    private void UpdateLevelStars(string levelName, DifficultyLevel newDifficultyLevel)
    {
        DifficultyLevel level = DifficultyLevel.None;
        if (CompletedLevels.ContainsKey(levelName))
        {
            level = CompletedLevels[levelName];
        }
        if (level < newDifficultyLevel)
        {
            CompletedLevels[levelName] = newDifficultyLevel;
        }
        if (!CompletedLevelsByDifficulty.ContainsKey(levelName))
        {
            CompletedLevelsByDifficulty.Add(levelName, new DictionaryFixed<DifficultyLevel, pint> {{newDifficultyLevel, 0}});
        }
        // Also covers a level that already has counts only under other difficulties.
        if (!CompletedLevelsByDifficulty[levelName].ContainsKey(newDifficultyLevel))
        {
            CompletedLevelsByDifficulty[levelName][newDifficultyLevel] = 0;
        }
        CompletedLevelsByDifficulty[levelName][newDifficultyLevel] =
            (int) CompletedLevelsByDifficulty[levelName][newDifficultyLevel] + 1;
    }

    /// <summary>
    /// Marks the given campaign as started, then unlocks the index-1 level of every unlocked
    /// campaign, not just the one passed in.
    /// </summary>
    public void SetupForCampaign(Campaign campaign)
    {
        StartCampaign(campaign);
        foreach (var config in CampaignSetup.Campaigns)
        {
            CampaignConfig campaignConfig = config.Value;
            foreach (LevelConfig levelConfig in campaignConfig.Levels)
            {
                if (IsCampaignUnlocked(levelConfig.Campaign))
                {
                    if (levelConfig.Index == 1)
                    {
                        UnlockLevel(levelConfig);
                        Debug.Log("Unlocking level 1 for campaign:" + levelConfig.Campaign);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skips levels already unlocked; note that IsLevelUnlocked may itself unlock the level as a
    /// repair.
    /// </summary>
    public void UnlockLevel(LevelConfig level)
    {
        if (!IsLevelUnlocked(level))
        {
            UnlockLevelRaw(level);
        }
    }

    /// <summary>
    /// Sets the flag and raises the campaign's maxUnlockedLevelIndex to at least this index; it
    /// never lowers it. With a maximum of 3, unlocking level 2 leaves 3.
    /// </summary>
    private void UnlockLevelRaw(LevelConfig level)
    {
        UnlockedLevels[level.Name] = 1;
        CampaignProgress campaignProgress = GetCampaignProgress(level.Campaign);
        campaignProgress.maxUnlockedLevelIndex = Mathf.Max((int) campaignProgress.maxUnlockedLevelIndex, level.Index);
    }

    /// <summary>
    /// Returns false for null. A level counts as completed when its best difficulty is above None,
    /// or when it lies before the highest unlocked position; in the second case a Normal completion
    /// is written, adding to its count, so later calls find it stored.
    /// </summary>
    public bool IsLevelCompleted(LevelConfig level)
    {
        if (level == null)
        {
            Debug.LogWarning("Trying to get unlocked state for null level!");
            return false;
        }
        CampaignLevelIndex maxUnlockedLevelIndex = GetMaxUnlockedLevelAndCampaign();
        bool completed = CompletedLevels.ContainsKey(level.Name) &&
                         CompletedLevels[level.Name] != DifficultyLevel.None;
        if (!completed && ShouldLevelBeCompleted(level, maxUnlockedLevelIndex))
        {
            completed = true; // Workaround - Ignore save file and consider level as completed
            Debug.LogWarning("Save missing CompletedLevels for name: " + level.Name + "! Setting as completed?!");
            UpdateLevelStars(level.Name, DifficultyLevel.Normal);
        }

        return completed;
    }

    /// <summary>
    /// True for every level that should already be completed and for the first level of any
    /// unlocked campaign.
    /// </summary>
    private bool ShouldLevelBeUnlocked(LevelConfig level, CampaignLevelIndex maxUnlockedLevel)
    {
        return (ShouldLevelBeCompleted(level, maxUnlockedLevel) ||
                (IsCampaignUnlocked(level.Campaign) && level.Index == 1) // Unlock first level for unlocked campaigns
            );
    }

    /// <summary>
    /// Compares by campaign enum order, then by index. With the highest position at campaign value
    /// 2, level 4, any level of campaign 1 and levels 1 to 3 of campaign 2 qualify; level 4 itself
    /// does not.
    /// </summary>
    private bool ShouldLevelBeCompleted(LevelConfig level, CampaignLevelIndex maxUnlockedLevel)
    {
        return ((int) level.Campaign < (int) maxUnlockedLevel.campaign) ||
               level.Campaign == maxUnlockedLevel.campaign && level.Index < maxUnlockedLevel.levelIndex;
    }

    /// <summary>
    /// Returns false for null. When the stored flag is missing but the level should be unlocked,
    /// the flag is written through UnlockLevelRaw, which can also raise the campaign's maximum
    /// index.
    /// </summary>
    public bool IsLevelUnlocked(LevelConfig level)
    {
        if (level == null)
        {
            Debug.LogWarning("Trying to get unlocked state for null level!");
            return false;
        }
        CampaignLevelIndex maxUnlockedLevelIndex = GetMaxUnlockedLevelAndCampaign();
        bool unlocked = UnlockedLevels.ContainsKey(level.Name) && (int) UnlockedLevels[level.Name] == 1;
        if (!unlocked && ShouldLevelBeUnlocked(level, maxUnlockedLevelIndex))
        {
            unlocked = true; // Workaround - Ignore save file and consider level as unlocked
            Debug.LogWarning("Save missing UnlockedLevels for name: " + level.Name + "! Setting as unlocked!");
            UnlockLevelRaw(level);
        }

        return unlocked;
    }


    /// <summary>
    /// Stops at the first level that is not completed; each check may write repair entries on the
    /// way.
    /// </summary>
    public bool AllLevelsCompleted(Campaign campaign)
    {
        foreach (LevelConfig config in CampaignSetup.Campaigns[campaign].Levels)
        {
            if (!IsLevelCompleted(config))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks in order: None is always available; without an integration service nothing else is;
    /// then any completed level, a started campaign, and finally the unlock rule. The
    /// completed-level check creates a campaign record as a side effect.
    /// </summary>
    public bool IsCampaignAvailable(Campaign campaign)
    {
        if (Campaign.None == campaign)
        {
            Debug.Log("'None' campaign is available");
            return true;
        }
        if (!IntegrationService.IntegrationServiceExists())
        {
            return false;
        }
        if (GetCompletedLevelsCount(campaign) > 0)
        {
            return true;
        }
        if (IsCampaignStarted(campaign)) // Don't lock campaign if user started it
        {
            Debug.Log("Skip check if campaign was started");
            return true;
        }
        return Session.Progress.IsCampaignUnlocked(campaign);
    }

    /// <summary>
    /// Unlocks the campaign when every required campaign is completed; an empty requirement list
    /// unlocks it at once. Nothing here ever clears a flag.
    /// </summary>
    private void CheckUnlockRaw(Campaign campaign)
    {
        CampaignConfig campaignConfig = CampaignSetup.Campaigns[campaign];
        bool shouldUnlock = true;
        foreach (Campaign requiredCampaign in campaignConfig.Requirements)
        {
            shouldUnlock = shouldUnlock && IsCampaignCompleted(requiredCampaign);
        }
        if (shouldUnlock)
        {
            UnlockCampaign(campaign);
        }
    }

    public void UnlockCampaign(Campaign campaign)
    {
        UnlockedCampaigns[campaign] = 1;
    }

    /// <summary>
    /// Campaigns unlocked by default pass regardless of the stored flag. Others need the flag set
    /// to 1 and must appear in GlobalSetup.AllowedCampaigns.
    /// </summary>
    public bool IsCampaignUnlocked(Campaign campaign)
    {
        bool unlockedByDefault = CampaignSetup.Campaigns[campaign].IsUnlockedByDefault();
        bool unlocked = UnlockedCampaigns.ContainsKey(campaign)
                        && (int) UnlockedCampaigns[campaign] == 1
                        && GlobalSetup.AllowedCampaigns.Contains(campaign);
        return unlockedByDefault || unlocked;
    }

    /// <summary>
    /// Recreates any null campaign map before checking every configured campaign, since the checks
    /// read and write these maps.
    /// </summary>
    private void CheckCampaignsForUnlock()
    {
        if (UnlockedCampaigns == null)
        {
            UnlockedCampaigns = new DictionaryFixed<Campaign, pint>();
        }
        if (CompletedCampaigns == null)
        {
            CompletedCampaigns = new DictionaryFixed<Campaign, pint>();
        }
        if (StartedCampaigns == null)
        {
            StartedCampaigns = new DictionaryFixed<Campaign, pint>();
        }
        foreach (var config in CampaignSetup.Campaigns)
        {
            CheckUnlockRaw(config.Key);
        }
    }

    /// <summary>
    /// Sets the completed flag before OnFinishCampaign so that the unlock check sees this campaign
    /// as completed.
    /// </summary>
    public void CompleteCurrentCampaign(Campaign campaign)
    {
        CompletedCampaigns[campaign] = 1;
        OnFinishCampaign(campaign);
    }

    private void OnFinishCampaign(Campaign campaign)
    {
        CheckCampaignsForUnlock();
        if (IntegrationService.IntegrationServiceExists())
        {
            The.IntegrationService.ReportCampaignCompleted(campaign);
        }
    }

    public bool IsCampaignCompleted(Campaign campaign)
    {
        return CompletedCampaigns.ContainsKey(campaign) && (int) CompletedCampaigns[campaign] == 1;
    }

    /// <summary>
    /// Returns true only on the first start; later calls leave the flag alone and return false.
    /// </summary>
    public bool StartCampaign(Campaign campaign)
    {
        if (!IsCampaignStarted(campaign))
        {
            StartedCampaigns[campaign] = 1;
            return true;
        }
        return false;
    }

    private bool IsCampaignStarted(Campaign campaign)
    {
        return StartedCampaigns.ContainsKey(campaign) && (int) StartedCampaigns[campaign] == 1;
    }

    /// <summary>
    /// True when a count entry exists for that difficulty, whatever its value.
    /// </summary>
    public bool IsLevelCompletedAt(string levelName, DifficultyLevel mode)
    {
        if (!CompletedLevelsByDifficulty.ContainsKey(levelName))
        {
            return false;
        }
        return CompletedLevelsByDifficulty[levelName].ContainsKey(mode);
    }

    public void NotifyGoldAndRubies()
    {
        GuiBase.UpdateResourceListeners();
    }


    /// <summary>
    /// Reads the packed description written for that suffix, or the PlayerPrefs default when none
    /// is stored.
    /// </summary>
    public static string LoadDescription(string prefix)
    {
        return PlayerPrefs.GetString(SaveFileName(prefix));
    }

    /// <summary>
    /// Returns false without any effect when the stock is zero. Otherwise it runs the effect for
    /// the kind, then takes one from the stock, which also refreshes the button and saves.
    /// </summary>
    public bool CastBooster(SpellKind spellKind)
    {
        if (GetBoosterCount(spellKind) == 0)
        {
            return false;
        }
        switch (spellKind)
        {
            case SpellKind.TimeFreeze:
                The.gameLogic.BoosterTimeFreeze();
                break;
            case SpellKind.AddMoves:
                The.gameLogic.BoosterAddMoves(5);
                break;
            case SpellKind.AddTime:
                The.gameLogic.BoosterAddTime(15);
                break;
            case SpellKind.Shuffle:
                The.gameLogic.BoosterShuffle();
                break;
            case SpellKind.Joker:
                The.gameLogic.BoosterPackOfSanta(5);
                break;
            case SpellKind.Mega:
                The.gameLogic.BoosterMegaCandy();
                break;
            case SpellKind.Killer:
                The.gameLogic.BoosterKillerCandy();
                break;
            default:
                Debug.LogError("Unknown booster " + spellKind);
                break;
        }
        ModifyBooster(spellKind, -1);
        return true;
    }

    /// <summary>
    /// Writes the new count without clamping, refreshes the booster's button and saves through
    /// Session.
    /// </summary>
    internal void ModifyBooster(SpellKind spellKind, int delta)
    {
        int value = GetBoosterCount(spellKind);
        Boosters[spellKind] = value + delta;
        BoosterButton.UpdateBoosterButton(spellKind);
        Session.SaveProgress();
    }

    public void BuyBooster(SpellKind spellKind, int count)
    {
        ModifyBooster(spellKind, count);
    }

    /// <summary>
    /// For a kind with no entry, it stores 0 and calls ModifyBooster with a zero delta, so the
    /// first query of a new kind triggers a button refresh and a save. The nested GetBoosterCount
    /// call then finds the key and does not recurse again.
    /// </summary>
    public int GetBoosterCount(SpellKind spellKind)
    {
        if (!Boosters.ContainsKey(spellKind))
        {
            Boosters[spellKind] = 0;
            ModifyBooster(spellKind, 0);
        }
        return Boosters[spellKind];
    }

    /// <summary>
    /// Endless games allow every spell. Otherwise the highest unlocked level index must reach the
    /// level that SpellSetup requires for this spell in the highest unlocked campaign; with a
    /// requirement of 5 and a highest level of 4, the spell is unavailable.
    /// </summary>
    public bool IsSpellAvailable(SpellKind spell)
    {
        if (Session.GameKind == GameKind.Endless)
            return true;

        CampaignLevelIndex maxLevel = GetMaxUnlockedLevelAndCampaign();
        return maxLevel.levelIndex >= SpellSetup.AvailableSpells[maxLevel.campaign][spell];
    }

    public bool CanCastNow(SpellKind spell)
    {
        return IsSpellAvailable(spell) && GetBoosterCount(spell) > 0;
    }

    /// <summary>
    /// Picks the unlocked campaign with the highest enum value, starting from None, so None is
    /// returned when no configured campaign is unlocked.
    /// </summary>
    public Campaign GetMaxUnlockedCampaign()
    {
        Campaign result = Campaign.None;
        foreach (Campaign campaign in CampaignSetup.Campaigns.Keys)
        {
            if (IsCampaignUnlocked(campaign) && result < campaign)
            {
                result = campaign;
            }
        }
        return result;
    }
}
