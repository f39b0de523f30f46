/*
 * Sets its sprite to the partner share icon from the integration service on Awake and on each
 * enable.
 */
using UnityEngine;

public class SocialNetworkIcon : MonoBehaviour
{
    private UISprite sprite;

    private void Awake()
    {
        sprite = GetComponent<UISprite>();
        UpdateIcon();
    }

    private void UpdateIcon()
    {
        string iconName = string.Empty;
        if (IntegrationService.IntegrationServiceExists())
        {
            iconName = The.IntegrationService.GetPartnerShareIcon();
        }

        if (iconName != string.Empty)
        {
            SdUtils.SetSpriteName(sprite.transform, iconName);
        }
        else
        {
            // The sprite is taken from this same object, so hiding it also disables this
            // component, and OnEnable won't refresh it until something reactivates it.
            NGUITools.SetActive(sprite.gameObject, false);
        }
    }

    private void OnEnable()
    {
        UpdateIcon();
    }
}
