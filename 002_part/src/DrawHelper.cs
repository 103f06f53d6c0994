using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = System.Drawing.Rectangle;

/// <summary>
/// Shared state and helpers of the simulator: the loaded pages and profile, start-up checks, the
/// config and profile files, the crash log, splitting, dates, spaced text drawing and images.
/// </summary>
internal static class DrawHelper
{
	public static List<PageSettings> Pages;

	/// <summary>
	/// The active page; also the lock that keeps data jobs from running at the same time.
	/// </summary>
	public static PageSettings Data;

	public static SeasonSettings Settings;

	/// <summary>
	/// Set once a fatal error is being handled, so background threads stop.
	/// </summary>
	public static bool HandlingFatalError;

	public static CultureInfo Culture = new CultureInfo("en-US");

	public static Color TextColor = Color.White;

	public static Color HighlightColor = new Color(255, 255, 0);

	public static Color BandBlue = new Color(35, 50, 112);

	private static bool isSimulator;

	private static Mutex instanceMutex;

	private static readonly string[] MonthNames = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

	private static readonly string[] GraphicsFailureNames = { "NoSuitableGraphicsDeviceException", "DeviceLostException", "DeviceNotResetException", "OutOfVideoMemoryException" };

	private const string ConfigListFile = "main.cfglist";

	private const string ProfileFile = "profile.dat";

	public static SeasonSettings Options { get { return Settings; } }

	public static Color PrimaryColor { get { return TextColor; } }

	public static void SetIsSimulator(bool simulator)
	{
		isSimulator = simulator;
	}

