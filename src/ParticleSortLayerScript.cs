using UnityEngine;

/// <summary>
/// Script to attatch to a prefab to place the particle system to a certain sorting layer, using a layer name
/// </summary>
[ExecuteInEditMode]
public class ParticleSortLayerScript : MonoBehaviour {
    void Start()
    {
        // Places the particles on the "Effects" sorting layer. It also runs in the editor because
        // of ExecuteInEditMode.
        particleSystem.renderer.sortingLayerName = "Effects";
    }
}
