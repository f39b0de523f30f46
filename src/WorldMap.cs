using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup hosting the campaign world map. Holds one static instance, which ManualAwake sets and
/// ManualOnDestroy clears only when it still points at this object, so a newer map is not unset by
/// an older one being destroyed.
/// </summary>
public class WorldMap : IngamePopup
{
	public UIScrollView draggablePanel;
	public UIDragScrollView draggableCollider;
	public Transform TopAnchor;
	public GameObject Campaign1Map;
	public GameObject Campaign2Map;
	public GameObject Campaign3Map;
	public GameObject Campaign4Map;
	public GameObject Campaign5Map; 
	/// <summary>
	/// When set, the full-graphics CampaignMap prefab is used and the five retro maps above are
	/// ignored; when null, one retro map is picked by the current campaign.
	/// </summary>
	public CampaignMap CampaignsMap;

	public FriendButton MapFriendPrefab;
	public FriendButton MapMePrefab;

	// Current singleton instance of the world map
	private static WorldMap instance;

	// Retro graphics currentMap objects
	private UITexture currentMapTexture;
	private UIPanel currentMapPanel;
	private Transform currentMap;
	private Transform levelButtons;

	// Campaigns full graphics currentMap objects

	internal CampaignMap currentFullMap;

	// Current campaign to load and display worldmap for
	private Campaign currentCampaign;

	// Scroll tweens for scroll animation - one for each direction
	private TweenSliderValue horizontalSliderTween;
	private TweenSliderValue verticalSliderTween;

	// All level buttons from currently active worldmap
	private List<LevelButtonNew> levelButtonsList = new List<LevelButtonNew>();

	// Scale koef for currentMap and levelbuttons graphics to resize according to different devices screen resolution
	internal float resizeKoef = 1f;
	public UIPanel draggablePanelUIPanel;

	// Last known friends positions on the map by campaign and friend uid
	private static readonly DictionaryFixed<Campaign, DictionaryFixed<string, int>> friendsPositions = new DictionaryFixed<Campaign, DictionaryFixed<string, int>>();

	public static void SetInstance(WorldMap newInstance)
	{
		instance = newInstance;
	}

	public static WorldMap GetInstance()
	{
		return instance;
	}

	protected override void ManualOnDestroy()
	{
		if (GetInstance() == this)
		{
			SetInstance(null);
		}
	}

	public void SetCurrentCampaign(Campaign campaign)
	{
		Debug.Log("Curtrent worldmap campaignn:" + campaign);
		currentCampaign = campaign;
	}

	/// <summary>
	/// Music and the instance are set before the early return, so they stay in place even when
	/// there is no progress and the menu is loaded instead.
	/// </summary>
	protected override void ManualAwake()
	{
		Music.Play(MusicTrackKind.MainMenu, false);
		SetInstance(this);

		// Add current map graphics to draggable panel
		if (CampaignsMap == null)
		{
			if (Session.Progress != null)
			{
				// No campaign selected - we are coming from menu
				if (currentCampaign == Campaign.None)
				{
					currentCampaign = Session.Progress.GetMaxUnlockedCampaign();
				}

				Debug.Log("Adding retro map for campaign:" + currentCampaign);
				// A campaign with no case here, such as None when nothing is unlocked, leaves
				// currentMap null, and the FindChild call below would then throw.
				switch (currentCampaign)
				{
					case Campaign.FirstCampaign:
						currentMap = NGUITools.AddChild(draggablePanel.gameObject, Campaign1Map).transform;
						break;
					case Campaign.SecondCampaign:
						currentMap = NGUITools.AddChild(draggablePanel.gameObject, Campaign2Map).transform;
						break;
					case Campaign.ThirdCampaign:
						currentMap = NGUITools.AddChild(draggablePanel.gameObject, Campaign3Map).transform;
						break;
					case Campaign.FourthCampaign:
						currentMap = NGUITools.AddChild(draggablePanel.gameObject, Campaign4Map).transform;
						break;
					case Campaign.Update:
						currentMap = NGUITools.AddChild(draggablePanel.gameObject, Campaign5Map).transform;
						break;
				}
			}
			else
			{
				Session.LoadMenu();
				return;
			}

			// The retro map prefab must have a "Texture" child with a UITexture, a "LevelButtons"
			// child and a UIPanel on its root.
			currentMapTexture = currentMap.FindChild("Texture").GetComponent<UITexture>();
			levelButtons = currentMap.FindChild("LevelButtons");
			currentMapPanel = currentMap.GetComponent<UIPanel>();

			// Passing true also collects buttons on inactive children, so levels hidden at load
			// time can still be found and scrolled to.
			foreach (LevelButtonNew buttonController in currentMap.GetComponentsInChildren<LevelButtonNew>(true))
			{
				levelButtonsList.Add(buttonController);
			}
		}
		else
		{
			GameObject newMap = NGUITools.AddChild(draggablePanel.gameObject, CampaignsMap.gameObject);
			currentFullMap = newMap.GetComponent<CampaignMap>();
			levelButtonsList = currentFullMap.GetLevelButtonList();
		}


	}

