/*
 * Draws an integer with a SpriteFont glyph by glyph from cached digit strings, without building a
 * number string per call, and returns the pen position after the last glyph. The digit and width
 * buffers are static and reused by every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Globalization;

public static class SpriteBatchNumberExtensions {
	public static Vector2 DrawInteger(this SpriteBatch spriteBatch, SpriteFont spriteFont, int value, Vector2 position, Color color) {
		if (spriteBatch == null) {
			throw new ArgumentNullException("spriteBatch");
		}
		if (spriteFont == null) {
			throw new ArgumentNullException("spriteFont");
		}
		Vector2 nextPosition = position;
		// int.MinValue can't be negated without overflow, so it is drawn from a precomputed
		// invariant-culture string.
		if (value == int.MinValue) {
			nextPosition.X += spriteFont.MeasureString(SpriteBatchNumberExtensions.minValueText).X;
			spriteBatch.DrawString(spriteFont, SpriteBatchNumberExtensions.minValueText, position, color);
			position = nextPosition;
		} else {
			if (value < 0) {
				nextPosition.X += spriteFont.MeasureString("-").X;
				spriteBatch.DrawString(spriteFont, "-", position, color);
				value = -value;
				position = nextPosition;
			}
			int count = 0;
			// Digits come out least significant first, and the do-while makes zero still yield one
			// digit "0". Ten slots suffice because an int's largest magnitude has ten digits.
			do {
				int digit = value % 10;
				value /= 10;
				SpriteBatchNumberExtensions.digitBuffer[count] = SpriteBatchNumberExtensions.digits[digit];
				SpriteBatchNumberExtensions.widthBuffer[count] = spriteFont.MeasureString(SpriteBatchNumberExtensions.digits[digit]).X;
				count++;
			} while (value > 0);
			// Digits are drawn in reverse to restore their order: 305 is stored as 5, 0, 3 and
			// drawn as 3, 0, 5, each advancing the pen by its measured width.
			for (int i = count - 1; i >= 0; i--) {
				nextPosition.X += SpriteBatchNumberExtensions.widthBuffer[i];
				spriteBatch.DrawString(spriteFont, SpriteBatchNumberExtensions.digitBuffer[i], position, color);
				position = nextPosition;
			}
		}
		return position;
	}

	private static string[] digits = new string[] {
		"0",
		"1",
		"2",
		"3",
		"4",
		"5",
		"6",
		"7",
		"8",
		"9"
	};

	private static string[] digitBuffer = new string[10];

	private static float[] widthBuffer = new float[10];

	private static readonly string minValueText = int.MinValue.ToString(CultureInfo.InvariantCulture);
}
