using UnityEngine;

/// <summary>
/// Sound effects and the sound/music switches, which are kept in PlayerPrefs. There is no audio
/// device, so a sound is not played.
/// </summary>
public static class SoundUtils
{
    private const string SoundMutedKey = "SoundMuted";
    private const string MusicMutedKey = "MusicMuted";

    public static void PlaySound(AudioClip clip, float volume = 1f)
    {
    }

    public static bool IsSoundMuted()
    {
        return PlayerPrefs.GetInt(SoundMutedKey, 0) == 1;
    }

    public static bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt(MusicMutedKey, 0) == 1;
    }

    public static void ToggleSound()
    {
        PlayerPrefs.SetInt(SoundMutedKey, IsSoundMuted() ? 0 : 1);
        PlayerPrefs.Save();
    }

    public static void ToggleMusic()
    {
        PlayerPrefs.SetInt(MusicMutedKey, IsMusicMuted() ? 0 : 1);
        PlayerPrefs.Save();
        Debug.Log(IsMusicMuted() ? "Music off" : "Music: " + Music.Current);
    }
}
