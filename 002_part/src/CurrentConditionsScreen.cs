/*
 * Wraps the raw observation reports of the primary and backup current-conditions cities into
 * body-font lines. When they are switched on, it draws those lines as a translucent red stack
 * under the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

internal abstract class CurrentConditionsScreen : LayeredScreen
{
	public CurrentConditionsScreen() : base("Current", "Conditions")
	{
		this.CurrentStation = DrawHelper.Data.CurrentConditionsCity;
		this.linePosition = new Vector2(0f, 327f);
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		string text = DrawHelper.Data.CurrentConditionsCity.GetObservation().GetRawReport() + " " + DrawHelper.Data.CurrentConditionsBackupCity.GetObservation().GetRawReport();
		// The combined text is paged into 638 by 200 boxes at 25 px per line, and only the first
		// page is kept.
		this.reportLines = DrawHelper.WrapToPages(text, LayeredScreen.BodyFont, 0f, new Vector2(638f, 200f), 25)[0];
	}

	protected void DrawConditionLines(SpriteBatch spriteBatch)
	{
		if (this.showLines)
		{
			// Y is reset on every draw, so lines start at 227 and step 25 px each, not piling up
			// across frames.
			this.linePosition.Y = 227f;
			for (int i = 0; i < this.reportLines.Count; i++)
			{
				spriteBatch.DrawString(LayeredScreen.BodyFont, this.reportLines[i], this.linePosition, new Color(235, 20, 20, 190));
				this.linePosition.Y += 25f;
			}
		}
	}

	public bool GetShowLines()
	{
		return this.showLines;
	}

	public void SetShowLines(bool value)
	{
		this.showLines = value;
	}

	protected Location CurrentStation;

	private List<string> reportLines;

	private Vector2 linePosition;

	private bool showLines;
}
