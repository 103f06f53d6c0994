/*
 * Draws a solid or outlined rectangle by stretching a 1×1 white texture, tinted with a current
 * color that can fade in or out over time. The graphics device is shared by all instances and must
 * be set through SetGraphicsDevice before LoadContent creates the pixel. The constructor computes
 * the four edge rectangles from the bounds, and after that only UpdateEdges recomputes them, so a
 * caller that moves or resizes an outlined box must call it afterwards. StartFade installs a
 * transition, and Update samples it each frame to replace the current color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal class FadingBox : ScreenElement
{
    private Texture2D pixel;
    protected Color currentColor;
    /// <summary>
    /// Color that the fades run between; SetColor changes only currentColor.
    /// </summary>
    private Color baseColor;
    protected Rectangle bounds;
    protected static GraphicsDevice graphicsDevice;
    private Rectangle leftEdge;
    private Rectangle rightEdge;
    private Rectangle topEdge;
    private Rectangle bottomEdge;
    private bool outlined;
    private bool visible;
    /// <summary>
    /// Stays null until StartFade is called; while it is null, Update leaves the color unchanged.
    /// </summary>
    private Transition<Vector4> fade;

    public FadingBox(Rectangle rectangle, Color color)
	{
		this.baseColor = color;
		this.currentColor = color;
		this.bounds = rectangle;
		this.visible = true;
		// Edges are 3 pixels thick; the right and bottom edges start just outside the bounds, and
		// the bottom edge is 3 pixels wider so it fills the lower right corner.
		this.leftEdge = new Rectangle(rectangle.X, rectangle.Y, 3, rectangle.Height);
		this.rightEdge = new Rectangle(rectangle.X + rectangle.Width, rectangle.Y, 3, rectangle.Height);
		this.topEdge = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, 3);
		this.bottomEdge = new Rectangle(rectangle.X, rectangle.Y + rectangle.Height, rectangle.Width + 3, 3);
	}

	public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
	{
		// Needs the static device set beforehand; the white pixel takes its tint and size at draw
		// time.
		this.pixel = new Texture2D(graphicsDevice, 1, 1);
		uint[] array = new uint[]
		{
			Color.White.PackedValue
		};
		this.pixel.SetData<uint>(array);
	}

	public override void Update(double elapsed)
	{
		if (this.fade != null)
		{
			// The transition gets the elapsed time and the current color as a vector, and its
			// result becomes the new color.
			this.currentColor = new Color(this.fade.GetValue(elapsed, this.currentColor.ToVector4()));
		}
	}

	public void StartFade(bool fadeIn, double duration)
	{
		if (fadeIn)
		{
			// Fades from the base color at zero alpha up to the full base color, eased with
			// SmoothStep.
			this.fade = new Transition<Vector4>(new Vector4(this.baseColor.ToVector3(), 0f), this.baseColor.ToVector4(), new Transition<Vector4>.TwoPointInterpolator(Vector4.SmoothStep), duration);
			// Alpha is set to zero right away so the box is not drawn opaque before the first
			// Update.
			this.currentColor.A = 0;
			return;
		}
		// Fade-out runs the same path backwards, from the full base color down to zero alpha.
		this.fade = new Transition<Vector4>(this.baseColor.ToVector4(), new Vector4(this.baseColor.ToVector3(), 0f), new Transition<Vector4>.TwoPointInterpolator(Vector4.SmoothStep), duration);
	}

	public Color GetColor()
	{
		return this.currentColor;
	}

	public void SetColor(Color color)
	{
		this.currentColor = color;
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool IsOutlined()
	{
		return this.outlined;
	}

	public void SetOutlined(bool value)
	{
		this.outlined = value;
	}

	public static GraphicsDevice GetGraphicsDevice()
	{
		return FadingBox.graphicsDevice;
	}

	public static void SetGraphicsDevice(GraphicsDevice device)
	{
		FadingBox.graphicsDevice = device;
	}

	public Rectangle GetBounds()
	{
		return this.bounds;
	}

	public void SetBounds(Rectangle rectangle)
	{
		// These setters change only the bounds; call UpdateEdges so that outlined drawing follows
		// the change.
		this.bounds = rectangle;
	}

	public int GetWidth()
	{
		return this.bounds.Width;
	}

	public void SetWidth(int value)
	{
		this.bounds.Width = value;
	}

	public int GetHeight()
	{
		return this.bounds.Height;
	}

	public void SetHeight(int value)
	{
		this.bounds.Height = value;
	}

	public int GetX()
	{
		return this.bounds.X;
	}

	public void SetX(int value)
	{
		this.bounds.X = value;
	}

	public int GetY()
	{
		return this.bounds.Y;
	}

	public void SetY(int value)
	{
		this.bounds.Y = value;
	}

	public void UpdateEdges()
	{
		this.leftEdge.X = this.bounds.X;
		this.leftEdge.Y = this.bounds.Y;
		this.leftEdge.Height = this.bounds.Height;
		this.rightEdge.X = this.bounds.X + this.bounds.Width;
		this.rightEdge.Y = this.bounds.Y;
		this.rightEdge.Height = this.bounds.Height;
		this.topEdge.X = this.bounds.X;
		this.topEdge.Y = this.bounds.Y;
		this.topEdge.Width = this.bounds.Width;
		this.bottomEdge.X = this.bounds.X;
		this.bottomEdge.Y = this.bounds.Y + this.bounds.Height;
		// Keeps the same extra 3 pixels as the constructor so the corner stays filled.
		this.bottomEdge.Width = this.bounds.Width + 3;
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		if (this.visible)
		{
			// Filled mode draws the whole bounds; outlined mode draws the four edge strips
			// instead.
			if (!this.outlined)
			{
				spriteBatch.Draw(this.pixel, this.bounds, this.currentColor);
				return;
			}
			spriteBatch.Draw(this.pixel, this.topEdge, this.currentColor);
			spriteBatch.Draw(this.pixel, this.bottomEdge, this.currentColor);
			spriteBatch.Draw(this.pixel, this.leftEdge, this.currentColor);
			spriteBatch.Draw(this.pixel, this.rightEdge, this.currentColor);
		}
	}
}
