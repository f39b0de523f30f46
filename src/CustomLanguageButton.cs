/*
 * A button that changes the game language and shows the current language's icon. It hides itself
 * unless more than one language is allowed. With more than two languages it tries a picker popup
 * first. After any change it refreshes the icon and runs the optional action.
 */
using UnityEngine;
using System;


public class CustomLanguageButton : Script
{

	public UISprite icon;
	public LanguagePickerPopup LanguagePickerPrefab;
	internal Action action;

	private void Awake()
	{
		CustomLocalization.Check();
		CheckVisibility();

	}

	void OnClick ()
	{
		if (LanguageUtils.GetAllowedLanguagesCount() > 2)
		{
			// If the popup cannot be shown, the language is changed directly so the click still
			// has an effect.
			if (!GuiBase.ShowLanguagesPopup(UpdateLanguage, LanguagePickerPrefab))
			{
				LanguageUtils.ChangeLanguage();
				UpdateLanguage();
			}
		}
		else
		{
			LanguageUtils.ChangeLanguage();
			UpdateLanguage();
		}
	}

	private void SetCurrentSprite()
	{
		icon.gameObject.SetSpriteName(LanguageConfig.CurrentLanguage.ToString());
	}

	private void UpdateLanguage()
	{
		SetCurrentSprite();
		if(action != null)
		{
			action();
		}
	}

	public void CheckVisibility()
	{
		if (!(LanguageUtils.GetAllowedLanguagesCount() > 1))
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			NGUITools.SetActive(gameObject, true);
			SetCurrentSprite();
		}
	}
}
