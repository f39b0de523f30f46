using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The full-graphics world map of every campaign (WorldMap.CampaignsMap): the map texture with the
/// level buttons placed on it. The map is scaled to the screen as WorldMap does with the retro
/// maps; offsets and sizes are in the scaled GUI units of UITexture.width.
/// </summary>
public class CampaignMap : MonoBehaviour
{
    public static CampaignMap instance;

    /// <summary>
    /// Copied between level buttons to draw the paths (LevelButtonNew).
    /// </summary>
    public GameObject dotPrefab;

    /// <summary>
    /// Lets LevelButtonNewLoader give each button a renderer for its visibility events.
    /// </summary>
    public Sprite spritePixel;

    /// <summary>
    /// The map graphics: its width and height are the map's design size, its position the map's
    /// centre in this object.
    /// </summary>
    public UITexture mapTexture;

    float scale = 1f;

    public static CampaignMap GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public List<LevelButtonNew> GetLevelButtonList()
    {
        return new List<LevelButtonNew>(GetComponentsInChildren<LevelButtonNew>(true));
    }

    /// <summary>
    /// Fits the map's width to the screen when the screen is relatively wider than the map, else
    /// its height, and hands the scale to the world map (LevelButtonNew.Center reads it there).
    /// </summary>
    public void ScaleMap()
    {
        float screenWidth = GuiBase.screenWidth / GuiBase.resizeKoef;
        float screenHeight = GuiBase.screenHeight / GuiBase.resizeKoef;
        float mapWidth = mapTexture.width;
        float mapHeight = mapTexture.height;

        scale = screenWidth / screenHeight > mapWidth / mapHeight ? screenWidth / mapWidth : screenHeight / mapHeight;
        transform.localScale = new Vector3(scale, scale, 1f);

        WorldMap worldMap = WorldMap.GetInstance();
        if (worldMap != null)
        {
            worldMap.resizeKoef = scale;
            // The drag collider covers the whole scaled map, as for the retro maps.
            BoxCollider dragCollider = worldMap.draggableCollider.GetComponent<BoxCollider>();
            dragCollider.center = new Vector3(GetCurrentMapXOffset(), GetCurrentMapYOffset(), 0f);
            dragCollider.size = new Vector3(GetCurrentMapWidth(), GetCurrentMapHeight(), 0f);
        }
    }

    public float GetCurrentMapXOffset()
    {
        return mapTexture.transform.localPosition.x * scale;
    }

    public float GetCurrentMapYOffset()
    {
        return mapTexture.transform.localPosition.y * scale;
    }

    public float GetCurrentMapWidth()
    {
        return mapTexture.width * scale;
    }

    public float GetCurrentMapHeight()
    {
        return mapTexture.height * scale;
    }
}
