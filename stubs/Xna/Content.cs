// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Content: the compiled assets (XNB) are missing art, so Load makes a
// placeholder of the asked type for the asset name and keeps it for later loads of that name.
using System;
using System.Collections.Generic;
using System.Resources;
using SD = System.Drawing;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content {
    public class ContentManager {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>The stand-in's assets need no service.</summary>
        public ContentManager(IServiceProvider serviceProvider) {
            RootDirectory = string.Empty;
        }

        /// <summary>Kept only: no asset is read from files.</summary>
        public string RootDirectory { get; set; }

        /// <summary>
        /// One object per asset name: a SpriteFont (an installed font chosen by the name) or a
        /// silent SoundEffect.
        /// </summary>
        public T Load<T>(string assetName) {
            lock (loaded) {
                object asset;
                if (loaded.TryGetValue(assetName, out asset)) {
                    return (T) asset;
                }
                FindAsset(assetName);
                if (typeof(T) == typeof(SpriteFont)) {
                    asset = new SpriteFont(CreateFont(assetName));
                } else if (typeof(T) == typeof(SoundEffect)) {
                    asset = new SoundEffect(SoundEffect.PlaceholderDuration);
                } else {
                    throw new NotSupportedException("The XNA stand-in has no content of type " + typeof(T).Name + " (asset \"" + assetName + "\").");
                }
                loaded[assetName] = asset;
                return (T) asset;
            }
        }

        /// <summary>Throws when the asset does not exist; the files' content is all missing, so any name is taken.</summary>
        internal virtual void FindAsset(string assetName) {
        }

        /// <summary>
        /// DejaVu Sans (DejaVu Sans Mono for a name with "Mono" or "Small": the clock's "Small" font
        /// lines its characters up), by pixel height: 13 for "Small", 30 for "Large", else 22.
        /// </summary>
        private static SD.Font CreateFont(string assetName) {
            string name = assetName.ToLowerInvariant();
            bool mono = name.Contains("mono") || name.Contains("small");
            float size = name.Contains("small") ? 13f : (name.Contains("large") ? 30f : 22f);
            SD.FontFamily family;
            try {
                family = new SD.FontFamily(mono ? "DejaVu Sans Mono" : "DejaVu Sans");
            } catch (ArgumentException) {
                family = mono ? SD.FontFamily.GenericMonospace : SD.FontFamily.GenericSansSerif;
            }
            return new SD.Font(family, size, SD.FontStyle.Regular, SD.GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Loads assets named as entries of a resource table; the entries' bytes (compiled XNB
    /// assets) are not parsed, so an entry only has to exist.
    /// </summary>
    public class ResourceContentManager : ContentManager {
        private readonly ResourceManager resource;

        public ResourceContentManager(IServiceProvider serviceProvider, ResourceManager resource) : base(serviceProvider) {
            this.resource = resource;
        }

        internal override void FindAsset(string assetName) {
            if (resource.GetObject(assetName) == null) {
                throw new MissingManifestResourceException("No resource \"" + assetName + "\" in " + resource.BaseName + ".");
            }
        }
    }
}
