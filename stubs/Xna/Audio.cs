// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Audio is a device: the sounds are missing art and play silently.
using System;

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

    /// <summary>A silent instance: the device makes no sound.</summary>
    public class SoundEffectInstance {
        internal SoundEffectInstance(SoundEffect effect) {
        }

        public void Play() {
        }

        public void Stop() {
        }
    }
}