	protected override void ManualStart()
	{
		// The panel starts fully transparent so the resizing and scroll jump below are not seen;
		// the tween at the end fades it in over one second.
		draggablePanelUIPanel.alpha = 0f;
		NGUITools.SetActive(gameObject, true);

		// Resize map graphics and colliders accordingly to screen resolution using resizeKoef 
		ResizeWorldMap();
		
		// Clear friend avatars from level buttons from the previous map (when switching campaign)
		LevelButtonNew.ClearFriendsOnMap();

		// Add friend avatars on level buttons - friends can be lately in case FB sdk was slow to load
		AddFriendsToMap();

		// Animate panel alpha appear
		TweenAlpha.Begin(draggablePanelUIPanel.gameObject, 1f, 1f).from = 0f;
	}

	private void ScrollToNextLevel()
	{
		if (Session.GetPlayer() != null)
		{
			// Restore current level index in case it was killed upon last level finish
			if (Session.CurrentLevel == null)
			{
				// When CurrentLevel is null it is rebuilt, but the scroll target below always
				// comes from the max unlocked level, not from CurrentLevel.
				Session.CurrentLevel = Session.GetPlayer().DetectNextUnlockedLevel();
			}
		
			// Find current level button 
			CampaignLevelIndex index = Session.GetPlayer().GetMaxUnlockedLevelAndCampaign();
			ScrollToLevel(index, true);
		}
	}

	public void ScrollToLevel(CampaignLevelIndex campaignLevelIndex, bool instant = false)
	{
		Debug.Log("Scrolling to:" + campaignLevelIndex + " instant" + instant);
		LevelButtonNew button = GetLevelButton(campaignLevelIndex);

		if (button != null)
		{
			Vector2 center = button.Center(instant);
			float x = center.x;
			float y = center.y;

			if (instant)
			{
				draggablePanel.horizontalScrollBar.value = x;
				draggablePanel.verticalScrollBar.value = y;

				// Special function for programatic dragging
				draggablePanel.SetDragAmount(x, y, false);
			}
			else
			{
				// Scroll bar values are normalised to 0..1, so dist is at most about 1.41. For
				// example, going from (0, 0) to (0.3, 0.4) gives dist 0.5 and a 1.5 second tween.
				float dx = draggablePanel.horizontalScrollBar.value - x;
				float dy = draggablePanel.verticalScrollBar.value - y;
				double dist = Math.Sqrt(dx * dx + dy * dy);

				// Duration depends on scroll distance 
				float duration = (float)(3 * dist);
			
				horizontalSliderTween = TweenSliderValue.Begin(draggablePanel.horizontalScrollBar.gameObject, duration, x);
				verticalSliderTween = TweenSliderValue.Begin(draggablePanel.verticalScrollBar.gameObject, duration, y);
				horizontalSliderTween.method = UITweener.Method.EaseOut;
				verticalSliderTween.method = UITweener.Method.EaseOut;
			}
		}
		else
		{
			Debug.LogError("Level not found:" + campaignLevelIndex);
		}
	}

