using System;
using UnityEngine;

/// <summary>
/// One entry of a scene's prefab list (GameLogic.prefabConfig, WorldMapLogic.prefabConfig), handed
/// to PrefabLibrary.Add.
/// </summary>
[Serializable]
public class PrefabConfig
{
    public GameObject Prefab;
}
