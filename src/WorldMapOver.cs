/*
 * Controls the overlay above the world map: play button, mission labels and a language selector.
 * Awake registers the static instance and runs ManualStart. ManualStart picks the next unlocked
 * level when none is set, wires the play button to load the next unlocked level, and spawns the
 * selector under the top-right anchor. FadeIn and FadeOut only toggle the MapOver object.
 */
using System;
using UnityEngine;

public class WorldMapOver : MonoBehaviour
{
	public Transform MapOver;
	public LanguageSelectorSmall LanguageSelectorPrefab;
	LanguageSelectorSmall languageSelector;

	public Transform AnchorTopRight;
	public Transform AnchorBottomRight;
	public Transform AnchorBottomLeft;

	public UILabel missionName;
	public UILabel missionDescr;

	public UIButton PlayButton;

	static WorldMapOver instance;

	public static void SetInstance(WorldMapOver newInstance)
	{
		instance = newInstance;
	}

	public static WorldMapOver GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// The check keeps a newer registered instance from being cleared when an older one is
	/// destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (GetInstance() == this)
		{
			SetInstance(null);
		}
	}

	void Awake()
	{
		SetInstance(this);
		ManualStart();
	}

	void SyncFullScreen()
	{
		if (languageSelector != null)
		{
			languageSelector.SyncFullScreen();
		}
	}

	public void FadeOut()
	{
		NGUITools.SetActive(MapOver.gameObject, false);
	}

	public void FadeIn()
	{
		NGUITools.SetActive(MapOver.gameObject, true);
	}

	public void ManualStart()
	{
		// The current level is chosen here, so the play button always has a target. On a first launch the
		// progress is not loaded yet (the integration service loads it later).
		if (Session.CurrentLevel == null && Session.Progress != null)
		{
			Session.CurrentLevel = Session.Progress.DetectNextUnlockedLevel();
		}
		// Assigning onClick replaces any earlier handler, so repeated ManualStart calls do not
		// stack handlers.
		UIEventListener.Get(PlayButton.gameObject).onClick = (GameObject a) =>
			{
				Debug.Log("Dolzhna bitj zagruzka novogo urovnja!");
				Session.LoadNextUnlockedLevel();
				return;
			};

		if (LanguageSelectorPrefab != null)
		{
			// Each call with a prefab set adds another selector child and keeps only the newest in
			// languageSelector.
			languageSelector = NGUITools.AddChild(AnchorTopRight.gameObject, LanguageSelectorPrefab.gameObject).GetComponent<LanguageSelectorSmall>();
			languageSelector.SetPosition(this.gameObject, new Vector2(-70, -200));
			languageSelector.DisableLanguages();
		}

		SyncFullScreen();
	}

}
