/*
 * Checks how DrawHelper.WrapToPages cuts text into pages of lines that fit a box, using a real
 * font and negative letter spacing. The tests check page sizes, line widths, greedy filling and
 * word order. They also check explicit line breaks with unbounded height, and Repaginate
 * re-cutting pages after lines are pushed into the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Long text cut into screen pages the way WrappedTextScreen and LocalUpdateScreen use it: the
// 508 x 281 text box with 40-pixel lines holds 7 lines a page.
public class TextPagingTests
{
    private static readonly Vector2 TextBox = new Vector2(508f, 281f);
    /// <summary>
    /// The font loads once for all tests, through a ContentManager built without a service
    /// provider.
    /// </summary>
    private static readonly SpriteFont Font = new ContentManager(null).Load<SpriteFont>("Star4000A");
    private const float Spacing = -0.582f;

    private static string LongText()
    {
        // The 120 words "word1" to "word120" fill more than one page.
        return string.Join(" ", Enumerable.Range(1, 120).Select(i => "word" + i));
    }

    [Fact]
    public void LongTextIsWrappedIntoPagesOfSevenLines()
    {
        List<List<string>> pages = DrawHelper.WrapToPages(LongText(), Font, Spacing, TextBox, 40);

        Assert.True(pages.Count > 1);
        Assert.All(pages.Take(pages.Count - 1), page => Assert.Equal(7, page.Count));
        Assert.InRange(pages.Last().Count, 1, 7);
        List<string> lines = pages.SelectMany(page => page).ToList();
        Assert.All(lines, line => Assert.True(DrawHelper.MeasureWidth(line, Font, Spacing) <= TextBox.X, line));
        // Every word once, in order, and each line as full as the next word allows.
        Assert.Equal(LongText(), string.Join(" ", lines));
        for (int i = 0; i < lines.Count - 1; i++)
        {
            // Each line is greedy: adding the next line's first word would push it past 508
            // pixels.
            Assert.True(DrawHelper.MeasureWidth(lines[i] + " " + lines[i + 1].Split(' ')[0], Font, Spacing) > TextBox.X);
        }
    }

    [Fact]
    public void LineBreaksStartLinesAndUnboundedHeightIsOnePage()
    {
        // "\r\n\n" gives one empty line, so "\r\n" counts as a single break; unbounded height and
        // line height keep every line on one page.
        List<List<string>> pages = DrawHelper.WrapToPages("FIRST LINE\r\n\nTHIRD LINE " + LongText(), Font, Spacing, new Vector2(508f, float.MaxValue), int.MaxValue);

        List<string> page = Assert.Single(pages);
        Assert.Equal("FIRST LINE", page[0]);
        Assert.Equal(string.Empty, page[1]);
        Assert.StartsWith("THIRD LINE", page[2]);
    }

    [Fact]
    public void PagesAreCutAgainAfterLinesGoIntoTheFirst()
    {
        List<List<string>> pages = DrawHelper.WrapToPages(LongText(), Font, Spacing, TextBox, 40);
        List<string> lines = pages.SelectMany(page => page).ToList();
        pages[0].InsertRange(0, new[] { "NOWCAST", string.Empty });

        // Repaginate changes the list in place: 281 / 40 leaves 7 whole lines a page, so the two
        // added lines push the rest forward.
        DrawHelper.Repaginate(pages, TextBox, 40);

        Assert.All(pages.Take(pages.Count - 1), page => Assert.Equal(7, page.Count));
        Assert.Equal(new[] { "NOWCAST", string.Empty }.Concat(lines), pages.SelectMany(page => page));
    }
}
