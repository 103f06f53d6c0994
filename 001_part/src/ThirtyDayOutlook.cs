/*
 * Derives a 30-day temperature and precipitation outlook for one map area from a forecast web
 * page. Run fetches the index page, reads the forecast month and two image file names from its
 * HTML, and downloads both images. It crops each image to sampleArea, turns the pixel colours into
 * Above normal, Normal or Below normal, and builds a period label. Progress runs through the base
 * task's four steps, and each stage continues only when Advance returns true. Serialize and
 * Deserialize store the area, the results and the base state as numbered fields joined by Ω.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using WS4000;

internal sealed class ThirtyDayOutlook : WorkerTask {
	// Methods
	public ThirtyDayOutlook(Rectangle area) : this() {
		// sampleArea is the pixel rectangle cropped from both forecast images before scoring.
		this.sampleArea = area;
	}

	private ThirtyDayOutlook() {
		this.TotalSteps = 4;
	}

	public string Serialize() {
		// Produces, for example, 1=<base>Ω2=10,20,30,40Ω3=NormalΩ4=Above normalΩ5=<label>; the
		// base state uses ‗ as its own separator, and unset results concatenate as empty text.
		string str = "1=" + base.BuildString("‗") + "Ω2=" + this.sampleArea.X.ToString(TextUtil.Culture) + "," + this.sampleArea.Y.ToString(TextUtil.Culture) + "," + this.sampleArea.Width.ToString(TextUtil.Culture) + "," + this.sampleArea.Height.ToString(TextUtil.Culture);
		return (str + "Ω3=" + this.precipitationOutlook + "Ω4=" + this.temperatureOutlook + "Ω5=" + this.periodLabel);
	}

	public static ThirtyDayOutlook Deserialize(string data) {
		// Empty input gives null instead of an empty task.
		if (data.Equals(string.Empty)) {
			return null;
		}
		ThirtyDayOutlook outlook = new ThirtyDayOutlook();
		foreach (string entry in TextUtil.Split(data, "Ω")) {
			// Unknown keys are ignored, and a key that never appears keeps its default; for
			// example, no 2 entry leaves sampleArea empty.
			string[] parts = TextUtil.Split(entry, "=", 2);
			switch (parts[0]) {
				case "1":
					outlook.ParseString(parts[1], "‗");
					break;
				case "2":
					string[] values = TextUtil.Split(parts[1], ",");
					// Parses with TextUtil.Culture, the same culture Serialize writes the numbers
					// with.
					outlook.sampleArea = new Rectangle(int.Parse(values[0], TextUtil.Culture), int.Parse(values[1], TextUtil.Culture), int.Parse(values[2], TextUtil.Culture), int.Parse(values[3], TextUtil.Culture));
					break;
				case "3":
					outlook.precipitationOutlook = parts[1];
					break;
				case "4":
					outlook.temperatureOutlook = parts[1];
					break;
				case "5":
					outlook.periodLabel = parts[1];
					break;
			}
		}
		return outlook;
	}

	/// <summary>
	/// Fills the static colour maps shared by every instance. Each map has twelve exact colours,
	/// six scoring +1 to +6 and six scoring -1 to -6, and ScoreOutlook adds up only pixels equal to
	/// one of them.
	/// </summary>
	private void InitializeColorMaps() {
		temperatureColors = new Dictionary<System.Drawing.Color, int>();
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xe7, 0xb1, 0x68), 1);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xe3, 0x8b, 0x4b), 2);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xda, 0x57, 0x31), 3);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xc7, 0x2f, 0x29), 4);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xcc, 0x30, 0x47), 5);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0x8a, 0x2f, 0x38), 6);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0xbf, 0xcb, 0xe4), -1);
		temperatureColors.Add(System.Drawing.Color.FromArgb(160, 0xc0, 0xdf), -2);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0x77, 0xb5, 0xe2), -3);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0x38, 0x9f, 220), -4);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0, 0x5d, 0xa1), -5);
		temperatureColors.Add(System.Drawing.Color.FromArgb(0x2e, 0x21, 0x6f), -6);
		precipitationColors = new Dictionary<System.Drawing.Color, int>();
		precipitationColors.Add(System.Drawing.Color.FromArgb(0xb3, 0xd9, 0xab), 1);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x95, 0xce, 0x7f), 2);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x48, 0xae, 0x38), 3);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x39, 0x7c, 0x5e), 4);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0, 0x8e, 0x40), 5);
		precipitationColors.Add(System.Drawing.Color.FromArgb(40, 0x55, 0x3d), 6);
		precipitationColors.Add(System.Drawing.Color.FromArgb(240, 0xd4, 0x93), -1);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0xd8, 0xa7, 0x4f), -2);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0xbb, 0x6d, 0x33), -3);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x9b, 80, 0x31), -4);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x93, 70, 0x39), -5);
		precipitationColors.Add(System.Drawing.Color.FromArgb(0x4f, 0x2f, 0x2f), -6);
	}

	public override void Run() {
		// The colour maps are built on the first Run of any instance.
		if (temperatureColors == null) {
			this.InitializeColorMaps();
		}
		this.TotalSteps = 4;
		this.CompletedSteps = 0;
		WebTextFetcher indexPage = new WebTextFetcher("http://www.cpc.noaa.gov/products/predictions/30day/");
		indexPage.Fetch(false);
		if (this.Advance()) {
			// Results are cleared after the first step, so if a later stage fails they stay empty
			// and IsPeriodEmpty reports true.
			this.temperatureOutlook = this.precipitationOutlook = this.periodLabel = string.Empty;
			Match match = MonthPattern.Match(indexPage.GetResponseText());
			if (match.Success) {
				// Parses the page's month name and year as the first of that month; the period
				// label is built from this date.
				DateTime time = DateTime.Parse(match.Groups[1] + " 1," + match.Groups[2], TextUtil.Culture);
				Match temperatureMatch = TemperatureImagePattern.Match(indexPage.GetResponseText());
				Match precipitationMatch = PrecipitationImagePattern.Match(indexPage.GetResponseText());
				if (temperatureMatch.Success && precipitationMatch.Success) {
					// The patterns capture only the file name, which is appended to the index
					// page's URL to form each image address.
					string temperatureAddress = indexPage.GetUrl() + temperatureMatch.Groups[1].Value;
					string precipitationAddress = indexPage.GetUrl() + precipitationMatch.Groups[1].Value;
					WebTextFetcher temperatureFetcher = new WebTextFetcher(temperatureAddress);
					WebTextFetcher precipitationFetcher = new WebTextFetcher(precipitationAddress);
					temperatureFetcher.Fetch(true);
					if (this.Advance()) {
						precipitationFetcher.Fetch(true);
						if (this.Advance()) {
							Image temperatureImage = temperatureFetcher.ToImage();
							Image precipitationImage = precipitationFetcher.ToImage();
							// Both images are cropped to the same sampleArea, then each is scored
							// against its own colour map.
							this.temperatureOutlook = this.ScoreOutlook(TextUtil.CropImage(temperatureImage, this.sampleArea), temperatureColors);
							this.precipitationOutlook = this.ScoreOutlook(TextUtil.CropImage(precipitationImage, this.sampleArea), precipitationColors);
							// Before the first of the forecast month, the label spans the middle
							// of the previous month to the middle of the forecast month with
							// abbreviated names; otherwise it is the full month name. Either form
							// is upper-cased next.
							this.periodLabel = (DateTime.Now < time) ? ("MID-" + time.AddMonths(-1).ToString("MMM", TextUtil.Culture) + " TO MID-" + time.ToString("MMM", TextUtil.Culture)) : time.ToString("MMMM", TextUtil.Culture);
							this.periodLabel = this.periodLabel.ToUpper();
							// The results are stamped valid from now (UTC) for one day, with a
							// five-hour window on the base task.
							this.StartTime = DateTime.UtcNow;
							this.EndTime = this.StartTime.AddDays(1.0);
							this.Window = new TimeSpan(5, 0, 0);
							this.Advance();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sums the score of each pixel that exactly matches a map colour, ignoring all other pixels,
	/// then buckets the total: above 39 is Above normal, -39 to 39 is Normal and below -39 is Below
	/// normal. For example, ten pixels scoring +4 give 40 and Above normal, while 39 pixels scoring
	/// +1 stay Normal.
	/// </summary>
	private string ScoreOutlook(Bitmap bitmap, Dictionary<System.Drawing.Color, int> colorScores) {
		int score = 0;
		for (int i = 0; i < bitmap.Width; i++) {
			for (int j = 0; j < bitmap.Height; j++) {
				if (colorScores.ContainsKey(bitmap.GetPixel(i, j))) {
					score += colorScores[bitmap.GetPixel(i, j)];
				}
			}
		}
		if (score > 0x27) {
			return "Above normal";
		}
		if (score >= -39) {
			return "Normal";
		}
		return "Below normal";
	}

	/// <summary>
	/// True while no period label is set, as on a new instance or after a Run that stopped past its
	/// first step.
	/// </summary>
	public bool IsPeriodEmpty() {
		return string.IsNullOrEmpty(this.periodLabel);
	}

	public string GetPeriodLabel() {
		return this.periodLabel;
	}

	public string GetTemperatureOutlook() {
		return this.temperatureOutlook;
	}

	/// <summary>
	/// Reports the same fixed task name whatever SetPayload was given.
	/// </summary>
	public override string GetPayload() {
		return "30 Day Outlook";
	}

	public override void SetPayload(string payload) {
		base.SetPayload(payload);
	}

	public string GetPrecipitationOutlook() {
		return this.precipitationOutlook;
	}

	// Fields
	private Rectangle sampleArea;
	private static Dictionary<System.Drawing.Color, int> temperatureColors;
	private static Dictionary<System.Drawing.Color, int> precipitationColors;
	private string precipitationOutlook;
	private string temperatureOutlook;
	private string periodLabel;
	/// <summary>
	/// Reads the month name and four-digit year from the HTML after the official forecasts heading;
	/// if that markup differs, the match fails and Run ends with empty results.
	/// </summary>
	private static readonly Regex MonthPattern = new Regex("OFFICIAL Forecasts</font></b></center></td></tr><tr><td><center><b><font size=\"5\">(.+?) (\\d{4})</font>");
	/// <summary>
	/// Capture the temperature and precipitation image file names, each numbered with two digits,
	/// that the page links to.
	/// </summary>
	private static readonly Regex TemperatureImagePattern = new Regex("/products/predictions/30day/(off\\d\\d_temp\\.gif)");
	private static readonly Regex PrecipitationImagePattern = new Regex("/products/predictions/30day/(off\\d\\d_prcp\\.gif)");
}
