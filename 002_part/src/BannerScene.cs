using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A forecast screen: its layers drawn in order under a two-line title, the data jobs it shows,
/// how long it stays up, and its narration clip.
/// </summary>
internal abstract class BannerScene : Scene
{
	/// <summary>
	/// Set by the host before any content loads.
	/// </summary>
	public static GraphicsDevice GraphicsDevice;

	private static bool soundEnabled = true;

	protected LinkedList<ScreenElement> layers;

	protected TiledSprite backgroundLayer;

	protected TiledSprite bannerLayer;

	protected FadingBox bannerBar;

	protected string[] lines;

	protected Color[] lineColors;

	/// <summary>
	/// The letter spacing of each title line.
	/// </summary>
	protected float[] lineOpacity;

	protected Vector2[] linePositions;

	protected bool linesVisible;

	protected bool finished;

	/// <summary>
	/// No narration is played for this scene.
	/// </summary>
	protected bool muted;

	/// <summary>
	/// Seconds the scene stays on screen.
	/// </summary>
	protected double duration;

	protected string fontAsset;

	protected SpriteFont font;

	private List<ProgressJob> items;

	private string soundAsset;

	private SoundEffect sound;

	private SoundEffectInstance soundInstance;

	protected BannerScene(string title, string subtitle)
	{
		this.lines = new string[] { title, subtitle };
		this.lineColors = new Color[] { DrawHelper.HighlightColor, DrawHelper.HighlightColor };
		this.lineOpacity = new float[2];
		this.linePositions = new Vector2[] { new Vector2(170f, string.IsNullOrEmpty(subtitle) ? 37f : 24f), new Vector2(170f, 52f) };
		this.fontAsset = "Star4000A";
		this.items = new List<ProgressJob>();
		this.backgroundLayer = new TiledSprite("Layers/backgroundgradient", Vector2.Zero);
		this.bannerBar = new FadingBox(new Rectangle(0, 0, 640, 90), DrawHelper.BandBlue);
		this.bannerLayer = new TiledSprite("Layers/banner", Vector2.Zero);
		this.layers = new LinkedList<ScreenElement>();
		this.layers.AddLast(this.backgroundLayer);
		this.layers.AddLast(this.bannerBar);
		this.layers.AddLast(this.bannerLayer);
	}

	public static bool IsSoundEnabled()
	{
		return BannerScene.soundEnabled;
	}

	public static void SetSoundEnabled(bool value)
	{
		BannerScene.soundEnabled = value;
	}

	public bool IsFinished()
	{
		return this.finished;
	}

	public double GetDuration()
	{
		return this.duration;
	}

	public void SetDuration(double seconds)
	{
		this.duration = seconds;
	}

	public List<ProgressJob> GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Names the narration clip played when the scene starts; null for none.
	/// </summary>
	public void SetSoundAsset(string assetName)
	{
		this.soundAsset = assetName;
	}

	public void StopSound()
	{
		if (this.soundInstance != null)
		{
			this.soundInstance.Stop();
		}
	}

	public override void LoadContent(ContentManager content)
	{
		this.font = content.Load<SpriteFont>(this.fontAsset);
		foreach (ScreenElement layer in this.layers)
		{
			layer.LoadContent(content);
		}
		if (this.soundAsset != null)
		{
			this.sound = content.Load<SoundEffect>(this.soundAsset);
		}
	}

	public override void Update(double elapsed)
	{
		// The narration starts with the scene's first update.
		if (this.ElapsedTime == 0.0 && this.sound != null && this.soundInstance == null && BannerScene.soundEnabled && !this.muted)
		{
			this.soundInstance = this.sound.CreateInstance();
			this.soundInstance.Play();
		}
		base.Update(elapsed);
		foreach (ScreenElement layer in this.layers)
		{
			layer.Update(elapsed);
		}
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		foreach (ScreenElement layer in this.layers)
		{
			layer.Draw(spriteBatch);
		}
		for (int i = 0; i < this.lines.Length; i++)
		{
			if (!string.IsNullOrEmpty(this.lines[i]))
			{
				DrawHelper.DrawText(spriteBatch, this.lines[i], this.font, this.linePositions[i], this.lineOpacity[i], this.lineColors[i], false);
			}
		}
	}
}
