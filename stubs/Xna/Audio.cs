// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Audio is a device: the sounds are missing art and play silently, though
// an instance reports Playing for the sound's Duration after Play.
using System;
using System.Diagnostics;

namespace Microsoft.Xna.Framework.Audio {
    public class SoundEffect {
        /// <summary>Length of the silent sound that ContentManager gives for any sound asset.</summary>
        internal static readonly TimeSpan PlaceholderDuration = TimeSpan.FromSeconds(2.0);

        private readonly TimeSpan duration;

        internal SoundEffect(TimeSpan duration) {
            this.duration = duration;
        }

        public TimeSpan Duration {
            get { return duration; }
        }

        public SoundEffectInstance CreateInstance() {
            return new SoundEffectInstance(this);
        }
    }

    public enum SoundState {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffectInstance {
        private readonly SoundEffect effect;
        private readonly Stopwatch played = new Stopwatch();

        internal SoundEffectInstance(SoundEffect effect) {
            this.effect = effect;
            Volume = 1f;
        }

        public float Volume { get; set; }

        /// <summary>Playing from Play until Stop or until the Duration has passed, else Stopped.</summary>
        public SoundState State {
            get { return played.IsRunning && played.Elapsed < effect.Duration ? SoundState.Playing : SoundState.Stopped; }
        }

        public void Play() {
            if (State != SoundState.Playing) {
                played.Restart();
            }
        }

        public void Stop() {
            played.Reset();
        }
    }
}