	/// <summary>
	/// Only one copy of each program may run; a second one is told so and stops.
	/// </summary>
	public static bool EnsureSingleInstance()
	{
		bool createdNew;
		instanceMutex = new Mutex(true, isSimulator ? "WS4000v3.Simulator" : "WS4000v3.Config", out createdNew);
		if (!createdNew)
		{
			MessageBox.Show("Another copy of this program is already running.", "Already running", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		return createdNew;
	}

	public static IDisposable GetInstanceMutex()
	{
		return instanceMutex;
	}

	/// <summary>
	/// The screens draw through the XNA Framework 4.0; without it nothing can be shown.
	/// </summary>
	public static bool CheckXnaFramework()
	{
		try
		{
			Assembly.Load("Microsoft.Xna.Framework");
			return true;
		}
		catch (Exception)
		{
			MessageBox.Show("The Microsoft XNA Framework 4.0 could not be loaded. Please install it and run the program again.", "XNA Framework missing", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return false;
		}
	}

	public static bool IsNormalPriority()
	{
		return Process.GetCurrentProcess().PriorityClass == ProcessPriorityClass.Normal;
	}

	public static bool IsGraphicsFailure(string exceptionText)
	{
		string firstLine = exceptionText.Split('\n')[0];
		return Array.Exists(GraphicsFailureNames, name => firstLine.Contains(name));
	}

	/// <summary>
	/// Reads main.cfglist: the serialized pages, separated by "‡" (a page may hold line breaks).
	/// </summary>
	public static List<PageSettings> ReadConfigList()
	{
		List<PageSettings> pages = new List<PageSettings>();
		foreach (string line in File.ReadAllText(ConfigListFile, Encoding.UTF8).Split(new string[] { "‡" }, StringSplitOptions.RemoveEmptyEntries))
		{
			pages.Add(PageSettings.Deserialize(line));
		}
		return pages;
	}

	public static SeasonSettings ReadProfile()
	{
		return SeasonSettings.Parse(File.ReadAllText(ProfileFile, Encoding.UTF8));
	}

	public static string GetProgramVersion()
	{
		AssemblyName name = Assembly.GetExecutingAssembly().GetName();
		return name.Name + " " + name.Version.ToString();
	}

	public static string GetExceptionData()
	{
		return GetProgramVersion();
	}

	public static void WriteTextFile(string text, string path)
	{
		File.WriteAllText(path, text, new UTF8Encoding(false));
	}

	public static string smethod_53(byte[] bytes)
	{
		StringBuilder builder = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			builder.Append(b.ToString("X2", Culture));
		}
		return builder.ToString();
	}

	public static string ToHexString(byte[] bytes)
	{
		return smethod_53(bytes);
	}

	public static byte[] ComputeHash(byte[] bytes)
	{
		using (MD5 md5 = MD5.Create())
		{
			return md5.ComputeHash(bytes);
		}
	}

	/// <summary>
	/// Writes crash.txt and keeps copies of the config and profile named "Crash" plus the UTC time.
	/// </summary>
	public static void WriteCrashLog(string exceptionText)
	{
		WriteTextFile(GetProgramVersion() + "\r\n" + exceptionText, "crash.txt");
		string prefix = "Crash" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", Culture) + "_";
		foreach (string file in new string[] { ConfigListFile, ProfileFile })
		{
			if (File.Exists(file))
			{
				File.Copy(file, prefix + file, true);
			}
		}
	}

	public static void FlushTrace()
	{
		Trace.Flush();
	}

	public static string[] Split(string s, string separator)
	{
		return s.Split(new string[] { separator }, StringSplitOptions.None);
	}

	public static string[] SplitLimited(string s, string separator, int max)
	{
		return s.Split(new string[] { separator }, max, StringSplitOptions.None);
	}

	public static string[] SplitByOption(string s, string separator, bool removeEmpty)
	{
		return s.Split(new string[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
	}

	public static string RemoveLast(string s, int count)
	{
		return s.Substring(0, s.Length - count);
	}

	public static string[] SplitBy(string s, string separator) { return Split(s, separator); }
	public static string[] SplitString(string s, string separator) { return Split(s, separator); }
	public static string[] SplitFields(string s, string separator) { return Split(s, separator); }
	public static string[] SplitLimit(string s, string separator, int max) { return SplitLimited(s, separator, max); }
	public static string[] SplitCount(string s, string separator, int max) { return SplitLimited(s, separator, max); }
	public static string[] SplitPair(string s, string separator, int max) { return SplitLimited(s, separator, max); }
	public static string[] SplitStringLimit(string s, string separator, int max) { return SplitLimited(s, separator, max); }

	/// <summary>
	/// Word-wraps text into lines of at most maxChars characters; a longer word stands alone.
	/// </summary>
	public static List<string> WrapText(string text, int maxChars)
	{
		List<string> lines = new List<string>();
		string line = string.Empty;
		foreach (string word in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
		{
			if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
			{
				lines.Add(line);
				line = string.Empty;
			}
			line = (line.Length == 0) ? word : (line + " " + word);
		}
		if (line.Length > 0)
		{
			lines.Add(line);
		}
		return lines;
	}

	/// <summary>
	/// Turns a report line cut from a web page into plain text: no tags, entities decoded, one
	/// space between words.
	/// </summary>
	public static string CleanText(string html)
	{
		string text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty));
		return Regex.Replace(text, "\\s+", " ").Trim();
	}

	public static bool IsWithin(double value, double low, double high)
	{
		return low < value && value <= high;
	}

	public static bool IsWithinInclusive(double value, double low, double high)
	{
		return low <= value && value <= high;
	}

	/// <summary>
	/// Now, in UTC.
	/// </summary>
	public static DateTime GetUtcNow()
	{
		return DateTime.UtcNow;
	}

	public static string FormatDateTime(DateTime date)
	{
		return date.ToString("o", Culture);
	}

	public static DateTime ParseDateTime(string text)
	{
		return DateTime.Parse(text, Culture, DateTimeStyles.RoundtripKind);
	}

	public static bool TryParseExactLogged(string s, string format, IFormatProvider provider, DateTimeStyles styles, out DateTime result, string context)
	{
		if (DateTime.TryParseExact(s, format, provider, styles, out result))
		{
			return true;
		}
		Trace.WriteLine("Unable to parse \"" + s + "\" as " + format + ". " + context);
		return false;
	}

	public static int GetMonthNumber(string month)
	{
		int index = Array.IndexOf(MonthNames, month.ToUpperInvariant());
		if (index < 0)
		{
			throw new FormatException("Unknown month: " + month);
		}
		return index + 1;
	}

	public static SunTimes.TimeZone ParseTimeZone(string zoneName)
	{
		string[] words = zoneName.Split(' ');
		switch ((words[0] == "US" && words.Length > 1) ? words[1] : words[0])
		{
		case "Atlantic":
			return SunTimes.TimeZone.Atlantic;
		case "Eastern":
		case "Indiana":
			return SunTimes.TimeZone.Eastern;
		case "Central":
			return SunTimes.TimeZone.Central;
		case "Mountain":
			return SunTimes.TimeZone.Mountain;
		case "Pacific":
			return SunTimes.TimeZone.Pacific;
		case "Hawaii-Aleutian":
		case "Hawaiian":
			return SunTimes.TimeZone.Hawaii;
		default:
			throw new NotSupportedException("Unsupported time zone: " + zoneName);
		}
	}

	/// <summary>
	/// Word-wraps text to box.X pixels, each line break in the text starting a new line, and cuts
	/// the lines into pages of box.Y / lineHeight lines; there is always at least one page.
	/// </summary>
	public static List<List<string>> WrapToPages(string text, SpriteFont font, float spacing, Vector2 box, int lineHeight)
	{
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string longer = (line.Length == 0) ? word : (line + " " + word);
				if (line.Length > 0 && MeasureWidth(longer, font, spacing) > box.X)
				{
					lines.Add(line);
					longer = word;
				}
				line = longer;
			}
			lines.Add(line);
		}
		List<List<string>> pages = new List<List<string>>();
		pages.Add(lines);
		Repaginate(pages, box, lineHeight);
		return pages;
	}

	/// <summary>
	/// Cuts the lines of all pages again into pages of box.Y / lineHeight lines, in place.
	/// </summary>
	public static void Repaginate(List<List<string>> pages, Vector2 box, int lineHeight)
	{
		// A box as high as float.MaxValue is one page.
		double rows = Math.Floor((double)box.Y / lineHeight);
		int perPage = (rows >= int.MaxValue) ? int.MaxValue : Math.Max(1, (int)rows);
		List<string> lines = new List<string>();
		pages.ForEach(lines.AddRange);
		pages.Clear();
		for (int i = 0; i < lines.Count || pages.Count == 0; i += perPage)
		{
			pages.Add(lines.GetRange(i, Math.Min(perPage, lines.Count - i)));
		}
	}

	/// <summary>
	/// Width of the text drawn with the given letter spacing; the font keeps its own spacing.
	/// </summary>
	public static float MeasureWidth(string text, SpriteFont font, float spacing)
	{
		float fontSpacing = font.Spacing;
		font.Spacing = spacing;
		float width = font.MeasureString(text).X;
		font.Spacing = fontSpacing;
		return width;
	}

	public static float MeasureTextWidth(string text, SpriteFont font, float spacing) { return MeasureWidth(text, font, spacing); }
	public static float MeasureSpacedString(string text, SpriteFont font, float spacing) { return MeasureWidth(text, font, spacing); }

	/// <summary>
	/// Draws the text with the given letter spacing; the font keeps its own spacing.
	/// </summary>
	public static void DrawText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color, bool unused)
	{
		float fontSpacing = font.Spacing;
		font.Spacing = spacing;
		spriteBatch.DrawString(font, text, position, color);
		font.Spacing = fontSpacing;
	}

