using UnityEngine;

/// <summary>
/// Background music. There is no audio device: the current track is kept and logged.
/// </summary>
public static class Music
{
    internal static MusicTrackKind Current;

    /// <summary>
    /// A track already playing goes on unless restart is set (both callers pass false).
    /// </summary>
    public static void Play(MusicTrackKind track, bool restart)
    {
        if (track == Current && !restart)
        {
            return;
        }
        Current = track;
        if (!SoundUtils.IsMusicMuted())
        {
            Debug.Log("Music: " + track);
        }
    }
}
