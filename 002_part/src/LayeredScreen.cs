/*
 * Adds a blue box layer just before the sky band and loads a body font. Because the font field is
 * static, every screen shares whichever instance was loaded last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal abstract class LayeredScreen : ScreenPanel
{
	public LayeredScreen(string title, string subtitle) : base(title, subtitle)
	{
		this.BlueboxLayer = new TiledSprite("Layers/bluebox", new Vector2(52f, 90f));
		this.layers.AddBefore(this.layers.Find(ScreenPanel.SkyBand), this.BlueboxLayer);
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		LayeredScreen.BodyFont = content.Load<SpriteFont>("Star4000A");
	}

	protected static float TextScale = -0.582f;

	protected TiledSprite BlueboxLayer;

	protected static SpriteFont BodyFont;
}
