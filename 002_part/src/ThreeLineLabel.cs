/*
 * Abstract element that draws three strings in one font, the first at position and the other two
 * at offsets from it. Each line passes its own float value to DrawHelper.DrawText. LoadContent
 * loads the font by asset name, so it must run before Draw. Null second and third lines become
 * empty strings, while the first line is stored as given. Offsets and per-line values stay zero
 * unless a subclass sets them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public abstract class ThreeLineLabel : ScreenElement
{
    protected string secondLine, thirdLine, firstLine, fontAssetName;
    protected Vector2 secondLineOffset, thirdLineOffset, position;
    protected Color textColor;
    protected SpriteFont font;
    protected float firstLineScale, secondLineScale, thirdLineScale;
    public ThreeLineLabel(Vector2 position, string firstLine, string secondLine, string thirdLine, Color color, string fontAssetName)
        : base() { this.position = position; this.firstLine = firstLine; this.secondLine = secondLine ?? string.Empty; this.thirdLine = thirdLine ?? string.Empty; textColor = color; this.fontAssetName = fontAssetName; }
    public override void Draw(SpriteBatch spriteBatch)
    {
        DrawHelper.DrawText(spriteBatch, firstLine, font, DrawHelper.RoundPosition(position), firstLineScale, textColor, false);
        DrawHelper.DrawText(spriteBatch, secondLine, font, DrawHelper.RoundPosition(position + secondLineOffset), secondLineScale, textColor, false);
        DrawHelper.DrawText(spriteBatch, thirdLine, font, DrawHelper.RoundPosition(position + thirdLineOffset), thirdLineScale, textColor, false);
    }
    public override void LoadContent(ContentManager contentManager)
    {
        font = contentManager.Load<SpriteFont>(fontAssetName);
    }
    public SpriteFont GetFont() { return font; }
    public virtual Vector2 GetPosition() { return position; }
    public virtual void SetPosition(Vector2 value) { position = value; }
}
