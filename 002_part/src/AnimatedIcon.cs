/*
 * Draws a sprite-sheet icon whose texture is split into equal-width horizontal frames and, when
 * animated, steps through those frames by elapsed time. LoadContent fetches the texture by name
 * and sizes the frame rectangle, so it must run before Update on an animated icon and before any
 * frame index call. Update accumulates fractional progress and moves the frame rectangle's X
 * through SetFrameIndex, which wraps past the last frame. Position changes go through the virtual
 * ApplyPosition so a subclass can lay out its own content whenever the icon moves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class AnimatedIcon : ScreenElement, ICloneable
{
    protected Texture2D texture;
    protected string textureName;
    protected Rectangle frameSource;
    protected Vector2 position;
    protected Vector2 offset;
    protected Color tint;
    /// <summary>
    /// Opacity on a 0 to 255 scale; SetOpacity copies it into the tint's alpha.
    /// </summary>
    protected double opacity;
    protected float frameRate;
    /// <summary>
    /// Fraction of a frame that has built up but is not yet shown.
    /// </summary>
    protected float frameProgress;
    protected float scale;
    protected int frameCount;
    protected bool animated;
    public AnimatedIcon()
    {
        frameCount = 7;
        frameRate = 7.7f;
        scale = 1f;
        opacity = 255d;
        offset = Vector2.Zero;
        tint = Color.White;
        position = Vector2.Zero;
    }

    public AnimatedIcon(bool isAnimated) : this()
    {
        animated = isAnimated;
    }

    public AnimatedIcon(string name, Vector2 location) : this(name, location, false) { }

    public AnimatedIcon(string name, Vector2 location, bool isAnimated) : this()
    {
        textureName = name;
        position = location;
        animated = isAnimated;
        tint = Color.White;
        // A non-animated named icon uses one frame, so the whole texture is drawn; otherwise the
        // default of seven frames stays.
        frameCount = isAnimated ? frameCount : 1;
    }

    public override void LoadContent(ContentManager content)
    {
        if (textureName != null)
        {
            texture = PackedTextures.GetTexture(textureName);
            // Frame width is the texture width divided by frameCount, so a 224-pixel sheet with 7
            // frames gives 32-pixel frames starting at X 0.
            frameSource = new Rectangle(0, 0, texture.Width / frameCount, texture.Height);
        }
    }

    public virtual void Reset()
    {
    }

    public int GetFrameIndex()
    {
        // Works the index out from the rectangle's X, so it relies on LoadContent having set a
        // nonzero frame width.
        return frameSource.X / frameSource.Width;
    }

    public void SetFrameIndex(int index)
    {
        // Wraps by the sheet width: with 7 frames of 32 pixels, index 8 gives 256 % 224 = 32,
        // which is frame 1.
        frameSource.X = index * frameSource.Width % (frameCount * frameSource.Width);
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    public virtual Vector2 GetPosition()
    {
        return position;
    }

    public virtual void SetPosition(Vector2 value)
    {
		this.ApplyPosition(value);
    }

    public double GetOpacity()
    {
        return opacity;
    }

    public void SetOpacity(double value)
    {
        opacity = value;
        // Rounded into the tint's alpha byte, so 127.6 becomes 128.
        tint.A = (byte)Math.Round(opacity);
    }

    protected virtual void ApplyPosition(Vector2 value)
    {
        position = value;
    }

    public override void Update(double elapsed)
    {
        if (!animated)
        {
            return;
        }

        if (texture == null)
        {
            throw new InvalidOperationException("Cannot update icon that has not been loaded! textureName: " + textureName);
        }

        // With frameRate 7.7 and 0.1 seconds elapsed, progress grows by 0.77; only the whole part
        // moves the frame below.
        frameProgress += (float)elapsed * frameRate;
        if (frameProgress < 0f)
        {
            if (frameCount + frameCount == 0)
            {
                throw new InvalidOperationException("numFrames + numFrames == 0: numFrames=" + frameCount.ToString(DrawHelper.Culture));
            }

            // Negative progress is wrapped into the frame range: -0.5 becomes 6.5, which moves six
            // frames on and wraps to the frame before the current one.
            frameProgress = (frameProgress % frameCount + frameCount);
        }

        SetFrameIndex(GetFrameIndex() + (int)frameProgress);
        // Keeps only the fractional part once more than one frame has been used: from 1.54 the
        // frame moves by one and 0.54 carries over.
        frameProgress = frameProgress > 1f ? (frameProgress - (int)frameProgress) : frameProgress;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        if (texture != null)
        {
            // Position plus offset is rounded before drawing, and scaling works from the top-left
            // corner because the origin is zero.
            spriteBatch.Draw(texture, DrawHelper.RoundPosition(position + offset), frameSource, tint, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }
    }

    public AnimatedIcon CloneIcon()
    {
        // Builds a new icon with the parameterless constructor and copies frame state, position
        // and the already-loaded texture, so the copy can draw without calling LoadContent.
        return new AnimatedIcon()
        {
            animated = this.animated,
            frameProgress = this.frameProgress,
            frameRate = this.frameRate,
            frameSource = this.frameSource,
            frameCount = this.frameCount,
            position = this.position,
            texture = this.texture,
            textureName = this.textureName
        };
    }

    object ICloneable.Clone()
    {
        return CloneIcon();
    }
}
