/*
 * Turns one station's observation report into formatted strings and lets subclasses place them. It
 * draws them over an optional animated cloud-cover overlay. LoadContent switches to the backup
 * city when the primary has no data, creates the overlay dictionary once through CreateOverlays,
 * and fills the text fields. It then calls SetupLayout, where subclasses assign the fonts,
 * positions and scales that Draw reads. The overlay is chosen by a cloud-cover code, and an
 * unknown code clears the key so Update and Draw skip it. Draw renders the text into a render
 * target once, then blits that target on later frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

internal abstract class WeatherDetailsScreen : CurrentConditionsScreen
{
	/// <summary>
	/// Called on every LoadContent after the text fields are filled, even when the report has no
	/// data.
	/// </summary>
	protected abstract void SetupLayout();

	/// <summary>
	/// Called once, with Overlays already an empty dictionary, so it can add entries keyed by
	/// cloud-cover code.
	/// </summary>
	protected abstract void CreateOverlays();

	public override void Update(double elapsed)
	{
		base.Update(elapsed);
		// The overlay animates only while there is data, a cloud layer and a valid key.
		if (this.CurrentStation.GetObservation().IsDataAvailable() && this.CurrentStation.GetObservation().HasCloudLayer() && this.overlayKey != null)
		{
			this.Overlays[this.overlayKey].Update(elapsed);
		}
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		// If the backup city also lacks data, the text fields below are not assigned, and Draw
		// shows "No Report Available" instead of using them.
		this.CurrentStation = (this.CurrentStation.GetObservation().IsDataAvailable() ? this.CurrentStation : DrawHelper.Data.CurrentConditionsBackupCity);
		if (this.Overlays == null)
		{
			this.Overlays = new Dictionary<string, AnimatedIcon>();
			this.CreateOverlays();
		}
		MetarReport report = this.CurrentStation.GetObservation();
		if (report.IsDataAvailable())
		{
			// Any wind speed shows the label; variable wind blanks direction and speed and shows
			// "Calm" instead.
			this.WindLabel = (report.HasWindSpeed() ? "Wind:" : string.Empty);
			this.WindDirection = ((!report.HasWindSpeed() || report.IsWindVariable()) ? string.Empty : report.GetWindDirection());
			this.WindSpeed = ((!report.HasWindSpeed() || report.IsWindVariable()) ? string.Empty : report.GetWindSpeedRounded().ToString(DrawHelper.Culture));
			this.GustsLabel = (report.HasWindGust() ? "Gusts to" : string.Empty);
			this.GustSpeed = (report.HasWindGust() ? report.GetWindGustRounded().ToString(DrawHelper.Culture) : string.Empty);
			this.Calm = ((!report.HasWindSpeed() || !report.IsWindVariable()) ? string.Empty : "Calm");
			// Wind chill takes precedence over heat index, and each value gets a degree sign
			// appended.
			this.FeelsLikeLabel = (report.IsWindChillCondition() ? "Wind Chill:" : (report.IsHeatIndexCondition() ? "Heat Index:" : string.Empty));
			this.FeelsLikeValue = (report.IsWindChillCondition() ? (report.GetFeelsLike().ToString(DrawHelper.Culture) + "°") : (report.IsHeatIndexCondition() ? (report.GetHeatIndex().ToString(DrawHelper.Culture) + "°") : string.Empty));
			// A rounded temperature of 7 becomes "7°", padded left to "  7°" (four characters).
			this.Temperature = (report.HasTemperature() ? (report.GetTemperatureRounded().ToString(DrawHelper.Culture) + "°").PadLeft(4) : string.Empty);
			this.HumidityLabel = (report.HasTemperatureAndDewPoint() ? "Humidity:" : string.Empty);
			this.PressureLabel = (report.HasAltimeter() ? "Pressure:" : string.Empty);
			this.PressureValue = (report.HasAltimeter() ? report.GetAltimeter() : string.Empty);
			this.PressureTrend = (report.HasAltimeter() ? report.GetPressureTrend().Replace('R', 'Ä').Replace('F', 'Å') : string.Empty);
			// Humidity is padded the same way, so 65 becomes "  65" and the percent sign is drawn
			// separately.
			this.HumidityValue = (report.HasTemperatureAndDewPoint() ? report.GetHumidityPercent().ToString(DrawHelper.Culture).PadLeft(4) : string.Empty);
			this.Percent = (report.HasTemperatureAndDewPoint() ? "%" : string.Empty);
			this.Summary = report.GetCloudCoverSubtype();
			// When it is not night (astro IsNight is false), "Clear" is shown as "Sunny".
			if (this.Summary.Equals("Clear") && !this.CurrentStation.GetAstroData().IsNight())
			{
				this.Summary = "Sunny";
			}
		}
		this.SetupLayout();
		// overlayKey is left as it was here; Update and Draw test HasCloudLayer themselves before
		// using it.
		if (!report.IsDataAvailable() || !report.HasCloudLayer())
		{
			return;
		}
		try
		{
			// The catch also covers any ApplicationException thrown while building the key.
			this.overlayKey = this.CurrentStation.AdjustCodeSuffix(report.GetCloudCoverAltitude());
			if (!this.Overlays.ContainsKey(this.overlayKey))
			{
				// A missing overlay throws an ApplicationException, which is caught below.
				throw new ApplicationException("CC: \"" + this.overlayKey + "\"");
			}
			this.Overlays[this.overlayKey].LoadContent(content);
		}
		catch (ApplicationException)
		{
			this.overlayKey = null;
		}
	}

	/// <summary>
	/// Runs inside the target pass, so anything a subclass draws here is cached with the rest of
	/// the text.
	/// </summary>
	protected virtual void DrawExtras(SpriteBatch spriteBatch)
	{
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		if (this.CurrentStation.GetObservation().IsDataAvailable())
		{
			if (this.CurrentStation.GetObservation().HasCloudLayer() && this.overlayKey != null)
			{
				this.Overlays[this.overlayKey].Draw(spriteBatch);
			}
			if (this.renderTarget == null)
			{
				this.SkipTarget = true;
				base.BeginTargetDraw(spriteBatch);
				DrawHelper.DrawText(spriteBatch, this.Summary, this.SummaryFont, this.SummaryPosition, this.SummaryScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.CurrentStation.GetName(), this.StationNameFont, this.StationNamePosition, this.StationNameScale, DrawHelper.HighlightColor, false);
				DrawHelper.DrawText(spriteBatch, this.Temperature, this.TemperatureFont, this.TemperaturePosition, this.TemperatureScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.HumidityLabel, this.HumidityLabelFont, this.HumidityLabelPosition, this.HumidityLabelScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.HumidityValue, this.HumidityValueFont, this.HumidityValuePosition, this.HumidityValueScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.Percent, this.PercentFont, this.PercentPosition, this.PercentScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.PressureLabel, this.PressureLabelFont, this.PressureLabelPosition, this.PressureLabelScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.PressureValue, this.PressureValueFont, this.PressureValuePosition, this.PressureValueScale, DrawHelper.TextColor, false);
				this.StationNameFont.Spacing = 1f;
				DrawHelper.DrawText(spriteBatch, this.FeelsLikeLabel, this.FeelsLikeLabelFont, this.FeelsLikeLabelPosition, this.FeelsLikeLabelScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.FeelsLikeValue, this.FeelsLikeValueFont, this.FeelsLikeValuePosition, this.FeelsLikeValueScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.WindLabel, this.WindLabelFont, this.WindLabelPosition, this.WindLabelScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.Calm, this.CalmFont, this.CalmPosition, this.CalmScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.WindDirection, this.WindDirectionFont, this.WindDirectionPosition, this.WindDirectionScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.WindSpeed, this.WindSpeedFont, this.WindSpeedPosition, this.WindSpeedScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.GustsLabel, this.GustsLabelFont, this.GustsLabelPosition, this.GustsLabelScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.GustSpeed, this.GustSpeedFont, this.GustSpeedPosition, this.GustSpeedScale, DrawHelper.TextColor, false);
				DrawHelper.DrawText(spriteBatch, this.PressureTrend, this.PressureTrendFont, this.PressureTrendPosition, this.PressureTrendColor, false);
				this.DrawExtras(spriteBatch);
				base.EndTargetDraw(spriteBatch);
				// Draw is re-entered so the newly rendered target is shown on this same frame.
				this.Draw(spriteBatch);
			}
			else
			{
				// Later frames only blit the cached target at the origin, so changed text fields
				// do not appear until the target is rebuilt.
				spriteBatch.Draw(this.renderTarget, Vector2.Zero, Color.White);
			}
		}
		else
		{
			// Without data only this message is drawn at (176, 201); no overlay or cached text
			// appears.
			DrawHelper.DrawText(spriteBatch, "No Report Available", LayeredScreen.BodyFont, this.noReportPosition, LayeredScreen.TextScale, DrawHelper.TextColor, false);
		}
		// Condition lines are drawn whether or not there is data, and only appear when showLines
		// is set.
		base.DrawConditionLines(spriteBatch);
	}

	protected Dictionary<string, AnimatedIcon> Overlays;

	protected Vector2 StationNamePosition;

	protected Vector2 TemperaturePosition;

	protected Vector2 HumidityLabelPosition;

	protected Vector2 PressureLabelPosition;

	protected Vector2 SummaryPosition;

	protected Vector2 WindLabelPosition;

	protected Vector2 WindDirectionPosition;

	protected Vector2 WindSpeedPosition;

	protected Vector2 GustsLabelPosition;

	protected Vector2 GustSpeedPosition;

	protected Vector2 HumidityValuePosition;

	protected Vector2 PressureValuePosition;

	protected Vector2 PressureTrendPosition;

	protected Vector2 FeelsLikeValuePosition;

	protected Vector2 FeelsLikeLabelPosition;

	protected Vector2 PercentPosition;

	protected Vector2 CalmPosition;

	protected string HumidityLabel;

	protected string PressureLabel;

	protected string Temperature;

	protected string WindLabel;

	protected string WindDirection;

	protected string WindSpeed;

	protected string GustsLabel;

	protected string GustSpeed;

	protected string HumidityValue;

	protected string PressureValue;

	protected string PressureTrend;

	protected string FeelsLikeValue;

	protected string FeelsLikeLabel;

	protected string Percent;

	protected string Summary;

	protected string Calm;

	protected SpriteFont StationNameFont;

	protected SpriteFont TemperatureFont;

	protected SpriteFont FeelsLikeLabelFont;

	protected SpriteFont FeelsLikeValueFont;

	protected SpriteFont SummaryFont;

	protected SpriteFont WindLabelFont;

	protected SpriteFont WindDirectionFont;

	protected SpriteFont WindSpeedFont;

	protected SpriteFont GustsLabelFont;

	protected SpriteFont GustSpeedFont;

	protected SpriteFont HumidityValueFont;

	protected SpriteFont PressureValueFont;

	protected SpriteFont HumidityLabelFont;

	protected SpriteFont PercentFont;

	protected SpriteFont PressureLabelFont;

	protected SpriteFont PressureTrendFont;

	protected SpriteFont CalmFont;

	protected float SummaryScale;

	protected float StationNameScale;

	protected float TemperatureScale;

	protected float HumidityLabelScale;

	protected float HumidityValueScale;

	protected float PercentScale;

	protected float PressureLabelScale;

	protected float PressureValueScale;

	protected float FeelsLikeLabelScale;

	protected float FeelsLikeValueScale;

	protected float WindLabelScale;

	protected float WindDirectionScale;

	protected float WindSpeedScale;

	protected float GustsLabelScale;

	protected float GustSpeedScale;

	protected float CalmScale;

	protected Color PressureTrendColor;

	/// <summary>
	/// Null means no overlay is updated or drawn.
	/// </summary>
	private string overlayKey;

	protected float OverlayScale;

	private Vector2 noReportPosition = new Vector2(176f, 201f);
}
