/*
 * Shared base for travel panels: sets a common duration, takes its city list from the global data,
 * and holds the row labels and static scroll settings used by subclasses.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal abstract class TravelPanelBase : WeatherIconPanel
{
	public TravelPanelBase(string title, string subtitle) : base(title, subtitle)
	{
		this.duration = 47.93333333333333;
		this.ForecastSlots = DrawHelper.Data.TravelCities;
		this.Rows = new List<ThreeLineLabel>();
	}

	protected static Microsoft.Xna.Framework.Vector2 ScrollVelocity;

	protected static Vector2 ScrollWrapOffset = new Vector2(0f, 289f);

	protected FadingBox HeaderBand;

	protected FadingBox FooterBand;

	protected CloneableList<Location> ForecastSlots;

	protected List<ThreeLineLabel> Rows;
}
