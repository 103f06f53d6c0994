/*
 * Draws an animated time and date readout from shared static state. Initialize loads the font and
 * first texts, SetLayout picks base positions, Update refreshes the texts and advances the fade
 * and reveal timers each frame, and Draw renders what Update computed. When a text changes, its
 * previous value fades out, the characters that stayed the same remain drawn, and the new text is
 * uncovered from left to right. Update must run before Draw.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed partial class ClockOverlay
{
	private static Vector2 timePosition;

	private static Vector2 baseTimePosition;

	private static Vector2 datePosition;

	private static Vector2 baseDatePosition;

	private static float timeSpacing;

	private static float dateSpacing;

	private static double timeFadeElapsed = 0.0;

	private static double timeRevealElapsed = 0.0;

	private static double dateFadeElapsed = 0.0;

	private static double dateRevealElapsed = 0.0;

	private static double fadeDuration = 230.0;

	private static double revealDuration = 150.0;

	private static double elapsedMilliseconds;

	private static SpriteFont font;

	private static string timeText;

	private static string dateText;

	private static string lastTimeText = string.Empty;

	private static string lastDateText = string.Empty;

	private static string oldTimeText = string.Empty;

	private static string oldDateText = string.Empty;

	/// <summary>
	/// Holds the new text with each changed character replaced by a space, so only characters the
	/// change left alone stay drawn during a reveal.
	/// </summary>
	private static string unchangedTimeText = string.Empty;

	private static string unchangedDateText = string.Empty;

	private static Color oldTimeColor = DrawHelper.TextColor;

	private static Color oldDateColor = DrawHelper.TextColor;

	private static int timeRevealLength;

	private static int dateRevealLength;

	private static DateTime now;

	private static DateTime lastUpdate;

	private static bool enabled;

	private static StringBuilder builder = new StringBuilder(15);

	public static void Initialize(ContentManager content)
	{
		ClockOverlay.font = content.Load<SpriteFont>("Star4000SmallA");
		ClockOverlay.timeSpacing = -0.7f;
		ClockOverlay.dateSpacing = -0.7f;
		ClockOverlay.font.Spacing = 0f;
		ClockOverlay.now = DateTime.Now;
		// Padding to 11 characters keeps the time text the same length for one- and two-digit
		// hours, so successive values can be compared character by character.
		ClockOverlay.timeText = ClockOverlay.now.ToString("h:mm:ss tt", DrawHelper.Culture).PadLeft(11);
		// An extra space before one-digit days keeps the day field as wide as it is for two-digit
		// days.
		ClockOverlay.dateText = ClockOverlay.now.ToString("ddd MMM" + ((ClockOverlay.now.Day <= 9) ? "  " : " ") + "d", DrawHelper.Culture);
		ClockOverlay.oldTimeText = (ClockOverlay.oldDateText = "           ");
		ClockOverlay.enabled = true;
	}

	public static void SetLayout(ClockOverlay.ClockLayout layout)
	{
		switch (layout)
		{
		case ClockOverlay.ClockLayout.None:
			break;
		case ClockOverlay.ClockLayout.Standard:
			ClockOverlay.timePosition = (ClockOverlay.baseTimePosition = new Vector2(394f, 42f));
			ClockOverlay.datePosition = (ClockOverlay.baseDatePosition = new Vector2(411f, 62f));
			break;
		case ClockOverlay.ClockLayout.Offset:
			ClockOverlay.timePosition = (ClockOverlay.baseTimePosition = new Vector2(410f, 49f));
			ClockOverlay.datePosition = (ClockOverlay.baseDatePosition = new Vector2(427f, 69f));
			break;
		default:
			throw new ArgumentException("not a valid Positions member");
		}
	}

	public static bool IsSecondaryLowered()
	{
		// True only for a date Y above 70. Standard (62) and Offset (69) give false, and the
		// alternate layout (384) gives true.
		return ClockOverlay.datePosition.Y > 70f;
	}

	public static void ApplyAlternateLayout(bool alternate)
	{
		if (alternate)
		{
			ClockOverlay.timePosition.X = 394f;
			float num = (ClockOverlay.datePosition.Y = 384f);
			ClockOverlay.timePosition.Y = num;
			ClockOverlay.datePosition.X = 69f;
		}
		else
		{
			ClockOverlay.timePosition = ClockOverlay.baseTimePosition;
			ClockOverlay.datePosition = ClockOverlay.baseDatePosition;
		}
		ResetTransitions();
	}

	public static bool IsEnabled()
	{
		return ClockOverlay.enabled;
	}

	public static void SetEnabled(bool value)
	{
		ClockOverlay.enabled = value;
	}

	public static void ResetTransitions()
	{
		// Blanks the old texts and zeroes every timer, so the next Update restarts the reveal from
		// zero characters. Unchanged texts are left as they were.
		ClockOverlay.oldTimeText = (ClockOverlay.oldDateText = "           ");
		ClockOverlay.lastUpdate = DateTime.MinValue;
		ClockOverlay.timeRevealElapsed = 0.0;
		ClockOverlay.dateRevealElapsed = 0.0;
		ClockOverlay.timeFadeElapsed = 0.0;
		ClockOverlay.dateFadeElapsed = 0.0;
	}

	public static void Update(double elapsedSeconds)
	{
		ClockOverlay.now = DateTime.Now;
		// The time string is rebuilt only when the second differs from the previous Update, and
		// the date string only when the day differs. Otherwise the earlier string is kept.
		ClockOverlay.timeText = ((ClockOverlay.now.Second == ClockOverlay.lastUpdate.Second) ? ClockOverlay.timeText : ClockOverlay.now.ToString("h:mm:ss tt", DrawHelper.Culture).PadLeft(11));
		ClockOverlay.dateText = ((ClockOverlay.now.Day == ClockOverlay.lastUpdate.Day) ? ClockOverlay.dateText : ClockOverlay.now.ToString("ddd MMM" + ((ClockOverlay.now.Day <= 9) ? "  " : " ") + "d", DrawHelper.Culture));
		ClockOverlay.elapsedMilliseconds = elapsedSeconds * 1000.0;
		// Each timer stops adding once it passes its duration, so it stays just past the limit.
		ClockOverlay.timeFadeElapsed += ((ClockOverlay.timeFadeElapsed > ClockOverlay.fadeDuration) ? 0.0 : ClockOverlay.elapsedMilliseconds);
		ClockOverlay.timeRevealElapsed += ((ClockOverlay.timeRevealElapsed > ClockOverlay.revealDuration) ? 0.0 : ClockOverlay.elapsedMilliseconds);
		ClockOverlay.dateFadeElapsed += ((ClockOverlay.dateFadeElapsed > ClockOverlay.fadeDuration) ? 0.0 : ClockOverlay.elapsedMilliseconds);
		// The date reveal only advances after the time reveal has finished, so the date is
		// uncovered after the time.
		if (ClockOverlay.timeRevealElapsed > ClockOverlay.revealDuration)
		{
			ClockOverlay.dateRevealElapsed += ((ClockOverlay.dateRevealElapsed > ClockOverlay.revealDuration) ? 0.0 : ClockOverlay.elapsedMilliseconds);
		}
		// On a change, the previous text becomes the fading text, the shared characters are
		// computed, and both timers for that line restart at zero.
		if (!ClockOverlay.timeText.Equals(ClockOverlay.lastTimeText))
		{
			ClockOverlay.oldTimeText = ClockOverlay.lastTimeText;
			ClockOverlay.unchangedTimeText = ClockOverlay.KeepUnchanged(ClockOverlay.timeText, ClockOverlay.lastTimeText);
			ClockOverlay.timeRevealElapsed = (ClockOverlay.timeFadeElapsed = 0.0);
		}
		if (!ClockOverlay.dateText.Equals(ClockOverlay.lastDateText))
		{
			ClockOverlay.oldDateText = ClockOverlay.lastDateText;
			ClockOverlay.unchangedDateText = ClockOverlay.KeepUnchanged(ClockOverlay.dateText, ClockOverlay.lastDateText);
			ClockOverlay.dateRevealElapsed = (ClockOverlay.dateFadeElapsed = 0.0);
		}
		// Alpha falls linearly from 255 to 0 over fadeDuration. At 115 of 230 ms it is 255 -
		// 127.5, truncated to 127.
		ClockOverlay.oldTimeColor.A = ((ClockOverlay.timeFadeElapsed <= ClockOverlay.fadeDuration) ? ((byte)(255.0 - ClockOverlay.timeFadeElapsed / ClockOverlay.fadeDuration * 255.0)) : ((byte)0));
		ClockOverlay.oldDateColor.A = ((ClockOverlay.dateFadeElapsed <= ClockOverlay.fadeDuration) ? ((byte)(255.0 - ClockOverlay.dateFadeElapsed / ClockOverlay.fadeDuration * 255.0)) : ((byte)0));
		// Reveal length is the elapsed share of revealDuration times the text length, truncated,
		// so it never exceeds the length. An 11-character time at 75 of 150 ms shows 5 characters.
		ClockOverlay.timeRevealLength = ((ClockOverlay.timeRevealElapsed > ClockOverlay.revealDuration) ? ClockOverlay.timeText.Length : ((int)(ClockOverlay.timeRevealElapsed / ClockOverlay.revealDuration * (double)ClockOverlay.timeText.Length)));
		ClockOverlay.dateRevealLength = ((ClockOverlay.dateRevealElapsed > ClockOverlay.revealDuration) ? ClockOverlay.dateText.Length : ((int)(ClockOverlay.dateRevealElapsed / ClockOverlay.revealDuration * (double)ClockOverlay.dateText.Length)));
		ClockOverlay.lastTimeText = ClockOverlay.timeText;
		ClockOverlay.lastDateText = ClockOverlay.dateText;
		ClockOverlay.lastUpdate = ClockOverlay.now;
	}

	/// <summary>
	/// Returns an empty string when the lengths differ, as on the first change from the empty
	/// starting text. Otherwise it returns current with each differing position turned into a
	/// space: " 1:23:45 PM" after " 1:23:44 PM" gives " 1:23:4  PM".
	/// </summary>
	private static string KeepUnchanged(string current, string previous)
	{
		if (current.Length != previous.Length)
		{
			return string.Empty;
		}
		ClockOverlay.builder.Length = 0;
		for (int i = 0; i < current.Length; i++)
		{
			ClockOverlay.builder.Append(current[i].Equals(previous[i]) ? current[i] : ' ');
		}
		return ClockOverlay.builder.ToString(0, current.Length);
	}

	public static void Draw(SpriteBatch spriteBatch)
	{
		if (ClockOverlay.enabled)
		{
			// Both old texts are skipped once the time fade alpha reaches zero.
			if (ClockOverlay.oldTimeColor.A > 0)
			{
				DrawHelper.DrawText(spriteBatch, ClockOverlay.oldTimeText, ClockOverlay.font, ClockOverlay.timePosition, ClockOverlay.timeSpacing, ClockOverlay.oldTimeColor, false);
				DrawHelper.DrawText(spriteBatch, ClockOverlay.oldDateText, ClockOverlay.font, ClockOverlay.datePosition, ClockOverlay.dateSpacing, ClockOverlay.oldDateColor, false);
			}
			// The unchanged characters go under the revealed prefix at the same position, so a
			// changed character shows as blank until the reveal reaches it.
			DrawHelper.DrawText(spriteBatch, ClockOverlay.unchangedTimeText, ClockOverlay.font, ClockOverlay.timePosition, ClockOverlay.timeSpacing, DrawHelper.TextColor, false);
			DrawHelper.DrawText(spriteBatch, ClockOverlay.unchangedDateText, ClockOverlay.font, ClockOverlay.datePosition, ClockOverlay.dateSpacing, DrawHelper.TextColor, false);
			DrawHelper.DrawText(spriteBatch, ClockOverlay.timeText.Substring(0, ClockOverlay.timeRevealLength), ClockOverlay.font, ClockOverlay.timePosition, ClockOverlay.timeSpacing, DrawHelper.TextColor, false);
			DrawHelper.DrawText(spriteBatch, ClockOverlay.dateText.Substring(0, ClockOverlay.dateRevealLength), ClockOverlay.font, ClockOverlay.datePosition, ClockOverlay.dateSpacing, DrawHelper.TextColor, false);
		}
	}
}
