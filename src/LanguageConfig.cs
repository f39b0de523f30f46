/*
 * Holds the current text and audio languages and the sets that decide which languages may be
 * chosen. IsLanguageAllowed requires a language to pass three checks: the allowed set, the names
 * loaded into Localization, and the Languages list. Audio languages have their own allowed set,
 * and AudioFallback maps each listed language to the next one to try.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public static class LanguageConfig
{
    public static Language CurrentLanguage = Language.English;
    public static Language CurrentAudioLanguage = Language.English;
    [PublicAPI]
    public static HashSet<Language> AllowedLaunguages = new HashSet<Language>
    {
        Language.English,
        Language.Russian,
        Language.Chinese,
        Language.Latvian,
        Language.Spanish,
        Language.Dutch
    };

    public static List<Language> CheapLanguages = new List<Language>
    {
        Language.English, Language.Russian, Language.Latvian, Language.Spanish, Language.Dutch
    };

    [PublicAPI]
    public static HashSet<Language> AllowedAudioLaunguages = new HashSet<Language>
    {
        Language.English,
        Language.Russian
    };

    public static List<Language> CheapAudioLanguages = new List<Language>
    {
        Language.English
    };

    /// <summary>
    /// Every entry except English points to English, and English points to None, so following the
    /// map from any listed language reaches None within two steps.
    /// </summary>
    public static DictionaryFixed<Language, Language> AudioFallback = new DictionaryFixed<Language, Language>
    {
        {Language.English, Language.None},
        {Language.Russian, Language.English},
        {Language.Latvian, Language.English},
        {Language.Chinese, Language.English},
        {Language.Spanish, Language.English},
        {Language.Japanese, Language.English},
        {Language.Korean, Language.English},
        {Language.Dutch, Language.English}
    };

    /// <summary>
    /// A copy of the set taken at static initialization; adding to AllowedLaunguages later does not
    /// change this list.
    /// </summary>
    public static List<Language> Languages = new List<Language>(AllowedLaunguages);

    public static List<Language> AudioLanguages = new List<Language>(AllowedAudioLaunguages);

    public static bool IsLanguageAllowed(Language parsed)
    {
        // Rebuilt on every call; when Localization has no known languages the list stays empty and
        // the method returns false.
        List<string> knownLangugaes = new List<string>();
        if (Localization.knownLanguages != null)
        {
            for (int i = 0, j = Localization.knownLanguages.Length; i < j; i++)
            {
                knownLangugaes.Add(Localization.knownLanguages[i]);
            }
        }
        // Compares the enum's name to the loaded names with ordinal, case-sensitive string
        // equality, so a loaded name must match the enum name exactly.
        return AllowedLaunguages.Contains(parsed) && knownLangugaes.Contains(parsed.ToString()) && Languages.Contains(parsed);
    }

    public static string GetFirstKnownCsvLanguage()
    {
        if (Localization.knownLanguages != null && Localization.knownLanguages.Length > 0)
        {
            return Localization.knownLanguages[0];
        }

        // Falls back to "English" when no languages are loaded, so the result is never null.
        return "English";
    }
}
