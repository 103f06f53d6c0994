/*
 * Shows a "NOW AT" heading for the current station over a replacement background gradient. Below
 * it, seven rows of text give condition, temperature, humidity, pressure, wind, visibility and
 * precipitation. That text is rendered once into an off-screen target on the first draw that finds
 * data and no target yet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

internal sealed class NowAtConditionsScreen : CurrentConditionsScreen
{
	public NowAtConditionsScreen()
	{
		this.lines[1] = string.Empty;
		// The zone name is upper-cased, so a zone "Metro" gives "NOW AT METRO".
		this.lines[0] = "NOW AT " + this.CurrentStation.GetZoneName().ToUpper();
		this.linesVisible = false;
		this.finished = true;
		this.linePositions[0] = new Vector2(180f, 32f);
		this.lineColors[0] = DrawHelper.TextColor;
		this.lineOpacity[0] = LayeredScreen.TextScale;
		this.fontAsset = "Star4000A";
		// The node after the old background is captured before removal so the new gradient lands
		// in the same layer slot; after Remove, Find would no longer locate it.
		LinkedListNode<ScreenElement> next = this.layers.Find(this.backgroundLayer).Next;
		this.layers.Remove(this.backgroundLayer);
		this.backgroundLayer = new TiledSprite("Layers/1990-91backgroundgradient", new Vector2(0f, 0f));
		this.layers.AddBefore(next, this.backgroundLayer);
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		// With no observation data, nothing is drawn beyond the base layers.
		if (this.CurrentStation.GetObservation().IsDataAvailable() && this.renderTarget == null)
		{
			base.BeginTargetDraw(spriteBatch);
			// Rows start at (70, 102) and step 40 px, so the seventh, precipitation, sits at Y
			// 342.
			Vector2 vector = new Vector2(70f, 102f);
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetConditionText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetTemperatureText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetHumidityText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetPressureText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetWindText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetVisibilityText(this.CurrentStation.GetObservation()), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			vector.Y += 40f;
			// Unlike the other rows, precipitation text is built from the whole station rather
			// than its observation report.
			DrawHelper.DrawText(spriteBatch, ConditionsTicker.GetPrecipitationText(this.CurrentStation), this.font, vector, LayeredScreen.TextScale, DrawHelper.TextColor, false);
			base.EndTargetDraw(spriteBatch);
			// After the target is ended, the renderTarget check gates the second pass, and the
			// base draw shows the cached target.
			this.Draw(spriteBatch);
		}
	}
}