	internal LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
	{
		// Matches by closest index, so a level without an exact button still maps to a nearby one.
		return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, levelButtonsList);
	}

	// Resize current worldmap according to screen resolution
	internal void ResizeWorldMap()
	{
		if (currentFullMap == null)
		{
			// Works in unscaled GUI units, the same space the map texture sizes below are set in.
			float screenHeight = GuiBase.screenHeight / GuiBase.resizeKoef;
			float screenWidth = GuiBase.screenWidth / GuiBase.resizeKoef;

			float screenRatio = screenWidth / screenHeight;

			bool resizeLevelButtons = true;
			if (resizeLevelButtons)
			{
				// Campaign graphics width and height
				float mapWidth = 1280;
				// These are the fixed design sizes of the portrait retro maps; only the texture's
				// orientation is read, not its real pixel size.
				float mapHeight = 5120;

				// Exception for landscape map graphics
				if (currentMapTexture.mainTexture.width > currentMapTexture.mainTexture.height)
				{
					mapWidth = 1920;
					mapHeight = 1280;
				}

				float mapRatio = mapWidth / mapHeight;

				// Example: a 1280 x 720 screen has ratio 1.78, above 0.25, so resizeKoef is 1280 /
				// 1280 = 1, the texture becomes 1280 x 5120 and scrolling is vertical only.
				if (screenRatio > mapRatio)
				{
					// Less screen height (relatively) - resize map to width (campaignTexture.width = screen.Width)
					resizeKoef = screenWidth / mapWidth;

					currentMapTexture.width = (int) screenWidth;
					currentMapTexture.height = (int) (screenWidth / mapRatio);
					draggablePanel.movement = UIScrollView.Movement.Vertical;
					NGUITools.SetActive(draggablePanel.horizontalScrollBar.gameObject, false);
					draggablePanel.scrollWheelFactor = 2f;
				}
				else
				{
					// Less screen width (relatively) - resize map to height (campaignTexture.height = screen.height)
					resizeKoef = screenHeight / mapHeight;

					currentMapTexture.width = (int) (screenHeight * mapRatio);
					currentMapTexture.height = (int) screenHeight;
					draggablePanel.movement = UIScrollView.Movement.Horizontal;
					NGUITools.SetActive(draggablePanel.verticalScrollBar.gameObject, false);
					// The wheel factor is negated for horizontal scrolling, so the wheel runs in
					// the reverse direction from the vertical case.
					draggablePanel.scrollWheelFactor = -2f;
				}

				// Scale levelbuttons according to resizeKoef 
				levelButtons.localScale = new Vector2(resizeKoef, resizeKoef);
			}

			// Resize map collider for draggablepanel
			BoxCollider campaignCollider = draggableCollider.GetComponent<BoxCollider>();
			campaignCollider.center = new Vector3(0f, 0f, 0f);
			// The collider must cover the whole resized texture, or dragging would stop at the
			// edge of the old size.
			campaignCollider.size = new Vector3(GetCurrentMapWidth(), GetCurrentMapHeight(), 0f);
		}
		else
		{
			currentFullMap.ScaleMap();
		}

		// Find current level button index and scroll to it
		ScrollToNextLevel();
	}

	internal float GetCurrentMapXOffset()
	{
		if (currentFullMap == null)
		{
			return 0f;
		}
		
		return currentFullMap.GetCurrentMapXOffset();
	}
	
	internal float GetCurrentMapYOffset()
	{
		if (currentFullMap == null)
		{
			return 0f;
		}
		
		return currentFullMap.GetCurrentMapYOffset();
	}

	internal float GetCurrentMapWidth()
	{
		if (currentFullMap == null)
		{
			return currentMapTexture.width;
		}
		
		return currentFullMap.GetCurrentMapWidth();
	}

	internal float GetCurrentMapHeight()
	{
		// Unlike the other getters, this checks CampaignsMap rather than currentFullMap; the two
		// agree once ManualAwake has run.
		if ( CampaignsMap == null)
		{
			return currentMapTexture.height;
		}

		return currentFullMap.GetCurrentMapHeight();
	}

	public void FadeOut()
	{
		NGUITools.SetActive(TopAnchor.gameObject, false);
	}

	public void FadeIn()
	{
		NGUITools.SetActive(TopAnchor.gameObject, true);
	}

    private void AddFriendsToMap()
	{
        Debug.Log("AddFriendsToMap");
        Debug.Log("Session.GetPlayer() != null : " + (Session.GetPlayer() != null));
        Debug.Log("IntegrationService.IntegrationServiceExists() : " + IntegrationService.IntegrationServiceExists());
        Debug.Log("The.IntegrationService.IsFriendsSupported() : " + (IntegrationService.IntegrationServiceExists() && The.IntegrationService.IsFriendsSupported()));
		if (Session.GetPlayer() == null || ! IntegrationService.IntegrationServiceExists() ||
		   The.IntegrationService.IsFriendsSupported() == false)
		{
			return;
		}
		
		// Add me on my last level
		FriendInfo myInfo = The.IntegrationService.GetMyInfo();
		CampaignLevelIndex myPosition = Session.GetPlayer().GetMaxUnlockedLevelAndCampaign();
		// The player's own avatar uses MapMePrefab and is placed without waiting for any remote
		// data.
		AddFriendToLevel(myInfo, myPosition, true);
		
		// Add friends to map ( which are friends with me and also play this game )
        Debug.Log("trying to add " + The.IntegrationService.GetFriends().Count + " friends on map");
		foreach (FriendInfo friendinfo in The.IntegrationService.GetFriends())
		{
			Debug.Log("Friend: " + friendinfo.name);
			
			// Do not add myself
			if (friendinfo.uid != myInfo.uid)
			{
                // Runs asynchronously for each friend, so avatars can appear in any order after
                // the map has been shown.
                friendinfo.GetAdditionalData(delegate(FriendInfoResponse response, FriendInfo thisFriendInfo)
				{
                    Debug.Log("Got friend info response! for " + thisFriendInfo.name);
					if ( response.campaigns != null)
					{
						// A friend may have progress in several campaigns; only the highest one is
						// shown.
						Campaign maxCampaign = GetMaxCampaignFromList ( response.campaigns.levels.Keys );
						
						if ( response.campaigns.levels.ContainsKey(maxCampaign))
						{
							CampaignInfo info = response.campaigns.levels[maxCampaign];
							// lastLevel + 1 is the friend's next level. When it is 0 (lastLevel
							// -1), the CampaignLevelIndex constructor moves it to level 25 of the
							// previous campaign.
							AddFriendToLevel(thisFriendInfo, new CampaignLevelIndex(maxCampaign, info.lastLevel + 1 ));
						}
					}
				}, false);
            }
		}
	}

	private static CampaignLevelIndex GetFriendLastKnownPosition(FriendInfo thisFriendInfo)
	{
		// Campaign can be none - in case friend playes only other games
		Campaign maxCampaign = GetMaxCampaignFromList( new List<Campaign>( friendsPositions.Keys ) );
		
		if ( friendsPositions.ContainsKey(maxCampaign) && friendsPositions[maxCampaign].ContainsKey(thisFriendInfo.uid))
		{
			int lastLevel = friendsPositions[maxCampaign][thisFriendInfo.uid];
			return new CampaignLevelIndex(maxCampaign, lastLevel);
		}
		
		return new CampaignLevelIndex(Campaign.None, 0);
	}

	private static Campaign GetMaxCampaignFromList(IEnumerable<Campaign> campaigns)
	{
		Campaign maxCampaign = Campaign.None;
		foreach (Campaign campaign in campaigns)
		{
			// Relies on the Campaign enum values being ordered by progression.
			if (campaign > maxCampaign)
			{
				maxCampaign = campaign;
			}
		}
		
		return maxCampaign;
	}

	private static void SetFriendLastKnownPosition(FriendInfo thisFriendInfo, CampaignLevelIndex position)
	{
		Campaign friendsCampaign = position.campaign;
		
		if ( friendsPositions.ContainsKey(friendsCampaign) == false)
		{
			friendsPositions.Add(friendsCampaign, new DictionaryFixed<string, int>());
		}
		
		if ( friendsPositions[friendsCampaign].ContainsKey(thisFriendInfo.uid))
		{
			friendsPositions[friendsCampaign][thisFriendInfo.uid] = position.levelIndex;
		} 
		else
		{
			friendsPositions[friendsCampaign].Add(thisFriendInfo.uid, position.levelIndex);
		}
	}

	private void AddFriendToLevel(FriendInfo friendInfo, CampaignLevelIndex levelIndex, bool me = false)
	{
		// Remove friend from previous level and set flag on the new one
		CampaignLevelIndex friendLastKnownPosition = GetFriendLastKnownPosition(friendInfo);
		SetFriendLastKnownPosition(friendInfo, levelIndex);
		
		LevelButtonNew prevLevelButton = GetLevelButton(friendLastKnownPosition);
		LevelButtonNew levelButton = GetLevelButton(levelIndex);

		FriendButton prefab = MapFriendPrefab;
		
		if ( me)
		{
			prefab = MapMePrefab;
		}

		if (levelButton != null)
		{
			// Remove friend avatar from prev button
			if (prevLevelButton != null && prevLevelButton != levelButton)
			{
				// The true flag is passed for the previous button and false for the new one; this
				// is taken as removing the avatar and then adding it.
				prevLevelButton.AddFriend(prefab, friendInfo, true, me);
				levelButton.AddFriend(prefab, friendInfo, false, me);
			} 
			else
			{
				levelButton.AddFriend(prefab, friendInfo, true, me);
			}
		}
		else
		{
			Debug.Log("Not found buttonNew for level:" + levelIndex + "/" + friendLastKnownPosition);
		}
	}
}
