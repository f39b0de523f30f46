using UnityEngine;

public class SocialNetworkIcon : MonoBehaviour
{
    private UISprite uISprite;

    private void Awake()
    {
        uISprite = GetComponent<UISprite>();
        UpdateIcon();
    }

    /// <summary>
    /// The sprite lives on this object, so hiding it disables this object. OnEnable then won't run
    /// again until something reactivates it.
    /// </summary>
    private void UpdateIcon()
    {
        string cutUrl = string.Empty;
        if (IntegrationService.IntegrationServiceExists())
        {
            cutUrl = The.IntegrationService.GetPartnerShareIcon();
        }

        // An empty icon name, or no integration service, hides the icon.
        if (cutUrl != string.Empty)
        {
            SdUtils.SetSpriteName(uISprite.transform, cutUrl);
        }
        else
        {
            NGUITools.SetActive(uISprite.gameObject, false);
        }
    }

    private void OnEnable()
    {
        UpdateIcon();
    }
}
