/*
 * Fills a small friend card with the photo, online marker and name. It then requests extra data
 * and, when the data arrives, shows the rating and a lives, VIP or gift label. With null info it
 * builds a placeholder friend named after the localized fallback face.
 */
using UnityEngine;

public class FriendSmallButton : MonoBehaviour
{
	FriendInfo friendInfo;
	
	
	public UILabel RatingLabel;
	public UILabel LivesLabel;
	public GameObject RatingPanel;
	
	public GameObject onlineObject;
	public UILabel FriendFullNameLabel;
	public UISprite Loading;
	public UITexture PhotoTexture;

	internal void SetFriendInfo(FriendInfo newFriendInfo, MonsterKind fallBackFace = MonsterKind.None)
	{
		if(newFriendInfo != null)
		{
			friendInfo = newFriendInfo;

			friendInfo.GetPhoto(Loading.gameObject, PhotoTexture, fallBackFace, 100, 100);
			if (onlineObject != null) {
				NGUITools.SetActive(onlineObject, newFriendInfo.online);
			}
			
			FriendFullNameLabel.text = (friendInfo.name + "\n" + friendInfo.lastName).Trim();
			// Rating and lives stay hidden until UpdateAdditionalData decides what to show.
			NGUITools.SetActive(RatingPanel, false);
			NGUITools.SetActive(LivesLabel.gameObject, false);
			
			friendInfo.GetAdditionalData(UpdateAdditionalData, false);
		}
		else
		{
			// The placeholder overload passes a non-null FriendInfo back here, so this recursion
			// stops after one step.
			SetFriendInfo(fallBackFace);
		}
	}
	
	internal void SetFriendInfo(MonsterKind fallBackFace = MonsterKind.None)
	{
		// The placeholder's uid and photo are empty. Its name is the localized text for the
		// fallback face.
		FriendInfo newFriendInfo = new FriendInfo(){
			name = Localization.Get(fallBackFace.ToString()),
			lastName = string.Empty,
			photo = string.Empty,
			uid = string.Empty};
		
		SetFriendInfo(newFriendInfo, fallBackFace);
	}
	
	void UpdateAdditionalData(FriendInfoResponse friendInfoResponse, FriendInfo thisFriendInfo)
	{
		if(friendInfoResponse != null)
		{
			// A rating of zero or below hides the rating panel.
			if (friendInfoResponse.rating > 0) {
				NGUITools.SetActive(RatingPanel, true);
				RatingLabel.text = friendInfoResponse.rating.ToString();
				RatingLabel.GetComponent<LabelSizeListener>().SetSize();
			}else{
				NGUITools.SetActive(RatingPanel, false);
			}
			
	        if(onlineObject!=null)
	        {
	            NGUITools.SetActive(onlineObject, friendInfoResponse.online);
	        }
			
			
			// The check uses the stored friendInfo, not the callback argument. The player's own
			// card shows VIP or their lives count. Other cards show a gift marker only below
			// maximum lives and while gifts can be sent now.
			if (The.IntegrationService.GetMyInfo() != friendInfo) {
				if(friendInfoResponse.livesAmount < RubySetup.MaxLives && The.IntegrationService.LoginData.CanGiftsBeSentNow)
				{
					LivesLabel.text = "[gift]";
					NGUITools.SetActive(LivesLabel.gameObject, true);
				}
				else
				{
					LivesLabel.text = string.Empty;
				}
			} else {
				if (The.IntegrationService.IsPremiumAccount()) {
					LivesLabel.text = "[vip]";
				} else {
					LivesLabel.text = "[life] " + The.IntegrationService.Get(WealthType.LIVES);
				}
				NGUITools.SetActive(LivesLabel.gameObject, true);
			}
		}
		else
		{
			// With no response, only the rating panel is hidden; lives keep the hidden state set
			// earlier.
			NGUITools.SetActive(RatingPanel, false);
		}
	}
	
}
