/*
 * Base for wrappers that forward each listed payment call unchanged to an inner service, so a
 * subclass such as a partner plugin overrides only the calls it handles itself.
 */
using System;

internal class ProxyPaymentService : AbstractPaymentService
{
	/// <summary>
	/// Must be set before any forwarded call, since every override here dereferences it directly;
	/// members not overridden in this class fall through to the AbstractPaymentService base instead
	/// of this field.
	/// </summary>
	internal AbstractPaymentService paymentService;

	public ProxyPaymentService() { }

	public override void ProcessGift(GiftResponse giftResponse)
	{
		paymentService.ProcessGift(giftResponse);
	}

	public override AuthRequest GetAuthRequest()
	{
		return paymentService.GetAuthRequest();
	}

	public override void Auth(String userID)
	{
		paymentService.Auth(userID);
	}

	public override void Purchase(ItemType type)
	{
		paymentService.Purchase(type);
	}

	public override void OnFirstRun()
	{
		paymentService.OnFirstRun();
	}

	public override void SyncFriends(String syncData)
	{
		paymentService.SyncFriends(syncData);
	}

	public override String GetClientId()
	{
		return paymentService.GetClientId();
	}

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
	{
		paymentService.OnWealthChanged(type, newValue, delta, txType, updateTime);
	}

	public override void ParseParams(String userid = "")
	{
		paymentService.ParseParams(userid);
	}

	public override void IncomeTimerEnded(WealthType wealthType)
	{
		paymentService.IncomeTimerEnded(wealthType);
	}

	public override void CallStreamPublish(ShareObject shareObject, bool automatic)
	{
		paymentService.CallStreamPublish(shareObject, automatic);
	}

	public override void OnAuthorized()
	{
		// This only forwards, so a subclass that calls base.OnAuthorized runs the inner service's
		// handler before its own steps.
		paymentService.OnAuthorized();
	}

	public override Language GetDefaultLanguage()
	{
		return paymentService.GetDefaultLanguage();
	}

	public override String GetPartnerName()
	{
		return paymentService.GetPartnerName();
	}

	public override void OverwriteUserId(String userid)
	{
		paymentService.OverwriteUserId(userid);
	}

	public override void InviteFriends()
	{
		paymentService.InviteFriends();
	}

	public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
	}
}
