/*
 * Draws a three-line label in the highlight color, with a weather icon kept 267 pixels right of
 * and 7 pixels above the label position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class StarBadgeLabel : ThreeLineLabel {
	public StarBadgeLabel(Vector2 position, string firstText, WeatherIcon icon, string secondText, string thirdText)
		: base(position, firstText, secondText, thirdText, DrawHelper.HighlightColor, "Star4000LargeA") {
		weatherIcon = icon;
		iconOffset = new Vector2(267f, -7f);
		icon.SetPosition(position + iconOffset);
	}

	public override void Update(double elapsed) {
		// Only the icon is updated; the base Update isn't called.
		weatherIcon.Update(elapsed);
	}

	public override Vector2 GetPosition() {
		return base.GetPosition();
	}

	public override void SetPosition(Vector2 position) {
		base.SetPosition(position);
		// Moves the icon too, so it keeps the same offset it was given in the constructor.
		weatherIcon.SetPosition(iconOffset + position);
	}

	public override void Draw(SpriteBatch spriteBatch) {
		base.Draw(spriteBatch);
		weatherIcon.Draw(spriteBatch);
	}

	public override void LoadContent(ContentManager contentManager) {
		base.LoadContent(contentManager);
		// Right-aligns the second line to end at x 418 by subtracting its truncated width; a width
		// of 50.7 gives an offset of 368.
		secondLineOffset = new Vector2(418f - (int)font.MeasureString(secondLine).X, -1f);
		// The third line is right-aligned the same way, ending at x 481.
		thirdLineOffset = new Vector2(481f - (int)font.MeasureString(thirdLine).X, -1f);
		weatherIcon.LoadContent(contentManager);
	}

	private WeatherIcon weatherIcon;
	private Vector2 iconOffset;
}
