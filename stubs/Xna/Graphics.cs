// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Graphics: everything is painted with System.Drawing into Bitmaps, the
// window's back buffer or a render target's own bitmap; positions are rounded to whole pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SD = System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Microsoft.Xna.Framework.Graphics {
    public class GraphicsDevice {
        private SD.Bitmap backBuffer;
        private SD.Graphics backGraphics;
        private RenderTarget2D target;
        private SD.Graphics targetGraphics;

        internal GraphicsDevice(int width, int height) {
            ResizeBackBuffer(width, height);
        }

        /// <summary>The drawing surface of the bound target, or of the back buffer when none is bound.</summary>
        internal SD.Graphics Surface {
            get { return target != null ? targetGraphics : backGraphics; }
        }

        public void Clear(Color color) {
            Surface.Clear(SD.Color.FromArgb(color.ToArgb()));
        }

        /// <summary>Binds a target (null: the back buffer); later drawing goes into its bitmap.</summary>
        public void SetRenderTarget(RenderTarget2D renderTarget) {
            if (targetGraphics != null) {
                targetGraphics.Dispose();
                targetGraphics = null;
            }
            target = renderTarget;
            if (target != null) {
                targetGraphics = Prepare(SD.Graphics.FromImage(target.Image));
            }
        }

        /// <summary>One binding: the bound target, whose RenderTarget is null for the back buffer.</summary>
        public RenderTargetBinding[] GetRenderTargets() {
            return new RenderTargetBinding[] { new RenderTargetBinding(target) };
        }

        internal void ResizeBackBuffer(int width, int height) {
            if (backBuffer != null && backBuffer.Width == width && backBuffer.Height == height) {
                return;
            }
            SD.Bitmap old = backBuffer;
            if (backGraphics != null) {
                backGraphics.Dispose();
            }
            backBuffer = new SD.Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format32bppArgb);
            backGraphics = Prepare(SD.Graphics.FromImage(backBuffer));
            backGraphics.Clear(SD.Color.Black);
            if (old != null) {
                old.Dispose();
            }
        }

        /// <summary>Shows the back buffer on the window, stretched to its client area.</summary>
        internal void Present(SD.Graphics window, SD.Size clientSize) {
            window.CompositingMode = CompositingMode.SourceCopy;
            window.InterpolationMode = InterpolationMode.NearestNeighbor;
            window.PixelOffsetMode = PixelOffsetMode.Half;
            window.DrawImage(backBuffer, new SD.Rectangle(0, 0, clientSize.Width, clientSize.Height), 0, 0, backBuffer.Width, backBuffer.Height, SD.GraphicsUnit.Pixel);
        }

        internal void Dispose() {
            SetRenderTarget(null);
            backGraphics.Dispose();
            backBuffer.Dispose();
        }

        private static SD.Graphics Prepare(SD.Graphics graphics) {
            graphics.CompositingMode = CompositingMode.SourceOver;
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            graphics.SmoothingMode = SmoothingMode.None;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            return graphics;
        }
    }

    public abstract class Texture : IDisposable {
        public abstract void Dispose();
    }

    /// <summary>A texture wrapping a 32-bit ARGB Bitmap.</summary>
    public class Texture2D : Texture {
        private SD.Bitmap image;
        private readonly int width;
        private readonly int height;

        /// <summary>Locks the bitmap against use from two threads (textures are also made and disposed off the game thread).</summary>
        internal readonly object Sync = new object();

        /// <summary>
        /// The graphicsDevice argument is ignored in this stub, so a null device is accepted here,
        /// unlike XNA, whose Texture2D constructor throws ArgumentNullException for a null device.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height) : this(new SD.Bitmap(width, height, PixelFormat.Format32bppArgb)) {
        }

        private Texture2D(SD.Bitmap bitmap) {
            image = bitmap;
            width = bitmap.Width;
            height = bitmap.Height;
        }

        public int Width {
            get { return width; }
        }

        public int Height {
            get { return height; }
        }

        internal SD.Bitmap Image {
            get {
                if (image == null) {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return image;
            }
        }

        /// <summary>Decodes an image (PNG, JPEG, BMP, GIF) from the stream's start, whatever its position.</summary>
        public static Texture2D FromStream(GraphicsDevice graphicsDevice, Stream stream) {
            MemoryStream copy = new MemoryStream();
            if (stream.CanSeek) {
                stream.Position = 0L;
            }
            stream.CopyTo(copy);
            copy.Position = 0L;
            using (SD.Image decoded = SD.Image.FromStream(copy)) {
                SD.Bitmap bitmap = new SD.Bitmap(decoded.Width, decoded.Height, PixelFormat.Format32bppArgb);
                using (SD.Graphics graphics = SD.Graphics.FromImage(bitmap)) {
                    graphics.CompositingMode = CompositingMode.SourceCopy;
                    graphics.DrawImage(decoded, new SD.Rectangle(0, 0, decoded.Width, decoded.Height));
                }
                return new Texture2D(bitmap);
            }
        }

        /// <summary>Fills the pixels from the first one with uint values packed as Color.PackedValue.</summary>
        public void SetData<T>(T[] data) where T : struct {
            // This stub accepts only uint[] data and throws NotSupportedException for any other
            // element type. XNA's SetData also takes other struct element types, such as Color[].
            uint[] packed = data as uint[];
            if (packed == null) {
                throw new NotSupportedException("SetData of " + typeof(T).Name);
            }
            // A size mismatch is tolerated in this stub. For a 2x2 texture given 3 values, count
            // is 3, so the fourth pixel stays 0 (transparent black), and extra values are dropped.
            // XNA throws ArgumentException when the data size does not match the texture.
            int count = Math.Min(packed.Length, width * height);
            int[] argb = new int[width * height];
            for (int i = 0; i < count; i++) {
                argb[i] = (int) Color.ArgbFromPacked(packed[i]);
            }
            lock (Sync) {
                SD.Bitmap bitmap = Image;
                BitmapData bits = bitmap.LockBits(new SD.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                try {
                    for (int row = 0; row < height; row++) {
                        Marshal.Copy(argb, row * width, bits.Scan0 + row * bits.Stride, width);
                    }
                } finally {
                    bitmap.UnlockBits(bits);
                }
            }
        }

        public override void Dispose() {
            lock (Sync) {
                if (image != null) {
                    image.Dispose();
                    image = null;
                }
            }
        }
    }

    /// <summary>A texture that drawing can be redirected into (GraphicsDevice.SetRenderTarget); starts transparent.</summary>
    public class RenderTarget2D : Texture2D {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice, width, height) {
        }
    }

    public struct RenderTargetBinding {
        private readonly Texture renderTarget;

        internal RenderTargetBinding(Texture target) {
            renderTarget = target;
        }

        public Texture RenderTarget {
            get { return renderTarget; }
        }
    }

    public enum SpriteSortMode {
        Deferred
    }

    public enum SpriteEffects {
        None
    }

    /// <summary>Only straight alpha blending ("source over") is drawn.</summary>
    public class BlendState {
        public static readonly BlendState NonPremultiplied = new BlendState();

        private BlendState() {
        }
    }

    /// <summary>Draws at once, in call order, onto the surface of the device's bound target.</summary>
    public class SpriteBatch {
        private readonly GraphicsDevice device;
        private bool begun;

        /// <summary>
        /// The device is stored without a null check in this stub. A null device fails only at the
        /// first draw, where BeginPaint reads device.Surface. XNA's SpriteBatch constructor throws
        /// ArgumentNullException for a null device.
        /// </summary>
        public SpriteBatch(GraphicsDevice graphicsDevice) {
            device = graphicsDevice;
        }

        public void Begin(SpriteSortMode sortMode, BlendState blendState) {
            if (begun) {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            begun = true;
        }

        public void End() {
            if (!begun) {
                throw new InvalidOperationException("Begin must be called before End can be called.");
            }
            begun = false;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) {
            Paint(texture, destinationRectangle.X, destinationRectangle.Y, destinationRectangle.Width, destinationRectangle.Height, null, color, 0f, 0f, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color) {
            Paint(texture, position.X, position.Y, texture.Width, texture.Height, null, color, 0f, 0f, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) {
            Draw(texture, position, sourceRectangle, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        /// <summary>Rotation in radians about position; origin in source pixels lands on position.</summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) {
            int sourceWidth = sourceRectangle.HasValue ? sourceRectangle.Value.Width : texture.Width;
            int sourceHeight = sourceRectangle.HasValue ? sourceRectangle.Value.Height : texture.Height;
            Paint(texture, position.X, position.Y, sourceWidth * scale, sourceHeight * scale, sourceRectangle, color, rotation, origin.X * scale, origin.Y * scale);
        }

        /// <summary>Each character at the font's advance plus its Spacing; '\n' starts the next line below.</summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) {
            SD.Graphics graphics = BeginPaint();
            spriteFont.Paint(graphics, text, position.X, position.Y, color);
        }

        private SD.Graphics BeginPaint() {
            if (!begun) {
                throw new InvalidOperationException("Begin must be called before Draw can be called.");
            }
            return device.Surface;
        }

        private void Paint(Texture2D texture, float x, float y, float width, float height, Rectangle? source, Color color, float rotation, float originX, float originY) {
            SD.Graphics graphics = BeginPaint();
            Matrix saved = null;
            SD.Rectangle destination = new SD.Rectangle((int) Math.Round(x - originX), (int) Math.Round(y - originY), (int) Math.Round(width), (int) Math.Round(height));
            if (rotation != 0f) {
                saved = graphics.Transform;
                graphics.TranslateTransform(x, y);
                graphics.RotateTransform((float) (rotation * 180.0 / Math.PI));
                destination.X = (int) Math.Round(-originX);
                destination.Y = (int) Math.Round(-originY);
            }
            try {
                lock (texture.Sync) {
                    SD.Bitmap bitmap = texture.Image;
                    SD.Rectangle from = source.HasValue ? new SD.Rectangle(source.Value.X, source.Value.Y, source.Value.Width, source.Value.Height) : new SD.Rectangle(0, 0, bitmap.Width, bitmap.Height);
                    if (bitmap.Width == 1 && bitmap.Height == 1) {
                        // A one-pixel texture stretched over a rectangle is a filled rectangle.
                        SD.Color pixel = bitmap.GetPixel(0, 0);
                        using (SD.SolidBrush brush = new SD.SolidBrush(SD.Color.FromArgb(pixel.A * color.A / 255, pixel.R * color.R / 255, pixel.G * color.G / 255, pixel.B * color.B / 255))) {
                            graphics.FillRectangle(brush, destination);
                        }
                        return;
                    }
                    graphics.InterpolationMode = (destination.Width == from.Width && destination.Height == from.Height) ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
                    if (color.PackedValue == 0xFFFFFFFFu) {
                        graphics.DrawImage(bitmap, destination, from.X, from.Y, from.Width, from.Height, SD.GraphicsUnit.Pixel);
                        return;
                    }
                    // Tint: each channel, alpha included, is multiplied by the colour's.
                    ColorMatrix matrix = new ColorMatrix();
                    matrix.Matrix00 = color.R / 255f;
                    matrix.Matrix11 = color.G / 255f;
                    matrix.Matrix22 = color.B / 255f;
                    matrix.Matrix33 = color.A / 255f;
                    using (ImageAttributes attributes = new ImageAttributes()) {
                        attributes.SetColorMatrix(matrix);
                        graphics.DrawImage(bitmap, destination, from.X, from.Y, from.Width, from.Height, SD.GraphicsUnit.Pixel, attributes);
                    }
                }
            } finally {
                if (saved != null) {
                    graphics.Transform = saved;
                    saved.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// A font for SpriteBatch.DrawString, wrapping a System.Drawing font (ContentManager picks it by
    /// asset name). Characters are laid out one by one at their advance width plus Spacing.
    /// </summary>
    public class SpriteFont {
        private static readonly SD.Graphics Measurer = SD.Graphics.FromImage(new SD.Bitmap(1, 1));
        private static readonly SD.StringFormat Layout = CreateLayout();

        private readonly SD.Font font;
        private readonly Dictionary<char, float> advances = new Dictionary<char, float>();
        private readonly int lineSpacing;

        internal SpriteFont(SD.Font font) {
            this.font = font;
            lock (Measurer) {
                lineSpacing = (int) Math.Ceiling(font.GetHeight(Measurer));
            }
        }

        /// <summary>Added after each character but the last, in pixels (may be negative).</summary>
        public float Spacing { get; set; }

        /// <summary>Width of the widest line; the height is the font's line height for each line.</summary>
        public Vector2 MeasureString(string text) {
            float widest = 0f;
            float width = 0f;
            int lines = 1;
            bool lineStart = true;
            foreach (char c in text) {
                if (c == '\r') {
                    continue;
                }
                if (c == '\n') {
                    lines++;
                    width = 0f;
                    lineStart = true;
                    continue;
                }
                width += (lineStart ? 0f : Spacing) + Advance(c);
                lineStart = false;
                widest = Math.Max(widest, width);
            }
            return new Vector2(widest, lines * lineSpacing);
        }

        internal void Paint(SD.Graphics graphics, string text, float x, float y, Color color) {
            float left = x;
            bool lineStart = true;
            using (SD.SolidBrush brush = new SD.SolidBrush(SD.Color.FromArgb(color.ToArgb()))) {
                foreach (char c in text) {
                    if (c == '\r') {
                        continue;
                    }
                    if (c == '\n') {
                        x = left;
                        y += lineSpacing;
                        lineStart = true;
                        continue;
                    }
                    if (!lineStart) {
                        x += Spacing;
                    }
                    lineStart = false;
                    // Any character is drawn with whatever glyph the System.Drawing font supplies.
                    // XNA throws ArgumentException for a character the SpriteFont lacks unless its
                    // DefaultCharacter is set.
                    if (!char.IsWhiteSpace(c)) {
                        graphics.DrawString(c.ToString(), font, brush, (float) Math.Round(x), (float) Math.Round(y), Layout);
                    }
                    x += Advance(c);
                }
            }
        }

        private float Advance(char c) {
            lock (advances) {
                float advance;
                if (!advances.TryGetValue(c, out advance)) {
                    lock (Measurer) {
                        advance = Measurer.MeasureString(c.ToString(), font, SD.PointF.Empty, Layout).Width;
                    }
                    advances[c] = advance;
                }
                return advance;
            }
        }

        private static SD.StringFormat CreateLayout() {
            SD.StringFormat layout = (SD.StringFormat) SD.StringFormat.GenericTypographic.Clone();
            layout.FormatFlags |= SD.StringFormatFlags.MeasureTrailingSpaces | SD.StringFormatFlags.NoWrap | SD.StringFormatFlags.NoClip;
            return layout;
        }
    }
}
