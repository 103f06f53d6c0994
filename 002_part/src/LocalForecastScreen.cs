/*
 * Splits the home city's zone forecast into three timed pages of wrapped text. LoadContent starts
 * with framed lines from the forecast. Then, for each of three periods, it fills a page with
 * held-over lines first and the period text after, carrying whatever does not fit to the next
 * page. WrappedTextScreen flips through the pages using pageDuration.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class LocalForecastScreen : WrappedTextScreen
{
	public LocalForecastScreen() : base("Local Forecast")
	{
		WrappedTextScreen.noaaLogo.SetPosition(new Vector2(356f, 39f));
		duration = 35.0;
		linePositions[0] = new Vector2(158f, 36f);
		lineOpacity[0] = -1.11f;
		lastPageIndex = 2;
	}

	public override void LoadContent(ContentManager contentManager)
	{
		ZoneForecast forecast = DrawHelper.Data.HomeCity.GetZoneForecast();
		base.LoadContent(contentManager);
		hasNoData = forecast.NeedsUpdate();
		// Each of the three pages gets a third of the 35-second duration, about 11.67 seconds.
		pageDuration = duration / 3.0;
		if (hasNoData)
		{
			return;
		}
		// overflow holds lines still waiting for a page, and WrapLines inserts the framed lines at
		// its front.
		List<string> overflow = new List<string>();
		if (forecast.HasLines())
		{
			WrapLines(forecast.GetLines(), overflow, true);
		}
		for (int i = 1; i < 4; i++)
		{
			List<string> page = new List<string>();
			List<List<string>> wrapped = DrawHelper.WrapToPages(forecast.GetPeriodHeader(i), LayeredScreen.BodyFont, LayeredScreen.TextScale, WrappedTextScreen.textBounds, 40);
			List<string> firstBlock = wrapped[0];
			// A page takes up to seven held-over lines, plus a blank line once they run out, then
			// fills up to seven lines with the period text. For example, 3 held-over lines and a
			// 6-line period give 3 plus the blank for 4 lines, then 3 period lines to reach 7, and
			// the other 3 are held for the next page.
			if (overflow.Count > 0)
			{
				int count = (overflow.Count > 7) ? 7 : overflow.Count;
				page.AddRange(overflow.GetRange(0, count));
				overflow.RemoveRange(0, count);
				if (overflow.Count == 0)
				{
					page.Add(string.Empty);
				}
			}
			if (page.Count < 7)
			{
				int free = 7 - page.Count;
				free = ((free > firstBlock.Count) ? firstBlock.Count : free);
				page.AddRange(firstBlock.GetRange(0, free));
				firstBlock.RemoveRange(0, free);
				if (firstBlock.Count > 0)
				{
					overflow.AddRange(firstBlock);
				}
			}
			else
			{
				// When the page is already full, the whole first block is held over, separated
				// from earlier held-over text by a blank line.
				if (overflow.Count > 0)
				{
					overflow.Add(string.Empty);
				}
				overflow.AddRange(firstBlock);
			}
			pages.Add(page);
			if (wrapped.Count > 1)
			{
				for (int j = 1; j < wrapped.Count; j++)
				{
					overflow.AddRange(wrapped[j]);
				}
			}
		}
	}
}
