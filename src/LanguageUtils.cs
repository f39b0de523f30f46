/*
 * Holds shared language helpers. It maps Language values to short codes, counts and picks allowed
 * languages in enum value order, and formats localized strings and durations. It also sets the
 * current text and audio language in LanguageConfig. TrySetLanguage, ChangeLanguage and
 * CustomLocalization.AfterLoad all write LanguageConfig's languages through SetLanguage.
 * ChangeLanguage also sets Localization.language and then calls UpdateLanguageCallback so
 * listeners can refresh. Duration text is built from GetUnits, which picks one of three unit word
 * forms per number.
 */
using System;
using System.Text;
using UnityEngine;

public static class LanguageUtils
{
  /// <summary>
  /// Invoked without a null check at the end of ChangeLanguage, so it must be assigned before that
  /// call.
  /// </summary>
  public static Action UpdateLanguageCallback;
  /// <summary>
  /// Two-letter codes for eight Language members, filled once by the static constructor; other
  /// members have no entry.
  /// </summary>
  public static DictionaryFixed<Language, string> ShortName;

  static LanguageUtils()
  {
    var shortNames = new DictionaryFixed<Language, string>();
    shortNames.Add(Language.English, "en");
    shortNames.Add(Language.Russian, "ru");
    shortNames.Add(Language.Latvian, "lv");
    shortNames.Add(Language.Chinese, "zh");
    shortNames.Add(Language.Spanish, "es");
    shortNames.Add(Language.Japanese, "ja");
    shortNames.Add(Language.Korean, "ko");
    shortNames.Add(Language.Dutch, "nl");
    ShortName = shortNames;
  }

  public static string GetFirstAllowedLanguage()
  {
    // Scans in ascending enum value order, skipping the None and All markers; the "English" string
    // is returned only when nothing is allowed.
    foreach (Language language in Enum.GetValues(typeof (Language)))
    {
      if (LanguageConfig.IsLanguageAllowed(language) && language != Language.None && language != Language.All)
      {
        return language.ToString();
      }
    }
    return "English";
  }

  public static int GetAllowedLanguagesCount()
  {
    int count = 0;
    // Uses the same filter as GetFirstAllowedLanguage, so a count of zero means that method
    // returns the "English" fallback.
    foreach (Language language in Enum.GetValues(typeof (Language)))
    {
      bool isAllowed = LanguageConfig.IsLanguageAllowed(language);
      bool isNone = language == Language.None;
      bool isAll = language == Language.All;
      if (isAllowed && !isNone && !isAll)
      {
        count++;
      }
    }

    return count;
  }

  public static void AppendLocalizeFormatLine(this StringBuilder sb, string format, params object[] args)
  {
    // The localized text for the key serves as the format string, so its placeholders must fit
    // args.
    sb.AppendFormat(Localization.Get(format), args);
    sb.Append("\n");
  }

  public static string LocalizeFormat(string key, params object[] args)
  {
    return System.String.Format(Localization.Get(key), args);
  }

  public static string ToFullStringTime(float duration)
  {
    // Splits seconds into parts: 3725 gives hours 1, minutes 125/60 = 2 and seconds 5, returned as
    // "1 <hours word> 02 <minutes word> 05 <seconds word>".
    int hours = (int) (duration/60f/60f);
    int minutes = (int) ((duration%3600)/60f);
    int seconds = (int) (duration%60f);


    // Zero parts after the leading unit are dropped, and only trailing parts are zero-padded, so
    // 65 gives "1 <minute word> 05 <seconds word>" and 0 gives "0 <seconds word>".
    if (hours > 0)
    {
      return (GetUnits(hours, "Hours", "{0} {1}")
              + (minutes > 0 ? GetUnits(minutes, "Minutes", " {0:00} {1}") : string.Empty)
              + (seconds > 0 ? GetUnits(seconds, "Seconds", " {0:00} {1}") : string.Empty)
             ).Trim();
    }

    if (minutes > 0)
    {
      return GetUnits(minutes, "Minutes", "{0:0} {1}")
             + (seconds > 0 ? GetUnits(seconds, "Seconds", " {0:00} {1}") : string.Empty);
    }
    return GetUnits(seconds, "Seconds", "{0:0} {1}");
  }

