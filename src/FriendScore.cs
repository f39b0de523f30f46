/*
 * One row of a scores list. Friend info goes to the FriendButton with a 100 by 100 photo size, and
 * the score label turns red for the local player.
 */
using UnityEngine;

public class FriendScore : MonoBehaviour
{
	public FriendButton friendbutton;
	public UILabel score;
	public UIDragScrollView dragScroll;
	
	internal void SetMe()
	{
		score.color = Color.red;
	}
	
	
	
	internal void SetFriendInfo(FriendInfo friendInfo)
	{
		friendbutton.SetFriendInfo(friendInfo, MonsterKind.None, 100, 100);
	}
	
	internal void SetScore(int playerScore) {
		score.text = playerScore.ToString();
	}
}
