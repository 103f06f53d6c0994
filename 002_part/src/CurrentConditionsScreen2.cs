/*
 * Lays out and fills a current-conditions page. A right-hand column shows humidity, dewpoint,
 * ceiling, visibility, pressure and a feels-like value, and the left side shows temperature, the
 * cloud summary, wind and gusts. SetupLayout fixes scales and label positions. LoadContent loads
 * fonts, turns the station's MetarReport into display strings and right-aligns most values by
 * measuring their width. DrawExtras draws the dewpoint, ceiling and visibility rows this class
 * adds, and CreateOverlays registers one animated condition icon per name. LoadContent reads label
 * positions set by SetupLayout, so SetupLayout has to run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class CurrentConditionsScreen2 : WeatherDetailsScreen
{
	/// <summary>
	/// Each added row (dewpoint, ceiling, visibility) has a label, a value and a unit with separate
	/// positions, text and fonts. Label and unit positions are fixed in SetupLayout, while value
	/// positions are computed in LoadContent from measured widths.
	/// </summary>
	private Vector2 dewpointLabelPosition;

	private Vector2 ceilingLabelPosition;

	private Vector2 visibilityLabelPosition;

	private Vector2 dewpointValuePosition;

	private Vector2 ceilingValuePosition;

	private Vector2 visibilityValuePosition;

	private Vector2 dewpointUnitPosition;

	private Vector2 ceilingUnitPosition;

	private Vector2 visibilityUnitPosition;

	private string dewpointLabel;

	private string ceilingLabel;

	private string visibilityLabel;

	private string dewpointValue;

	private string ceilingValue;

	private string visibilityValue;

	private string dewpointUnit;

	private string ceilingUnit;

	private string visibilityUnit;

	private SpriteFont dewpointLabelFont;

	private SpriteFont ceilingLabelFont;

	private SpriteFont visibilityLabelFont;

	private SpriteFont dewpointValueFont;

	private SpriteFont ceilingValueFont;

	private SpriteFont visibilityValueFont;

	private SpriteFont dewpointUnitFont;

	private SpriteFont ceilingUnitFont;

	private SpriteFont visibilityUnitFont;

	private float dewpointLabelScale;

	private float ceilingLabelScale;

	private float visibilityLabelScale;

	private float dewpointValueScale;

	private float ceilingValueScale;

	private float visibilityValueScale;

	private float unitScale;

	private float visibilityUnitScale;

	/// <summary>
	/// True when the report gives a ceiling of -1, which is shown as the word "Unlimited" in a text
	/// font at a fixed x of 447 instead of as a right-aligned number.
	/// </summary>
	private bool unlimitedCeiling;

	public CurrentConditionsScreen2()
	{
		duration = 12.0;
		lineOpacity[0] = lineOpacity[1] = 1.83f;
		StationNamePosition = new Vector2(318f, 90f);
		// OverlayScale also serves as an x coordinate: it is the right edge of the humidity value,
		// and plus 4 it is the x of the percent sign (545).
		OverlayScale = 541f;
	}

	/// <summary>
	/// Rows in the right column share x = 340 and step 42 pixels down from humidity at y = 132:
	/// dewpoint 174, ceiling 216, visibility 258, pressure 300 and feels-like 342.
	/// </summary>
	protected override void SetupLayout()
	{
		MetarReport report = CurrentStation.GetObservation();
		FeelsLikeValueScale = 3f;
		PercentScale = 1.2f;
		HumidityLabelScale = 0.977777839f;
		StationNameScale = 0.857f;
		PressureLabelScale = 0.477777779f;
		PressureValueScale = -0.25f;
		HumidityValueScale = -1.5f;
		dewpointValueScale = -1.5f;
		visibilityValueScale = -1.5f;
		// The feels-like label gets a wider scale of about 1.18 only when the report is a
		// wind-chill condition; otherwise its scale stays at 1.
		FeelsLikeLabelScale = (report.IsWindChillCondition() ? 1.18181813f : 1f);
		WindLabelPosition = new Vector2(84f, 302f);
		CalmPosition = new Vector2(205f, WindLabelPosition.Y);
		GustsLabelPosition = new Vector2(84f, 344f);
		HumidityLabelPosition = new Vector2(340f, 132f);
		PercentPosition = new Vector2(OverlayScale + 4f, 132f);
		dewpointLabelPosition = new Vector2(340f, 174f);
		dewpointUnitPosition = new Vector2(545f, 174f);
		ceilingLabelPosition = new Vector2(340f, 216f);
		ceilingUnitPosition = new Vector2(530f, 216f);
		visibilityLabelPosition = new Vector2(340f, 258f);
		visibilityUnitPosition = new Vector2(526f, 258f);
		PressureLabelPosition = new Vector2(340f, 300f);
		PressureValuePosition = new Vector2(459f, 300f);
		FeelsLikeLabelPosition = new Vector2(340f, 342f);
		dewpointLabelScale = 0.7027778f;
		ceilingLabelScale = 0.966f;
		visibilityLabelScale = 0.8181818f;
		visibilityUnitScale = 1f;
		PressureTrendColor = DrawHelper.HighlightColor;
	}

	/// <summary>
	/// Draws the three added rows in label, value, unit order in the text color. The dewpoint and
	/// ceiling units use the DrawText overload without a scale argument, while the visibility unit
	/// passes visibilityUnitScale.
	/// </summary>
	protected override void DrawExtras(SpriteBatch spriteBatch)
	{
		DrawHelper.DrawText(spriteBatch, dewpointLabel, dewpointLabelFont, dewpointLabelPosition, dewpointLabelScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, dewpointValue, dewpointValueFont, dewpointValuePosition, dewpointValueScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, dewpointUnit, dewpointUnitFont, dewpointUnitPosition, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, ceilingLabel, ceilingLabelFont, ceilingLabelPosition, ceilingLabelScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, ceilingValue, ceilingValueFont, ceilingValuePosition, ceilingValueScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, ceilingUnit, ceilingUnitFont, ceilingUnitPosition, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, visibilityLabel, visibilityLabelFont, visibilityLabelPosition, visibilityLabelScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, visibilityValue, visibilityValueFont, visibilityValuePosition, visibilityValueScale, DrawHelper.TextColor, false);
		DrawHelper.DrawText(spriteBatch, visibilityUnit, visibilityUnitFont, visibilityUnitPosition, visibilityUnitScale, DrawHelper.TextColor, false);
	}

	public override void LoadContent(ContentManager contentManager)
	{
		base.LoadContent(contentManager);
		MetarReport report = CurrentStation.GetObservation();
		// Base content loads first; when the report has no data, none of the fonts, strings or
		// positions below are set.
		if (report.IsDataAvailable())
		{
			unlimitedCeiling = (report.GetCeiling() == -1);
			PressureValueFont = contentManager.Load<SpriteFont>("Star4000A");
			// plainFont is one SpriteFont object assigned to all the fields below, so the Spacing
			// of 1 set through StationNameFont applies to every label and unit drawn with it.
			SpriteFont plainFont = contentManager.Load<SpriteFont>("Star4000PNoKern");
			dewpointLabelFont = plainFont;
			dewpointUnitFont = plainFont;
			ceilingLabelFont = plainFont;
			ceilingUnitFont = plainFont;
			visibilityLabelFont = plainFont;
			visibilityUnitFont = plainFont;
			PressureTrendFont = plainFont;
			PressureLabelFont = plainFont;
			HumidityLabelFont = plainFont;
			PercentFont = plainFont;
			StationNameFont = plainFont;
			StationNameFont.Spacing = 1f;
			SpriteFont labelFont = contentManager.Load<SpriteFont>("Star4000ANoKern");
			FeelsLikeValueFont = labelFont;
			FeelsLikeLabelFont = labelFont;
			TemperatureFont = contentManager.Load<SpriteFont>("Star4000LargeA");
			SpriteFont extendedFont = contentManager.Load<SpriteFont>("Star4000ExtendedA");
			SummaryFont = extendedFont;
			GustSpeedFont = extendedFont;
			GustsLabelFont = extendedFont;
			WindDirectionFont = extendedFont;
			WindSpeedFont = extendedFont;
			CalmFont = extendedFont;
			WindLabelFont = extendedFont;
			HumidityValueFont = contentManager.Load<SpriteFont>("Star4000NumbersANoKern");
			visibilityValueFont = HumidityValueFont;
			dewpointValueFont = HumidityValueFont;
			// The word "Unlimited" uses the plain text font, while a numeric ceiling uses the same
			// number font as the humidity, dewpoint and visibility values.
			if (unlimitedCeiling)
			{
				ceilingValueFont = contentManager.Load<SpriteFont>("Star4000PNoKern");
			}
			else
			{
				ceilingValueFont = contentManager.Load<SpriteFont>("Star4000NumbersANoKern");
			}
			// Each row's label, value and unit become empty strings when the report lacks that
			// measurement. The dewpoint value is padded to four characters, so 7 becomes "   7".
			dewpointLabel = (report.HasDewPoint() ? "Dewpoint:" : string.Empty);
			dewpointValue = (report.HasDewPoint() ? report.GetDewPointRounded().ToString(DrawHelper.Culture).PadLeft(4) : string.Empty);
			dewpointUnit = (report.HasDewPoint() ? "°" : string.Empty);
			ceilingLabel = (report.HasCeilingData() ? "Ceiling:" : string.Empty);
			ceilingValueScale = (unlimitedCeiling ? 0.8888889f : -2f);
			// The unlimited case is tested before HasCeilingData. A numeric ceiling is formatted
			// with at least three digits and then padded to five characters, so 25 gives "  025"
			// and 1200 gives " 1200".
			ceilingValue = (unlimitedCeiling ? "Unlimited" : (report.HasCeilingData() ? report.GetCeiling().ToString("D3", DrawHelper.Culture).PadLeft(5) : string.Empty));
			// The "ft." unit is left out both when there is no ceiling data and for the unlimited
			// value -1.
			ceilingUnit = ((report.HasCeilingData() && report.GetCeiling() != -1) ? "ft." : string.Empty);
			visibilityLabel = (report.HasVisibility() ? "Visibility:" : string.Empty);
			visibilityValue = (report.HasVisibility() ? report.GetVisibilityText().PadLeft(4) : string.Empty);
			visibilityUnit = (report.HasVisibility() ? "mi." : string.Empty);
			// The cloud summary is centred on x = 178 using half its measured width, cut to a
			// whole pixel. For example, a 101.6-wide text gives halfWidth 50.8, which is cast to
			// 50, so x = 128.
			float halfWidth = DrawHelper.MeasureWidth(CurrentStation.GetObservation().GetCloudCoverSubtype(), SummaryFont, SummaryScale) / 2f;
			SummaryPosition = new Vector2(178f - (int)halfWidth, 140f);
			// Values are right-aligned by subtracting their measured width from a fixed right
			// edge. Visibility ends at x = 522, so a 40-wide value starts at 482.
			visibilityValuePosition = new Vector2(522f - DrawHelper.MeasureWidth(visibilityValue, visibilityValueFont, visibilityValueScale), visibilityLabelPosition.Y);
			font.Spacing = -0.25f;
			// The pressure trend follows the pressure value's width, measured with the body font
			// and PressureValueScale, plus a gap of 6 when the trend text is "S" and 4 otherwise.
			// A 60-wide value gives 459 + 60 + 4 = 523.
			float trendX = PressureValuePosition.X + DrawHelper.MeasureWidth(PressureValue, LayeredScreen.BodyFont, PressureValueScale);
			trendX += (PressureTrend.Equals("S") ? 6f : 4f);
			PressureTrendPosition = new Vector2(trendX, 300f);
			// The remaining right edges are: temperature 227, humidity OverlayScale (541),
			// dewpoint 539, wind direction 230, wind speed 295, gusts 274, numeric ceiling 524 and
			// feels-like 549.
			TemperaturePosition = new Vector2(227f - DrawHelper.MeasureWidth(Temperature, TemperatureFont, TemperatureScale), 96f);
			HumidityValuePosition = new Vector2(OverlayScale - DrawHelper.MeasureWidth(HumidityValue, HumidityValueFont, HumidityValueScale), HumidityLabelPosition.Y);
			dewpointValuePosition = new Vector2(539f - DrawHelper.MeasureWidth(dewpointValue, dewpointValueFont, dewpointValueScale), dewpointLabelPosition.Y);
			WindDirectionPosition = new Vector2(230f - DrawHelper.MeasureWidth(WindDirection, WindDirectionFont, WindDirectionScale), WindLabelPosition.Y);
			WindSpeedPosition = new Vector2(295f - DrawHelper.MeasureWidth(WindSpeed, WindSpeedFont, WindSpeedScale), WindLabelPosition.Y);
			GustSpeedPosition = new Vector2(274f - DrawHelper.MeasureWidth(GustSpeed, GustSpeedFont, GustSpeedScale), GustsLabelPosition.Y);
			ceilingValuePosition = new Vector2(unlimitedCeiling ? 447f : (524f - DrawHelper.MeasureWidth(ceilingValue, ceilingValueFont, ceilingValueScale)), ceilingLabelPosition.Y);
			FeelsLikeValuePosition = new Vector2(549f - DrawHelper.MeasureWidth(FeelsLikeValue, FeelsLikeValueFont, FeelsLikeValueScale), FeelsLikeLabelPosition.Y);
		}
	}

	/// <summary>
	/// Registers one animated icon per condition name, each with its own asset under
	/// CurrentConditionsIcons and its own position. The third argument is set per icon.
	/// </summary>
	protected override void CreateOverlays()
	{
		Overlays.Add("BlowSnow", new AnimatedIcon("CurrentConditionsIcons/BlowSnow", new Vector2(144f, 164f), false));
		Overlays.Add("Clear0", new AnimatedIcon("CurrentConditionsIcons/Clear0", new Vector2(144f, 164f), false));
		Overlays.Add("Clear1", new AnimatedIcon("CurrentConditionsIcons/Clear1", new Vector2(143f, 166f), true));
		Overlays.Add("Cloudy", new AnimatedIcon("CurrentConditionsIcons/Cloudy", new Vector2(135f, 168f), false));
		Overlays.Add("Haze0", new AnimatedIcon("CurrentConditionsIcons/Haze0", new Vector2(143f, 177f), false));
		Overlays.Add("Haze1", new AnimatedIcon("CurrentConditionsIcons/Haze1", new Vector2(126f, 168f), true));
		Overlays.Add("Fog", new AnimatedIcon("CurrentConditionsIcons/Fog", new Vector2(135f, 168f), false));
		Overlays.Add("FreezingRain", new AnimatedIcon("CurrentConditionsIcons/FreezingRain", new Vector2(129f, 161f), true));
		Overlays.Add("Mix", new AnimatedIcon("CurrentConditionsIcons/Mix", new Vector2(128f, 168f), true));
		Overlays.Add("MostlyCloudy0", new AnimatedIcon("CurrentConditionsIcons/MostlyCloudy0", new Vector2(125f, 177f), false));
		Overlays.Add("MostlyCloudy1", new AnimatedIcon("CurrentConditionsIcons/MostlyCloudy1", new Vector2(109f, 168f), true));
		Overlays.Add("PartlyCloudy0", new AnimatedIcon("CurrentConditionsIcons/PartlyCloudy0", new Vector2(143f, 177f), false));
		Overlays.Add("PartlyCloudy1", new AnimatedIcon("CurrentConditionsIcons/PartlyCloudy1", new Vector2(126f, 168f), true));
		Overlays.Add("Rain", new AnimatedIcon("CurrentConditionsIcons/Rain", new Vector2(139f, 165f), true));
		Overlays.Add("RainSnow", new AnimatedIcon("CurrentConditionsIcons/RainSnow", new Vector2(120f, 165f), true));
		Overlays.Add("Showers", new AnimatedIcon("CurrentConditionsIcons/Showers", new Vector2(129f, 180f), true));
		Overlays.Add("Sleet", new AnimatedIcon("CurrentConditionsIcons/Sleet", new Vector2(154f, 161f), false));
		Overlays.Add("SleetIce", new AnimatedIcon("CurrentConditionsIcons/SleetIce", new Vector2(112f, 161f), true));
		Overlays.Add("SleetRain", new AnimatedIcon("CurrentConditionsIcons/SleetRain", new Vector2(120f, 165f), true));
		Overlays.Add("SleetSnow", new AnimatedIcon("CurrentConditionsIcons/SleetSnow", new Vector2(124f, 174f), false));
		Overlays.Add("Snow", new AnimatedIcon("CurrentConditionsIcons/Snow", new Vector2(122f, 174f), false));
		Overlays.Add("SnowIce", new AnimatedIcon("CurrentConditionsIcons/SnowIce", new Vector2(111f, 174f), true));
		Overlays.Add("SnowShowers", new AnimatedIcon("CurrentConditionsIcons/SnowShowers", new Vector2(141f, 174f), false));
		Overlays.Add("Thunder", new AnimatedIcon("CurrentConditionsIcons/Thunder", new Vector2(120f, 165f), false));
		Overlays.Add("ThunderSnow", new AnimatedIcon("CurrentConditionsIcons/Thundersnow", new Vector2(122f, 171f), false));
		Overlays.Add("TStorm", new AnimatedIcon("CurrentConditionsIcons/TStorm", new Vector2(120f, 165f), true));
		Overlays.Add("WindySnow", new AnimatedIcon("CurrentConditionsIcons/WindySnow", new Vector2(119f, 187f), false));
	}
}
