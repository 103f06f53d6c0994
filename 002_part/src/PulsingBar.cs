/*
 * Shows a progress bar whose width is a percentage of a maximum width and whose color sweeps back
 * and forth between two colors, inside an outline box drawn in the second color. The bar starts at
 * zero width, and SetPercent sets its width. Update blends the color in a straight line from one
 * color to the other over each pulse, then swaps the pair so the next pulse runs in reverse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class PulsingBar : FadingBox
{
    private int maxWidth;
    private int percent;
    private double pulseDuration = 0.75;
    private FadingBox outline;
    private Color fromColor;
    private Color toColor;
    private double pulseTime;

    public PulsingBar(int x, int y, int width, int height, Color barColor, Color secondColor) : base(new Rectangle(x, y, 0, height), barColor)
	{
		// The outline sits 3 pixels up and to the left of the bar and is 3 pixels larger, so its
		// edges surround the bar.
		this.outline = new FadingBox(new Rectangle(x - 3, y - 3, width + 3, height + 3), secondColor);
		this.outline.SetOutlined(true);
		this.maxWidth = width;
		this.fromColor = barColor;
		this.toColor = secondColor;
		this.toColor = secondColor;
		this.percent = 0;
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		this.outline.LoadContent(content);
	}

	public override void Update(double elapsed)
	{
		base.Update(elapsed);
		this.pulseTime += elapsed;
		// When a pulse ends, the time resets and the two colors swap; no color is set on that
		// frame.
		if (this.pulseTime > this.pulseDuration)
		{
			this.pulseTime = 0.0;
			Color color = this.toColor;
			this.toColor = this.fromColor;
			this.fromColor = color;
			return;
		}
		// Halfway through a pulse, red going from 255 to 0 gives 255 − 255 × 0.5 = 127.5, which is
		// 0.5 after scaling to the 0 to 1 range.
		float progress = (float)this.pulseTime / (float)this.pulseDuration;
		float red = (float)(this.toColor.R - this.fromColor.R);
		float green = (float)(this.toColor.G - this.fromColor.G);
		float blue = (float)(this.toColor.B - this.fromColor.B);
		red = red * progress + (float)this.fromColor.R;
		green = green * progress + (float)this.fromColor.G;
		blue = blue * progress + (float)this.fromColor.B;
		red /= 255f;
		green /= 255f;
		blue /= 255f;
		this.SetColor(new Color(red, green, blue));
	}

	public int GetPercent()
	{
		return this.percent;
	}

	public void SetPercent(int value)
	{
		this.percent = value;
		if (this.percent > 100)
		{
			throw new ArgumentOutOfRangeException("Percent. (Value cannot be greater than 100)");
		}
		double fraction = (double)this.percent / 100.0;
		// With maxWidth 200 and 37 percent, the width becomes (int)(200 × 0.37) = 74.
		this.bounds.Width = (int)((double)this.maxWidth * fraction);
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		// The outline is drawn first so the bar is drawn on top of it.
		this.outline.Draw(spriteBatch);
		base.Draw(spriteBatch);
	}
}
