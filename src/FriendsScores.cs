/*
 * A per-level leaderboard of the player and friends. SetLevelConfig picks the level and rebuilds
 * the list: existing rows are hidden, the player's own score is added if positive, and each
 * friend's extra data is requested. Friend rows are added from the callback as responses arrive.
 * Rows are cached by uid and reused across rebuilds. friendsOnPanel holds the current ordering,
 * which RearrangeButtons sorts and lays out after every addition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendsScores : MonoBehaviour {

	Dictionary<string, FriendScore> friendsAddedOnPanel = new Dictionary<string, FriendScore>();
	public FriendScore friendScorePrefab;
	public UIScrollView friendListPanel;
	private LevelConfig levelConfig;
	public UILabel noFriendsLabel;
	

	public void InviteFriends() {
		The.IntegrationService.InviteFriends();
	}
	
	internal void SetLevelConfig(LevelConfig newlevelConfig)
	{
		levelConfig = newlevelConfig;
		// levelConfig must be assigned before AddPlayers, because the scores and the comparer read
		// it.
		AddPlayers();
	}	
	List<FriendInfo> friendsOnPanel;
		
	FriendInfo myInfo;
	
	void AddPlayers()
	{
		// Each call starts a fresh ordering and shows "no friends" until the first row is added.
		// Rows already created in friendsAddedOnPanel are hidden, and shown again when reused by uid.
		friendsOnPanel = new List<FriendInfo>();
		foreach (FriendScore row in friendsAddedOnPanel.Values) NGUITools.SetActive(row.gameObject, false);
		friendScoresButtonCount = 0;
		NGUITools.SetActive(noFriendsLabel.gameObject, true);
		
		if (Session.GetPlayer() != null && 
			IntegrationService.IntegrationServiceExists() && 
			The.IntegrationService.IsFriendsSupported()) 
		{
			// myInfo is stored before any row is added, because AddFriendToList compares each uid
			// with it to mark the player's row.
			myInfo = The.IntegrationService.GetMyInfo();
			
			int score = Session.GetPlayer().GetLevelScores(levelConfig.Campaign, levelConfig.Index);
			
			if (score > 0) {
				AddFriendToList(myInfo, score);	
			}
			
			Debug.Log("trying to add " + The.IntegrationService.GetFriends().Count + " friends on scores");
			foreach (FriendInfo friend in The.IntegrationService.GetFriends())
			{
				// AddToFriendsPanel may run later, once per friend, and only friends with a
				// positive score for this level get a row.
				friend.GetAdditionalData( AddToFriendsPanel, true );
			}
		}
		
	}
	
	void AddToFriendsPanel(FriendInfoResponse response, FriendInfo thisFriendInfo) {
			int playerScore = thisFriendInfo.GetScore(levelConfig);
			if (playerScore > 0) {
				AddFriendToList(thisFriendInfo, playerScore);
			}
	}

	void AddFriendToList(FriendInfo thisFriendInfo, int playerScore) {
		// A repeated call for the same friend keeps one entry in the ordering but still updates
		// that row's info and score.
		if (! friendsOnPanel.Contains(thisFriendInfo)) {
			friendsOnPanel.Add(thisFriendInfo);
		}else{
			Debug.Log("Sorted friend list already contains key"+thisFriendInfo.GetFullName());
		}
		FriendScore score;
		if (! friendsAddedOnPanel.ContainsKey(thisFriendInfo.uid)) {
			score = NGUITools.AddChild(friendListPanel.gameObject, friendScorePrefab.gameObject).GetComponent<FriendScore>();
			friendsAddedOnPanel.Add(thisFriendInfo.uid, score);
		}else{
			Debug.LogWarning("Friend list on panel already contains value"+thisFriendInfo.GetFullName());
			score = friendsAddedOnPanel[thisFriendInfo.uid];
			NGUITools.SetActive(score.gameObject, true);
		}
		
		score.SetFriendInfo(thisFriendInfo);
		
		score.dragScroll.scrollView = friendListPanel;
		
		score.SetScore(playerScore);
		
		if(thisFriendInfo.uid == myInfo.uid) {
			score.SetMe();
		}
		
		RearrangeButtons();
		// The counter is static, so every FriendsScores shares it. AddPlayers resets it to zero.
		friendScoresButtonCount++;
	}
	
	void RearrangeButtons() {
		
		int i = 0;
		
		
		
		// The sort runs on every addition, so the order is rebuilt as responses arrive.
		friendsOnPanel.Sort(new FriendComparable(levelConfig.Campaign, levelConfig.Index));
		
		foreach (FriendInfo friend in friendsOnPanel)
		{
			FriendScore row = friendsAddedOnPanel[friend.uid];
			// Rows stack 130 units apart from the top. The third sorted entry goes to y = -260.
			row.transform.localPosition = new Vector3(-67, -i * 130,0);
			i++;
		}
		
		if(friendsOnPanel.Count > 0)
		{
			NGUITools.SetActive(noFriendsLabel.gameObject, false);
		}
	}
	
	void Update () {		
	}
	
	public class FriendComparable : IComparer<FriendInfo>
    {
		public Campaign currentCampaign;
		public int currentLevel;
		
		public FriendComparable(Campaign currentCampaign, int currentLevel) {
			this.currentCampaign = currentCampaign;
			this.currentLevel = currentLevel;
		}
		
		public int Compare(FriendInfo x, FriendInfo y)
		{
			bool xIsBlank = x.friendInfoResponse == null 
				|| x.friendInfoResponse.campaigns == null 
				|| x.friendInfoResponse.campaigns.levels == null 
				|| !x.friendInfoResponse.campaigns.levels.ContainsKey(currentCampaign) 
				|| x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores == null 
				|| !x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey(currentLevel);

			bool yIsBlank = y.friendInfoResponse == null
				|| y.friendInfoResponse.campaigns == null
				|| y.friendInfoResponse.campaigns.levels == null
				|| !y.friendInfoResponse.campaigns.levels.ContainsKey(currentCampaign) 
				|| y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores == null
				|| !y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey(currentLevel);
			
	        // Entries with no stored score for this campaign level sort before all scored entries.
	        if(xIsBlank && yIsBlank) {
		        return 0;
			}
	        if(xIsBlank) {
		        return -1;
			}
	        if(yIsBlank) {
		        return 1;
			}
			
	        // Scores sort in descending order. With x 500 and y 800 the result is 300, so y comes
	        // first.
	        return y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevel] 
					- x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevel];
		}
	}
	
	static int friendScoresButtonCount = 0;
}
