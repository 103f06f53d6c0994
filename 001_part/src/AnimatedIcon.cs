/*
 * Draws one frame of a horizontal sprite strip and steps through its frames over time. LoadContent
 * fetches the texture by name and cuts it into FrameCount equal-width frames. Update multiplies
 * elapsed time by FrameRate, adds it to FrameProgress, and moves FrameBounds by whole frames while
 * keeping the fraction. Draw renders the FrameBounds region at Position plus Offset, using Tint
 * and Scale. Update throws for an animating icon whose texture was never loaded, so LoadContent
 * must come first, and position changes go through the overridable ApplyPosition so subclasses can
 * redo their layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

internal class AnimatedIcon : VisualElement, ICloneable
{
    public AnimatedIcon()
    {
        this.FrameCount = 7;
        this.FrameRate = 7.7f;
        this.Scale = 1f;
        this.Opacity = 255.0;
        this.Offset = Vector2.Zero;
        this.Tint = Color.White;
        this.Position = Vector2.Zero;
    }

    public AnimatedIcon(bool animate) : this()
    {
        this.IsAnimating = animate;
    }

    public AnimatedIcon(string textureName, Vector2 position, bool animate) : this()
    {
        this.TextureName = textureName;
        this.Position = position;
        this.IsAnimating = animate;
        this.Tint = Color.White;
        // A non-animating icon treats the whole texture as one frame, so the frame width set in
        // LoadContent equals the texture width.
        this.FrameCount = (animate ? this.FrameCount : 1);
    }

    public override void LoadContent(ContentManager content)
    {
        if (this.TextureName != null)
        {
            this.Texture = EmbeddedTextureLoader.GetTexture(this.TextureName);
            // Integer division: a 100-pixel-wide strip with 7 frames gives 14-pixel frames, and
            // the last 2 columns are never shown.
            this.FrameBounds = new Rectangle(0, 0, this.Texture.Width / this.FrameCount, this.Texture.Height);
        }
    }

    public virtual void Unload()
    {
    }

    public int GetCurrentFrame()
    {
        return this.FrameBounds.X / this.FrameBounds.Width;
    }

    public void SetCurrentFrame(int frame)
    {
        // Wraps past the last frame: with 20-pixel frames and 7 frames, frame 9 gives X = 180 %
        // 140 = 40, which is frame 2.
        this.FrameBounds.X = frame * this.FrameBounds.Width % (this.FrameCount * this.FrameBounds.Width);
    }

    public float GetScale()
    {
        return this.Scale;
    }

    public void SetScale(float scale)
    {
        this.Scale = scale;
    }

    public virtual Vector2 GetPosition()
    {
        return this.Position;
    }

    public virtual void SetPosition(Vector2 position)
    {
        this.ApplyPosition(position);
    }

    public double GetOpacity()
    {
        return this.Opacity;
    }

    public void SetOpacity(double opacity)
    {
        this.Opacity = opacity;
        // Opacity uses the 0–255 alpha scale and is rounded into the alpha of Tint, so 127.6
        // becomes 128.
        this.Tint.A = (byte)Math.Round(this.Opacity);
    }

    protected virtual void ApplyPosition(Vector2 position)
    {
        this.Position = position;
    }

    public override void Update(double elapsed)
    {
        if (this.IsAnimating)
        {
            if (this.Texture == null)
            {
                throw new InvalidOperationException("Cannot update icon that has not been loaded! textureName: " + this.TextureName);
            }
            this.FrameProgress += (float)elapsed * this.FrameRate;
            if (this.FrameProgress < 0f)
            {
                if ((float)this.FrameCount + (float)this.FrameCount == 0f)
                {
                    throw new InvalidOperationException("numFrames + numFrames == 0: numFrames=" + this.FrameCount.ToString(TextUtil.Culture));
                }
                // Brings a negative progress back into range: -0.5 with 7 frames becomes 6.5, so
                // the next line steps 6 frames forward, which lands one frame back.
                this.FrameProgress = this.FrameProgress % (float)this.FrameCount + (float)this.FrameCount;
            }
            this.SetCurrentFrame(this.GetCurrentFrame() + (int)this.FrameProgress);
            // Keeps only the fractional part: at FrameRate 7.7, two 0.1 steps give 0.77 and then
            // 1.54, which advances one frame and leaves 0.54.
            this.FrameProgress = ((this.FrameProgress > 1f) ? (this.FrameProgress - (float)((int)this.FrameProgress)) : this.FrameProgress);
        }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        if (this.Texture != null)
        {
            spriteBatch.Draw(this.Texture, TextUtil.RoundPosition(this.Position + this.Offset), new Rectangle?(this.FrameBounds), this.Tint, 0f, Vector2.Zero, this.Scale, SpriteEffects.None, 0f);
        }
    }

    public AnimatedIcon CloneIcon()
    {
        // The clone shares the same Texture, while Scale, Opacity, Offset and Tint are not copied
        // and take the constructor's defaults.
        return new AnimatedIcon
        {
            IsAnimating = this.IsAnimating,
            FrameProgress = this.FrameProgress,
            FrameRate = this.FrameRate,
            FrameBounds = this.FrameBounds,
            FrameCount = this.FrameCount,
            Position = this.Position,
            Texture = this.Texture,
            TextureName = this.TextureName
        };
    }

    object ICloneable.Clone()
    {
        return this.CloneIcon();
    }

    protected Texture2D Texture;

    protected string TextureName;

    protected Rectangle FrameBounds;

    protected Vector2 Position;

    protected Vector2 Offset;

    protected Color Tint;

    protected double Opacity;

    protected float FrameRate;

    protected float FrameProgress;

    protected float Scale;

    protected int FrameCount;

    protected bool IsAnimating;
}
