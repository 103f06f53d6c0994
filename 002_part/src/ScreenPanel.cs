/*
 * Serves as the base for full-screen panels. It adds a dark and a light 2 px rule at y 399 and
 * 401, a shared blue sky band below them and an optional logo thumbnail to the banner scene's
 * layers. It also offers a text cache: a subclass brackets its drawing with BeginTargetDraw and
 * EndTargetDraw to render into an off-screen 640x480 target. Draw then overlays that texture each
 * frame until DisposeTarget releases it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal abstract class ScreenPanel : BannerScene
{
	static ScreenPanel()
	{
		// One SkyBand instance sits in every panel's layer list, so SetSkyVisible changes it for
		// all panels at once.
		ScreenPanel.SkyBand = ScreenPanel.CreateSkyBand();
	}

	public ScreenPanel(string title, string subtitle) : base(title, subtitle)
	{
		this.TopRule = ScreenPanel.CreateTopRule();
		this.BottomRule = ScreenPanel.CreateBottomRule();
		// The order after the banner becomes TopRule, BottomRule, SkyBand and then the thumbnail,
		// if any.
		this.layers.AddAfter(this.layers.Find(this.bannerLayer), this.TopRule);
		this.layers.AddAfter(this.layers.Find(this.TopRule), this.BottomRule);
		this.layers.AddAfter(this.layers.Find(this.BottomRule), ScreenPanel.SkyBand);
		if (DrawHelper.Options.LogoPath != null)
		{
			// The logo is fitted into 115x90; if loading gives null, no thumbnail is added.
			System.Drawing.Image image = DrawHelper.LoadScaledImage(DrawHelper.Options.LogoPath, 115, 90);
			if (image != null)
			{
				this.Thumbnail = new TiledSprite(Texture2D.FromStream(BannerScene.GraphicsDevice, DrawHelper.ImageToStream(image, image.RawFormat)), new Vector2(44f, 25f));
				this.layers.AddAfter(this.layers.Find(ScreenPanel.SkyBand), this.Thumbnail);
			}
		}
	}

	public static bool IsSkyVisible()
	{
		return ScreenPanel.SkyBand.IsVisible();
	}

	public static void SetSkyVisible(bool visible)
	{
		ScreenPanel.SkyBand.SetVisible(visible);
	}

	public static FadingBox CreateSkyBand()
	{
		Rectangle bounds = new Rectangle(0, 403, 640, 277);
		return new FadingBox(bounds, new Color(35, 50, 112));
	}

	public static FadingBox CreateTopRule()
	{
		Rectangle bounds = new Rectangle(0, 399, 640, 2);
		return new FadingBox(bounds, new Color(20, 20, 20));
	}

	public static FadingBox CreateBottomRule()
	{
		Rectangle bounds = new Rectangle(0, 401, 640, 2);
		return new FadingBox(bounds, new Color(175, 175, 175));
	}

	public void SetSkyOnTop(bool onTop)
	{
		// The band is removed first so it never appears in the list twice.
		this.layers.Remove(ScreenPanel.SkyBand);
		if (onTop)
		{
			this.layers.AddLast(ScreenPanel.SkyBand);
			return;
		}
		this.layers.AddAfter(this.layers.Find(this.BottomRule), ScreenPanel.SkyBand);
	}

	public virtual void DisposeTarget()
	{
		if (this.renderTarget != null)
		{
			this.renderTarget.Dispose();
		}
		this.renderTarget = null;
	}

	protected void BeginTargetDraw(SpriteBatch spriteBatch)
	{
		// The caller's batch must already be running here; it is ended before the target is
		// switched and restarted afterwards.
		spriteBatch.End();
		// A new target is allocated on every call; DisposeTarget releases the one currently held.
		this.renderTarget = new RenderTarget2D(BannerScene.GraphicsDevice, 640, 480);
		RenderTargetBinding[] bindings = BannerScene.GraphicsDevice.GetRenderTargets();
		// Null means the back buffer was bound; EndTargetDraw rebinds whichever target this
		// recorded.
		this.previousTarget = bindings.Length > 0 ? (RenderTarget2D)bindings[0].RenderTarget : null;
		BannerScene.GraphicsDevice.SetRenderTarget(this.renderTarget);
		// The target is cleared to transparent so only the drawn text covers the layers when the
		// texture is overlaid.
		BannerScene.GraphicsDevice.Clear(Color.Transparent);
		spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
	}

	protected void EndTargetDraw(SpriteBatch spriteBatch)
	{
		spriteBatch.End();
		BannerScene.GraphicsDevice.SetRenderTarget(this.previousTarget);
		spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		if (this.renderTarget != null && !this.SkipTarget)
		{
			spriteBatch.Draw(this.renderTarget, Vector2.Zero, Color.White);
		}
	}

	protected static FadingBox SkyBand;

	protected FadingBox TopRule;

	protected FadingBox BottomRule;

	protected RenderTarget2D renderTarget;

	private RenderTarget2D previousTarget;

	protected TiledSprite Thumbnail;

	protected bool SkipTarget;
}
