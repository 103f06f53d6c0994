/*
 * Builds the almanac screen: sunrise and sunset times for today and tomorrow, plus the upcoming
 * moon phases, each with an icon, a name and a short date. LoadContent reads the astronomical and
 * moon data once and formats it into strings. It also works out every text position from measured
 * widths, so the text stays fixed for the panel's life. Draw renders all the text one time into an
 * off-screen target through the ScreenPanel helpers. After that, only the cached texture is drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class AlmanacPanel : ScreenPanel
{
	public AlmanacPanel() : base("Almanac", string.Empty)
	{
		// The gradient and dark band are only created here; LoadContent puts them into the layer
		// list.
		this.gradient = new TiledSprite("Layers/almgradient", new Vector2(0f, 90f));
		this.darkBand = new FadingBox(new Rectangle(0, 189, 640, 211), new Color(60, 60, 60));
		this.moonIcons = new List<TiledSprite>(4);
		this.lineOpacity[0] = 1.24f;
		this.duration = 12.0;
		this.moonLabels = new List<KeyValuePair<string, Vector2>>(4);
		this.moonDates = new List<KeyValuePair<string, Vector2>>(4);
	}

	public override void LoadContent(ContentManager content)
	{
		SunTimes sunTimes = DrawHelper.Data.PrimaryLocation.GetAstroData();
		// Tomorrow's values use DateTime.Now plus one day, so both day names follow the local
		// clock.
		DateTime value = sunTimes.GetSunrise(DateTime.Now);
		DateTime value2 = sunTimes.GetSunrise(DateTime.Now.AddDays(1.0));
		DateTime value3 = sunTimes.GetSunset(DateTime.Now);
		DateTime value4 = sunTimes.GetSunset(DateTime.Now.AddDays(1.0));
		this.todayName = value.ToString("dddd", DrawHelper.Culture);
		this.tomorrowName = value2.ToString("dddd", DrawHelper.Culture);
		// The format 'h:mm tt' has no leading zero on the hour, so string widths vary, which is
		// why positions are measured below; under an English culture the output looks like '6:05
		// pm' after ToLower.
		this.todaySunrise = value.ToString("h:mm tt", DrawHelper.Culture).ToLower();
		this.tomorrowSunrise = value2.ToString("h:mm tt", DrawHelper.Culture).ToLower();
		this.todaySunset = value3.ToString("h:mm tt", DrawHelper.Culture).ToLower();
		this.tomorrowSunset = value4.ToString("h:mm tt", DrawHelper.Culture).ToLower();
		// Creates one icon per phase, stepping 128 px right from x 72, and appends it last to the
		// layer list. GetPhases is called again below for labels and dates, which assumes both
		// calls return the same phases in the same order.
		foreach (DatedLabel phase in DrawHelper.Data.MoonPhases.GetPhases())
		{
			TiledSprite icon = new TiledSprite("Almanac/" + phase.GetLabel().ToLower(), new Vector2((float)(72 + this.moonIcons.Count * 128), 265f));
			this.moonIcons.Add(icon);
			this.layers.AddLast(icon);
		}
		linePositions[0].X = 158f;
		linePositions[0].Y = 37f;
		// The panel's own background is hidden, and the gradient and then the dark band go
		// directly ahead of the banner layer. This happens before base.LoadContent, so they are
		// already in the list when it runs.
		this.backgroundLayer.SetVisible(false);
		this.layers.AddBefore(this.layers.Find(this.bannerLayer), this.gradient);
		this.layers.AddAfter(this.layers.Find(this.gradient), this.darkBand);
		base.LoadContent(content);
		this.bodyFont = content.Load<SpriteFont>("Star4000A");
		// Day names are centred on x 315 and 497. The width is cast to int and halved with integer
		// division, so a 91 px name gives 315 - 45 = 270.
		this.todayNamePosition = new Vector2(315f - (int)DrawHelper.MeasureTextWidth(this.todayName, this.bodyFont, (float)AlmanacPanel.TextSpacing) / 2, 84f);
		this.tomorrowNamePosition = new Vector2(497f - (int)DrawHelper.MeasureTextWidth(this.tomorrowName, this.bodyFont, (float)AlmanacPanel.TextSpacing) / 2, 84f);
		// Times are right-aligned by subtracting the full width from x 371 (today) or 550
		// (tomorrow). They share the y of the static Sunrise and Sunset labels.
		this.todaySunrisePosition = new Vector2(371f - (int)DrawHelper.MeasureTextWidth(this.todaySunrise, this.bodyFont, (float)AlmanacPanel.TextSpacing), AlmanacPanel.SunrisePosition.Y);
		this.tomorrowSunrisePosition = new Vector2(550f - (int)DrawHelper.MeasureTextWidth(this.tomorrowSunrise, this.bodyFont, (float)AlmanacPanel.TextSpacing), AlmanacPanel.SunrisePosition.Y);
		this.todaySunsetPosition = new Vector2(371f - (int)DrawHelper.MeasureTextWidth(this.todaySunset, this.bodyFont, (float)AlmanacPanel.TextSpacing), AlmanacPanel.SunsetPosition.Y);
		this.tomorrowSunsetPosition = new Vector2(550f - (int)DrawHelper.MeasureTextWidth(this.tomorrowSunset, this.bodyFont, (float)AlmanacPanel.TextSpacing), AlmanacPanel.SunsetPosition.Y);
		foreach (DatedLabel phase2 in DrawHelper.Data.MoonPhases.GetPhases())
		{
			// Labels and dates are centred on columns at x 122 + 129·i, with labels at y 224 and
			// dates at y 354. Each list's running Count supplies i, so both lists end the same
			// length.
			this.moonLabels.Add(new KeyValuePair<string, Vector2>(phase2.GetLabel(), new Vector2(122 + this.moonLabels.Count * 129 - (int)DrawHelper.MeasureTextWidth(phase2.GetLabel(), this.bodyFont, (float)AlmanacPanel.TextSpacing) / 2, 224f)));
			this.moonDates.Add(new KeyValuePair<string, Vector2>(phase2.FormatShortDate(), new Vector2(122 + this.moonDates.Count * 129 - (int)DrawHelper.MeasureTextWidth(phase2.FormatShortDate(), this.bodyFont, (float)AlmanacPanel.TextSpacing) / 2, 354f)));
		}
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		// base.Draw draws the layers and, once renderTarget exists, overlays the cached text
		// texture.
		base.Draw(spriteBatch);
		// Text is rendered only on the first Draw, or on the first one after DisposeTarget clears
		// the target; BeginTargetDraw creates the target, so later frames skip this block.
		if (this.renderTarget == null)
		{
			this.BeginTargetDraw(spriteBatch);
			DrawHelper.DrawText(spriteBatch, this.todayName, this.bodyFont, this.todayNamePosition, (float)AlmanacPanel.TextSpacing, DrawHelper.HighlightColor, false);
			DrawHelper.DrawText(spriteBatch, this.tomorrowName, this.bodyFont, this.tomorrowNamePosition, (float)AlmanacPanel.TextSpacing, DrawHelper.HighlightColor, false);
			DrawHelper.DrawText(spriteBatch, AlmanacPanel.SunriseLabel, this.bodyFont, AlmanacPanel.SunrisePosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, AlmanacPanel.SunsetLabel, this.bodyFont, AlmanacPanel.SunsetPosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, this.todaySunrise, this.bodyFont, this.todaySunrisePosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, this.todaySunset, this.bodyFont, this.todaySunsetPosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, this.tomorrowSunrise, this.bodyFont, this.tomorrowSunrisePosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, this.tomorrowSunset, this.bodyFont, this.tomorrowSunsetPosition, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			DrawHelper.DrawText(spriteBatch, AlmanacPanel.MoonDataLabel, this.bodyFont, AlmanacPanel.MoonDataPosition, (float)AlmanacPanel.TextSpacing, DrawHelper.HighlightColor, false);
			// moonDates is indexed with moonLabels' count, which is valid because LoadContent
			// fills both lists in one loop.
			for (int i = 0; i < this.moonLabels.Count; i++)
			{
				DrawHelper.DrawText(spriteBatch, this.moonLabels[i].Key, this.bodyFont, this.moonLabels[i].Value, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
				DrawHelper.DrawText(spriteBatch, this.moonDates[i].Key, this.bodyFont, this.moonDates[i].Value, (float)AlmanacPanel.TextSpacing, DrawHelper.PrimaryColor, false);
			}
			this.EndTargetDraw(spriteBatch);
			// This nested call now sees a non-null renderTarget, so it only runs base.Draw, which
			// shows the freshly built texture in this same frame.
			this.Draw(spriteBatch);
		}
	}

	private static string SunriseLabel = "Sunrise:";

	/// <summary>
	/// The leading space gives ' Sunset:' the same eight characters as 'Sunrise:'.
	/// </summary>
	private static string SunsetLabel = " Sunset:";

	private static string MoonDataLabel = "Moon Data:";

	private static Vector2 SunrisePosition = new Vector2(67f, 114f);

	private static Vector2 SunsetPosition = new Vector2(67f, 144f);

	private static Vector2 MoonDataPosition = new Vector2(67f, 189f);

	/// <summary>
	/// This value is passed both to MeasureTextWidth in LoadContent and to DrawText in Draw, so the
	/// layout math uses the same spacing as the drawing.
	/// </summary>
	private static float TextSpacing = -0.6f;

	private TiledSprite gradient;

	private FadingBox darkBand;

	private SpriteFont bodyFont;

	private Vector2 todayNamePosition;

	private Vector2 tomorrowNamePosition;

	private Vector2 todaySunrisePosition;

	private Vector2 todaySunsetPosition;

	private Vector2 tomorrowSunrisePosition;

	private Vector2 tomorrowSunsetPosition;

	private string todayName;

	private string tomorrowName;

	private string todaySunrise;

	private string todaySunset;

	private string tomorrowSunrise;

	private string tomorrowSunset;

	private List<TiledSprite> moonIcons;

	private List<KeyValuePair<string, Vector2>> moonLabels;

	private List<KeyValuePair<string, Vector2>> moonDates;
}
