/*
 * Shows a login button for each partner the integration service allows and switches the payment
 * system to that partner on click. Every instance subscribes its SyncLoginButtons to the static
 * onChangeLoginState in Awake and removes it in OnDestroy, so SyncAllLoginButtons refreshes all
 * live instances.
 */
using System;
using UnityEngine;

public class LoginButtons : MonoBehaviour
{
	public delegate void OnChangeLoginState();

	public UIButton fbLoginButton;

	public UIButton okLoginButton;

	public UIButton googleLoginButton;

	public System.Action callback;

	public static OnChangeLoginState onChangeLoginState;

	public void LoginWithFb()
	{
		The.IntegrationService.SwitchPaymentSystem(PartnerKind.Facebook);
		SyncLoginButtons();
	}

	public void LoginWithOk()
	{
		The.IntegrationService.SwitchPaymentSystem(PartnerKind.OkAndroid);
		SyncLoginButtons();
	}

	public void LoginWithGoogle()
	{
		The.IntegrationService.SwitchPaymentSystem(PartnerKind.GooglePlus);
		SyncLoginButtons();
	}

	internal void SyncLoginButtons()
	{
		// callback runs before visibility is updated, on every sync including the one in Start.
		if (callback != null)
		{
			callback();
		}
		if (IntegrationService.IntegrationServiceExists())
		{
			if (!The.IntegrationService.CanLoginWithFacebook())
			{
				NGUITools.SetActive(fbLoginButton.gameObject, state: false);
			}
			else
			{
				NGUITools.SetActive(fbLoginButton.gameObject, state: true);
			}
			if (!The.IntegrationService.CanLoginWithOk())
			{
				NGUITools.SetActive(okLoginButton.gameObject, state: false);
			}
			else
			{
				NGUITools.SetActive(okLoginButton.gameObject, state: true);
			}
			if (!The.IntegrationService.CanLoginWithGoogle())
			{
				NGUITools.SetActive(googleLoginButton.gameObject, state: false);
			}
			else
			{
				NGUITools.SetActive(googleLoginButton.gameObject, state: true);
			}
		}
		else
		{
			// Without an integration service, all three buttons are hidden.
			NGUITools.SetActive(okLoginButton.gameObject, state: false);
			NGUITools.SetActive(fbLoginButton.gameObject, state: false);
			NGUITools.SetActive(googleLoginButton.gameObject, state: false);
		}
	}

	private void Start()
	{
		SyncLoginButtons();
	}

	private void Awake()
	{
		// Set replaces any click handlers already configured on the buttons.
		EventDelegate.Set(fbLoginButton.onClick, LoginWithFb);
		EventDelegate.Set(okLoginButton.onClick, LoginWithOk);
		EventDelegate.Set(googleLoginButton.onClick, LoginWithGoogle);
		onChangeLoginState += SyncLoginButtons;
	}

	private void OnDestroy()
	{
		onChangeLoginState -= SyncLoginButtons;
	}

	internal static void SyncAllLoginButtons()
	{
		if (onChangeLoginState != null)
		{
			onChangeLoginState();
		}
	}
}
