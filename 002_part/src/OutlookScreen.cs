/*
 * Shows a six-line "30 Day Outlook" text block built from DrawHelper.Data.OutlookMap. It holds a
 * heading, the centred period label, and the temperature and precipitation categories, separated
 * by blank lines.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class OutlookScreen : LayeredScreen
{
	private List<string> lines;

	private static SpriteFont textFont;

	private static Vector2 startPosition = new Vector2(70f, 128f);

	private static Vector2 lineSpacing = new Vector2(0f, 40f);

	private static Vector2 linePosition;

	public OutlookScreen() : base("Outlook", string.Empty)
	{
		linePositions[0] = new Vector2(167f, 37f);
		lines = new List<string>();
		duration = 9.0;
		lineOpacity[0] = -0.96f;
	}

	public override void LoadContent(ContentManager contentManager)
	{
		base.LoadContent(contentManager);
		textFont = contentManager.Load<SpriteFont>("Star4000A");
		string period = DrawHelper.Data.OutlookMap.GetPeriodLabel();
		lines.Add("        30 Day Outlook");
		// Centres the label within 32 characters by adding half the spare width as leading spaces.
		// A 12-character label gets (32 - 12) / 2 = 10 leading spaces.
		lines.Add(period.PadLeft(period.Length + (32 - period.Length) / 2));
		lines.Add(string.Empty);
		lines.Add("Temperatures:  " + DrawHelper.Data.OutlookMap.GetTemperatureCategory());
		lines.Add(string.Empty);
		lines.Add("Precipitation: " + DrawHelper.Data.OutlookMap.GetPrecipitationCategory());
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		// Lines are drawn once into the render target from (70, 128) in 40-pixel steps. The static
		// linePosition is reset first so each render starts at the top.
		if (renderTarget != null)
		{
			return;
		}
		OutlookScreen.linePosition = OutlookScreen.startPosition;
		BeginTargetDraw(spriteBatch);
		foreach (string line in lines)
		{
			DrawHelper.DrawText(spriteBatch, line, textFont, OutlookScreen.linePosition, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			OutlookScreen.linePosition += OutlookScreen.lineSpacing;
		}
		EndTargetDraw(spriteBatch);
		Draw(spriteBatch);
	}
}
