/*
 * Draws a texture tiled in a grid of repeatX by repeatY copies from a start position. Each tile is
 * offset by whole multiples of the texture's size and mapped through DrawHelper.Transform. The
 * texture is either handed to a constructor or fetched by asset name from PackedTextures in
 * LoadContent; in the asset-name case, LoadContent must run before Draw. Visibility only gates
 * Draw, and SetPosition notifies subclasses through OnPositionChanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal class TiledSprite : ScreenElement, IDisposable
{
    private Texture2D texture;
    private Vector2 position;

    private string assetName;
    private bool draw;

    /// <summary>
    /// Repeat counts default to one tile; zero or less in either direction draws nothing.
    /// </summary>
    private int repeatX = 1;
    private int repeatY = 1;

    public TiledSprite(string assetName)
    {
        this.assetName = assetName;
        draw = true;
    }

    public TiledSprite(string assetName, Vector2 position) : this(assetName)
    {
        this.position = position;
    }

    public TiledSprite(string assetName, Vector2 position, int repeatX, int repeatY) : this(assetName, position)
    {
        this.repeatX = repeatX;
        this.repeatY = repeatY;
    }

    public TiledSprite(Texture2D texture, Vector2 position) : this(string.Empty, position)
    {
        this.texture = texture;
    }

    public TiledSprite(Texture2D texture, Vector2 position, int repeatX, int repeatY) : this(texture, position)
    {
        this.repeatX = repeatX;
        this.repeatY = repeatY;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        if (!draw)
        {
            return;
        }

        for (var i = 0; i < repeatX; ++i)
        {
            for (var j = 0; j < repeatY; ++j)
            {
                // For a 32-pixel-wide texture with repeatX 3, the tiles sit at x offsets 0, 32 and
                // 64.
                spriteBatch.Draw(texture, DrawHelper.Transform(this.position + new Vector2(i * this.texture.Width, j * this.texture.Height)), Color.White);
            }
        }
    }

    public override void LoadContent(ContentManager contentManager)
    {
        // A texture passed to a constructor is kept; only a null texture is looked up by asset
        // name.
        this.texture = this.texture ?? PackedTextures.GetTexture(this.assetName);
    }

    protected virtual void OnPositionChanged()
    {
    }

    public string GetAssetName()
    {
        return this.assetName;
    }

    public Vector2 GetPosition()
    {
        return this.position;
    }

    public void SetPosition(Vector2 value)
    {
        this.position = value;
        // The constructors set the position directly, so this hook fires only on later moves.
        this.OnPositionChanged();
    }

    public bool IsVisible()
    {
        return this.draw;
    }

    public void SetVisible(bool value)
    {
        this.draw = value;
    }

    public override void Update(double deltaTime)
    { }

    public void Dispose()
    {
        // Disposes whatever texture is held, including one passed into a constructor or returned
        // by PackedTextures.
        this.texture?.Dispose();
    }
}
