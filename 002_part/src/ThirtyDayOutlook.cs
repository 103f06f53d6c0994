/*
 * Downloads the monthly outlook page, finds its month heading and its temperature and
 * precipitation map images, crops a fixed sample area from each map and scores the pixel colours
 * as Above normal, Normal or Below normal. Execute runs this as four progress steps. It stops
 * early when Advance returns false or the page does not match. The results, the period label and
 * the sample area round-trip through Serialize and Deserialize, which share the same numbered
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;

internal sealed class ThirtyDayOutlook : ProgressJob
{
	private Rectangle sampleArea;

	/// <summary>
	/// Colour-to-score tables shared by all instances and built on the first Execute. Each maps
	/// twelve exact RGB colours to scores 1 to 6 or -1 to -6.
	/// </summary>
	private static Dictionary<Color, int> temperatureColors;

	private static Dictionary<Color, int> precipitationColors;

	private string precipitation;

	private string temperature;

	private string period;

	/// <summary>
	/// Captures the month name and the four-digit year that follow the forecast heading markup.
	/// </summary>
	private static readonly Regex monthPattern = new Regex("OFFICIAL Forecasts</font></b></center></td></tr><tr><td><center><b><font size=\"5\">(.+?) (\\d{4})</font>");

	private static readonly Regex temperatureImagePattern = new Regex("/products/predictions/30day/(off\\d\\d_temp\\.gif)");

	private static readonly Regex precipitationImagePattern = new Regex("/products/predictions/30day/(off\\d\\d_prcp\\.gif)");

	public ThirtyDayOutlook(Rectangle area) : this()
	{
		this.sampleArea = area;
	}

	private ThirtyDayOutlook()
	{
		this.TotalSteps = 4;
	}

	public string Serialize()
	{
		// Fields are "key=value" pairs joined by the Omega character. Field 1 holds the base job
		// state with its own separator, 2 the sample area as X,Y,Width,Height, and 3 to 5 the
		// precipitation, temperature and period texts.
		string text = "1=" + base.Serialize("‗") + "\u03a92=" + this.sampleArea.X.ToString(DrawHelper.Culture) + "," + this.sampleArea.Y.ToString(DrawHelper.Culture) + "," + this.sampleArea.Width.ToString(DrawHelper.Culture) + "," + this.sampleArea.Height.ToString(DrawHelper.Culture);
		return text + "\u03a93=" + this.precipitation + "\u03a94=" + this.temperature + "\u03a95=" + this.period;
	}

	public static ThirtyDayOutlook Deserialize(string data)
	{
		// An empty string yields null rather than an empty outlook.
		if (data.Equals(string.Empty))
		{
			return null;
		}
		ThirtyDayOutlook outlook = new ThirtyDayOutlook();
		string[] array = DrawHelper.Split(data, "\u03a9");
		string[] array2 = array;
		foreach (string text in array2)
		{
			string[] array3 = DrawHelper.SplitCount(text, "=", 2);
			string text2 = array3[0];
			if (text2 == null)
			{
				continue;
			}
			// Unknown keys are ignored. A missing key leaves that field at its default.
			if (text2 == "1")
			{
				outlook.Deserialize(array3[1], "‗");
			}
			else if (text2 == "2")
			{
				string[] array4 = DrawHelper.Split(array3[1], ",");
				outlook.sampleArea = new Rectangle(int.Parse(array4[0], DrawHelper.Culture), int.Parse(array4[1], DrawHelper.Culture), int.Parse(array4[2], DrawHelper.Culture), int.Parse(array4[3], DrawHelper.Culture));
			}
			else if (text2 == "3")
			{
				outlook.precipitation = array3[1];
			}
			else if (text2 == "4")
			{
				outlook.temperature = array3[1];
			}
			else if (text2 == "5")
			{
				outlook.period = array3[1];
			}
		}
		return outlook;
	}

	private void BuildColorTables()
	{
		ThirtyDayOutlook.temperatureColors = new Dictionary<Color, int>();
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(231, 177, 104), 1);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(227, 139, 75), 2);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(218, 87, 49), 3);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(199, 47, 41), 4);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(204, 48, 71), 5);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(138, 47, 56), 6);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(191, 203, 228), -1);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(160, 192, 223), -2);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(119, 181, 226), -3);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(56, 159, 220), -4);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(0, 93, 161), -5);
		ThirtyDayOutlook.temperatureColors.Add(Color.FromArgb(46, 33, 111), -6);
		ThirtyDayOutlook.precipitationColors = new Dictionary<Color, int>();
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(179, 217, 171), 1);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(149, 206, 127), 2);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(72, 174, 56), 3);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(57, 124, 94), 4);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(0, 142, 64), 5);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(40, 85, 61), 6);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(240, 212, 147), -1);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(216, 167, 79), -2);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(187, 109, 51), -3);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(155, 80, 49), -4);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(147, 70, 57), -5);
		ThirtyDayOutlook.precipitationColors.Add(Color.FromArgb(79, 47, 47), -6);
	}

	public override void Execute()
	{
		if (ThirtyDayOutlook.temperatureColors == null)
		{
			BuildColorTables();
		}
		TotalSteps = 4;
		CompletedSteps = 0;
		// The page is fetched as text with errors thrown, and the image file names found later are
		// appended to its URL.
		WebFetcher page = new WebFetcher("http://www.cpc.noaa.gov/products/predictions/30day/");
		page.Execute(false);
		if (!Advance())
		{
			return;
		}
		// Results are cleared only after the first step, so a failed match below leaves them empty
		// and HasNoPeriod returns true.
		temperature = (precipitation = (period = string.Empty));
		Match match = ThirtyDayOutlook.monthPattern.Match(page.GetText());
		if (!match.Success)
		{
			return;
		}
		// Appends " 1," to the captured month name before the year, so the text parses as the
		// first day of that month.
		DateTime dateTime = DateTime.Parse(match.Groups[1].ToString() + " 1," + match.Groups[2], DrawHelper.Culture);
		Match match2 = ThirtyDayOutlook.temperatureImagePattern.Match(page.GetText());
		Match match3 = ThirtyDayOutlook.precipitationImagePattern.Match(page.GetText());
		if (!match2.Success || !match3.Success)
		{
			return;
		}
		string temperatureUrl = page.GetUrl() + match2.Groups[1].Value;
		string precipitationUrl = page.GetUrl() + match3.Groups[1].Value;
		WebFetcher temperatureFetcher = new WebFetcher(temperatureUrl);
		WebFetcher precipitationFetcher = new WebFetcher(precipitationUrl);
		// Both images are fetched as binary. Each Advance between fetches lets the job stop before
		// the next download.
		temperatureFetcher.Execute(true);
		if (!Advance())
		{
			return;
		}
		precipitationFetcher.Execute(true);
		if (Advance())
		{
			Image image = temperatureFetcher.GetImage();
			Image image2 = precipitationFetcher.GetImage();
			temperature = Classify(DrawHelper.CropImage(image, sampleArea), ThirtyDayOutlook.temperatureColors);
			precipitation = Classify(DrawHelper.CropImage(image2, sampleArea), ThirtyDayOutlook.precipitationColors);
			// Before the parsed month begins, the label runs from mid previous month to mid
			// heading month. From its first day on, the label is the full month name. Either form
			// is then uppercased.
			period = ((!(DateTime.Now < dateTime)) ? dateTime.ToString("MMMM", DrawHelper.Culture) : ("MID-" + dateTime.AddMonths(-1).ToString("MMM", DrawHelper.Culture) + " TO MID-" + dateTime.ToString("MMM", DrawHelper.Culture)));
			period = period.ToUpper();
			// The result counts as fresh from now, expires a day later and has a maximum age of
			// five hours. The final Advance completes step four.
			StartTime = DateTime.UtcNow;
			ExpireTime = StartTime.AddDays(1.0);
			MaxAge = new TimeSpan(5, 0, 0);
			Advance();
		}
	}

	/// <summary>
	/// Sums the score of every pixel whose exact colour is in the table; other colours count zero.
	/// More than 39 is Above normal and less than -39 is Below normal, so ten pixels scoring 4 give
	/// 40 and Above normal, while 39 stays Normal.
	/// </summary>
	private string Classify(Bitmap bitmap, Dictionary<Color, int> colorScores)
	{
		int num = 0;
		for (int i = 0; i < bitmap.Width; i++)
		{
			for (int j = 0; j < bitmap.Height; j++)
			{
				if (colorScores.ContainsKey(bitmap.GetPixel(i, j)))
				{
					num += colorScores[bitmap.GetPixel(i, j)];
				}
			}
		}
		if (num > 39)
		{
			return "Above normal";
		}
		if (num < -39)
		{
			return "Below normal";
		}
		return "Normal";
	}

	public bool HasNoPeriod()
	{
		return period.Equals(string.Empty);
	}

	public string GetPeriodLabel()
	{
		return period;
	}

	public string GetTemperatureCategory()
	{
		return temperature;
	}

	public override string GetNote()
	{
		return "30 Day Outlook";
	}

	public override void SetNote(string note)
	{
		base.SetNote(note);
	}

	public string GetPrecipitationCategory()
	{
		return precipitation;
	}
}
