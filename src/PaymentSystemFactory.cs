/*
 * Returns the payment service component on a GameObject, adding one chosen by the configured
 * partner kind.
 */
using System;
using UnityEngine;

public class PaymentSystemFactory
{
	public PaymentSystemFactory() { }

    //Called on context objects, determines the platform by using Partner subset
    public static IPaymentService CreatePaymentService(GameObject gameObject, PurchaseCallback purchaseCallback, IntegrationCallback aCallback, string uid, bool replace = false)
    {
        AbstractPaymentService result = gameObject.GetComponent<AbstractPaymentService>();
        // An existing service is reused with the new callback unless replace is true; only Cheats
        // and Nopay can be created, and any other partner throws ArgumentException.
        if (result != null && !replace) 
        {
			result.SetCallback(aCallback);
			return result;
		}

		switch (PartnerSetup.Partner)
		{
			case PartnerKind.Cheats:
				result = gameObject.AddComponent<CheatsPaymentService>();
				break;

			case PartnerKind.Nopay:
				result = gameObject.AddComponent<NopayPaymentService>();
				break;

			default:
                throw new ArgumentException("Cannot use " + PartnerSetup.Partner + " in unknown target");
        }

        return result;
    }
}