  public static string GetUnits(int num, string key, string format = null)
  {
    // Looks up three keys built from the base key, e.g. "Minutes" gives "MinutesNom", "MinutesGen"
    // and "MinutesPlu".
    var unitsNom = Localization.Get(key + "Nom");
    var unitsGen = Localization.Get(key + "Gen");
    var unitsPlu = Localization.Get(key + "Plu");

    string res;
    // Chooses by the last digits: 1, 21 and 101 take Nom; 2–4 and 22–24 take Gen; 0, 5–20 and
    // 111–114 take Plu.
    if (num%10 == 1 && num%100 != 11)
    {
      res = unitsNom;
    }
    else if (num%10 >= 2 && num%10 <= 4 && (num%100 < 10 || num%100 >= 20))
    {
      res = unitsGen;
    }
    else
    {
      res = unitsPlu;
    }

    // Without a format only the word is returned; with one, {0} is the number and {1} the word.
    if (!string.IsNullOrEmpty(format))
    {
      res = System.String.Format(format, num, res);
    }

    return res;
  }

  public static void SetLanguage(Language lang)
  {
    LanguageConfig.CurrentLanguage = lang;

    // The audio language starts as the text language and follows AudioFallback until it reaches a
    // member of AudioLanguages or None.
    LanguageConfig.CurrentAudioLanguage = lang;
    while (LanguageConfig.CurrentAudioLanguage != Language.None && !LanguageConfig.AudioLanguages.Contains(LanguageConfig.CurrentAudioLanguage))
    {
      LanguageConfig.CurrentAudioLanguage = LanguageConfig.AudioFallback[LanguageConfig.CurrentAudioLanguage];
    }
  }

  public static void TrySetLanguage(string lang, Language defaultLanguage)
  {
    // Matches exact, case-sensitive codes only; anything else, null included, falls to
    // defaultLanguage.
    switch (lang)
    {
      case "en_US":
      case "en_GB":
      case "en":
        SetLanguage(Language.English);
        break;
      case "lv_LV":
      case "lv":
        SetLanguage(Language.Latvian);
        break;
      case "ru_RU":
      case "ru":
        SetLanguage(Language.Russian);
        break;
      case "nl_NL":
      case "nl_BE":
      case "nl":
        SetLanguage(Language.Dutch);
        break;
      default:
        SetLanguage(defaultLanguage);
        break;
    }
  }

  public static void ChangeLanguage(string language = null)
  {
    Array values = Enum.GetValues(typeof (Language));

    if (language == null)
    {
      // Steps forward to the first allowed language with a higher value than the current one, so
      // repeated calls cycle through all allowed languages.
      foreach (Language lang in values)
        if (LanguageConfig.IsLanguageAllowed(lang) && lang != Language.None && lang != Language.All && lang > LanguageConfig.CurrentLanguage)
        {
          language = lang.ToString();
          break;
        }
    }

    // Reached when nothing higher is allowed, wrapping round to the first allowed language.
    if (language == null)
    {
      foreach (Language lang in values)
        if (LanguageConfig.IsLanguageAllowed(lang) && lang != Language.None && lang != Language.All)
        {
          language = lang.ToString();
          break;
        }
    }

    // Set before parsing, so a name that is no Language member still reaches Localization while
    // the logged parse failure leaves LanguageConfig unchanged.
    Localization.language = language;
    try
    {
      var currentLanguage = (Language) Enum.Parse(typeof (Language), language);
      SetLanguage(currentLanguage);
    }
    catch (Exception e)
    {
      Logger.LogError(e.ToString());
    }

    // Runs after both Localization and LanguageConfig are updated, so listeners see the new
    // language.
    UpdateLanguageCallback();
  }
}
