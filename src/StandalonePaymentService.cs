/*
 * Shared client-side wealth logic for standalone partners: regenerates lives from elapsed time at
 * Init, keeps the next-life timer in step with life changes, schedules a lives-full notification,
 * and polls the server for bonus rubies and premium status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public abstract class StandalonePaymentService : AbstractPaymentService
{
	protected StandalonePaymentService()
	{ }

	public override void IncomeTimerEnded(WealthType wealthType)
	{
	} 

	public override void ProcessGift(GiftResponse giftResponse)
	{
		GiftType type = giftResponse.type;
		// Only LIFE gifts are handled, adding one life locally; other gift types are ignored.
		switch (type)
		{
			case GiftType.LIFE:
				The.IntegrationService.AddLocally(WealthType.LIVES,1,
				                                  TransactionType.LifeGift, DateTime.UtcNow);
				break;
		}
	}

	protected IEnumerator AcceptServerIncome()
	{
		while (true)
		{
			// Each cycle waits 1 s, polls, then waits 20 s, so polls run about every 21 s until
			// the coroutine is stopped.
			yield return new WaitForSeconds(1);
			AcceptServerWealthChanges();
			yield return new WaitForSeconds(20);
		}
	}

	protected void AcceptServerWealthChanges()
	{
		var wealthRequest = The.IntegrationService.GetWealthRequest();
		StartCoroutine(SendPostRequest(wealthRequest, request =>
		{
			Debug.Log("Wealth: "+request.www.ResponseText()+" transactions:"+The.IntegrationService.GetUnreportedTransactionsCount());
			if (The.IntegrationService.GetUnreportedTransactionsCount() == 0) //only if there is no unreported local changes since last shot.
			{
				try
				{
					List<WealthResponse> w = WWWRequestEncoder.DecodeResponseArray(request, WealthResponse.DeserializeJson);
					
					if(wealthRequest == null) { return; }
					
					foreach (WealthResponse model in w)
					{
						// Enum.Parse throws on an unknown type name, which the catch below logs,
						// skipping the remaining entries.
						WealthType type = (WealthType) Enum.Parse(typeof(WealthType), model.type);
						Debug.Log("W:"+model.balance+": of "+model.type);
						if (type == WealthType.BONUS_RUBIES)
						{
							if (model.balance>0)
							{
								int count = model.balance;
								// Bonus rubies are first consumed on the server with a negative
								// amount; the rubies are added and the state saved only in the
								// completion callback.
								The.IntegrationService.ReportConsume(type, -count , 0, TransactionType.BonusIncome, () =>
								{
									Debug.Log("Adding " + count + " rubies from server");
									The.IntegrationService.Add(WealthType.RUBIES, count, TransactionType.BonusIncome);
									The.IntegrationService.SaveCurrentState(string.Empty);
								}, true);
							}
						}
						if (type == WealthType.PREMIUM_ACCOUNT && model.balance > 0)
						{
							The.IntegrationService.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
						}
					}
				}
				catch(Exception ex)
				{
					Debug.LogError("Error while sync wealth: " + ex);
				}
			}
		}));
	}

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
	{
		if (type == WealthType.LIVES)
		{
			if (newValue == RubySetup.MaxLives)
			{
				Debug.Log("Max lives:" + newValue);
				The.IntegrationService.RemoveNextIncome(WealthType.LIVES);
			}
			else
			{
				// && binds tighter than ||, so a timer income always restarts the countdown, while
				// a SpendLife restarts it only when the count before it (newValue - delta, e.g. 4
				// - (-1) = 5) was at the maximum.
				if (txType == TransactionType.LifeIncomeByTimer ||
					txType == TransactionType.SpendLife && (newValue - delta >= RubySetup.MaxLives))
				{
					DateTime next = updateTime.AddSeconds(RubySetup.LifeIncomeDelay);
					TimeSpan span = next - DateTime.UtcNow;
					The.IntegrationService.SetSecondsTilNextIncome(WealthType.LIVES, (long)span.TotalSeconds);
					Debug.Log("Current lives: "+newValue+" next: " + The.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES));
					The.IntegrationService.LastHeartIncrease = updateTime;
				}
			}
		}
	}
	
	public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		int livesCount = The.IntegrationService.Get(WealthType.LIVES);
		if (livesCount < RubySetup.MaxLives)
		{
			if (livesCount == 0 || !onlyWhenEmpty)
			{
				// Time until full is the wait for the next life plus one delay per further missing
				// life; e.g. 2 of 5 lives, 300 s left, 1800 s delay: 300 + 2 × 1800 = 3900 s.
				// Existing notifications are cleared first.
				float time = The.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES) + (RubySetup.MaxLives - 1 - livesCount)*RubySetup.LifeIncomeDelay;
				Notifications.RemoveAllLocalNotifications();
				Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddSeconds(time),
				Localization.Get("LivesFull"), Localization.Get("BackToGame"));
			}
		}
	}

	public override void Init(PurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, String userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		DateTime currentTime = DateTime.UtcNow;
		DateTime lastIncome = The.IntegrationService.LastHeartIncrease;
		TimeSpan span = currentTime.Subtract(lastIncome);
		Debug.LogWarning("Timespan: " + span);
		Debug.LogWarning("currentTime: " + currentTime);
		Debug.LogWarning("The.IntegrationService.LastHeartIncrease: " + lastIncome);
		// Whole delays elapsed since the last heart increase become lives; e.g. 4000 s with an
		// 1800 s delay adds 2 lives.
		int addedLives = (int)(span.TotalSeconds / RubySetup.LifeIncomeDelay);
		int totalLives = The.IntegrationService.Get(WealthType.LIVES) + addedLives;
		if (addedLives > 0)
		{
			Debug.LogWarning("Adding: " + addedLives + " lives");
			The.IntegrationService.AddLocally(WealthType.LIVES, addedLives, TransactionType.LifeIncomeByTimer, DateTime.UtcNow);
		}
		if (totalLives >= RubySetup.MaxLives)
		{
			The.IntegrationService.LastHeartIncrease = currentTime;	
		}
		else
		{
			// Below the maximum the countdown stays anchored to the old increase time: with 2
			// lives added it ends 3 × 1800 = 5400 s after lastIncome, here 1400 s from now.
			DateTime nextIncomeAt = lastIncome.AddSeconds(RubySetup.LifeIncomeDelay * (1 + addedLives));
			Debug.LogWarning("Next increase at: " + nextIncomeAt);
			TimeSpan timeTillIncrease = nextIncomeAt - DateTime.UtcNow;
			Debug.LogWarning("Next income in: " + (long)timeTillIncrease.TotalSeconds);
			The.IntegrationService.SetSecondsTilNextIncome(WealthType.LIVES, (long)timeTillIncrease.TotalSeconds);
		}
	}
}
