/*
 * Builds a regional map screen in either observation or forecast mode. LoadContent decodes the
 * regional map image into a texture layer placed right after the banner. It then adds one weather
 * icon per city, each at the city's coordinates shifted by the map offset. In observation mode the
 * icon follows the city's current cloud cover and shows its rounded temperature. In forecast mode
 * only cities whose astro flag is off are listed, and icons come from the loaded conditions with
 * their key as value. A city with no usable data gets an empty icon carrying just its name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

internal sealed class RegionalForecastScreen : WeatherIconPanel
{
	/// <summary>
	/// Forecast mode titles the screen "Forecast for" with an empty subtitle and runs 14 seconds'
	/// worth of duration; observation mode runs 11.
	/// </summary>
	public RegionalForecastScreen(bool forecast) : base(forecast ? "Forecast for" : "Regional", forecast ? string.Empty : "Observations")
	{
		this.isForecast = forecast;
		this.backgroundLayer.SetVisible(false);
		this.MaxMissing = 2;
		this.lineOpacity[0] = -1f;
		this.lineOpacity[1] = -1.19f;
		this.duration = (forecast ? 14.0 : 11.0);
		this.linePositions[0] = new Vector2(160f, 21f);
		this.linePositions[1] = new Vector2(160f, 50f);
	}

	private void LoadLocationIcons(ContentManager content)
	{
		List<Location> list;
		if (!this.isForecast)
		{
			list = DrawHelper.Data.RegionalCities.AsList();
		}
		else
		{
			CloneableList<Location> allLocations = DrawHelper.Data.RegionalCities;
			Predicate<Location> predicate;
			// The filter delegate is created on first use and kept in a static field for later
			// loads.
			if ((predicate = RegionalForecastScreen.astroDisabledFilter) == null)
			{
				predicate = (RegionalForecastScreen.astroDisabledFilter = new Predicate<Location>(RegionalForecastScreen.IsAstroDisabled));
			}
			list = allLocations.FindAll(predicate);
		}
		this.locations = list;
		bool flag = false;
		if (this.isForecast)
		{
			// flag is true when LoadConditions fails, which sends every forecast icon to the empty
			// fallback; the parse error text fills the second title line.
			flag = !base.LoadConditions(this.locations, content);
			this.lines[1] = this.ParseError;
			this.linePositions[0] = new Vector2(167f, 24f);
			this.linePositions[1] = new Vector2(167f, 52f);
			this.lineOpacity[0] = -1.07f;
			this.lineOpacity[1] = -0.19f;
		}
		for (int i = 0; i < this.locations.Count; i++)
		{
			this.currentLocation = this.locations[i];
			WeatherIcon icon;
			if (this.isForecast)
			{
				// Conditions[i] is read at the same index as locations[i], so both lists must line
				// up entry for entry.
				if (!flag && this.Conditions[i] != null)
				{
					icon = WeatherIconPanel.GetIcon(this.Conditions[i].GetSummary()).CloneWeatherIcon();
					icon.SetLabel(this.currentLocation.GetName());
					icon.SetValue(this.Conditions[i].GetKey());
					icon.SetPosition(this.currentLocation.GetCoordinates() + RegionalForecastScreen.mapOffset);
				}
				else
				{
					icon = new WeatherIcon(null, this.currentLocation.GetCoordinates() + RegionalForecastScreen.mapOffset, false);
					icon.SetLabel(this.currentLocation.GetName());
					icon.SetValue(string.Empty);
				}
			}
			else if (this.currentLocation.GetObservation().IsDataAvailable())
			{
				if (this.currentLocation.GetObservation().HasCloudLayer())
				{
					try
					{
						icon = WeatherIconPanel.GetIcon(this.currentLocation.AdjustCodeSuffix(this.currentLocation.GetObservation().GetCloudCoverAltitude())).CloneWeatherIcon();
					}
					catch (ApplicationException)
					{
						icon = new WeatherIcon(null, this.currentLocation.GetCoordinates(), false);
					}
				}
				else
				{
					icon = new WeatherIcon(null, this.currentLocation.GetCoordinates(), false);
				}
				icon.LoadContent(content);
				icon.SetLabel(this.currentLocation.GetName());
				// The value is empty when the report has no temperature, otherwise the rounded
				// value formatted with DrawHelper.Culture.
				icon.SetValue(this.currentLocation.GetObservation().HasTemperature() ? this.currentLocation.GetObservation().GetTemperatureRounded().ToString(DrawHelper.Culture) : string.Empty);
				icon.SetPosition(this.currentLocation.GetCoordinates() + RegionalForecastScreen.mapOffset);
			}
			else
			{
				// A city without observation data gets a label but no value.
				icon = new WeatherIcon(null, this.currentLocation.GetCoordinates() + RegionalForecastScreen.mapOffset, false);
				icon.SetLabel(this.currentLocation.GetName());
			}
			icon.LoadContent(content);
			this.layers.AddLast(icon);
		}
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		this.mapLayer = new TiledSprite(Texture2D.FromStream(BannerScene.GraphicsDevice, DrawHelper.ImageToStream(DrawHelper.Data.RegionalMap, ImageFormat.Png)), RegionalForecastScreen.mapOffset);
		this.layers.AddAfter(this.layers.Find(this.bannerLayer), this.mapLayer);
		this.LoadLocationIcons(content);
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		// Glyph spacing is tightened on every draw, before the base draws the screen.
		this.font.Spacing = -2.5f;
		base.Draw(spriteBatch);
	}

	private static bool IsAstroDisabled(Location location)
	{
		return !location.GetAstroEnabled();
	}

	private bool isForecast;

	private TiledSprite mapLayer;

	private List<Location> locations;

	private Location currentLocation;

	private static Predicate<Location> astroDisabledFilter;

	/// <summary>
	/// Shifts the map and icons down 90 px, so a city at (100, 50) is drawn at (100, 140).
	/// </summary>
	private static Vector2 mapOffset = new Vector2(0f, 90f);
}
