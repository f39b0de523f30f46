/*
 * Lets a UITexture borrow a shared TextureByLanguage, passing its own texture each time so the
 * shared component retargets to it.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
[ExecuteInEditMode]
public class TextureByLanguageLoader : MonoBehaviour
{
	public TextureByLanguage textureByLanguage;

	private UITexture texture;

	private void Awake()
	{
		this.texture = base.gameObject.GetComponent<UITexture>();
		this.UpdateLanguage();
		GuiBase.onLanguageChange += this.UpdateLanguage;
	}

	private void OnDestroy()
	{
		GuiBase.onLanguageChange -= this.UpdateLanguage;
	}

	private void OnEnable()
	{
		this.UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		if (this.textureByLanguage != null)
		{
			this.textureByLanguage.UpdateLanguage(this.texture);
		}
	}
}
