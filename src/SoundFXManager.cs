/*
 * Plays game sound effects from clips assigned on the component; Awake stores the most recent
 * instance in a static field for global access.
 */
using UnityEngine;
using System.Collections.Generic;
public class SoundFxManager : MonoBehaviour
{

    internal static SoundFxManager instance;
    public AudioClip objectPickSound;
    public AudioClip whopSound;
    public AudioClip tickSound;
    public AudioClip electricZapSound;
    public AudioClip wrongMoveSound;
    public AudioClip columnFallSound;
    public AudioClip fantikExplodeSound;
    public AudioClip TransformToLine;
    public AudioClip TransformToFantik;
    public AudioClip TransformToMegaGem;
    public AudioClip Win;
    public AudioClip GameFailed;
    public AudioClip JellyDestoryed;
    public AudioClip HarvestCollected;
    public AudioClip StartGame;
    public AudioClip PopUpScreen;
    public AudioClip ShiftTheGem;
    public AudioClip ChocolateDestoryed;
    public AudioClip ChocolateSpawn;
    public AudioClip Shuffle;

    public AudioClip[] objectFall;

    public List<AudioClip> lineBurn;
    private void Awake()
    {
        instance = this;
    }

    public void PlayLineBurn(int i)
    {
        // An index past the end of the list, or an unassigned slot, logs a warning and plays
        // nothing.
        if (lineBurn.Count <= i || lineBurn[i] == null)
        {
            Debug.LogWarning("No line burn sound for step " + i);
            return;
        }
        SoundUtils.PlaySound(lineBurn[i], 1f);
    }

    private int lastFallDownFram;

    public void PlayCandyDropSound()
    {
        // Plays at most one drop sound per frame, so many candies landing together produce a
        // single random clip.
        if (lastFallDownFram == Time.frameCount) { return; }
        lastFallDownFram = Time.frameCount;

        // The int overload of Random.Range excludes its upper bound, so any element of objectFall
        // can be picked.
        SoundUtils.PlaySound(objectFall[Random.Range(0, objectFall.Length)], 1f);
    }

    public void PlaySpawn()
    {
    }
}
