/*
 * Draws one day's panel of an extended forecast over a background sprite. The panel shows a
 * three-letter day name, an animated weather icon, up to two wrapped lines of detail text, two
 * large strings near the bottom, and fixed Lo and Hi labels. The record passed in drives all of
 * the text and the icon; with a null record, only the background and the Lo/Hi labels are drawn.
 * Icon templates sit in a static dictionary keyed by the record's summary code, filled once by the
 * static constructor, and LoadContent clones the matching template for this panel. LoadContent
 * must run before Update or Draw, because the icon, fonts and text positions are set there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class ForecastPanel : TiledSprite
{
	/// <summary>
	/// Shared icon templates keyed by summary code; the positions stored in them are offsets within
	/// the panel.
	/// </summary>
	private static Dictionary<string, AnimatedIcon> icons;

	private string title;

	private string subtitle;

	private string dayName;

	/// <summary>
	/// This panel's own clone of a template, moved to screen coordinates in LoadContent.
	/// </summary>
	private AnimatedIcon icon;

	private Vector2 titlePosition;

	private Vector2 subtitlePosition;

	private Vector2 dayPosition;

	private TextRecord labels;

	/// <summary>
	/// Lo and Hi label offsets from the panel's position, set in the static constructor.
	/// </summary>
	private static Vector2 hiPosition;

	private static Vector2 loPosition;

	private static readonly Color loColor;

	/// <summary>
	/// Wrapped detail lines paired with their absolute draw positions; LoadContent adds at most two
	/// entries.
	/// </summary>
	private List<KeyValuePair<string, Vector2>> lines;

	private SpriteFont font;

	private SpriteFont largeFont;

	public ForecastPanel(Vector2 position, TextRecord labels)
		: base("Layers/efbox", position)
	{
		this.labels = labels;
		dayPosition = new Vector2(62f, 3f);
		if (labels != null)
		{
			// Takes the first three characters and uppercases them, so "Monday" becomes "MON"; a
			// value shorter than three characters makes Substring throw.
			dayName = labels.GetExtra().Substring(0, 3).ToUpper();
			title = labels.GetKey();
			subtitle = labels.GetTitle();
		}
		else
		{
			dayName = (title = (subtitle = string.Empty));
		}
		lines = new List<KeyValuePair<string, Vector2>>(2);
	}

	public override void Update(double deltaTime)
	{
		base.Update(deltaTime);
		if (labels != null)
		{
			// The icon is only assigned in LoadContent, so Update must not run before it on a
			// panel with a record.
			icon.Update(deltaTime);
		}
	}

	public override void LoadContent(ContentManager contentManager)
	{
		base.LoadContent(contentManager);
		font = contentManager.Load<SpriteFont>("Star4000A");
		if (labels != null)
		{
			largeFont = contentManager.Load<SpriteFont>("Star4000LargeA");
			// Wraps the detail text at a width of 10 and keeps no more than the first two lines.
			List<string> list = DrawHelper.WrapText(labels.GetDetail(), 10);
			for (int i = 0; i < Math.Min(2, list.Count); i++)
			{
				// Centres each line on x = 84 by subtracting half its width, measured with the
				// same -0.4 spacing that Draw uses; a 60-pixel line starts at 54. The rows sit at
				// y = 140 and y = 180.
				lines.Add(new KeyValuePair<string, Vector2>(list[i], GetPosition() + new Vector2((float)(84 - (int)DrawHelper.MeasureSpacedString(list[i], font, -0.4f) / 2), 140 + i * 40)));
			}
			// Right-aligns the subtitle so it ends at x = 69 and the title so it ends at x = 144;
			// a title 40 pixels wide starts at 104.
			subtitlePosition = GetPosition() + new Vector2((float)(69 - (int)largeFont.MeasureString(subtitle).X), 247f);
			titlePosition = GetPosition() + new Vector2((float)(144 - (int)largeFont.MeasureString(title).X), 247f);
			// An unknown summary code throws, with the code in the message, instead of leaving the
			// panel without an icon.
			if (!icons.ContainsKey(labels.GetSummary()))
			{
				throw new KeyNotFoundException("EF: " + labels.GetSummary());
			}
			// LoadContent runs on the shared template, and CloneIcon then gives this panel its own
			// instance; the panel only ever updates and draws that clone, never the template.
			icons[labels.GetSummary()].LoadContent(contentManager);
			icon = icons[labels.GetSummary()].CloneIcon();
			AnimatedIcon current = icon;
			// Template positions are offsets inside the panel, so adding the panel position gives
			// screen coordinates: (27, 50) on a panel at (100, 80) becomes (127, 130).
			current.SetPosition(current.GetPosition() + GetPosition());
		}
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		if (labels != null)
		{
			icon.Draw(spriteBatch);
			// Spacing is state on the loaded font object, so it is set before each group of
			// strings rather than relying on whatever an earlier draw left.
			font.Spacing = 0f;
			DrawHelper.DrawString(spriteBatch, dayName, font, GetPosition() + dayPosition, DrawHelper.HighlightColor, false);
			foreach (KeyValuePair<string, Vector2> item in lines)
			{
				DrawHelper.DrawSpacedString(spriteBatch, item.Key, font, item.Value, -0.4f, DrawHelper.TextColor, false);
			}
			font.Spacing = -3f;
			DrawHelper.DrawString(spriteBatch, subtitle, largeFont, subtitlePosition, DrawHelper.TextColor, false);
			DrawHelper.DrawString(spriteBatch, title, largeFont, titlePosition, DrawHelper.TextColor, false);
		}
		// The Lo and Hi labels are drawn for every panel, with or without a record.
		font.Spacing = -3f;
		DrawHelper.DrawString(spriteBatch, "Lo", font, GetPosition() + loPosition, loColor, false);
		DrawHelper.DrawString(spriteBatch, "Hi", font, GetPosition() + hiPosition, DrawHelper.HighlightColor, false);
	}

	/// <summary>
	/// Registers one template per summary code, each with an asset name, an offset within the panel
	/// and a flag passed to AnimatedIcon. WindySunny and WindySnow reuse the Windy and Snow assets
	/// but are separate instances.
	/// </summary>
	private static void InitializeIcons()
	{
		icons = new Dictionary<string, AnimatedIcon>(21);
		icons.Add("AMClouds", new AnimatedIcon("ExtendedIcons/AMClouds", new Vector2(27f, 50f), true));
		icons.Add("Clear1", new AnimatedIcon("ExtendedIcons/Clear1", new Vector2(43f, 50f), true));
		icons.Add("Cloudy", new AnimatedIcon("ExtendedIcons/Cloudy", new Vector2(37f, 50f), false));
		icons.Add("Fog", new AnimatedIcon("ExtendedIcons/Fog", new Vector2(42f, 58f), false));
		icons.Add("FreezingRain", new AnimatedIcon("ExtendedIcons/FreezingRain", new Vector2(33f, 45f), true));
		icons.Add("IsolatedTStorms", new AnimatedIcon("ExtendedIcons/IsolatedTStorms", new Vector2(25f, 50f), true));
		icons.Add("Mix", new AnimatedIcon("ExtendedIcons/Mix", new Vector2(32f, 53f), true));
		icons.Add("MostlyCloudy1", new AnimatedIcon("ExtendedIcons/MostlyCloudy1", new Vector2(13f, 50f), true));
		icons.Add("PartlyCloudy1", new AnimatedIcon("ExtendedIcons/PartlyCloudy1", new Vector2(29f, 50f), true));
		icons.Add("Rain", new AnimatedIcon("ExtendedIcons/Rain", new Vector2(39f, 50f), true));
		icons.Add("RainSnow", new AnimatedIcon("ExtendedIcons/RainSnow", new Vector2(24f, 50f), true));
		icons.Add("ScatShowers", new AnimatedIcon("ExtendedIcons/ScatShowers", new Vector2(13f, 50f), true));
		icons.Add("ScatSnowShowers", new AnimatedIcon("ExtendedIcons/ScatSnowShowers", new Vector2(13f, 50f), true));
		icons.Add("ScatTStorms", new AnimatedIcon("ExtendedIcons/ScatTStorms", new Vector2(13f, 50f), true));
		icons.Add("Showers", new AnimatedIcon("ExtendedIcons/Showers", new Vector2(32f, 59f), true));
		icons.Add("Sleet", new AnimatedIcon("ExtendedIcons/Sleet", new Vector2(59f, 50f), false));
		icons.Add("Snow", new AnimatedIcon("ExtendedIcons/Snow", new Vector2(25f, 54f), false));
		icons.Add("SnowShowers", new AnimatedIcon("ExtendedIcons/SnowShowers", new Vector2(42f, 54f), false));
		icons.Add("SnowToRain", new AnimatedIcon("ExtendedIcons/SnowToRain", new Vector2(28f, 53f), true));
		icons.Add("TStorm", new AnimatedIcon("ExtendedIcons/TStorm", new Vector2(23f, 50f), true));
		icons.Add("Windy", new AnimatedIcon("ExtendedIcons/Windy", new Vector2(38f, 67f), false));
		icons.Add("WindySunny", new AnimatedIcon("ExtendedIcons/Windy", new Vector2(38f, 67f), false));
		icons.Add("WindySnow", new AnimatedIcon("ExtendedIcons/Snow", new Vector2(25f, 54f), false));
	}

	/// <summary>
	/// Runs once before the type is first used, so the templates exist before any panel's
	/// LoadContent looks them up.
	/// </summary>
	static ForecastPanel()
	{
		hiPosition = new Vector2(111f, 213f);
		loPosition = new Vector2(34f, 213f);
		loColor = new Color(135, 133, 243);
		InitializeIcons();
	}
}
