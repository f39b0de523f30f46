using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An avatar button used on the map and in friend lists. Each optional UI reference is
/// null-checked, so one prefab may leave out any of them.
/// </summary>
public class FriendButton : MonoBehaviour
{
	// Friendobject info
	internal FriendInfo friendInfo;
	internal int slotNumber;
	
	// Points and lives info
	public UILabel RatingLabel;
	public UILabel LivesLabel;
	public GameObject RatingPanel;
	public GameObject onlineObject;
	
	// Name and lastname
	public UILabel FriendFullNameLabel;
	public UILabel FriendNameLabel;
	public UILabel FriendSurenameLabel;

	// Elements for avatar
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UIPanel ButtonPanel;
	
	// Buttons on avatar
	public UIButton SendGiftButton;
	public UIButton ProfileButton;

	// Checkbox callback
	private Action<FriendInfo, bool> checkboxCallback;

	// Init
	private void Start()
	{
		// friendInfo is normally still null here, so this first hides the rating until data
		// arrives.
		UpdateData();
		
		// Init all necessary info objects
		if (ButtonPanel != null)
		{
			NGUITools.SetActive(ButtonPanel.gameObject, false);
			ButtonPanel.GetComponent<UIPanel>().alpha = 0f;
		}
		
		// Add button hover events
		UIEventListener.Get(gameObject).onHover = onHover;
		if (SendGiftButton != null)
		{
			UIEventListener.Get(SendGiftButton.gameObject).onHover = onHover;
		}
		if (ProfileButton != null)
		{
			UIEventListener.Get(ProfileButton.gameObject).onHover = onHover;
		}
		
		// Add button click events
		if (SendGiftButton != null)
		{
			UIEventListener.Get(SendGiftButton.gameObject).onClick = delegate(GameObject go)
            {
				GuiBase.SendGiftPopup(delegate()
				{
					// After a gift is sent, the data is requested again with true, which refreshes
					// the lives and gift state.
					friendInfo.GetAdditionalData(UpdateAdditionalData, true);
				}, friendInfo);
			};
		}
		
		if (ProfileButton != null)
		{
			UIEventListener.Get(ProfileButton.gameObject).onClick = delegate(GameObject go)
			{
				GuiBase.FriendProfilePopup(friendInfo);
			};
		}

		// Add checkbox button callback
		if ( gameObject.GetComponent<UIToggle>() == null)
		{
			if (SendGiftButton != null)
			{
				// Without a toggle, clicking the whole avatar does the same as the gift button.
				UIEventListener.Get(gameObject).onClick = UIEventListener.Get(SendGiftButton.gameObject).onClick;
			}
		}
		else
		{
			EventDelegate.Set(gameObject.GetComponent<UIToggle>().onChange, OnCheck, true);
		}

		// Without a friend set before Start ran, the avatar shows the player's own info.
		if (friendInfo == null)
		{
			SetFriendInfo(The.IntegrationService.GetMyInfo());
		}
	}
	
	// Pass checkbox state to the checkbox callback
	public void OnCheck()
	{
		bool checkState = UIToggle.current.value;
		
		if ( checkboxCallback != null )
		{
			checkboxCallback(friendInfo,checkState);
		} 
		else
		{
			Debug.Log("Callback = null");
		}
	}
	
	// Show friend's full name in tooltip
	private void OnTooltip(bool show)
	{
		// If we do not have any info objects for name and surename - use full name in tooltip

		if ( FriendFullNameLabel == null && FriendNameLabel == null && FriendSurenameLabel == null)
		{
			if (show && friendInfo != null)
			{
				UITooltip.ShowText(friendInfo.GetFullName());
			}
			else
			{
				UITooltip.ShowText(null);
			}
		}
	}
	
	// Do stuff on user hoverover button with mouse
	private void onHover(GameObject go, bool state)
	{
	}
	
