using UnityEngine;

/// <summary>
/// Sprite helpers: the sprite is the UISprite on the object itself or, failing that, the first one
/// below it.
/// </summary>
public static class SdUtils
{
    public static void SetSpriteName(this GameObject go, string spriteName)
    {
        SetSpriteName(go.transform, spriteName);
    }

    public static void SetSpriteName(Transform t, string spriteName)
    {
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite == null)
        {
            sprite = t.GetComponentInChildren<UISprite>();
        }
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
        else
        {
            Debug.LogWarning("No sprite on " + t.name + " for " + spriteName);
        }
    }
}
