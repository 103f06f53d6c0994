/*
 * Shows the extended forecast as three ForecastPanels side by side, or a "Temporarily Unavailable"
 * message when the home city's zone forecast needs an update or throws ResourceException.
 * LoadContent decides availability and builds the panels before the base content loads, and Draw
 * adds the message on top of the base drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class ExtendedForecastScreen : ScreenPanel
{
	private bool isUnavailable;

	private static Vector2 unavailablePosition = new Vector2(147f, 213f);

	public ExtendedForecastScreen() : base(DrawHelper.Data.ExtendedTitle, "Extended Forecast")
	{
		linesVisible = false;
		duration = 23.0;
		lineColors[0] = DrawHelper.TextColor;
		lineColors[1] = DrawHelper.HighlightColor;
		linePositions[0] = new Vector2(155f, 23f);
		linePositions[1] = new Vector2(155f, 50f);
		lineOpacity[0] = -0.767f;
		lineOpacity[1] = -1.037f;
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		if (isUnavailable)
		{
			font.Spacing = -0.6f;
			DrawHelper.DrawText(spriteBatch, "Temporarily Unavailable", font, unavailablePosition, -0.6f, DrawHelper.TextColor, false);
		}
	}

	public override void LoadContent(ContentManager contentManager)
	{
		TextRecord[] periods = null;
		isUnavailable = DrawHelper.Data.HomeCity.GetZoneForecast().NeedsUpdate();
		try
		{
			if (!isUnavailable)
			{
				periods = DrawHelper.Data.HomeCity.GetZoneForecast().GetForecastPeriods();
			}
		}
		catch (ResourceException)
		{
			isUnavailable = true;
		}
		finally
		{
			// The three panels sit 194 pixels apart at x = 38, 232 and 426. Each is inserted ahead
			// of the thumbnail layer when one exists, else ahead of the banner layer, and receives
			// null instead of a period when the forecast is unavailable.
			for (int i = 0; i < 3; i++)
			{
				layers.AddBefore((Thumbnail == null) ? layers.Find(bannerLayer) : layers.Find(Thumbnail), new ForecastPanel(new Vector2(38f + (float)i * 194f, 100f), isUnavailable ? null : periods[i]));
			}
		}
		base.LoadContent(contentManager);
	}
}
