/*
 * Shows a gift received from a friend. SetGift looks up the sender by uid and passes either the
 * known friend or a placeholder with the last name Secret to SetFriendInfo. SetFriendInfo loads
 * the photo and fills the name labels. When gifts can be sent now, it swaps the close button for a
 * gift-back button.
 */
using System.Linq;
using UnityEngine;

public class ReceivedGiftPopup : IngamePopup {
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UILabel FriendSurenameLabel;
	public UILabel PopupName;
	public UILabel PopupDescr;
	FriendInfo friendInfo;
	public UIButton GiftBackButton;

	public void SetFriendInfo (FriendInfo newFriendInfo) {
		friendInfo = newFriendInfo;
		friendInfo.GetPhoto (Loading.gameObject, PhotoTexture, MonsterKind.None);
		FriendNameLabel.text = friendInfo.name;
		FriendSurenameLabel.text = friendInfo.lastName;
		PopupName.text = string.Format (Localization.Get ("ReceivedGiftFrom"), (friendInfo.name+" "+friendInfo.lastName));
		if (The.IntegrationService.LoginData.CanGiftsBeSentNow) {
			NGUITools.SetActive (CloseButton.gameObject, false);
			NGUITools.SetActive (GiftBackButton.gameObject, true);
			UIEventListener.Get (GiftBackButton.gameObject).onClick = delegate (GameObject a) {
				// Gift-back hides this popup and opens the send-gift popup, handing it Close as
				// its callback.
				SlowHide (false);
				GuiBase.SendGiftPopup (Close, friendInfo);
			};
		}
	}

	public void SetGift (GiftResponse giftResponse) {
		// A null response or a null uid falls back to an empty uid before the friend lookup.
		string uid = string.Empty; 
		if (giftResponse != null && giftResponse.uid != null) {
			uid = giftResponse.uid;
		}
		if (The.IntegrationService.FriendExists (uid)) {
			FriendInfo friend = The.IntegrationService.GetFriendInfo (uid);
			SetFriendInfo (friend);
		} else {
			SetFriendInfo(new FriendInfo {
				name = string.Empty,
				lastName = "Secret",
				uid = uid
			});
			Debug.Log ("Got gift from unknown friend: " + uid);
			Debug.Log ("Total friends: " + The.IntegrationService.GetFriendsCount());
		}
		PopupDescr.text = string.Format(Localization.Get("ReceivedGiftDescr"), "1 [life]");
	}
}
