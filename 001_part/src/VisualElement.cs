/*
 * Abstract base: every element loads content, updates with elapsed time, and draws.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal abstract class VisualElement
{
	public abstract void Draw(SpriteBatch spriteBatch);

	public abstract void Update(double elapsed);

	public abstract void LoadContent(ContentManager contentManager);
}
