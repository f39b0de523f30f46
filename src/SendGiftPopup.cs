/*
 * Sends a life gift to one friend. SetFriendInfo stores the friend and shows the photo and name,
 * and the send button wraps that friend in a new list and calls SendGifts. When gifts can be sent
 * now, a non-empty list shows a sent notice and sends the gift request, while an empty list
 * prompts to pick a friend. Otherwise only the sent notice is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SendGiftPopup : IngamePopup {
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UIButton SendGiftButton;

	FriendInfo friendInfo;

	List<FriendInfo> checkedFriends;

	protected override void ManualStart () {
		UIEventListener.Get(SendGiftButton.gameObject).onClick = delegate (GameObject a) {
			// A new list on each click, so repeated clicks never build up duplicates.
			checkedFriends = new List<FriendInfo> ();
			checkedFriends.Add (friendInfo);
			SendGifts ();
		};
	}

	void SendGifts () {
		if (The.IntegrationService.LoginData.CanGiftsBeSentNow) {
			if (checkedFriends.Count > 0) {
				if (checkedFriends.Count == 1) {
					GuiBase.ShowDefaultIngamePopup (Close, typeof(GiftSentPopup));
				} else {
					GuiBase.ShowDefaultIngamePopup (Close, typeof(MultipleGiftSentPopup));
				}
				The.IntegrationService.GiveGiftRequest (checkedFriends, GiftType.LIFE);
			} else {
				GuiBase.ShowDefaultIngamePopup (Close, typeof(PickAFriendPopup));
			}
		} else {
			GuiBase.ShowDefaultIngamePopup (Close, typeof(GiftSentPopup));
		}
	}

	public void SetFriendInfo (FriendInfo newFriendInfo) {
		friendInfo = newFriendInfo;
		friendInfo.GetPhoto (Loading.gameObject, PhotoTexture, MonsterKind.None);
		// Trim drops the newline when either name part is empty.
		FriendNameLabel.text = (friendInfo.name + "\n" + friendInfo.lastName).Trim();
	}
}
