/*
 * Abstract base that makes every screen element load content, update by elapsed time, and draw.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public abstract class ScreenElement
{
	public abstract void Draw(SpriteBatch spriteBatch);

	public abstract void Update(double elapsed);

	public abstract void LoadContent(ContentManager content);
}
