/*
 * Drives a small options menu. An options button or the back key toggles a panel with an animated
 * fade and bounce, and the panel holds music, sound, fullscreen, screenshot, exit, language and
 * social group buttons. Awake wires the clicks and hides the panel. Start and DisableLanguages lay
 * out the active buttons: the first list in a vertical column, the second either along an arc or
 * in steps. ExecuteInEditMode makes these Unity callbacks run in the editor too.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LanguageSelectorSmall : MonoBehaviour
{
	/// <summary>
	/// These serve as the arc radii for the radial layout, or as the step sizes for the stepped
	/// layout.
	/// </summary>
	public int secondButtonSizeX = 205;

	public int secondButtonSizeY = 205;

	public CustomLanguageButton smallLanguageButton;

	public List<Transform> firstButtonList;

	public List<Transform> secondButtonList;

	/// <summary>
	/// Arc span in degrees from the first to the last second-list button. secondRadialStart is the
	/// starting angle in degrees, with 0 pointing up.
	/// </summary>
	public int secondRadialSize = 90;

	public int secondRadialStart;

	public UIButton optionsButton;

	public GameObject optionsPanel;

	public UISprite backgroundFade;

	public UIButton facebookGroupButton;

	public string facebookGroupUrl;

	public UIButton okGroupButton;

	public string okGroupUrl;

	public UIButton musicToggleButton;

	public UIButton soundToggleButton;

	public UIButton screenshotButton;

	public UIButton fullscreenButton;

	public UIButton exitButton;

	public bool alignHorizontal;

	private bool optionPanelShown;

	internal void SetLanguageAction(System.Action onChangeAction)
	{
		smallLanguageButton.action = onChangeAction;
	}

	private void RealignButtons()
	{
		AlignFirstButtons();
		AlignSecondButtons();
	}

	private void AlignFirstButtons()
	{
		int index = 0;
		// Only active buttons get slots, 110 units apart going down, so hidden ones leave no gap.
		foreach (Transform firstButton in firstButtonList)
		{
			if (firstButton != null && firstButton.gameObject.activeSelf)
			{
				firstButton.localPosition = new Vector3(0f, -110 * index, 0f);
				index++;
			}
		}
	}

	private void AlignSecondButtons()
	{
		List<Transform> activeButtons = new List<Transform>();
		foreach (Transform secondButton in secondButtonList)
		{
			if (secondButton != null && secondButton.gameObject.activeSelf)
			{
				activeButtons.Add(secondButton);
			}
		}
		if (alignHorizontal)
		{
			AlignHorizontal(activeButtons);
		}
		else
		{
			AlignRadial(activeButtons);
		}
	}

	private void AlignRadial(List<Transform> buttons)
	{
		int index = 0;
		foreach (Transform button in buttons)
		{
			// The angle in radians is index / (count - 1) × secondRadialSize degrees + start. x
			// uses sine and y uses cosine, so 0° points straight up. For example, three buttons
			// with span 90, start 0 and radii 205 get 0°, 45° and 90°, giving (0, 205), (145, 145)
			// and (205, 0). A single button sits at the start angle because the divisor is clamped
			// to 1.
			float spreadsPerHalfTurn = 180f / secondRadialSize;
			float startAngle = (float)(secondRadialStart * System.Math.PI) / 180f;
			float angle = (float)index / Mathf.Max(buttons.Count - 1, 1) * (Mathf.PI / spreadsPerHalfTurn) + startAngle;
			float x = secondButtonSizeX * Mathf.Sin(angle);
			float y = secondButtonSizeY * Mathf.Cos(angle);
			button.localPosition = new Vector3(x, y, 0f);
			index++;
		}
	}

	private void AlignHorizontal(List<Transform> buttons)
	{
		int index = 0;
		foreach (Transform button in buttons)
		{
			// Both coordinates grow with the index, so with equal sizes the buttons step
			// diagonally.
			float x = (float)secondButtonSizeX * index;
			float y = (float)secondButtonSizeY * index;
			button.localPosition = new Vector3(x, y, 0f);
			index++;
		}
	}

	private void Update()
	{
		// The back key opens or closes the options only when no popup is shown, leaving it to
		// IngamePopup otherwise.
		if (!IngamePopup.PopupsShown() && Utils.BackButtonWasPressed())
		{
			ToggleOptions(base.gameObject);
		}
	}

	private void Awake()
	{
		CustomLocalization.Check();
		// Group buttons are wired only when both the button and a non-empty URL are set. Their
		// visibility follows the integration service when it exists and is left as authored
		// otherwise.
		if (facebookGroupButton != null && facebookGroupUrl != string.Empty)
		{
			UIEventListener.Get(facebookGroupButton.gameObject).onClick = delegate
			{
				Application.OpenURL(facebookGroupUrl);
			};
			if (IntegrationService.IntegrationServiceExists())
			{
				NGUITools.SetActive(facebookGroupButton.gameObject, The.IntegrationService.CanLoginWithFacebook());
			}
		}
		if (okGroupButton != null && okGroupUrl != string.Empty)
		{
			UIEventListener.Get(okGroupButton.gameObject).onClick = delegate
			{
				Application.OpenURL(okGroupUrl);
			};
			if (IntegrationService.IntegrationServiceExists())
			{
				NGUITools.SetActive(okGroupButton.gameObject, The.IntegrationService.CanLoginWithOk());
			}
		}
		UIEventListener.Get(musicToggleButton.gameObject).onClick = delegate
		{
			SoundUtils.ToggleMusic();
			// Sprites are re-synced after each toggle so the icon shows the new state.
			SyncSound();
		};
		UIEventListener.Get(soundToggleButton.gameObject).onClick = delegate
		{
			SoundUtils.ToggleSound();
			SyncSound();
		};
		UIEventListener.Get(fullscreenButton.gameObject).onClick = delegate
		{
			Utils.ToggleFullscreen();
		};
		UIEventListener.Get(screenshotButton.gameObject).onClick = delegate
		{
			GuiBase.TakeScreenshot();
		};
		UIEventListener.Get(exitButton.gameObject).onClick = delegate
		{
			QuitGame();
		};
		if (optionsButton != null)
		{
			UIEventListener.Get(optionsButton.gameObject).onClick = ToggleOptions;
		}
		NGUITools.SetActive(fullscreenButton.gameObject, GlobalSetup.allowFullScreen);
		NGUITools.SetActive(screenshotButton.gameObject, GlobalSetup.allowScreenShots);
		smallLanguageButton.CheckVisibility();
		// Picking a language toggles the options panel, which closes it when it is open.
		SetLanguageAction(delegate
		{
			ToggleOptions(null);
		});
		if (optionsPanel != null)
		{
			UIPanel panel = optionsPanel.GetComponent<UIPanel>();
			if (panel != null)
			{
				// The panel starts invisible and inactive, so the first ToggleOptions fades it in
				// from zero.
				panel.alpha = 0f;
			}
		}
		if (backgroundFade != null)
		{
			NGUITools.SetActive(backgroundFade.gameObject, state: false);
		}
		if (optionsPanel != null)
		{
			NGUITools.SetActive(optionsPanel.gameObject, state: false);
		}
	}

	private void Start()
	{
		if (The.gameLogic != null)
		{
			NGUITools.SetActive(exitButton.gameObject, state: true);
		}
		else
		{
			NGUITools.SetActive(exitButton.gameObject, state: false);
		}
		NGUITools.SetActive(exitButton.gameObject, state: true);
		// Runs after Awake's visibility changes, so the layout counts only active buttons.
		RealignButtons();
	}

	private void QuitGame()
	{
		// Inside a running game, the quit popup is shown instead of quitting. Otherwise local
		// notifications are cleared first when the integration service exists.
		if (The.gameLogic != null)
		{
			GuiBase.ShowMissionQuitPopup();
		}
		else if (IntegrationService.IntegrationServiceExists())
		{
			Notifications.RemoveAllLocalNotifications();
			Application.Quit();
		}
		else
		{
			Application.Quit();
		}
		ToggleOptions(null);
	}

	/// <summary>
	/// The GameObject parameter matches the UIEventListener click delegate so it can be assigned
	/// directly, and it is ignored. Showing fades the background to 0.5 alpha over 0.6 s and
	/// bounces the panel from half to full scale while it fades in. Hiding shrinks and fades it
	/// over 0.2 s but leaves both objects active.
	/// </summary>
	internal void ToggleOptions(GameObject go)
	{
		if (!optionPanelShown)
		{
			if (backgroundFade != null)
			{
				backgroundFade.alpha = 0f;
				NGUITools.SetActive(backgroundFade.gameObject, state: true);
				TweenAlpha.Begin(backgroundFade.gameObject, 0.6f, 0.5f).method = UITweener.Method.EaseOut;
			}
			if (optionsPanel != null)
			{
				TweenScale tweenScale = TweenScale.Begin(optionsPanel, 0.6f, new Vector3(1f, 1f, 1f));
				tweenScale.from = Vector3.one * 0.5f;
				tweenScale.method = UITweener.Method.BounceIn;
				NGUITools.SetActive(optionsPanel.gameObject, state: true);
				TweenAlpha.Begin(optionsPanel, 0.6f, 1f);
			}
			optionPanelShown = true;
		}
		else
		{
			if (backgroundFade != null)
			{
				TweenAlpha.Begin(backgroundFade.gameObject, 0.2f, 0f);
			}
			if (optionsPanel != null)
			{
				TweenScale tweenScale = TweenScale.Begin(optionsPanel, 0.2f, Vector3.one * 0.5f);
				tweenScale.method = UITweener.Method.EaseIn;
				TweenAlpha.Begin(optionsPanel, 0.2f, 0f);
			}
			optionPanelShown = false;
		}
	}

	private void OnEnable()
	{
		// Sound and fullscreen state are re-read on every enable, since they can change while the
		// menu is off.
		SyncSound();
		SyncFullScreen();
	}

	public void SyncSound()
	{
		if (soundToggleButton != null)
		{
			if (!SoundUtils.IsSoundMuted())
			{
				SdUtils.SetSpriteName(soundToggleButton.transform, "sound-on");
			}
			else
			{
				SdUtils.SetSpriteName(soundToggleButton.transform, "sound-off");
			}
		}
		if (musicToggleButton != null)
		{
			if (!SoundUtils.IsMusicMuted())
			{
				SdUtils.SetSpriteName(musicToggleButton.transform, "music-on");
			}
			else
			{
				SdUtils.SetSpriteName(musicToggleButton.transform, "music-off");
			}
		}
	}

	public void SyncFullScreen()
	{
		if (fullscreenButton != null)
		{
			if (Utils.IsFullscreen())
			{
				SdUtils.SetSpriteName(fullscreenButton.transform, "minimize");
			}
			else
			{
				SdUtils.SetSpriteName(fullscreenButton.transform, "maximize");
			}
		}
	}

	public void DisableLanguages()
	{
		RealignButtons();
	}

	public void SetPosition(GameObject panel, Vector2 offset)
	{
		// Requires a UIAnchor on this object, which is re-anchored to panel with a pixel offset.
		UIAnchor anchor = GetComponent<UIAnchor>();
		anchor.container = panel;
		anchor.pixelOffset = offset;
	}
}
