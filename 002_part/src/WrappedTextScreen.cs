/*
 * Base class for screens that show wrapped text as timed pages. Subclasses fill pages,
 * pageDuration and lastPageIndex. Update moves to the next page after pageDuration and drops the
 * render target, and Draw renders the current page into a new target. WrapLines turns paragraphs
 * into centred lines, optionally framed with stars.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal class WrappedTextScreen : LayeredScreen
{
	protected static TiledSprite noaaLogo;

	protected List<List<string>> pages;

	protected double pageDuration;

	protected bool hasNoData;

	protected double elapsedTime;

	protected int pageIndex;

	protected int lastPageIndex;

	protected readonly static Vector2 textBounds = new Vector2(508f, 281f);

	protected static Vector2 linePosition = new Vector2(70f, 108f);

	/// <summary>
	/// Each construction creates a new logo sprite, stores it in the static noaaLogo field and adds
	/// it to this screen's layers after the blue box layer. Subclasses position the logo right
	/// after this constructor runs.
	/// </summary>
	public WrappedTextScreen(string title) : base(title, string.Empty)
	{
		WrappedTextScreen.noaaLogo = new TiledSprite("Layers/noaalogo");
		layers.AddAfter(layers.Find(BlueboxLayer), WrappedTextScreen.noaaLogo);
		elapsedTime = 0.0;
		pages = new List<List<string>>();
	}

	/// <summary>
	/// Lines are inserted from index 0, so they come before any existing content of lines.
	/// Paragraphs are separated by one blank line, with none after the last. The wrap width is the
	/// text bounds minus both markers' width, the height is int.MaxValue, and only the first block
	/// of each wrap result is read.
	/// </summary>
	public void WrapLines(List<string> paragraphs, List<string> lines, bool framed)
	{
		string leftMarker = (framed ? "* " : "  ");
		string rightMarker = framed ? " *" : "  ";
		Vector2 bounds = new Vector2(textBounds.X - DrawHelper.MeasureWidth(leftMarker + rightMarker, LayeredScreen.BodyFont, LayeredScreen.TextScale), int.MaxValue);
		float spaceWidth = DrawHelper.MeasureWidth(" ", LayeredScreen.BodyFont, LayeredScreen.TextScale);
		int insertIndex = 0;
		for (int i = 0; i < paragraphs.Count; i++)
		{
			List<List<string>> wrapped = DrawHelper.WrapToPages(paragraphs[i], LayeredScreen.BodyFont, LayeredScreen.TextScale, bounds, 40);
			foreach (string line in wrapped[0])
			{
				// The leftover width, counted in spaces, is split with the left side rounded and
				// the right side truncated. Math.Round rounds halves to even, so 3 spaces give 2
				// left and 1 right, and 5 spaces give 2 and 2.
				float spaceCount = (bounds.X - DrawHelper.MeasureWidth(line, LayeredScreen.BodyFont, LayeredScreen.TextScale)) / spaceWidth;
				int leftPad = (int)Math.Round(spaceCount / 2.0);
				int rightPad = (int)(spaceCount / 2f);
				string padded = leftMarker + string.Empty.PadRight(leftPad) + line + string.Empty.PadRight(rightPad) + rightMarker;
				lines.Insert(insertIndex, padded);
				insertIndex++;
			}
			if (i < paragraphs.Count - 1)
			{
				lines.Insert(insertIndex, string.Empty);
				insertIndex++;
			}
		}
	}

	public override void Update(double elapsed)
	{
		base.Update(elapsed);
		elapsedTime += elapsed;
		// Paging stops at lastPageIndex. Disposing the target makes the next Draw render the new
		// page.
		if (elapsedTime > pageDuration && pageIndex < lastPageIndex)
		{
			DisposeTarget();
			pageIndex++;
			elapsedTime = 0.0;
		}
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		if (!hasNoData && renderTarget == null)
		{
			linePosition.Y = 108f;
			BeginTargetDraw(spriteBatch);
			foreach (string line in pages[pageIndex])
			{
				DrawHelper.DrawText(spriteBatch, line, LayeredScreen.BodyFont, linePosition, LayeredScreen.TextScale, DrawHelper.TextColor, false);
				linePosition.Y += 40f;
			}
			EndTargetDraw(spriteBatch);
			Draw(spriteBatch);
		}
	}
}
