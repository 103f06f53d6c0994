/*
 * Loads forecast conditions for a set of locations and maps each condition's summary to a weather
 * icon from a dictionary shared by all panels. LoadContent builds that dictionary on first use.
 * LoadConditions depends on it: it combines the locations' zone forecasts into Conditions and sets
 * IsDaytime and ParseError. It then loads icon content when few enough entries are missing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal class WeatherIconPanel : ScreenPanel
{
	public WeatherIconPanel(string title, string subtitle) : base(title, subtitle)
	{
	}

	protected bool LoadConditions(List<Location> locations, ContentManager content)
	{
		WeatherIconPanel.ConditionCollector collector = new WeatherIconPanel.ConditionCollector();
		int num = 0;
		// IsDaytime is reset to true before BuildCombinedPeriods receives it by ref along with
		// ParseError.
		this.IsDaytime = true;
		collector.conditions = new List<ZoneForecast>(locations.Count);
		// Each location's zone forecast is collected in list order.
		locations.ForEach(new Action<Location>(collector.AddCondition));
		try
		{
			this.Conditions = ZoneForecast.BuildCombinedPeriods(collector.conditions, ref this.ParseError, ref this.IsDaytime);
		}
		catch (Exception)
		{
			return false;
		}
		foreach (TextRecord labels in this.Conditions)
		{
			// Counts the null entries, which mark periods that could not be filled.
			num += ((labels == null) ? 1 : 0);
		}
		if (this.ShowIcons && num <= this.MaxMissing)
		{
			foreach (TextRecord labels2 in this.Conditions)
			{
				if (labels2 != null)
				{
					// The indexer throws KeyNotFoundException for an unknown summary, and it needs
					// icons to be built by LoadContent first.
					WeatherIconPanel.icons[labels2.GetSummary()].LoadContent(content);
				}
			}
		}
		// For example, with three locations, one null entry and MaxMissing 0, no icons load and
		// the result is false.
		return num <= this.MaxMissing;
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		this.InitializeIcons();
	}

	protected static WeatherIcon GetIcon(string iconName)
	{
		if (!WeatherIconPanel.icons.ContainsKey(iconName))
		{
			throw new ArgumentException("The supplied icon name \"" + iconName + "\" is not valid.");
		}
		return WeatherIconPanel.icons[iconName];
	}

	private void InitializeIcons()
	{
		// The dictionary is built once for all panels; Add would throw on a repeated key, so each
		// name appears once.
		if (WeatherIconPanel.icons == null)
		{
			WeatherIconPanel.icons = new Dictionary<string, WeatherIcon>();
			WeatherIconPanel.icons.Add("BlowSnow", new WeatherIcon("BlowSnow", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("Clear0", new WeatherIcon("Clear0", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("Clear1", new WeatherIcon("Clear1", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Cloudy", new WeatherIcon("Cloudy", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("Fog", new WeatherIcon("Fog", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("FreezingRain", new WeatherIcon("FreezingRain", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Haze0", new WeatherIcon("Haze0", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("Haze1", new WeatherIcon("Haze1", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("IsolatedTStorms", new WeatherIcon("IsolatedTStorms", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Mix", new WeatherIcon("Mix", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("MostlyCloudy0", new WeatherIcon("MostlyCloudy0", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("MostlyCloudy1", new WeatherIcon("MostlyCloudy1", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("PartlyCloudy0", new WeatherIcon("PartlyCloudy0", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("PartlyCloudy1", new WeatherIcon("PartlyCloudy1", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Rain", new WeatherIcon("Rain", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("RainSnow", new WeatherIcon("RainSnow", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("ScatShowers", new WeatherIcon("ScatShowers", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("ScatSnowShowers", new WeatherIcon("ScatSnowShowers", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("ScatTStorms", new WeatherIcon("ScatTStorms", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Showers", new WeatherIcon("Showers", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Sleet", new WeatherIcon("Sleet", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("SleetIce", new WeatherIcon("SleetIce", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("SleetRain", new WeatherIcon("SleetRain", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("SleetSnow", new WeatherIcon("SleetSnow", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Snow", new WeatherIcon("Snow", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("SnowIce", new WeatherIcon("SnowIce", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("SnowShowers", new WeatherIcon("SnowShowers", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("Thunder", new WeatherIcon("Thunder", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("ThunderSnow", new WeatherIcon("ThunderSnow", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("TStorm", new WeatherIcon("TStorm", Vector2.Zero, true));
			WeatherIconPanel.icons.Add("Windy", new WeatherIcon("Windy", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("WindySnow", new WeatherIcon("WindySnow", Vector2.Zero, false));
			WeatherIconPanel.icons.Add("WindySunny", new WeatherIcon("WindySunny", Vector2.Zero, true));
		}
	}

	protected bool IsDaytime;

	protected TextRecord[] Conditions;

	private static Dictionary<string, WeatherIcon> icons;

	/// <summary>
	/// The default of 0 means a single missing entry makes LoadConditions return false.
	/// </summary>
	protected int MaxMissing;

	protected string ParseError = string.Empty;

	/// <summary>
	/// When this is false, icon loading is skipped, but the missing-entry check still decides the
	/// result.
	/// </summary>
	protected bool ShowIcons = true;

	private sealed class ConditionCollector
	{
		public void AddCondition(Location location)
		{
			// conditions must be assigned before ForEach calls this, which LoadConditions does.
			this.conditions.Add(location.GetZoneForecast());
		}

		public List<ZoneForecast> conditions;
	}
}
