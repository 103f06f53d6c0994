using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Anything the host shows for a while: loaded once, then updated with the elapsed seconds and
/// drawn each frame.
/// </summary>
internal abstract class Scene
{
	/// <summary>
	/// Seconds since the scene started; Update adds to it before subclasses read it.
	/// </summary>
	protected double ElapsedTime;

	public virtual void LoadContent(ContentManager content)
	{
	}

	public virtual void Update(double elapsed)
	{
		this.ElapsedTime += elapsed;
	}

	public virtual void Draw(SpriteBatch spriteBatch)
	{
	}
}
