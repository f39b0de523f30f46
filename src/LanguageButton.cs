/*
 * Shows one language as a flag and a label, and marks itself selected when it matches the current
 * language. SetLanguage() switches to that language, refreshes the mark and runs the stored
 * callback.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public UISprite flag;

	public UILabel label;

	public GameObject selectedObject;

	private Language langauge;

	private System.Action onChange;

	internal void SetLanguage(Language newLangauge, System.Action onChangeLangauge)
	{
		onChange = onChangeLangauge;
		langauge = newLangauge;
		flag.spriteName = langauge.ToString();
		label.text = langauge.ToString();
		UpdateButton();
	}

	public void SetLanguage()
	{
		LanguageUtils.ChangeLanguage(langauge.ToString());
		UpdateButton();
		if (onChange != null)
		{
			onChange();
		}
	}

	internal void UpdateButton()
	{
		// Each button refreshes only itself, so others need UpdateButton called after a change.
		if (LanguageConfig.CurrentLanguage == langauge)
		{
			NGUITools.SetActive(selectedObject, state: true);
		}
		else
		{
			NGUITools.SetActive(selectedObject, state: false);
		}
	}
}
