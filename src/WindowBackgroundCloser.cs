/*
 * Stretches a large collider over this object so clicks behind a window can close it. When
 * closeOnClick is set, a click calls Close, which uses the first closer found on the parent, in a
 * fixed order, and otherwise destroys the parent object.
 */
using UnityEngine;

internal class WindowBackgroundCloser : MonoBehaviour
{
	public bool closeOnClick;

	private BoxCollider boxCollider;

	private IngamePopup ingamePopup;

	private TextAnimation textAnimation;

	private LanguageSelectorSmall languageSelectorSmall;

	private void Start()
	{
		if (base.transform.parent != null)
		{
			this.ingamePopup = base.transform.parent.GetComponent<IngamePopup>();
			this.textAnimation = base.transform.parent.GetComponent<TextAnimation>();
			this.languageSelectorSmall = base.transform.parent.GetComponent<LanguageSelectorSmall>();
		}
		this.boxCollider = base.gameObject.AddComponent<BoxCollider>();
		this.SetSize();
		if (this.closeOnClick)
		{
			UIEventListener.Get(base.gameObject).onClick = this.Close;
		}
	}

	private void OnEnable()
	{
		this.SetSize();
	}

	/// <summary>
	/// The widget is sized to three screens in UI units: a 1280-pixel-wide screen with resizeKoef 2
	/// gives a width of 1920.
	/// </summary>
	private void SetSize()
	{
		base.transform.localScale = Vector3.one;
		base.transform.localPosition = new Vector3(0f, 0f, 1f);
		UIWidget widget = base.transform.GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.autoResizeBoxCollider = true;
			widget.width = (int)(Screen.width * 3f / GuiBase.resizeKoef);
			widget.height = (int)(Screen.height * 3f / GuiBase.resizeKoef);
		}
		NGUITools.UpdateWidgetCollider(this.boxCollider);
	}

	/// <summary>
	/// Matches the UIEventListener click signature and ignores the clicked object.
	/// </summary>
	private void Close(GameObject go)
	{
		this.Close();
	}

	/// <summary>
	/// Only one closer runs: IngamePopup takes priority over TextAnimation, which takes priority
	/// over LanguageSelectorSmall.
	/// </summary>
	public void Close()
	{
		if (this.ingamePopup != null)
		{
			this.ingamePopup.Close();
		}
		else if (this.textAnimation != null)
		{
			this.textAnimation.Close();
		}
		else if (this.languageSelectorSmall != null)
		{
			this.languageSelectorSmall.ToggleOptions(null);
		}
		else
		{
			NGUITools.DestroyImmediate(base.transform.parent.gameObject);
		}
	}
}
