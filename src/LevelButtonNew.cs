/*
 * Drives one level marker on the campaign map. At play time SetLevelIndex resolves the level
 * config and picks a completed, unlocked, locked or hidden look from session progress; in the
 * editor it rebuilds and spaces the path dots toward the previous button instead. Friend avatars
 * sit on the icon, and two static uid-keyed maps let each friend have one avatar and one button
 * across the whole map, so AddFriend can move an avatar between buttons and RepositionAllButtons
 * lays each button's avatars out in a grid. Previous buttons come from WorldMap when it exists,
 * otherwise from a scan of scene objects by closest sub-index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonNew : MonoBehaviour
{
	public int levelIndex;
	public Campaign campaign;
	/// <summary>
	/// Zero marks the main level button; any other value makes SetLevelIndex show a hidden dot-like
	/// marker with clicks disabled.
	/// </summary>
	public int subLevelIndex;
	public GameObject textureOnCompleted;
	public GameObject textureOnActive;
	public GameObject particles;
	public UISprite icon;
	public UILabel levelLabel;
	public UISprite starsDone;
	/// <summary>
	/// Parent of the path dot sprites leading from the previous button; recoloured per state at
	/// play time and regenerated in edit mode.
	/// </summary>
	public Transform dots;
	/// <summary>
	/// Resolved only on the play-time branch of SetLevelIndex; OnClick logs and ignores clicks
	/// while it is null.
	/// </summary>
	LevelConfig currentLevel;
	/// <summary>
	/// Kept in step with friendButtonsOnThisLevel: entries are added and removed together, and
	/// layout order follows the button list.
	/// </summary>
	List<FriendInfo> friendsOnThisLevel = new List<FriendInfo>();
	List<FriendButton> friendButtonsOnThisLevel = new List<FriendButton>();

	/// <summary>
	/// Returns the single avatar shared by all buttons for this uid, or null if none was created
	/// since the last ClearFriendsOnMap.
	/// </summary>
	internal static FriendButton GetFriendButton(FriendInfo friendInfo)
	{
		if (friendsOnLevelsButtons.ContainsKey(friendInfo.uid))
			return friendsOnLevelsButtons[friendInfo.uid];

		return null;
	}

	internal static LevelButtonNew GetLevelButton(FriendInfo friendInfo)
	{
		if (friendsOnLevels.ContainsKey(friendInfo.uid))
			return friendsOnLevels[friendInfo.uid];
		return null;
	}

	/// <summary>
	/// Static, so the maps span every button: uid to avatar, and uid to the button currently
	/// showing that avatar.
	/// </summary>
	static DictionaryFixed<string, FriendButton> friendsOnLevelsButtons = new DictionaryFixed<string, FriendButton>();
	static DictionaryFixed<string, LevelButtonNew> friendsOnLevels = new DictionaryFixed<string, LevelButtonNew>();

	/// <summary>
	/// Empties both maps without destroying any avatar objects, so later AddFriend calls create
	/// fresh avatars.
	/// </summary>
	public static void ClearFriendsOnMap()
	{
		friendsOnLevelsButtons.Clear();
		friendsOnLevels.Clear();
	}

	/// <summary>
	/// A friend already listed here is only laid out again. Otherwise an existing avatar is taken
	/// from its old button, which drops it and relays its own avatars, or a new one is created.
	/// When instant, everything here snaps into place first; the final call then starts tweens
	/// toward the same targets.
	/// </summary>
	internal void AddFriend(FriendButton friendButtonPrefab, FriendInfo friendInfo, bool instant, bool thisIsMe)
	{
		if (!friendsOnThisLevel.Contains(friendInfo))
		{
			FriendButton newFriendButton = GetFriendButton(friendInfo);
			if (newFriendButton == null)
			{
				newFriendButton = NGUITools.AddChild(icon.gameObject, friendButtonPrefab.gameObject).GetComponent<FriendButton>();
				friendsOnLevelsButtons.Add(friendInfo.uid, newFriendButton);
				newFriendButton.SetFriendInfo(friendInfo, MonsterKind.None, 48, 48);
				// Starting at zero scale lets the TweenScale from RepositionAllButtons grow the
				// avatar in.
				newFriendButton.transform.localScale = Vector3.zero;
				newFriendButton.transform.localPosition = Vector3.zero;
			}
			else
			{
				// Setting transform.parent keeps the world transform, which would alter localScale
				// under a differently scaled icon, so the old local scale is put back.
				Vector3 oldScale = newFriendButton.transform.localScale;
				LevelButtonNew prevButtonWithFriend = GetLevelButton(friendInfo);
				if (prevButtonWithFriend != this)
				{
					prevButtonWithFriend.RemoveFriend(friendInfo, newFriendButton);
					prevButtonWithFriend.RepositionAllButtons(false);
				}
				newFriendButton.transform.parent = icon.transform;
				newFriendButton.transform.localScale = oldScale;
			}

			// Re-points the uid at this button, replacing any entry for an earlier button.
			if (friendsOnLevels.ContainsKey(friendInfo.uid))
				friendsOnLevels.Remove(friendInfo.uid);

			friendsOnLevels.Add(friendInfo.uid, this);
			friendsOnThisLevel.Add(friendInfo);
			friendButtonsOnThisLevel.Add(newFriendButton);
			if (instant)
				RepositionAllButtons(true);
		}

		RepositionAllButtons(false);
	}

	internal void RepositionAllButtons(bool instant, string instantUid = "")
	{
		if (friendButtonsOnThisLevel != null && friendButtonsOnThisLevel.Count > 0)
		{
			int k = 0;
			int n = friendButtonsOnThisLevel.Count;
			// Up to four avatars keep full size; more shrink so four columns still fit. Example
			// n=6: sc=0.667, step=42.7, yStep=49.3, offset=64, giving x = -64, -21.3, 21.3, 64 at
			// y=96 and a second row at -64, -21.3 with y=145.3. With n=2: sc=1, offset=32, x = -32
			// and 32.
			float sc = Math.Min(1, 4f / n);
			float step = 64f * sc;
			float yStep = 74f * sc;
			float offset = (Math.Min(4, n) - 1) * step / 2f;
			foreach (FriendButton friendButton in friendButtonsOnThisLevel)
			{
				float animationTime = 0.5f;
				// The current user's own avatar glides over 3.5 s instead of 0.5 s.
				if (friendButton.friendInfo.uid == The.IntegrationService.GetMyInfo().uid)
					animationTime = 3.5f;
				// Integer division: each group of four avatars starts a new row one yStep further
				// up.
				float yPos = (k / 4) * yStep;
				int column = k % 4;
				Vector2 pos = new Vector2(step * column - offset, 96f + yPos);
				if (instant)
				{
					// An empty instantUid snaps every avatar; otherwise only the matching one
					// snaps and the rest still tween.
					if (friendButton.friendInfo.uid == instantUid || instantUid == string.Empty)
					{
						// Running tweens are disabled first so they cannot pull the avatar away
						// from the position set directly.
						TweenPosition tp = friendButton.GetComponent<TweenPosition>();
						if (tp)
							tp.enabled = false;
						TweenScale ts = friendButton.GetComponent<TweenScale>();
						if (ts)
							ts.enabled = false;
						friendButton.transform.localPosition = pos;
						friendButton.transform.localScale = sc * Vector3.one;

						k++;
						continue;
					}
				}

				TweenPosition tweenPosition = TweenPosition.Begin(friendButton.gameObject, animationTime, pos);
				tweenPosition.method = UITweener.Method.EaseOut;
				TweenScale.Begin(friendButton.gameObject, 0.5f, sc * Vector3.one);
				k++;
			}
		}
	}

	/// <summary>
	/// Updates only this button's lists; AddFriend updates the static maps.
	/// </summary>
	private void RemoveFriend(FriendInfo friendInfo, FriendButton friendButton)
	{
		if (friendsOnThisLevel.Contains(friendInfo))
		{
			friendsOnThisLevel.Remove(friendInfo);
			friendButtonsOnThisLevel.Remove(friendButton);
		}
	}

	/// <summary>
	/// Adds a UIDragScrollView bound to the world map's scroll view, so drags that begin on the
	/// button still scroll the map.
	/// </summary>
	void Start()
	{
		{
			if (WorldMap.GetInstance() != null)
			{
				UIScrollView scrollView = WorldMap.GetInstance().draggablePanel;
				if (scrollView != null)
				{
					UIDragScrollView ds = gameObject.AddComponent<UIDragScrollView>();
					ds.scrollView = scrollView;
				}
			}
		}
	}

	public void OnClick()
	{
		{
			if (currentLevel == null)
			{
				Debug.LogError("Null level: " + levelIndex);
				return;
			}
			GuiBase.ShowDifficultySelectorOrLoadLevel(currentLevel);
		}
	}

	/// <summary>
	/// Re-runs SetLevelIndex with the stored index to refresh the look from current progress.
	/// </summary>
	public void ResetLevelIndex()
	{
		SetLevelIndex(levelIndex);
	}

	void DisableStars()
	{
		NGUITools.SetActive(starsDone.gameObject, false);
	}

	void EnableStars()
	{
		NGUITools.SetActive(starsDone.gameObject, true);
	}

	void DisableLabel()
	{
		NGUITools.SetActive(levelLabel.gameObject, false);
	}

	void EnableLabel()
	{
		NGUITools.SetActive(levelLabel.gameObject, true);
	}

	/// <summary>
	/// Hidden is the look for sub-level markers, which reuse the dot sprite.
	/// </summary>
	enum LevelSprite
	{
		LevelMapDone,
		LevelMapCurrent,
		LevelMapLocked,
		Hidden
	}

	/// <summary>
	/// At play time or outside the editor, resets both overlay textures, resolves currentLevel and
	/// picks a state: completed (blue dots, stars, custom hover and pressed colours), unlocked
	/// (pulsing icon, active texture, red dots) or locked (faded red dots, no label, collider off).
	/// In the editor while not playing it regenerates the path dots and renames the object, without
	/// resolving currentLevel.
	/// </summary>
	internal void SetLevelIndex(int index)
	{
		// A white disabled colour keeps locked and hidden buttons from being tinted by UIButton.
		GetComponent<UIButton>().disabledColor = Color.white;

		if (!Application.isEditor || Application.isPlaying)
		{
			if (textureOnActive != null)
				NGUITools.SetActive(textureOnActive, false);
			if (textureOnCompleted != null)
				NGUITools.SetActive(textureOnCompleted, false);

			levelIndex = index;
			{
				currentLevel = CampaignSetup.Campaigns[campaign].GetLevelByIndex(levelIndex);
			}

			levelLabel.text = CampaignLevelIndex.GetLevelNumber(campaign, levelIndex).ToString();
			LevelConfig.SetStarsActive(currentLevel, starsDone);
			levelLabel.enabled = true;
			{
				if (subLevelIndex == 0)
				{
					// With no loaded progress the level is neither completed nor unlocked, so it
					// falls through to the locked look.
					if (Session.Progress != null && Session.Progress.IsLevelCompleted(currentLevel))
					{
						if (textureOnCompleted != null)
							NGUITools.SetActive(textureOnCompleted, true);
						EnableStars();
						EnableLabel();
						SetSprite(LevelSprite.LevelMapDone);
						GetComponent<UIButton>().hover = new Color(0, 0.8f, 1);
						GetComponent<UIButton>().pressed = new Color(0, 0.2f, 0.5f);
						foreach (UISprite spr in dots.GetComponentsInChildren<UISprite>())
						{
							spr.spriteName = "blue-map-dot";
						}
						EnableButton();
					}
					else
					{
						if (Session.Progress != null && Session.Progress.IsLevelUnlocked(currentLevel))
						{
							SetSprite(LevelSprite.LevelMapCurrent);
							DisableStars();
							EnableLabel();
							if (textureOnActive != null)
								NGUITools.SetActive(textureOnActive, true);
							// PingPong between the current scale and 1.1 keeps the current level's
							// icon pulsing.
							TweenScale ts = TweenScale.Begin(icon.gameObject, 1, new Vector2(1.1f, 1.1f));
							ts.style = UITweener.Style.PingPong;
							ts.method = UITweener.Method.EaseOut;
							foreach (UISprite spr in dots.GetComponentsInChildren<UISprite>())
							{
								spr.spriteName = "red-map-dot";
							}
							EnableButton();
						}
						else
						{
							SetSprite(LevelSprite.LevelMapLocked);
							DisableStars();
							DisableLabel();
							foreach (UISprite spr in dots.GetComponentsInChildren<UISprite>())
							{
								spr.spriteName = "red-map-dot";
								spr.color = new Color(1, 1, 1, 0.5f);
							}
							DisableButton();
						}
					}
				}
				else
				{
					SetSprite(LevelSprite.Hidden);
					DisableStars();
					DisableLabel();
					DisableButton();
				}
			}
		}
		else
		{
			levelLabel.text = CampaignLevelIndex.GetLevelNumber(campaign, levelIndex).ToString();
			bool updateChildren = true;
			bool regenerateProperChildren = true;

			if (updateChildren && CampaignMap.GetInstance() != null && CampaignMap.GetInstance().dotPrefab != null)
			{
				int dotCount = 0;
				List<Transform> currentDots = new List<Transform>();
				// Renumbers existing dots Dot-1, Dot-2 and so on in hierarchy order.
				foreach (Transform child in dots)
				{
					dotCount++;
					child.name = "Dot-" + dotCount;
					currentDots.Add(child);
				}

				LevelButtonNew prevButton = GetPrevLevelButton();
				if (prevButton != null)
				{
					Vector3 pos1 = prevButton.transform.position;
					Vector3 pos2 = transform.position;
					float distance = Vector3.Distance(pos1, pos2);

					if (regenerateProperChildren)
					{
						float minDist = 0.05f;
						// One dot per 0.05 world units, minus two, clamped to 2..20. Example:
						// distance 0.5 gives ceil(10)-2 = 8 dots; distance 2 gives 38, capped to
						// 20; distance 0.1 gives 0, raised to 2.
						int expectedDots = Math.Min(20, Math.Max(2, (int)Math.Ceiling(distance / minDist) - 2));
						while (currentDots.Count < expectedDots)
						{
							GameObject dot = NGUITools.AddChild(dots.gameObject, CampaignMap.instance.dotPrefab);
							NGUITools.SetActive(dot, true);
							currentDots.Add(dot.transform);
						}

						while (currentDots.Count > expectedDots)
						{
							// Surplus dots are destroyed from the end of the list.
							Transform destroy = currentDots[currentDots.Count - 1];
							currentDots.Remove(destroy);
							NGUITools.DestroyImmediate(destroy.gameObject);
						}
					}
					int totalDotCount = currentDots.Count;
					dotCount = 0;
					for (; dotCount < totalDotCount; dotCount++)
					{
						// t runs (i+1)/(N+1), spacing dots evenly strictly between the two
						// buttons; with 3 dots they sit at 0.25, 0.5 and 0.75.
						float t = (float)(dotCount + 1) / (totalDotCount + 1);
						Vector3 newPos = Vector3.Lerp(pos1, pos2, t);
						currentDots[dotCount].position = newPos;
					}
				}
				else
				{
					Debug.Log("Not found prev for:" + campaign + " " + levelIndex + " " + subLevelIndex);
				}
			}

			if (subLevelIndex == 0)
			{
				SetSprite(LevelSprite.LevelMapDone);
				EnableLabel();
				EnableStars();
				LevelConfig.SetStarsActive(currentLevel, starsDone);
			}
			else
			{
				SetSprite(LevelSprite.Hidden);
				DisableStars();
				DisableLabel();
				DisableButton();
			}
			if (subLevelIndex > 0)
			{
				transform.name = "LevelButton" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
			}
			else
			{
				transform.name = "LevelButton" + (int)campaign + "-" + levelIndex;
			}
			EnableButton();
		}
	}

	/// <summary>
	/// A sub-level links to the previous sub-level of the same level. A main level asks for
	/// sub-index 99 of the previous level, which FindButtonByClosestIndex resolves to that level's
	/// highest sub-level not above 99.
	/// </summary>
	LevelButtonNew GetPrevLevelButton()
	{
		if (subLevelIndex > 0)
		{
			return FindLevelButton(new CampaignLevelIndex(campaign, levelIndex), subLevelIndex - 1);
		}
		else
		{
			return FindLevelButton(new CampaignLevelIndex(campaign, levelIndex - 1), 99);
		}
	}

	static LevelButtonNew FindLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
	{
		if (WorldMap.GetInstance() != null)
		{
			return WorldMap.GetInstance().GetLevelButton(campaignLevelIndex, subIndex);
		}
		else
		{
			LevelButtonNew[] levels = (LevelButtonNew[])FindObjectsOfType(typeof(LevelButtonNew));
			return FindButtonByClosestIndex(campaignLevelIndex, subIndex, new List<LevelButtonNew>(levels));
		}
	}

	/// <summary>
	/// A negative level or sub index gives null, so the lookup before level 0 ends there. An exact
	/// campaign, level and sub-index match returns at once. Otherwise, for a positive subIndex, the
	/// match with the highest sub-index not above subIndex wins. Example: sub-levels 0, 1, 2 and
	/// subIndex 99 return sub-level 2. With subIndex 0 and no exact match the result is null.
	/// </summary>
	public static LevelButtonNew FindButtonByClosestIndex(CampaignLevelIndex campaignLevelIndex, int subIndex, List<LevelButtonNew> levelButtons)
	{
		if (campaignLevelIndex.levelIndex < 0)
		{
			return null;
		}
		else if (subIndex < 0)
		{
			return null;
		}
		else
		{
			if (levelButtons != null)
			{
				LevelButtonNew closestButton = null;
				foreach (LevelButtonNew levelButton in levelButtons)
				{
					if (levelButton.levelIndex == campaignLevelIndex.levelIndex && levelButton.campaign == campaignLevelIndex.campaign)
					{
						if (levelButton.subLevelIndex == subIndex)
						{
							closestButton = levelButton;
							break;
						}
						else
						{
							if (subIndex > 0 && levelButton.subLevelIndex <= subIndex)
							{
								if (closestButton == null)
								{
									closestButton = levelButton;
								}
								else
								{
									if (closestButton.subLevelIndex < levelButton.subLevelIndex)
									{
										closestButton = levelButton;
									}
								}
							}
						}

					}
				}
				return closestButton;
			}
		}
		return null;
	}

	private void EnableButton()
	{
		NGUITools.SetActive(dots.gameObject, true);
		foreach (UISprite spr in dots.GetComponentsInChildren<UISprite>())
		{
			spr.alpha = 1;
		}
		UIUtils.SetEnabled(transform, true);
		icon.enabled = true;
		transform.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Dots stay visible at alpha 0.3, and clicks are blocked by disabling the collider rather than
	/// deactivating the object.
	/// </summary>
	private void DisableButton()
	{
		DisableLabel();
		NGUITools.SetActive(dots.gameObject, true);
		foreach (UISprite spr in dots.GetComponentsInChildren<UISprite>())
		{
			spr.alpha = 0.3f;
		}
		DisableStars();
		UIUtils.SetEnabled(transform, true);
		transform.GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Every state keeps the icon active, and only the current-level state shows particles.
	/// MakePixelPerfect resizes the icon to the new sprite's native size.
	/// </summary>
	private void SetSprite(LevelSprite levelSprite)
	{
		switch (levelSprite)
		{
			case LevelSprite.LevelMapDone:
				NGUITools.SetActive(icon.gameObject, true);
				icon.spriteName = "level-map-done";
				if (particles != null)
					NGUITools.SetActive(particles.gameObject, false);
				icon.MakePixelPerfect();
				break;
			case LevelSprite.LevelMapCurrent:
				NGUITools.SetActive(icon.gameObject, true);
				icon.spriteName = "level-map-current";
				if (particles != null)
					NGUITools.SetActive(particles.gameObject, true);
				icon.MakePixelPerfect();
				break;
			case LevelSprite.LevelMapLocked:
				NGUITools.SetActive(icon.gameObject, true);
				icon.spriteName = "level-map-locked";
				if (particles != null)
					NGUITools.SetActive(particles.gameObject, false);
				icon.MakePixelPerfect();
				break;
			case LevelSprite.Hidden:
				NGUITools.SetActive(icon.gameObject, true);
				icon.spriteName = "red-map-dot";
				icon.MakePixelPerfect();
				if (particles != null)
					NGUITools.SetActive(particles.gameObject, false);
				break;
		}
	}

	/// <summary>
	/// Takes the parent's local position minus the map offset, in resizeKoef-scaled units. It
	/// divides x and y by the map size left after the visible screen size and centres the result on
	/// 0.5. y is subtracted because UI y grows upward. Example: a button at the offset-corrected
	/// origin yields (0.5, 0.5).
	/// </summary>
	public Vector2 Center(bool instant)
	{
		float resizeKoef = WorldMap.GetInstance().resizeKoef;
		float xOffset = WorldMap.GetInstance().GetCurrentMapXOffset();
		float yOffset = WorldMap.GetInstance().GetCurrentMapYOffset();
		float currentWidth = WorldMap.GetInstance().GetCurrentMapWidth();
		float currentHeight = WorldMap.GetInstance().GetCurrentMapHeight();

		Vector3 buttonOffset = transform.parent.localPosition;
		buttonOffset.x -= xOffset / resizeKoef;
		buttonOffset.y -= yOffset / resizeKoef;
		float manualWidth = UIRootAdjustment.manualWidth / resizeKoef;
		float manualHeight = GuiBase.UIRoot2D.manualHeight / resizeKoef;

		float xCenter = 0.5f + buttonOffset.x / (currentWidth / resizeKoef - manualWidth);
		float yCenter = 0.5f - buttonOffset.y / (currentHeight / resizeKoef - manualHeight);
		return new Vector2(xCenter, yCenter);
	}
}
