/*
 * On awake, builds one language button per allowed Language value, skipping None and All. The
 * buttons are laid out in a centred row and the window is widened to fit. Picking a language only
 * closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LanguagePickerPopup : IngamePopup {
	public GameObject LanguageParentPanel;
	public LanguageButton LangaugeButtonPrefab;
	public UISprite WindowPanel;
	List<LanguageButton> languageButtonList;

	protected override void ManualAwake () {
		Array languages = Enum.GetValues (typeof(Language));

		List<Language> allowedLanguageList = new List<Language>();
		foreach (Language currentLang in languages) {
			// None and All are never offered as choices.
			if (LanguageConfig.IsLanguageAllowed (currentLang) && currentLang != Language.None && currentLang != Language.All) {
				allowedLanguageList.Add (currentLang);
			}
		}

		int ii = 0;
		// total is the count minus one, i.e. the highest index, which centres the row.
		int total = allowedLanguageList.Count-1;
		languageButtonList = new List<LanguageButton>();
		foreach (Language language in allowedLanguageList) {
			LanguageButton scriptItem = NGUITools.AddChild(LanguageParentPanel, LangaugeButtonPrefab.gameObject).GetComponent<LanguageButton>();
			NGUITools.SetActive(scriptItem.gameObject, true);
			languageButtonList.Add(scriptItem);

			scriptItem.SetLanguage(language, ChangeLanguage);
			// Buttons are 93 units apart around x = 0: with 3 languages, total is 2 and the
			// positions are -93, 0 and 93.
			scriptItem.transform.localPosition = new Vector2(93f*(ii-total/2f), 0);

			ii++;
		}

		// The window grows by 93 per extra language, e.g. 3 languages give 330 + 186 = 516.
		WindowPanel.width = 330 + total*93;
	}

	/// <summary>
	/// Passed to every button as its callback.
	/// </summary>
	void ChangeLanguage () {
		Close();
	}
}
