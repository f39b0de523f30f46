/*
 * Holds references to prefabs and a shader that are filled in on the component. Other code reaches
 * them through the static instance that Awake sets. The fields are only stored here; nothing in
 * this class creates, copies or checks them.
 */
using UnityEngine;

/// <summary>
/// The game scene's prefabs of pieces, board items and effects. The arrays hold one prefab per
/// colour and are indexed by (int)ColorKind - 1.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this field, so with several instances the last one to wake is kept.
    /// This class never clears it.
    /// </summary>
    public static GamePrefabs instance;

    public Shader ObjectsShader;

    // Pieces
    public GameObject[] playingObjectPrefabs;
    public GameObject[] horizontalPrefabs;
    public GameObject[] verticalPrefabs;
    public GameObject[] fantikPrefabs;
    public GameObject[] Harvest;
    public GameObject universalPlayingObjectPrefab;
    public GameObject jokerCandy;

    // Board
    public GameObject[] playingObjectBackPrefab;
    public GameObject jellyPrefab;
    public GameObject doubleJellyPrefab;
    public GameObject Jelly3Prefab;
    public GameObject Jelly4Prefab;
    public GameObject CremePrefab;
    public GameObject chocolate;
    public GameObject cagePrefab;
    public GameObject Collector;

    // Effects
    public GameObject starParticles;
    public GameObject jellyParticles;
    public GameObject chocolateParticles;
    public GameObject megaCandyCreation;
    public GameObject megaCandyExplosion;
    public GameObject electricFieldPrefab;
    public GameObject horWavePrefab;
    public GameObject horWideWavePrefab;
    public GameObject verWavePrefab;
    public GameObject verWideWavePrefab;
    public GameObject fantik1Explosion;
    public GameObject fantik2Explosion;

    void Awake()
    {
        instance = this;
    }
}
