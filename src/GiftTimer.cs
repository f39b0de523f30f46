using UnityEngine;
using System;

/// <summary>
/// Keeps a CountDown on this object running toward the next gift, starting each time the object is
/// enabled. If time remains, the countdown ends by calling onTimerFinish or by running this check
/// again. Otherwise the label shows 00:00 and SetTimer(0, 15) schedules another check.
/// </summary>
public class GiftTimer : MonoBehaviour {
	
	internal Action onTimerFinish;
	public bool hideSeconds = false;
	
	void CheckGiftTimer()
	{
		if (!IntegrationService.IntegrationServiceExists()) {
			return;
		}
		
		CountDown countDown = GetComponent<CountDown>();
		
		if(countDown == null)
		{
			countDown = gameObject.AddComponent<CountDown>();
		}
		if(countDown != null)
		{
			float left = 0f;
			
			// A missing giftTimer counts as no time left.
			if (The.IntegrationService.LoginData.giftTimer != null) {
				left = The.IntegrationService.LoginData.giftTimer.Left();
			}
			
			if (left > 0)
			{
				countDown.SetTimer(left, 0, hideSeconds);
				if(onTimerFinish != null)
				{
					countDown.action = onTimerFinish;
				}
				else
				{
					// Without an external handler, the timer reschedules itself when it ends.
					countDown.action = CheckGiftTimer;
					Debug.Log("Timer finished - rechecking!!");
				}
			}
			else
			{
				Debug.LogWarning("Gift timer = 0, settting invisible timeout to 15 sec");
				countDown.GetComponent<UILabel>().text = "00:00";
				countDown.SetTimer(0,15, hideSeconds);
				countDown.action = CheckGiftTimer;
			}
		}
	}
	
	void OnEnable()
	{
		CheckGiftTimer();
	}
}
