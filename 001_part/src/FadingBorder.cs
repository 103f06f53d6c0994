/*
 * Draws a rectangle, either filled or as four 3-pixel edges, by stretching a 1×1 white texture
 * tinted with CurrentColor, and can fade that colour's alpha in or out over time. The static
 * SharedDevice must be set with SetGraphicsDevice before LoadContent builds the texture, and
 * LoadContent must run before Draw. StartFade installs an Interpolator that Update then steps each
 * frame. The bounds setters change only Bounds, so UpdateEdges has to follow them before edge-only
 * drawing reflects the change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class FadingBorder : VisualElement
{
	/// <summary>
	/// Created in LoadContent and stretched by every Draw call.
	/// </summary>
	private Texture2D pixel;

	protected Microsoft.Xna.Framework.Color CurrentColor;

	private Microsoft.Xna.Framework.Color baseColor;

	protected Microsoft.Xna.Framework.Rectangle Bounds;

	/// <summary>
	/// Shared by every instance and set through SetGraphicsDevice.
	/// </summary>
	protected static GraphicsDevice SharedDevice;

	private Microsoft.Xna.Framework.Rectangle leftEdge;

	private Microsoft.Xna.Framework.Rectangle rightEdge;

	private Microsoft.Xna.Framework.Rectangle topEdge;

	private Microsoft.Xna.Framework.Rectangle bottomEdge;

	private bool edgesOnly;

	private bool visible;

	private Interpolator<Vector4> fade;

	public FadingBorder(Microsoft.Xna.Framework.Rectangle bounds, Microsoft.Xna.Framework.Color initialColor)
	{
		Microsoft.Xna.Framework.Color color = (baseColor = initialColor);
		CurrentColor = color;
		Bounds = bounds;
		visible = true;
		// Edges are 3 pixels thick. For bounds (10,20,100,50), the right edge starts at x 110,
		// just outside the rectangle. The bottom edge sits at y 70 and spans 103 pixels, so it
		// also covers the corner under the right edge.
		leftEdge = new Microsoft.Xna.Framework.Rectangle(bounds.X, bounds.Y, 3, bounds.Height);
		rightEdge = new Microsoft.Xna.Framework.Rectangle(bounds.X + bounds.Width, bounds.Y, 3, bounds.Height);
		topEdge = new Microsoft.Xna.Framework.Rectangle(bounds.X, bounds.Y, bounds.Width, 3);
		bottomEdge = new Microsoft.Xna.Framework.Rectangle(bounds.X, bounds.Y + bounds.Height, bounds.Width + 3, 3);
	}

	public override void LoadContent(ContentManager contentManager)
	{
		pixel = new Texture2D(SharedDevice, 1, 1);
		// uint.MaxValue sets every channel to 255, giving an opaque white pixel, so the tint
		// passed to Draw appears unchanged.
		uint[] data = new uint[1] { uint.MaxValue };
		pixel.SetData(data);
	}

	public override void Update(double elapsed)
	{
		if (fade != null)
		{
			// Once a fade exists, this rewrites CurrentColor on every Update, so a value given to
			// SetColor is replaced on the next frame.
			CurrentColor = new Microsoft.Xna.Framework.Color(fade.Step(elapsed, CurrentColor.ToVector4()));
		}
	}

	public void StartFade(bool fadeIn, double duration)
	{
		if (fadeIn)
		{
			// Both directions keep baseColor's RGB and move only alpha along a smooth-step curve.
			// Fading in zeroes alpha at once, so the border is hidden even before the first
			// Update.
			fade = new Interpolator<Vector4>(new Vector4(baseColor.ToVector3(), 0f), baseColor.ToVector4(), Vector4.SmoothStep, duration);
			CurrentColor.A = 0;
		}
		else
		{
			fade = new Interpolator<Vector4>(baseColor.ToVector4(), new Vector4(baseColor.ToVector3(), 0f), Vector4.SmoothStep, duration);
		}
	}

	public Microsoft.Xna.Framework.Color GetColor()
	{
		return CurrentColor;
	}

	public void SetColor(Microsoft.Xna.Framework.Color color)
	{
		CurrentColor = color;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public bool IsEdgesOnly()
	{
		return edgesOnly;
	}

	public void SetEdgesOnly(bool value)
	{
		edgesOnly = value;
	}

	public static GraphicsDevice GetGraphicsDevice()
	{
		return SharedDevice;
	}

	public static void SetGraphicsDevice(GraphicsDevice graphicsDevice)
	{
		SharedDevice = graphicsDevice;
	}

	public Microsoft.Xna.Framework.Rectangle GetBounds()
	{
		return Bounds;
	}

	/// <summary>
	/// Like the other bounds setters, this leaves the edge rectangles untouched until UpdateEdges
	/// runs.
	/// </summary>
	public void SetBounds(Microsoft.Xna.Framework.Rectangle bounds)
	{
		Bounds = bounds;
	}

	public int GetWidth()
	{
		return Bounds.Width;
	}

	public void SetWidth(int value)
	{
		Bounds.Width = value;
	}

	public int GetHeight()
	{
		return Bounds.Height;
	}

	public void SetHeight(int value)
	{
		Bounds.Height = value;
	}

	public int GetX()
	{
		return Bounds.X;
	}

	public void SetX(int value)
	{
		Bounds.X = value;
	}

	public int GetY()
	{
		return Bounds.Y;
	}

	public void SetY(int value)
	{
		Bounds.Y = value;
	}

	/// <summary>
	/// Rewrites only positions and lengths from Bounds, so the 3-pixel thickness set in the
	/// constructor is kept.
	/// </summary>
	public void UpdateEdges()
	{
		leftEdge.X = Bounds.X;
		leftEdge.Y = Bounds.Y;
		leftEdge.Height = Bounds.Height;
		rightEdge.X = Bounds.X + Bounds.Width;
		rightEdge.Y = Bounds.Y;
		rightEdge.Height = Bounds.Height;
		topEdge.X = Bounds.X;
		topEdge.Y = Bounds.Y;
		topEdge.Width = Bounds.Width;
		bottomEdge.X = Bounds.X;
		bottomEdge.Y = Bounds.Y + Bounds.Height;
		bottomEdge.Width = Bounds.Width + 3;
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		if (visible)
		{
			// Filled mode draws all of Bounds and returns; edge mode draws the four edge
			// rectangles instead.
			if (!edgesOnly)
			{
				spriteBatch.Draw(pixel, Bounds, CurrentColor);
				return;
			}
			spriteBatch.Draw(pixel, topEdge, CurrentColor);
			spriteBatch.Draw(pixel, bottomEdge, CurrentColor);
			spriteBatch.Draw(pixel, leftEdge, CurrentColor);
			spriteBatch.Draw(pixel, rightEdge, CurrentColor);
		}
	}
}
