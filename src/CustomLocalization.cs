/*
 * Chooses the start-up language for the Localization base class and passes the loaded language on
 * to LanguageConfig through LanguageUtils. DetectLanguage uses a "language" web argument first.
 * Without one, it uses a saved PlayerPrefs choice, falling back to the system language. It then
 * replaces any result that is not an allowed Language member. AfterLoad parses the base class's
 * language string and sets the current text and audio languages from it, while Check creates a
 * "_Loc" object carrying this component when the scene has none.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Custom Unity localization class.
/// </summary>
public class CustomLocalization : Localization
{
  /// <summary>
  /// Read by DetectLanguage only when no web argument is given; a value saved under it outranks the
  /// system language.
  /// </summary>
  private const string LANGUAGE_PLAYER_PREFS_KEY = "Language";

  protected override string DetectLanguage()
  {
    string currentDefaultLanguage = string.Empty;
    string startLanguage = string.Empty;
    // A web argument, when present, is taken as is and skips PlayerPrefs entirely; it is still
    // checked against the allowed languages below.
    string webLanguage = Utils.GetWebArgument("language");
    if (webLanguage != null)
    {
      startLanguage = webLanguage;
      Debug.Log("Starting language from arguments = " + startLanguage);

      currentDefaultLanguage = startLanguage;
      Debug.Log("Detected language same as from arguments: " + currentDefaultLanguage);
    }
    else
    {
      try
      {
        // The system language is matched to a Language member by name; one with no same-named
        // member throws, leaving startLanguage empty.
        Language systemLanguage = (Language) Enum.Parse(typeof (Language), Application.systemLanguage.ToString());
        Debug.Log("Current system language: " + systemLanguage);

        startLanguage = systemLanguage.ToString();
        Debug.Log("Starting Language is set to " + startLanguage);
      }
      catch (Exception e)
      {
        Debug.LogError("Exception while parsing Application.systemLanguage: " + Application.systemLanguage + " Exception: " + e);
      }

      // The saved choice wins; with no saved key, the parsed system language, or the empty string,
      // is used instead.
      currentDefaultLanguage = PlayerPrefs.GetString(LANGUAGE_PLAYER_PREFS_KEY, startLanguage);
      Debug.Log("Detected language from prefs: " + currentDefaultLanguage);
    }

    int totalAllowedLanugagesFromCSV = LanguageUtils.GetAllowedLanguagesCount();
    Debug.Log("DetectLanguage:" + currentDefaultLanguage + " (starting was: " + startLanguage + ") (Total allowed: " + totalAllowedLanugagesFromCSV + ")");
    if (totalAllowedLanugagesFromCSV > 0)
    {
      Debug.Log("Total allowed languages from CSV: " + totalAllowedLanugagesFromCSV);
      // The first allowed language is taken when the value spells no Language member exactly, as when it
      // is empty on a first run whose system language has no Language member.
      if (string.IsNullOrEmpty(currentDefaultLanguage) || !Enum.IsDefined(typeof (Language), currentDefaultLanguage) || !LanguageConfig.IsLanguageAllowed((Language) Enum.Parse(typeof (Language), currentDefaultLanguage)))
      {
        currentDefaultLanguage = LanguageUtils.GetFirstAllowedLanguage();
        Debug.Log("Changed to existing in CSV language::" + currentDefaultLanguage);
      }
    }
    else
    {
      // With no allowed language at all, the name comes from LanguageConfig and is not checked
      // with IsLanguageAllowed.
      currentDefaultLanguage = LanguageConfig.GetFirstKnownCsvLanguage();
      Debug.Log("Changed to only existing in CSV language::" + currentDefaultLanguage);
    }

    return currentDefaultLanguage;
  }

  protected override void AfterLoad()
  {
    try
    {
      // A name that is no Language member throws and is only logged, so LanguageConfig keeps its
      // previous languages.
      var currentLanguageEnum = (Language) Enum.Parse(typeof (Language), language);
      LanguageUtils.SetLanguage(currentLanguageEnum);
    }
    catch (Exception e)
    {
      Debug.LogError(e.ToString());
    }
  }

  /// <summary>
  /// Singlton method.
  /// </summary>
  public static void Check()
  {
    // Adds an instance only when the scene has none, so repeated calls leave a single one.
    if (FindObjectOfType<CustomLocalization>() == null)
    {
      GameObject locObject = new GameObject("_Loc");
      locObject.AddComponent<CustomLocalization>();
    }
  }
}
