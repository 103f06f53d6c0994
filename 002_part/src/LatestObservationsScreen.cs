/*
 * Builds a text table of the latest observations, with one fixed-width row per observation city,
 * and draws it under a column header. LoadContent loads the header font and calls BuildRows before
 * the base content loads. Draw renders the header and rows once into a render target and then
 * draws again through the base screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class LatestObservationsScreen : LayeredScreen
{
	private static SpriteFont headerFont;

	private static Vector2 headerPosition;

	/// <summary>
	/// Row positions are static and built only once: seven rows from (70, 108) down in 40-pixel
	/// steps, so the seventh row sits at y = 348.
	/// </summary>
	private static List<Vector2> rowPositions;

	private static List<string> rows;

	private int nameLength;

	private int padding;

	private string row;

	private string windDirection;

	private string windSpeed;

	private Location station;

	private MetarReport report;

	public LatestObservationsScreen() : base("Latest Observations", string.Empty)
	{
		linePositions[0] = new Vector2(linePositions[0].X - 11f, 37f);
		lineOpacity[0] = 0.7f;
		duration = 14.0;
		fontAsset = "Star4000ANoKern";
	}

	public void BuildRows()
	{
		rows = new List<string>();
		Vector2 origin = new Vector2(70f, 108f);
		if (rowPositions == null)
		{
			rowPositions = new List<Vector2>();
			for (int i = 0; i < 7; i++)
			{
				rowPositions.Add(new Vector2(origin.X, origin.Y + i * 40f));
			}
		}
		headerPosition = new Vector2(origin.X, 91f);
		for (int j = 0; j < DrawHelper.Data.ObservationCities.Count; j++)
		{
			station = DrawHelper.Data.ObservationCities[j];
			report = station.GetObservation();
			// The columns are: name cut or padded to 14 characters, temperature right-aligned in 3
			// characters plus a space, cloud cover padded to 10, then wind.
			nameLength = Math.Min(station.GetName().Length, 14);
			row = station.GetName().Substring(0, nameLength).PadRight(14);
			if (report.HasUsableData())
			{
				row += (report.HasTemperature() ? (report.GetTemperatureRounded().ToString(DrawHelper.Culture).PadLeft(3) + " ") : "    ");
				row += (report.HasCloudLayer() ? report.GetCloudCoverExtent().PadRight(10) : "          ");
				// When the report has no wind speed, nothing is appended after the cloud column.
				if (report.HasWindSpeed())
				{
					if (report.IsWindVariable())
					{
						windDirection = "Calm";
						windSpeed = string.Empty;
					}
					else
					{
						windDirection = report.GetWindDirection();
						// At speeds above 9, a three-letter direction is replaced by the result of
						// GetWindDirectionCardinal.
						if (report.GetWindSpeedRounded() > 9 && windDirection.Length == 3)
						{
							windDirection = report.GetWindDirectionCardinal();
						}
						windSpeed = report.GetWindSpeedRounded().ToString(DrawHelper.Culture);
						// Spaces after the direction fill the wind text to 4 characters. "N" with
						// speed 5 gives padding 2, so "N  5"; "SW" with 12 gives 0 and stays
						// "SW12".
						padding = 4 - (windDirection.Length + windSpeed.Length);
						if (padding > 0)
						{
							windDirection = windDirection.PadRight(padding + windDirection.Length);
						}
					}
					row = row + windDirection + windSpeed;
				}
			}
			else
			{
				row += "    No Report";
			}
			rows.Add(row);
		}
	}

	public override void LoadContent(ContentManager contentManager)
	{
		headerFont = contentManager.Load<SpriteFont>("Star4000SmallA");
		BuildRows();
		base.LoadContent(contentManager);
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		// Content is drawn into the render target only while none exists. The final Draw call then
		// shows it through base.Draw, and the null check stops further redraws once the target is
		// set.
		if (renderTarget == null)
		{
			BeginTargetDraw(spriteBatch);
			DrawHelper.DrawText(spriteBatch, "               °f weather   wind", headerFont, headerPosition, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			for (int i = 0; i < rows.Count; i++)
			{
				DrawHelper.DrawText(spriteBatch, rows[i], LayeredScreen.BodyFont, rowPositions[i], LayeredScreen.TextScale, DrawHelper.TextColor, false);
			}
			EndTargetDraw(spriteBatch);
			Draw(spriteBatch);
		}
	}
}
