/*
 * Draws a three-line label with an extra value string placed between the first line and the other
 * two columns. The constructors store the scales, value text and column offsets. LoadContent then
 * turns those offsets into vectors, so it must run before Draw. Draw draws the base lines and then
 * the value at the rounded position plus the value offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class ScoreRow : ThreeLineLabel {
	public ScoreRow(Vector2 position, string firstText, string value, string secondText, string thirdText, string fontName, float firstScale, float valueTextScale, float secondScale, float thirdScale, int secondColumn, int thirdColumn)
		: base(position, firstText, secondText, thirdText, DrawHelper.TextColor, fontName) {
		firstLineScale = firstScale;
		valueScale = valueTextScale;
		secondLineScale = secondScale;
		thirdLineScale = thirdScale;
		// A null value becomes an empty string, so Draw never gets a null text.
		valueText = value ?? string.Empty;
		secondColumnOffset = secondColumn;
		thirdColumnOffset = thirdColumn;
	}

	/// <summary>
	/// Forwards to the full constructor with a fixed font and one fixed scale for both the first
	/// line and the value.
	/// </summary>
	public ScoreRow(Vector2 position, string firstText, string value, string secondText, string thirdText, float secondScale, float thirdScale, int secondColumn, int thirdColumn)
		: this(position, firstText, value, secondText, thirdText, "Star4000LargeCompressedA", -0.5714286f, -0.5714286f, secondScale, thirdScale, secondColumn, thirdColumn) {
	}

	public override void Draw(SpriteBatch spriteBatch) {
		base.Draw(spriteBatch);
		DrawHelper.DrawText(spriteBatch, valueText, font, DrawHelper.RoundPosition(GetPosition() + valueOffset), valueScale, textColor, false);
	}

	/// <summary>
	/// Overrides with nothing, so the base Update is not run for this row.
	/// </summary>
	public override void Update(double elapsed) {
	}

	public override void LoadContent(ContentManager contentManager) {
		base.LoadContent(contentManager);
		// The value sits 161 pixels to the right of position, and the column offsets are added to
		// it; for example, with position.X at 10 and secondColumn at 100, the second column
		// starts at x 271.
		valueOffset = new Vector2(position.X + 161f, 0f);
		secondLineOffset = new Vector2(valueOffset.X + secondColumnOffset, 0f);
		thirdLineOffset = new Vector2(valueOffset.X + thirdColumnOffset, 0f);
	}

	private string valueText;
	private float valueScale;
	private int secondColumnOffset;
	private int thirdColumnOffset;
	private Vector2 valueOffset;
}
