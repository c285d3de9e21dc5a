// Stand-in for CRIWARE ADX2 (CriAtomSource): a sound source on a GameObject. No sound is made: the
// status moves as a player's would, Playing after Play, PlayEnd once the cue's length has passed (never
// while looping), Stop after Stop; Pause holds the playing time without changing the status. The cue
// data isn't read, so every cue lasts CueSeconds.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Playing,
        PlayEnd,
    }

    private const float CueSeconds = 1f;

    public string cueSheet;
    public float volume = 1f;
    public float pitch;
    public bool loop;

    private string cueName;
    private bool started, paused;
    private float playedSeconds, resumedAt;

    public Status status
    {
        get
        {
            if (!started) return Status.Stop;
            return (!loop && PlayedSeconds() >= CueSeconds) ? Status.PlayEnd : Status.Playing;
        }
    }

    private float PlayedSeconds()
    {
        return paused ? playedSeconds : playedSeconds + Time.unscaledTime - resumedAt;
    }

    public void Play(string cueName)
    {
        this.cueName = cueName;
        started = true;
        paused = false;
        playedSeconds = 0f;
        resumedAt = Time.unscaledTime;
    }

    public void Stop()
    {
        started = false;
        paused = false;
    }

    public void Pause(bool sw)
    {
        if (sw == paused) return;
        if (sw)
            playedSeconds = PlayedSeconds();
        else
            resumedAt = Time.unscaledTime;
        paused = sw;
    }
}
