/*
 * Sets a UITexture's image to the texture for the current language, even in the editor. Russian or
 * Dutch is used only when that texture is assigned; otherwise English is used. The component
 * re-applies itself when enabled and when GuiBase raises onLanguageChange, subscribing in Awake
 * and unsubscribing in OnDestroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureByLanguage : MonoBehaviour
{
	public Texture2D EnglishTexture;

	public Texture2D RussianTexture;

	public Texture2D DutchTexture;

	internal UITexture logoObject;

	private void Start()
	{
		this.logoObject = base.transform.GetComponent<UITexture>();
		this.UpdateLanguage();
	}

	private void OnEnable()
	{
		this.UpdateLanguage();
	}

	private void Awake()
	{
		GuiBase.onLanguageChange += this.UpdateLanguage;
	}

	private void OnDestroy()
	{
		GuiBase.onLanguageChange -= this.UpdateLanguage;
	}

	public void UpdateLanguage()
	{
		this.UpdateLanguage(null);
	}

	/// <summary>
	/// A non-null argument replaces the stored target, which lets a loader point this component at
	/// another UITexture. If the English texture is also unassigned, the image is left unchanged.
	/// </summary>
	public void UpdateLanguage(UITexture newLogoObject)
	{
		if (newLogoObject != null)
		{
			this.logoObject = newLogoObject;
		}
		if (this.logoObject != null)
		{
			if (LanguageConfig.CurrentLanguage == Language.Russian && this.RussianTexture != null)
			{
				this.logoObject.mainTexture = this.RussianTexture;
				this.logoObject.MakePixelPerfect();
			}
			else if (LanguageConfig.CurrentLanguage == Language.Dutch && this.DutchTexture != null)
			{
				this.logoObject.mainTexture = this.DutchTexture;
				this.logoObject.MakePixelPerfect();
			}
			else if (this.EnglishTexture != null)
			{
				this.logoObject.mainTexture = this.EnglishTexture;
				this.logoObject.MakePixelPerfect();
			}
		}
	}
}