	public static void DrawSpacedText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color, bool unused) { DrawText(spriteBatch, text, font, position, spacing, color, unused); }
	public static void DrawSpacedString(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color, bool unused) { DrawText(spriteBatch, text, font, position, spacing, color, unused); }
	public static void DrawString(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color) { DrawText(spriteBatch, text, font, position, spacing, color, false); }

	/// <summary>
	/// Draws the text with the font's own spacing.
	/// </summary>
	public static void DrawText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color color, bool unused)
	{
		spriteBatch.DrawString(font, text, position, color);
	}

	public static void DrawString(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color color, bool unused) { DrawText(spriteBatch, text, font, position, color, unused); }
	public static void DrawSmallText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color color, bool unused) { DrawText(spriteBatch, text, font, position, color, unused); }

	/// <summary>
	/// Draws the text over a shadow of the second colour, two pixels down and right.
	/// </summary>
	public static void DrawWithShadow(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color textColor, Color shadowColor, bool unused)
	{
		spriteBatch.DrawString(font, text, position + new Vector2(2f, 2f), shadowColor);
		spriteBatch.DrawString(font, text, position, textColor);
	}

	public static void DrawWithAlpha(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color color, byte alpha, bool unused)
	{
		color.A = alpha;
		DrawText(spriteBatch, text, font, position, color, unused);
	}

	public static void DrawWithSpacingAndAlpha(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color, byte alpha, bool unused)
	{
		color.A = alpha;
		DrawText(spriteBatch, text, font, position, spacing, color, unused);
	}

	/// <summary>
	/// Rounds a position to whole pixels.
	/// </summary>
	public static Vector2 RoundPosition(Vector2 position)
	{
		return new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
	}

	public static Vector2 Transform(Vector2 position) { return RoundPosition(position); }

	public static Image ImageFromBytes(byte[] bytes)
	{
		// An Image needs its stream for as long as it lives, so the stream is not closed.
		return Image.FromStream(new MemoryStream(bytes));
	}

	/// <summary>
	/// Returns the image encoded in a stream rewound to its start; an image made in memory has no
	/// encoder of its own and is written as PNG.
	/// </summary>
	public static Stream ImageToStream(Image image, ImageFormat format)
	{
		MemoryStream stream = new MemoryStream();
		image.Save(stream, format.Guid.Equals(ImageFormat.MemoryBmp.Guid) ? ImageFormat.Png : format);
		stream.Position = 0L;
		return stream;
	}

	public static byte[] ImageToBytes(Image image, ImageFormat format)
	{
		using (MemoryStream stream = (MemoryStream)ImageToStream(image, format))
		{
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Loads an image file scaled to fit maxWidth by maxHeight, keeping its shape; null when the
	/// file cannot be read.
	/// </summary>
	public static Image LoadScaledImage(string path, int maxWidth, int maxHeight)
	{
		try
		{
			using (Image image = Image.FromFile(path))
			{
				double scale = Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height);
				Bitmap bitmap = new Bitmap(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)), PixelFormat.Format32bppArgb);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
				}
				return bitmap;
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Copies the area of the image onto a new bitmap of the area's size; what lies outside the
	/// image stays transparent.
	/// </summary>
	public static Bitmap CropImage(Image image, Rectangle area)
	{
		Bitmap bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.DrawImage(image, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
		}
		return bitmap;
	}

	/// <summary>
	/// Crops an image embedded in this program under Resources.
	/// </summary>
	public static Bitmap CropResourceImage(string resourceName, int x, int y, int width, int height)
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources." + resourceName))
		{
			if (stream == null)
			{
				throw new ArgumentException("The specified image, '" + resourceName + "' does not exist within the executing assembly");
			}
			using (Image image = Image.FromStream(stream))
			{
				return CropImage(image, new Rectangle(x, y, width, height));
			}
		}
	}
}