	// Create and setup friendinfo object with generic (not personal) info
	internal void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind fallbackFace = MonsterKind.None, int photoW = 100,
	                            int photoH = 100)
	{
		friendInfo = newFriendInfo;

		// Get and set friend's photo to the UITexture
		friendInfo.GetPhoto(Loading.gameObject, PhotoTexture, fallbackFace, photoW, photoH);
		
		// Turn ON online state - but only when required
		if (onlineObject != null)
		{
			NGUITools.SetActive(onlineObject, friendInfo.online);
		}
		
		if (FriendFullNameLabel != null)
		{
			// Trim removes the newline when the last name is empty.
			FriendFullNameLabel.text = (friendInfo.name + "\n" + friendInfo.lastName).Trim();
		}
		else
		{
			if (FriendNameLabel != null)
			{
                FriendNameLabel.text = friendInfo.name;
			}
			if (FriendSurenameLabel != null)
			{
                FriendSurenameLabel.text = friendInfo.lastName;
			}
		}

		if (RatingPanel != null)
		{
			NGUITools.SetActive(RatingPanel, false);
		}
		if (LivesLabel != null)
		{
			NGUITools.SetActive(LivesLabel.gameObject, false);
		}

		// Request additional info and update avatar with it
		friendInfo.GetAdditionalData(UpdateAdditionalData, false);
	}

	// Check/Uncheck button in case of TWO button states list
	internal void CheckboxCheck(List<FriendInfo> checkedFriends)
	{
		if (GetComponent<UIToggle>() != null)
		{
			GetComponent<UIToggle>().value = checkedFriends.Contains(friendInfo);
		}
	}

	// Update lives, send gift button and rating label for THIS particular friend avatar
	private void UpdateAdditionalData(FriendInfoResponse friendInfoResponse, FriendInfo thisFriendInfo)
	{
		if (friendInfoResponse != null)
		{
            if (onlineObject != null)
			{
                NGUITools.SetActive(onlineObject, friendInfoResponse.online);
			}

			SetRating(friendInfoResponse);
			SetLives(friendInfoResponse);
		}
		else
		{
			// Play button is attached to right pic on the right panel of the app - there is no profile info on this pic - disable rating also
			if (RatingPanel != null)
			{
				NGUITools.SetActive(RatingPanel, false);
			}
		}
	}

	// Lives managements
	private void SetLives(FriendInfoResponse friendInfoResponse)
	{
		if (LivesLabel != null)
		{
			// The gift label shows only while the friend is below max lives and gifts can be sent
			// now; otherwise the text is cleared but the label stays in whatever active state it
			// had.
			if (friendInfoResponse.livesAmount < RubySetup.MaxLives && The.IntegrationService.LoginData.CanGiftsBeSentNow)
			{
				// Gift (do not send lives when it's impossible, when user have max lives, when is ME object) = show gift icon in this case
				LivesLabel.text = "[gift]";
				NGUITools.SetActive(LivesLabel.gameObject, true);
			} 
			else
			{
				LivesLabel.text = string.Empty;
			}
		}
		
		// Set send gift button visibility
		if (SendGiftButton != null)
		{
			// WorldMap avatars
			if (SendGiftButton.gameObject == gameObject)
			{
				// Do not enable SendGift button for ME and for those who already have lives
				if (The.IntegrationService.GetMyInfo() != friendInfo && friendInfoResponse.livesAmount < RubySetup.MaxLives && The.IntegrationService.LoginData.CanGiftsBeSentNow)
				{
					SendGiftButton.isEnabled = true;
				}
				else
				{
					SendGiftButton.isEnabled = false;
				}
			} else if (The.IntegrationService.GetMyInfo() != friendInfo && friendInfoResponse.livesAmount < RubySetup.MaxLives && The.IntegrationService.LoginData.CanGiftsBeSentNow)
			{
				NGUITools.SetActive(SendGiftButton.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(SendGiftButton.gameObject, false);
			}
		}
	}
	
	// Rating managements
	private void SetRating(FriendInfoResponse friendInfoResponse)
	{
		if (RatingPanel != null )
		{
			NGUITools.SetActive(RatingPanel, true);
		}
		if (RatingLabel != null)
		{
			RatingLabel.text = friendInfoResponse.rating.ToString();
		}
	}
	
	// Reset avatar to previous info values 
	internal void Reset()
	{
		UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);
	}
	
	// Update FriendButton main info
	private void UpdateData()
	{
		if (friendInfo != null)
		{
			UpdateAdditionalData(friendInfo.friendInfoResponse, friendInfo);
		}
		else
		{
			UpdateAdditionalData(null, null);
		}
	}

	public void CheckboxCallback(Action<FriendInfo, bool> checkboxCallback)
	{
		this.checkboxCallback = checkboxCallback;
	}
}
