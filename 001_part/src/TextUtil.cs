/*
 * Shared static state and helpers for the configuration program and the simulator: the loaded
 * configs and profile, the single-instance mutex, file input and output, string splitting, date
 * parsing, XNA text drawing, bitmap handling and hashing. SetIsSimulator has to run before
 * CheckSingleInstance, because the mutex name is chosen from that flag. The config list and the
 * profile are read and written as UTF-8 text in the working directory. WriteCrashLog copies those
 * same two files next to crash.txt so that the state at the time of a crash is kept.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = System.Drawing.Rectangle;

/// <summary>
/// Shared state and helpers of the configuration utility: the loaded configs and profile, splitting,
/// dates, text drawing, images, the config and profile files, start-up checks and the crash log.
/// </summary>
internal static class TextUtil {
	// Fields
	public static List<PageConfig> Configs;
	public static PageConfig Settings;
	public static Slideshow Config;
	/// <summary>
	/// Every number and date is formatted with this fixed culture, so the output does not depend on
	/// the machine's locale.
	/// </summary>
	public static CultureInfo Culture = new CultureInfo("en-US");
	public static Color PrimaryColor = Color.White;
	public static Color SecondaryColor = new Color(255, 255, 0);
	private static bool isSimulator;
	/// <summary>
	/// The mutex is owned only when CheckSingleInstance created it, and GetInstanceMutex hands it
	/// out so the caller can dispose of it.
	/// </summary>
	private static Mutex instanceMutex;
	private static readonly string[] MonthNames = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
	/// <summary>
	/// IsGraphicsFailure matches these names against the first line of the exception text.
	/// </summary>
	private static readonly string[] GraphicsFailureNames = { "NoSuitableGraphicsDeviceException", "DeviceLostException", "DeviceNotResetException", "OutOfVideoMemoryException" };
	private const string ConfigListFile = "main.cfglist";
	// Between the configs of a .cfglist; a config's own text may hold line breaks.
	private const string ConfigSeparator = "‡";
	private const string ProfileFile = "profile.dat";

	// Properties: other names of the fields above
	public static Slideshow Preferences { get { return Config; } }

	// Start-up checks
	public static void SetIsSimulator(bool simulator) {
		isSimulator = simulator;
	}

	public static bool CheckXnaFramework() {
		// Both programs draw through XNA Framework 4.0.
		try {
			// Loading by simple name throws when the assembly cannot be found, and any exception
			// counts as missing.
			Assembly.Load("Microsoft.Xna.Framework");
			return true;
		} catch (Exception) {
			MessageBox.Show("The Microsoft XNA Framework 4.0 could not be loaded. Please install it and run the program again.", "XNA Framework missing", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return false;
		}
	}

	public static bool CheckSingleInstance() {
		bool createdNew;
		// Each program gets its own name, so the configuration program and the simulator can run
		// side by side while a second copy of either one cannot. When createdNew is false, the
		// mutex already existed and this process does not own it.
		instanceMutex = new Mutex(true, isSimulator ? "WS4000v3.Simulator" : "WS4000v3.Config", out createdNew);
		if (!createdNew) {
			MessageBox.Show("Another copy of this program is already running.", "Already running", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		return createdNew;
	}

	public static IDisposable GetInstanceMutex() {
		return instanceMutex;
	}

	public static int GetScreenHeight() {
		return Screen.PrimaryScreen.Bounds.Height;
	}

	public static bool IsGraphicsFailure(string exceptionText) {
		// Exception text begins with the type name, and Contains lets a namespace prefix match.
		// For example, "Microsoft.Xna.Framework.Graphics.DeviceLostException: ..." counts as a
		// graphics failure. Empty text splits to one empty line and returns false.
		string firstLine = exceptionText.Split('\n')[0];
		return Array.Exists(GraphicsFailureNames, name => firstLine.Contains(name));
	}

	// Crash log
	public static string GetVersionText() {
		AssemblyName name = Assembly.GetExecutingAssembly().GetName();
		return name.Name + " " + name.Version.ToString();
	}

	public static void WriteCrashLog(string exceptionText) {
		WriteTextFile(GetVersionText() + "\r\n" + exceptionText, "crash.txt");
		// The UTC stamp uses the format yyyyMMdd_HHmmss, so copies from different crashes get
		// different names unless two crashes fall in the same second, in which case the later copy
		// overwrites the earlier one.
		string prefix = "Crash" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss", Culture) + "_";
		foreach (string file in new string[] { ConfigListFile, ProfileFile }) {
			if (File.Exists(file)) {
				File.Copy(file, prefix + file, true);
			}
		}
	}

	// Config and profile files
	public static List<PageConfig> LoadConfigList() {
		return ReadConfigList(ConfigListFile);
	}

	public static List<PageConfig> ReadConfigList(string path) {
		List<PageConfig> configs = new List<PageConfig>();
		// Empty segments are skipped, so a trailing separator adds no config and an empty file
		// gives an empty list.
		foreach (string line in ReadTextFile(path).Split(new string[] { ConfigSeparator }, StringSplitOptions.RemoveEmptyEntries)) {
			configs.Add(PageConfig.Parse(line));
		}
		return configs;
	}

	public static Slideshow LoadProfile() {
		return Slideshow.Deserialize(ReadTextFile(ProfileFile));
	}

	public static void SaveConfigList(List<PageConfig> configs) {
		// ReadConfigList splits on the same separator, so the serialized text of a config must not
		// contain it.
		WriteTextFile(string.Join(ConfigSeparator, configs.ConvertAll(config => config.Serialize()).ToArray()), ConfigListFile);
	}

	public static void SaveProfile(Slideshow profile) {
		WriteTextFile(profile.Serialize(), ProfileFile);
	}

	public static string ReadTextFile(string path) {
		return File.ReadAllText(path, Encoding.UTF8);
	}

	public static void WriteTextFile(string content, string path) {
		// No byte order mark is written. ReadTextFile reads the file back as UTF-8.
		File.WriteAllText(path, content, new UTF8Encoding(false));
	}

	// The encoding of single-config .dat files is not known, so they hold the config text as is.
	public static string smethod_60(string text) {
		return text;
	}

	public static string smethod_61(string text) {
		return text;
	}

	public static T DeserializeFile<T>(string path) {
		using (FileStream stream = File.OpenRead(path)) {
			// The binder decides which types the stored type names resolve to. The using block
			// closes the file even though the method returns from inside it.
			return (T)new BinaryFormatter { Binder = new WS4000.ConfigFileBinder() }.Deserialize(stream);
		}
	}

	public static string GetApplicationFolder() {
		// This is the program's own folder. The config and profile paths above are relative, so
		// they resolve against the current directory instead.
		return AppDomain.CurrentDomain.BaseDirectory;
	}

	// Splitting
	public static string[] Split(string s, string separator) {
		// Empty pieces are kept: "a,,b" split on "," gives three items.
		return s.Split(new string[] { separator }, StringSplitOptions.None);
	}

	public static string[] Split(string s, string separator, int max) {
		// The last piece keeps the rest of the string: "a:b:c" with max 2 gives "a" and "b:c".
		return s.Split(new string[] { separator }, max, StringSplitOptions.None);
	}

	public static string[] SplitList(string s, string separator, bool removeEmpty) {
		return s.Split(new string[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
	}

	public static string DropLastChars(string s, int count) {
		// For example, "abc" with a count of 1 gives "ab". A count larger than the length throws.
		return s.Substring(0, s.Length - count);
	}

	public static string[] SplitAll(string s, string separator) { return Split(s, separator); }
	public static string[] SplitBy(string s, string separator) { return Split(s, separator); }
	public static string[] SplitLimit(string s, string separator, int max) { return Split(s, separator, max); }
	public static string[] SplitLimited(string s, string separator, int max) { return Split(s, separator, max); }
	public static string[] SplitByLimited(string s, string separator, int max) { return Split(s, separator, max); }

	// Dates and times
	public static DateTime GetUtcNow() {
		return DateTime.UtcNow;
	}

	public static string FormatDate(DateTime date) {
		// The round-trip format "o" keeps the DateTime kind, and ParseDate restores it through
		// RoundtripKind.
		return date.ToString("o", Culture);
	}

	public static DateTime ParseDate(string text) {
		return DateTime.Parse(text, Culture, DateTimeStyles.RoundtripKind);
	}

	public static bool TryParseExactLogged(string s, string format, IFormatProvider provider, DateTimeStyles styles, out DateTime result, string context) {
		if (DateTime.TryParseExact(s, format, provider, styles, out result)) {
			return true;
		}
		// On failure, the result holds the default DateTime and only a trace line records the
		// reason.
		Trace.WriteLine("Unable to parse \"" + s + "\" as " + format + ". " + context);
		return false;
	}

	public static int GetMonthNumber(string month) {
		// Matching is case-insensitive but only on three-letter abbreviations: "jan" gives 1,
		// while "January" throws.
		int index = Array.IndexOf(MonthNames, month.ToUpperInvariant());
		if (index < 0) {
			throw new FormatException("Unknown month: " + month);
		}
		return index + 1;
	}

	public static SunTimes.TimeZone ParseTimeZone(string zoneName) {
		string[] words = zoneName.Split(' ');
		// A leading "US" word is skipped, so "US Eastern" gives Eastern. "US" on its own is looked
		// up as is and throws.
		switch (words[0] == "US" && words.Length > 1 ? words[1] : words[0]) {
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

	public static string FormatDuration(TimeSpan duration) {
		// Hours are truncated from TotalHours, so values past a day are kept: 26 h 5 min 3 s gives
		// "26:05:03".
		return ((int)duration.TotalHours).ToString(Culture) + ":" + duration.Minutes.ToString("00", Culture) + ":" + duration.Seconds.ToString("00", Culture);
	}

	// Text drawing (XNA)
	public static void DrawText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, Color color, byte opacity, bool unused) {
		// Only the starting point is rounded. The unused flag is ignored.
		spriteBatch.DrawString(font, text, RoundPosition(position), Fade(color, opacity));
	}

	public static void DrawSpacedText(SpriteBatch spriteBatch, string text, SpriteFont font, Vector2 position, float spacing, Color color, byte opacity, bool unused) {
		Vector2 place = RoundPosition(position);
		foreach (char c in text) {
			string letter = c.ToString();
			spriteBatch.DrawString(font, letter, place, Fade(color, opacity));
			// Each letter advances the pen by its own measured width plus the spacing, starting
			// from the rounded position.
			place.X += font.MeasureString(letter).X + spacing;
		}
	}

	public static float MeasureSpacedWidth(string text, SpriteFont font, float spacing) {
		float width = 0f;
		foreach (char c in text) {
			width += font.MeasureString(c.ToString()).X + spacing;
		}
		// Spacing is added after every letter, so the trailing one is removed: "AB" measures as
		// the width of A plus the width of B plus one spacing. Empty text gives 0.
		return text.Length == 0 ? 0f : width - spacing;
	}

	// Colors are premultiplied, so each channel is scaled by the opacity.
	private static Color Fade(Color color, byte opacity) {
		// With opacity 128, a channel value of 255 becomes 255 * 128 / 255 = 128, and integer
		// division rounds down.
		return new Color(color.R * opacity / 255, color.G * opacity / 255, color.B * opacity / 255, color.A * opacity / 255);
	}

	public static Vector2 RoundPosition(Vector2 position) {
		// Math.Round rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
		return new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
	}

	// Images
	public static Image GetImageFromByteArray(byte[] bytes) {
		// Image wants its stream kept open for as long as it lives.
		return Image.FromStream(new MemoryStream(bytes));
	}

	public static byte[] ImageToBytes(Image image, ImageFormat format) {
		using (MemoryStream stream = new MemoryStream()) {
			image.Save(stream, format);
			return stream.ToArray();
		}
	}

	public static Bitmap CropImage(Image image, Rectangle area) {
		// The ARGB format means any part of the area outside the source image stays transparent.
		Bitmap bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb);
		using (Graphics graphics = Graphics.FromImage(bitmap)) {
			graphics.DrawImage(image, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
		}
		return bitmap;
	}

	public static Bitmap GenerateBitmapFromResource(string resourceName, int x, int y, int width, int height) {
		Assembly assembly = Assembly.GetExecutingAssembly();
		// Resources are looked up under the assembly's name followed by ".Resources.", so the name
		// must include its file extension as embedded.
		using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources." + resourceName)) {
			if (stream == null) {
				throw new ArgumentException("The specified image, '" + resourceName + "' does not exist within the executing assembly");
			}
			using (Image image = Image.FromStream(stream)) {
				return CropImage(image, new Rectangle(x, y, width, height));
			}
		}
	}

	// Text and numbers
	public static string CleanText(string html) {
		// Tags are stripped before entities are decoded, so "&lt;b&gt;" survives as the literal
		// "<b>".
		string text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty));
		return Regex.Replace(text, "\\s+", " ").Trim();
	}

	public static bool InRange(double value, double low, double high) {
		// The low end is excluded and the high end included: InRange(5, 5, 10) is false and
		// InRange(10, 5, 10) is true.
		return low < value && value <= high;
	}

	public static bool InRangeInclusive(double value, double low, double high) {
		return low <= value && value <= high;
	}

	public static byte[] HashBytes(byte[] bytes) {
		using (MD5 md5 = MD5.Create()) {
			// MD5 always yields 16 bytes, which become 32 characters through smethod_53.
			return md5.ComputeHash(bytes);
		}
	}

	public static string smethod_53(byte[] bytes) {
		// Each byte becomes two uppercase hex digits: {0x0A, 0xFF} gives "0AFF".
		StringBuilder builder = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes) {
			builder.Append(b.ToString("X2", Culture));
		}
		return builder.ToString();
	}

	public static string ToHexString(byte[] bytes) { return smethod_53(bytes); }
}
