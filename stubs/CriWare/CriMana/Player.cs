// Stand-in for CRIWARE Sofdec2 (CriMana.Player): a movie player that decodes nothing. Start gives Error
// when the movie file (or the CPK it is bound in) can't be found, else Playing; PlayEnd follows once
// MovieSeconds have passed unless looping; Stop gives Stop; Pause holds the playing time.
using System.IO;
using UnityEngine;

namespace CriMana
{
    public class Player
    {
        public enum Status
        {
            Stop,
            Playing,
            PlayEnd,
            Error,
        }

        private const float MovieSeconds = 1f;

        private string moviePath;
        private CriFsBinder binder;
        private bool loop, started, failed, paused;
        private float volume = 1f, playedSeconds, resumedAt;

        public Status status
        {
            get
            {
                if (failed) return Status.Error;
                if (!started) return Status.Stop;
                return (!loop && PlayedSeconds() >= MovieSeconds) ? Status.PlayEnd : Status.Playing;
            }
        }

        private float PlayedSeconds()
        {
            return paused ? playedSeconds : playedSeconds + Time.unscaledTime - resumedAt;
        }

        public void SetFile(CriFsBinder binder, string moviePath)
        {
            this.binder = binder;
            this.moviePath = moviePath;
        }

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }

        public void Loop(bool sw)
        {
            loop = sw;
        }

        public bool IsPaused()
        {
            return paused;
        }

        internal void Start()
        {
            bool found = binder != null ? binder.cpkPath != null : (moviePath != null && File.Exists(CriFsBinder.FullPath(moviePath)));
            failed = !found;
            started = found;
            paused = false;
            playedSeconds = 0f;
            resumedAt = Time.unscaledTime;
        }

        internal void Stop()
        {
            started = false;
            failed = false;
            paused = false;
        }

        internal void Pause(bool sw)
        {
            if (sw == paused) return;
            if (sw)
                playedSeconds = PlayedSeconds();
            else
                resumedAt = Time.unscaledTime;
            paused = sw;
        }
    }
}
