/*
 * Builds the current-conditions page on top of WeatherDetailsScreen by filling in its fonts,
 * scales, positions and icon overlays. SetupLayout fixes label scales and label positions.
 * LoadContent then loads fonts and places each value so that it ends at a fixed x on the row of
 * its label, reading label positions that SetupLayout sets, so those must already be assigned.
 * DrawExtras adds an "AT:" label after the base drawing, and CreateOverlays registers the named
 * animated icons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class CurrentConditionsView : WeatherDetailsScreen
{
	/// <summary>
	/// Position, font and scale of the "AT:" label: SetupLayout sets position and scale,
	/// LoadContent sets the font, and DrawExtras reads all three.
	/// </summary>
	private Vector2 atLabelPosition;

	private SpriteFont atLabelFont;

	private float atLabelScale;

	public CurrentConditionsView()
	{
		base.duration = 12.0;
		// The chained assignment gives the first two lineOpacity entries the same value, 1.83.
		float[] array = base.lineOpacity;
		float[] array2 = base.lineOpacity;
		float num = (array2[1] = 1.83f);
		array[0] = num;
		// Used as an x coordinate rather than a size: it is the right edge of the humidity value
		// and the anchor of the percent sign.
		base.OverlayScale = 530f;
	}

	public override void LoadContent(ContentManager contentManager)
	{
		base.LoadContent(contentManager);
		// With no data in the latest report, the base content is loaded but none of the fonts or
		// positions below are set.
		if (!base.CurrentStation.GetLatestReport().IsDataAvailable())
		{
			return;
		}
		// All five properties get the same SpriteFont object, so the Spacing change on
		// StationNameFont also applies to the others and to the wind fonts that reuse it below.
		base.StationNameFont = (base.FeelsLikeLabelFont = (base.HumidityLabelFont = (base.PressureLabelFont = (base.PercentFont = contentManager.Load<SpriteFont>("Star4000PNoKern")))));
		base.PressureTrendFont = contentManager.Load<SpriteFont>("Star4000Arrow91");
		base.StationNameFont.Spacing = 1f;
		base.TemperatureFont = contentManager.Load<SpriteFont>("Star4000LargeA");
		base.SummaryFont = contentManager.Load<SpriteFont>("Star4000ExtendedA");
		base.WindLabelFont = (base.CalmFont = (base.GustsLabelFont = (base.WindDirectionFont = base.StationNameFont)));
		// One loaded font is shared by the wind, gust, pressure, humidity and feels-like values
		// and by the "AT:" label.
		base.WindSpeedFont = (atLabelFont = (base.FeelsLikeValueFont = (base.HumidityValueFont = (base.GustSpeedFont = (base.PressureValueFont = contentManager.Load<SpriteFont>("Star4000A"))))));
		// Half the measured width of the cloud-cover subtype text, used to center it on x = 178: a
		// width of 100 gives num 50 and x 128, with the fraction dropped by the int cast.
		float num = DrawHelper.MeasureWidth(base.CurrentStation.GetLatestReport().GetCloudCoverSubtype(), base.SummaryFont, base.SummaryScale) / 2f;
		base.SummaryPosition = new Vector2(178f - (int)num, 140f);
		base.font.Spacing = -0.25f;
		// The trend glyph's position depends on the trend string: "S" sits on the pressure label
		// row (y 254 from SetupLayout), while the other listed value and every other value use
		// fixed y positions.
		switch (base.PressureTrend)
		{
		case "S":
			base.PressureTrendPosition = new Vector2(532f, base.PressureLabelPosition.Y);
			break;
		case "Ä":
			base.PressureTrendPosition = new Vector2(531f, 244f);
			break;
		default:
			base.PressureTrendPosition = new Vector2(531f, 251f);
			break;
		}
		base.FeelsLikeValueScale = -0.5f;
		base.WindDirectionScale = 5f / 3f;
		// Right-aligns the humidity value at OverlayScale: with OverlayScale 530 and a measured
		// width of 40, x is 490, and the percent sign follows at 533.
		base.HumidityValuePosition = new Vector2(base.OverlayScale - DrawHelper.MeasureWidth(base.HumidityValue, base.HumidityValueFont, base.HumidityValueScale), base.HumidityLabelPosition.Y);
		// The wind direction, wind speed, gust and feels-like values are likewise right-aligned,
		// ending at x 483, 529, 529 and 546 on their label rows.
		base.WindDirectionPosition = new Vector2(483f - DrawHelper.MeasureWidth(base.WindDirection, base.WindDirectionFont, base.WindDirectionScale), base.WindLabelPosition.Y);
		base.WindSpeedPosition = new Vector2(529f - DrawHelper.MeasureWidth(base.WindSpeed, base.WindSpeedFont, base.WindSpeedScale), base.WindLabelPosition.Y);
		base.GustSpeedPosition = new Vector2(529f - DrawHelper.MeasureWidth(base.GustSpeed, base.GustSpeedFont, base.GustSpeedScale), base.GustsLabelPosition.Y);
		base.FeelsLikeValuePosition = new Vector2(546f - DrawHelper.MeasureWidth(base.FeelsLikeValue, base.FeelsLikeValueFont, base.FeelsLikeValueScale), base.FeelsLikeLabelPosition.Y);
	}

	protected override void DrawExtras(SpriteBatch spriteBatch)
	{
		base.DrawExtras(spriteBatch);
		// Draws after the base extras, so the label is drawn on top of anything the base draws
		// there.
		DrawHelper.DrawString(spriteBatch, "AT:", atLabelFont, atLabelPosition, atLabelScale, DrawHelper.TextColor);
	}

	protected override void SetupLayout()
	{
		MetarReport report = base.CurrentStation.GetLatestReport();
		// The feels-like label scale depends on whether the report is a wind-chill case: 0 if it
		// is, 21/22 otherwise.
		base.FeelsLikeLabelScale = (report.IsWindChillCondition() ? 0f : 21f / 22f);
		atLabelScale = -1f;
		base.WindLabelScale = 1.2f;
		// The same value, -1, goes to both the gust and wind speed scales.
		float num = -1f;
		base.GustSpeedScale = -1f;
		base.WindSpeedScale = num;
		base.GustsLabelScale = 0.8888889f;
		base.CalmScale = 1f;
		base.StationNamePosition = new Vector2(339f, 129f);
		atLabelPosition = new Vector2(339f, 97f);
		base.WindLabelPosition = new Vector2(340f, 298f);
		// The calm text shares the wind label's row, so moving WindLabelPosition moves it too.
		base.CalmPosition = new Vector2(474f, base.WindLabelPosition.Y);
		base.GustsLabelPosition = new Vector2(340f, 342f);
		base.TemperaturePosition = new Vector2(149f, 96f);
		base.HumidityLabelPosition = new Vector2(340f, 208f);
		base.HumidityLabelScale = 0.86666673f;
		base.PressureLabelScale = 0.25555554f;
		// Depends on OverlayScale from the constructor, putting the percent sign 3 pixels right of
		// the humidity value's right edge.
		base.PercentPosition = new Vector2(base.OverlayScale + 3f, base.HumidityLabelPosition.Y);
		base.PressureValueScale = -0.85f;
		base.PressureLabelPosition = new Vector2(340f, 254f);
		// The pressure value starts at x 450 on the pressure label row, unlike the right-aligned
		// values in LoadContent.
		base.PressureValuePosition = new Vector2(450f, base.PressureLabelPosition.Y);
		base.FeelsLikeLabelPosition = new Vector2(340f, 164f);
		base.PressureTrendColor = DrawHelper.TextColor;
	}

	protected override void CreateOverlays()
	{
		// Each key is the last segment of its asset path. Entries pass an explicit position, and
		// some also pass a third argument of true.
		base.Overlays.Add("BlowSnow", new AnimatedIcon("CurrentConditionsIcons/0591/BlowSnow", new Vector2(66f, 188f)));
		base.Overlays.Add("Clear0", new AnimatedIcon("CurrentConditionsIcons/0591/Clear0", new Vector2(106f, 178f)));
		base.Overlays.Add("Clear1", new AnimatedIcon("CurrentConditionsIcons/0591/Clear1", new Vector2(99f, 177f), true));
		base.Overlays.Add("Cloudy", new AnimatedIcon("CurrentConditionsIcons/0591/Cloudy", new Vector2(83f, 177f)));
		base.Overlays.Add("Fog", new AnimatedIcon("CurrentConditionsIcons/0591/Fog", new Vector2(90f, 177f)));
		base.Overlays.Add("FreezingRain", new AnimatedIcon("CurrentConditionsIcons/0591/FreezingRain", new Vector2(90f, 177f), true));
		base.Overlays.Add("Haze0", new AnimatedIcon("CurrentConditionsIcons/0591/Haze0", new Vector2(103f, 193f)));
		base.Overlays.Add("Haze1", new AnimatedIcon("CurrentConditionsIcons/0591/Haze1", new Vector2(64f, 177f), true));
		base.Overlays.Add("Mix", new AnimatedIcon("CurrentConditionsIcons/0591/Mix", new Vector2(79f, 177f), true));
		base.Overlays.Add("MostlyCloudy0", new AnimatedIcon("CurrentConditionsIcons/0591/MostlyCloudy0", new Vector2(85f, 193f)));
		base.Overlays.Add("MostlyCloudy1", new AnimatedIcon("CurrentConditionsIcons/0591/MostlyCloudy1", new Vector2(48f, 177f), true));
		base.Overlays.Add("PartlyCloudy0", new AnimatedIcon("CurrentConditionsIcons/0591/PartlyCloudy0", new Vector2(103f, 193f)));
		base.Overlays.Add("PartlyCloudy1", new AnimatedIcon("CurrentConditionsIcons/0591/PartlyCloudy1", new Vector2(64f, 177f), true));
		base.Overlays.Add("Rain", new AnimatedIcon("CurrentConditionsIcons/0591/Rain", new Vector2(93f, 177f), true));
		base.Overlays.Add("RainSnow", new AnimatedIcon("CurrentConditionsIcons/0591/RainSnow", new Vector2(74f, 177f), true));
		base.Overlays.Add("Showers", new AnimatedIcon("CurrentConditionsIcons/0591/Showers", new Vector2(74f, 198f), true));
		base.Overlays.Add("Sleet", new AnimatedIcon("CurrentConditionsIcons/0591/Sleet", new Vector2(135f, 177f)));
		base.Overlays.Add("SleetIce", new AnimatedIcon("CurrentConditionsIcons/0591/SleetIce", new Vector2(78f, 177f), true));
		base.Overlays.Add("SleetRain", new AnimatedIcon("CurrentConditionsIcons/0591/SleetRain", new Vector2(93f, 177f), true));
		base.Overlays.Add("SleetSnow", new AnimatedIcon("CurrentConditionsIcons/0591/SleetSnow", new Vector2(104f, 177f)));
		base.Overlays.Add("Snow", new AnimatedIcon("CurrentConditionsIcons/0591/Snow", new Vector2(75f, 177f)));
		base.Overlays.Add("SnowIce", new AnimatedIcon("CurrentConditionsIcons/0591/SnowIce", new Vector2(55f, 177f), true));
		base.Overlays.Add("SnowShowers", new AnimatedIcon("CurrentConditionsIcons/0591/SnowShowers", new Vector2(104f, 177f)));
		base.Overlays.Add("Thunder", new AnimatedIcon("CurrentConditionsIcons/0591/Thunder", new Vector2(66f, 177f)));
		base.Overlays.Add("ThunderSnow", new AnimatedIcon("CurrentConditionsIcons/0591/ThunderSnow", new Vector2(88f, 177f)));
		base.Overlays.Add("TStorm", new AnimatedIcon("CurrentConditionsIcons/0591/TStorm", new Vector2(75f, 177f), true));
		base.Overlays.Add("WindySnow", new AnimatedIcon("CurrentConditionsIcons/0591/WindySnow", new Vector2(66f, 188f)));
	}
}
