using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The prefabs the scenes register: popups are found by a component type, faces by name. Prefabs
/// of a scene that has been unloaded are gone (equal null) and are skipped.
/// </summary>
public static class PrefabLibrary
{
    static readonly List<GameObject> prefabs = new List<GameObject>();

    public static void Add(List<PrefabConfig> configs)
    {
        prefabs.RemoveAll(prefab => prefab == null);
        if (configs == null)
        {
            return;
        }
        foreach (PrefabConfig config in configs)
        {
            if (config != null && config.Prefab != null && !prefabs.Contains(config.Prefab))
            {
                prefabs.Add(config.Prefab);
            }
        }
    }

    /// <summary>
    /// The popup of the latest registered prefab that has a component of the given type, or null.
    /// </summary>
    public static IngamePopup GetPopup(Type type)
    {
        for (int i = prefabs.Count - 1; i >= 0; i--)
        {
            GameObject prefab = prefabs[i];
            if (prefab != null && prefab.GetComponent(type) != null)
            {
                return prefab.GetComponent(type) as IngamePopup ?? prefab.GetComponent<IngamePopup>();
            }
        }
        return null;
    }

    /// <summary>
    /// The texture of the registered prefab of that name (its UITexture), else the Resources asset
    /// of that name (a texture, or a prefab with a UITexture); null when there is none.
    /// </summary>
    public static Texture2D GetFace(string name)
    {
        foreach (GameObject prefab in prefabs)
        {
            if (prefab != null && prefab.name == name)
            {
                return TextureOf(prefab);
            }
        }
        Object asset = Resources.Load(name);
        return asset as Texture2D ?? TextureOf(asset as GameObject);
    }

    static Texture2D TextureOf(GameObject go)
    {
        UITexture texture = go != null ? go.GetComponent<UITexture>() : null;
        return texture != null ? texture.mainTexture as Texture2D : null;
    }
}
