/*
 * Shows the nowcast text from DrawHelper.Data.Overlay as up to three timed pages under a "NAT'L
 * WEATHER SERVICE" header. A static flag set through SetUpdateCheckSuppressed makes LoadContent
 * build no pages when the nowcast is out of its window, and GetPageCount then reports 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class LocalUpdateScreen : WrappedTextScreen
{
	private static SpriteFont headerFont;

	private static NowcastForecast nowcast;

	private static bool updateCheckSuppressed = false;

	private const string ServiceName = "NAT'L WEATHER SERVICE";

	private static Vector2 headerPosition = new Vector2(164f, 29f);

	private int pageCount;

	public LocalUpdateScreen() : base("Local Update")
	{
		WrappedTextScreen.noaaLogo.SetPosition(new Vector2(368f, 54f));
		linePositions[0] = new Vector2(169f, 50f);
		lineOpacity[0] = 1.25f;
		linesVisible = false;
	}

	public override void LoadContent(ContentManager contentManager)
	{
		base.LoadContent(contentManager);
		headerFont = contentManager.Load<SpriteFont>("Star4000SmallA");
		nowcast = DrawHelper.Data.Overlay;
		if (LocalUpdateScreen.updateCheckSuppressed && nowcast.IsOutOfWindow())
		{
			pageCount = 0;
			return;
		}
		pages = DrawHelper.WrapToPages(nowcast.GetForecastText(), LayeredScreen.BodyFont, LayeredScreen.TextScale, WrappedTextScreen.textBounds, 40);
		if (pages.Count > 0)
		{
			// Unframed nowcast lines are inserted at the very start of page 0, ahead of a blank
			// line that separates them from the forecast text. Repaginate is then run on the
			// result.
			if (nowcast.HasLines())
			{
				pages[0].Insert(0, string.Empty);
				WrapLines(nowcast.GetLines(), pages[0], false);
			}
			DrawHelper.Repaginate(pages, WrappedTextScreen.textBounds, 40);
			// At most three pages are kept. The duration set so far becomes the time per page, and
			// the total is multiplied by the page count, so 10 seconds and 5 wrapped pages give 3
			// pages and 30 seconds.
			pageCount = ((pages.Count < 3) ? pages.Count : 3);
			lastPageIndex = pageCount - 1;
			pageDuration = duration;
			duration *= (double)pageCount;
			return;
		}
		pageCount = 0;
	}

	public static bool IsUpdateCheckSuppressed()
	{
		return LocalUpdateScreen.updateCheckSuppressed;
	}

	public static void SetUpdateCheckSuppressed(bool value)
	{
		LocalUpdateScreen.updateCheckSuppressed = value;
	}

	public int GetPageCount()
	{
		return pageCount;
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);
		DrawHelper.DrawText(spriteBatch, ServiceName, headerFont, LocalUpdateScreen.headerPosition, -0.5f, DrawHelper.HighlightColor, false);
	}
}
