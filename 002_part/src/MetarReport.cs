/*
 * Fetches a station's recent METAR reports over HTTP as a two-step progress job. It parses the
 * first report line into wind, visibility, temperature, dew point, altimeter, sky and
 * present-weather fields, and compares it with the last line to set a pressure trend. Execute
 * resets every field to a sentinel, fetches and checks the page, then calls ParseReport; the
 * private three-argument constructor runs ParseReport on the older line separately. Serialize and
 * Deserialize round-trip the fields as numbered key=value pairs, with the base job state under key
 * 1. The Has* predicates test fields against the Reset sentinels, and the Get* methods derive
 * Fahrenheit values, humidity, heat index, wind chill and compass points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

internal sealed class MetarReport : ProgressJob, ICloneable
{
	/// <summary>
	/// Bit set of report groups still wanted. ParseReport clears a bit once that group is found, so
	/// only the first matching token of each kind is used.
	/// </summary>
	[Flags]
	private enum ParseFlags
	{
		None = 0,
		Time = 1,
		Wind = 2,
		Visibility = 4,
		Temperature = 8,
		Altimeter = 16
	}

	private string stationId;
	private string conditionText;
	private string conditionShortText;
	private string conditionIcon;
	private string conditionAbbreviation;
	/// <summary>
	/// Inches of mercury as text, e.g. "29.92"; empty when absent.
	/// </summary>
	private string altimeter;
	private string rawReport;
	private string remarks;
	/// <summary>
	/// "F", "R" or "S" as set by Execute, or empty when there was no older report to compare.
	/// </summary>
	private string pressureTrend;
	/// <summary>
	/// -100 means no sky data, -1 means sky groups were seen but no ceiling was found yet,
	/// otherwise feet (e.g. BKN045 gives 4500).
	/// </summary>
	private int ceiling;
	private double dewPoint;
	/// <summary>
	/// Degrees; 400 marks a variable (VRB) wind and -1 means unknown.
	/// </summary>
	private double windDirection;
	private double temperature;
	/// <summary>
	/// Miles per hour, already rounded to a whole number by KnotsToMph; -1 when unknown.
	/// </summary>
	private double windSpeed;
	private double windGust;
	/// <summary>
	/// Statute miles, possibly fractional; -1 when unknown.
	/// </summary>
	private double visibility;
	private DateTime observationTime;

	/// <summary>
	/// Only the station is set, so the string fields stay null until Execute or Deserialize calls
	/// Reset.
	/// </summary>
	public MetarReport(string station) : this()
	{
		stationId = station;
	}

	/// <summary>
	/// Reset must run before ParseReport, because ParseReport only writes the fields whose groups
	/// it finds.
	/// </summary>
	private MetarReport(string station, string report, DateTime referenceTime) : this()
	{
		Reset();
		stationId = station;
		ParseReport(report, referenceTime);
	}

	private MetarReport()
	{
		// One step for the fetch and one for the parse; Execute calls Advance after each.
		TotalSteps = 2;
	}

	public string Serialize()
	{
		// Numbers are written with DrawHelper.Culture so that Deserialize can read them back with
		// the same culture; key 1 holds the base job state, joined with a different separator so
		// that it stays inside a single outer entry.
		return "1=" + Serialize("‗") + "℅2=" + stationId + "℅3=" + conditionText + "℅4=" + conditionShortText + "℅5=" + conditionIcon + "℅6=" + conditionAbbreviation + "℅7=" + altimeter + "℅8=" + visibility.ToString(DrawHelper.Culture) + "℅9=" + rawReport + "℅10=" + remarks + "℅11=" + pressureTrend + "℅12=" + ceiling.ToString(DrawHelper.Culture) + "℅13=" + dewPoint.ToString(DrawHelper.Culture) + "℅14=" + windDirection.ToString(DrawHelper.Culture) + "℅15=" + temperature.ToString(DrawHelper.Culture) + "℅16=" + windSpeed.ToString(DrawHelper.Culture) + "℅17=" + windGust.ToString(DrawHelper.Culture) + "℅18=" + DrawHelper.FormatDateTime(observationTime);
	}

	/// <summary>
	/// Returns null for empty input. Unknown keys are skipped. Fields with no key in the data keep
	/// the Reset sentinels.
	/// </summary>
	public static MetarReport Deserialize(string data)
	{
		if (data.Equals(string.Empty))
		{
			return null;
		}
		var v3Airport = new MetarReport();
		v3Airport.Reset();
		foreach (var the5thParts in DrawHelper.SplitString(data, "℅"))
		{
			// The split is limited to two parts, so a value may itself contain '='.
			string[] parts = DrawHelper.SplitStringLimit(the5thParts, "=", 2);
			switch (parts[0])
			{
			case "1":
				v3Airport.Deserialize(parts[1], "‗");
				break;
			case "2":
				v3Airport.stationId = parts[1];
				break;
			case "3":
				v3Airport.conditionText = parts[1];
				break;
			case "4":
				v3Airport.conditionShortText = parts[1];
				break;
			case "5":
				v3Airport.conditionIcon = parts[1];
				break;
			case "6":
				v3Airport.conditionAbbreviation = parts[1];
				break;
			case "7":
				v3Airport.altimeter = parts[1];
				break;
			case "8":
				// Visibility alone falls back to -1 on bad text; the other numeric keys use
				// Convert, which throws on malformed input.
				if (!double.TryParse(parts[1], NumberStyles.Float | NumberStyles.AllowThousands, DrawHelper.Culture, out v3Airport.visibility))
				{
					v3Airport.visibility = -1.0;
				}
				break;
			case "9":
				v3Airport.rawReport = parts[1];
				break;
			case "10":
				v3Airport.remarks = parts[1];
				break;
			case "11":
				v3Airport.pressureTrend = parts[1];
				break;
			case "12":
				v3Airport.ceiling = Convert.ToInt32(parts[1], DrawHelper.Culture);
				break;
			case "13":
				v3Airport.dewPoint = Convert.ToDouble(parts[1], DrawHelper.Culture);
				break;
			case "14":
				v3Airport.windDirection = Convert.ToDouble(parts[1], DrawHelper.Culture);
				break;
			case "15":
				v3Airport.temperature = Convert.ToDouble(parts[1], DrawHelper.Culture);
				break;
			case "16":
				v3Airport.windSpeed = Convert.ToDouble(parts[1], DrawHelper.Culture);
				break;
			case "17":
				v3Airport.windGust = Convert.ToDouble(parts[1], DrawHelper.Culture);
				break;
			case "18":
				v3Airport.observationTime = DrawHelper.ParseDateTime(parts[1]);
				break;
			}
		}
		return v3Airport;
	}

	private void Reset()
	{
		// These sentinels are what the Has* checks test: a ceiling of -100, temperatures of -100
		// and a wind speed or visibility of -1 all read as missing, and a gust of 0 makes
		// HasWindGust false.
		ceiling = -100;
		windSpeed = (visibility = -1.0);
		windGust = 0.0;
		windDirection = -1.0;
		temperature = (dewPoint = -100.0);
		conditionText = (conditionShortText = (conditionIcon = (conditionAbbreviation = (altimeter = (pressureTrend = (remarks = string.Empty))))));
		observationTime = (StartTime = DateTime.MinValue);
	}

	object ICloneable.Clone()
	{
		return CloneReport();
	}

	public MetarReport CloneReport()
	{
		// Copies each of this class's fields plus the base ExpireTime and StartTime; the private
		// constructor also sets TotalSteps to 2.
		return new MetarReport
		{
			conditionAbbreviation = conditionAbbreviation,
			altimeter = altimeter,
			pressureTrend = pressureTrend,
			ceiling = ceiling,
			conditionText = conditionText,
			conditionShortText = conditionShortText,
			rawReport = rawReport,
			dewPoint = dewPoint,
			ExpireTime = ExpireTime,
			StartTime = StartTime,
			conditionIcon = conditionIcon,
			remarks = remarks,
			observationTime = observationTime,
			stationId = stationId,
			temperature = temperature,
			visibility = visibility,
			windDirection = windDirection,
			windGust = windGust,
			windSpeed = windSpeed
		};
	}

	public override void Execute()
	{
		CompletedSteps = 0;
		MaxAge = new TimeSpan(0, 10, 0);
		// Clears the previous results so a failed or early-ended fetch leaves only sentinels
		// behind.
		Reset();
		string text = stationId.ToUpperInvariant();
		var @class = new WebFetcher("https://metar-service.example/v3/metars?metarIds=" + text + "&hoursStr=4", true);
		@class.Execute(false);
		// If Advance returns false the job stops here and the fields keep their Reset values.
		if (!Advance())
		{
			return;
		}

		// The current UTC time, not the date in the page header, is the reference that ParseReport
		// uses to fill in year and month.
		var now = DateTime.UtcNow;
		// The page must carry its production header; if it does not, the whole page text is put
		// into the exception.
		var r = new Regex("Output produced by METARs form \\((\\d{1,2} (?:January|February|March|April|May|June|July|August|September|October|November|December) \\d{4})&nbsp;&nbsp;((\\d{2}):(\\d{2}))&#160;UTC");
		Match m1 = r.Match(@class.GetText());
		if (!m1.Success)
		{
			throw new ConfigurationException("Unrecognized format returned: Could not parse current date from report data\n\n" + @class.GetText());
		}

		var now2 = DateTime.Parse(m1.Groups[1].Value, DrawHelper.Culture).AddHours(
			Convert.ToDouble(m1.Groups[3].Value, DrawHelper.Culture));
		now2.AddMinutes(Convert.ToDouble(m1.Groups[4].Value, DrawHelper.Culture));
		// The reports are the <BR>-terminated lines that follow the first monospace span marker.
		var text2 = @class.GetText().Split(new string[1] { "<SPAN CLASS=\"monospace\">" }, StringSplitOptions.None)[1];
		var matchCollection = new Regex("(.+?)<BR>", RegexOptions.Singleline).Matches(text2);
		// A page saying no valid airport was entered is reported as a missing station rather than
		// as a format error.
		if (new Regex("you did not enter any valid ICAO airport abbreviations").Match(@class.GetText()).Success)
		{
			throw new ContentException("The station \"" + stationId + "\" does not exist on the NOAA server.");
		}

		if (matchCollection.Count <= 0 || !matchCollection[0].Groups[1].Success)
		{
			throw new ConfigurationException("Unrecognized format returned: Unable to find METARs in text:\n\n" + @class.GetText());
		}

		// The first line is parsed as the current report.
		string txt = DrawHelper.CleanText(matchCollection[0].Groups[1].Value);
		ParseReport(txt, now);
		// StartTime is only set after a successful parse; IsRecent gives it a five-minute grace.
		StartTime = DateTime.UtcNow;
		// With several lines, the last one is parsed into a separate report just for its
		// altimeter. If it is higher than the current one the trend is "F", if lower "R", if equal
		// "S"; e.g. older 30.02 and current 29.95 gives "F". The trend stays empty if either
		// report lacks an altimeter.
		if (matchCollection.Count > 1)
		{
			txt = matchCollection[matchCollection.Count - 1].Groups[1].Value;
			txt = DrawHelper.CleanText(txt);
			var v3Airport = new MetarReport(stationId, txt, now);
			if (!v3Airport.GetAltimeter().Equals(string.Empty) && !GetAltimeter().Equals(string.Empty))
			{
				if (float.Parse(v3Airport.GetAltimeter(), DrawHelper.Culture) > float.Parse(GetAltimeter(), DrawHelper.Culture))
				{
					pressureTrend = "F";
				}
				else if (float.Parse(v3Airport.GetAltimeter(), DrawHelper.Culture) < float.Parse(GetAltimeter(), DrawHelper.Culture))
				{
					pressureTrend = "R";
				}
				else
				{
					pressureTrend = "S";
				}
			}
		}
		Advance();
	}

	private void ParseReport(string metar, DateTime referenceTime)
	{
		// Visibility starts in the set, but it is parsed by its own regexes before the token loop
		// and cleared below.
		var @enum = ParseFlags.Time | ParseFlags.Wind | ParseFlags.Visibility | ParseFlags.Temperature | ParseFlags.Altimeter;
		var regex = new Regex("^(\\d{2})(\\d{2})(\\d{2})Z$");
		var regex2 = new Regex(" RMK (.+)$");
		var regex3 = new Regex("^(\\d{3}|VRB)(\\d{2,3})(?:G(\\d{2,3}))?KT$");
		var regex4 = new Regex("^(M)?(\\d{2})/(M)?(\\d{2})?$");
		var regex5 = new Regex("^A\\d{4}$");
		var regex6 = new Regex("^(SKC|CLR)|(FEW|SCT|BKN|OVC)(\\d{3})|(VV)\\d{3}$");
		var list = new List<string>();
		var list2 = new List<string>();
		// Remarks are split off first so their tokens are never read as main groups; rawReport
		// then excludes them, and GetRawReport joins them back.
		if (regex2.Match(metar).Success)
		{
			remarks = regex2.Match(metar).Groups[1].Value;
			metar = regex2.Replace(metar, string.Empty);
		}

		// Three visibility forms are tried in order: whole number plus fraction ("1 1/2SM"), whole
		// number ("10SM") and fraction alone ("1/4SM", optionally with an M prefix).
		var match = Regex.Match(metar, "\\b(\\d{1,3}) (\\d/\\d{1,2})SM ");
		match = match.Success ? match : Regex.Match(metar, "(?<= )(\\d{1,3})SM ");
		match = match.Success ? match : Regex.Match(metar, "(?<= )M?(\\d/\\d{1,2})SM ");
		rawReport = metar;
		string[] array;
		if (match.Success)
		{
			// The matched text is cut out before tokenising so its pieces cannot match later
			// patterns; rawReport, set just above, keeps it.
			metar = metar.Substring(0, match.Index) + metar.Substring(match.Index + match.Length);
			if (match.Groups.Count > 2 && match.Groups[2].Success)
			{
				var text = match.Groups[2].Value.Replace(" ", string.Empty);
				// For "1 1/2SM", group 2 is "1/2", giving 0.5, and group 1 adds 1, giving 1.5.
				visibility = Convert.ToDouble(text.Split('/')[0], DrawHelper.Culture) /
				           Convert.ToDouble(text.Split('/')[1], DrawHelper.Culture);
				if (match.Groups[1].Success)
				{
					visibility += Convert.ToDouble(match.Groups[1].Value, DrawHelper.Culture);
				}
			}
			else
			{
				// The fraction-only regex has a single group, so it lands here: "M1/4SM" splits
				// into 1 and 4, giving 0.25, while "10SM" has no slash and gives 10.
				array = match.Groups[1].Value.Split('/');
				if (array.Length > 1)
				{
					var num = Convert.ToDouble(array[0], DrawHelper.Culture);
					var num2 = Convert.ToDouble(array[1], DrawHelper.Culture);
					visibility = num / num2;
				}
				else
				{
					visibility = Convert.ToDouble(match.Groups[1].Value, DrawHelper.Culture);
				}
			}
		}

		metar = metar.Replace(stationId + " ", string.Empty);
		@enum &= ~ParseFlags.Visibility;
		var enum2 = ParseFlags.None;
		array = metar.Split(new char[1] { ' ' });
		if (!remarks.Equals(string.Empty))
		{
			// The remark T group gives tenths of a degree, with 1 meaning negative: T00561072
			// gives 5.6 and -7.2. Marking Temperature as found makes the loop skip the coarser
			// body group.
			var regex7 = new Regex("\\bT([0-1])(\\d\\d)(\\d)([0-1])(\\d\\d)(\\d)\\b");
			Match match2 = regex7.Match(remarks);
			if (match2.Success)
			{
				enum2 |= ParseFlags.Temperature;
				string text3 = ((match2.Groups[1].Value == "1") ? "-" : string.Empty) + match2.Groups[2].Value + "." +
				               match2.Groups[3].Value;
				string text4 = ((match2.Groups[4].Value == "1") ? "-" : string.Empty) + match2.Groups[5].Value + "." +
				               match2.Groups[6].Value;
				temperature = Double.Parse(text3, DrawHelper.Culture);
				dewPoint = Double.Parse(text4, DrawHelper.Culture);
			}
		}

		var array2 = array;
		foreach (string text3 in array2)
		{
			// Groups found so far are removed from the wanted set before each token is tested.
			@enum &= ~enum2;
			var flag = (@enum & ParseFlags.Time) == ParseFlags.Time;
			var flag2 = (@enum & ParseFlags.Wind) == ParseFlags.Wind;
			var flag3 = (@enum & ParseFlags.Temperature) == ParseFlags.Temperature;
			var flag4 = (@enum & ParseFlags.Altimeter) == ParseFlags.Altimeter;
			var match3 = flag ? regex.Match(text3) : null;
			Match match4 = flag2 ? regex3.Match(text3) : null;
			// Sky groups are not gated by a flag, so every matching token is collected.
			Match match5 = regex6.Match(text3);
			Match match6 = flag3 ? regex4.Match(text3) : null;
			Match match7 = flag4 ? regex5.Match(text3) : null;
			if (flag && match3.Success)
			{
				enum2 |= ParseFlags.Time;
				// DDHHMMZ carries only day, hour and minute; year and month come from the
				// reference time. A day that does not exist in that month is retried one month
				// earlier. Then the time steps back a month at a time while it is later than the
				// reference: with a reference on the 2nd, 281500Z first gives the 28th of the same
				// month and is moved back one month.
				var year = referenceTime.Year;
				var month = referenceTime.Month;
				var value = Convert.ToInt32(match3.Groups[1].Value, DrawHelper.Culture);
				var hours = Convert.ToInt32(match3.Groups[2].Value, DrawHelper.Culture);
				var minutes = Convert.ToInt32(match3.Groups[3].Value, DrawHelper.Culture);
				try
				{
					observationTime = new DateTime(year, month, value, hours, minutes, 0);
				}
				catch (ArgumentOutOfRangeException)
				{
					month--;
					observationTime = new DateTime(year, month, value, hours, minutes, 0);
				}

				while (observationTime > referenceTime)
				{
					observationTime = observationTime.AddMonths(-1);
				}

				// The report is treated as expiring 2.1 hours after its observation time.
				ExpireTime = observationTime.AddHours(2.1);
			}

			if (flag2 && match4.Success)
			{
				enum2 |= ParseFlags.Wind;
				var text5 = match4.Groups[1].Value;
				// VRB is stored as 400, which IsWindVariable and GetWindDirection recognise.
				if (text5 == "VRB")
				{
					text5 = "400";
				}

				windDirection = (float)Convert.ToDouble(text5, DrawHelper.Culture);
				windSpeed = KnotsToMph(Convert.ToDouble(match4.Groups[2].Value, DrawHelper.Culture));
				if (match4.Groups[3].Success)
				{
					windGust = KnotsToMph(Convert.ToInt32(match4.Groups[3].Value, DrawHelper.Culture));
				}
			}

			// Present-weather tokens are gathered and judged as one joined phrase after the loop.
			if (PresentWeather.IsValidPresentWx(text3))
			{
				list2.Add(text3);
			}

			if (match5.Success)
			{
				// Marks that sky groups exist, so that the ceiling pass below runs.
				ceiling = -1;
				list.Add(text3);
			}

			if (flag3 && match6.Success)
			{
				enum2 |= ParseFlags.Temperature;
				var value2 = match6.Value;
				// "M05/M10" gives -5 and -10; a group such as "12/" has an empty dew point and
				// leaves the previous value.
				temperature = (float)Convert.ToDouble(value2.Split('/')[0].Replace('M', '-'), DrawHelper.Culture);
				var text6 = value2.Split('/')[1].Replace('M', '-');
				dewPoint = ((text6 == string.Empty) ? dewPoint : ((float)Convert.ToDouble(text6, DrawHelper.Culture)));
			}

			if (!flag4 || !match7.Success)
			{
				continue;
			}

			enum2 |= ParseFlags.Altimeter;
			var value3 = match7.Value;
			// "A2992" becomes "29.92".
			altimeter = value3.Substring(1, 2) + "." + value3.Substring(3);
		}

		var list3 = new List<PresentWeather>();
		var text7 = string.Empty;
		foreach (string item in list2)
		{
			text7 = text7 + item + " ";
		}

		text7 = text7.Trim();
		if (PresentWeather.IsValidPresentWx(text7))
		{
			var item2 = new PresentWeather(text7, true);
			list3.Add(item2);
		}

		// Each sky group becomes a PresentWeather entry named by its cover code. The first BKN or
		// OVC layer sets the ceiling; after that the ceiling is no longer -1, so later layers are
		// skipped: "FEW020 BKN045 OVC100" gives 4500.
		foreach (string item3 in list)
		{
			Match match8 = regex6.Match(item3);
			var text8 = match8.Groups[1].Success ? match8.Groups[1].Value : match8.Groups[2].Value;
			if (match8.Groups[2].Success && ceiling == -1)
			{
				var b = Convert.ToInt32(match8.Groups[3].Value + "00", DrawHelper.Culture);
				if (text8 == "BKN" || text8 == "OVC")
				{
					ceiling = Math.Max(ceiling, b);
				}
			}

			Match match9 = Regex.Match(item3, "VV(\\d{3})");
			// A vertical visibility group counts as overcast, and Math.Max lets it raise a ceiling
			// that is already set.
			if (match9.Success)
			{
				text8 = "OVC";
				var b2 = Convert.ToInt32(match9.Groups[1].Value + "00", DrawHelper.Culture);
				ceiling = Math.Max(ceiling, b2);
			}

			var item4 = new PresentWeather(text8, false);
			list3.Add(item4);
		}

		// After sorting, the last condition is taken as the one to show. This relies on the
		// ordering PresentWeather defines.
		list3.Sort();
		if (list3.Count > 0)
		{
			var class2 = list3[list3.Count - 1];
			conditionText = class2.GetLongDescription();
			conditionShortText = class2.GetMediumDescription();
			conditionAbbreviation = class2.GetShortDescription();
			conditionIcon = class2.GetIconName();
		}
	}

	public bool HasCeilingData()
	{
		return ceiling != -100;
	}

	public bool HasTemperature()
	{
		return temperature > -100.0;
	}

	public bool HasDewPoint()
	{
		return dewPoint > -100.0;
	}

	public bool HasTemperatureAndDewPoint()
	{
		return HasDewPoint() && HasTemperature();
	}

	public bool HasWindSpeed()
	{
		return windSpeed > -1.0;
	}

	/// <summary>
	/// True once ParseReport has picked a displayed condition, which fills in the icon.
	/// </summary>
	public bool HasCloudLayer()
	{
		return !conditionIcon.Equals(string.Empty);
	}

	public bool HasAltimeter()
	{
		return !altimeter.Equals(string.Empty);
	}

	public bool HasVisibility()
	{
		return visibility > -1.0;
	}

	public bool IsDataAvailable()
	{
		bool flag = false;
		// The chained | operators make the result true if any one field check holds; the validity
		// check below can still force false.
		var flag2 = (flag | HasAltimeter() || HasCeilingData());
		flag = flag2;
		var flag3 = flag2 | HasCloudLayer();
		flag = flag3;
		var flag4 = flag3 | HasDewPoint();
		flag = flag4;
		var flag5 = flag4 | HasTemperatureAndDewPoint();
		flag = flag5;
		var flag6 = flag5 | HasTemperature();
		flag = flag6;
		var flag7 = flag6 | HasVisibility();
		flag = flag7;
		flag = (flag7 | HasWindSpeed());
		if (!IsValid())
		{
			return false;
		}

		return flag;
	}

	public bool HasUsableData()
	{
		return IsValid() && (HasCloudLayer() || HasTemperature() || HasWindSpeed());
	}

	/// <summary>
	/// Validity rests entirely on the base class IsOutOfWindow.
	/// </summary>
	public bool IsValid()
	{
		return !IsOutOfWindow();
	}

	public bool IsRecent()
	{
		// Recent means observed within 15 minutes, or fetched by Execute within 5 minutes.
		return observationTime.AddMinutes(15.0) > DateTime.UtcNow || StartTime.AddMinutes(5.0) > DateTime.UtcNow;
	}

	private double CelsiusToFahrenheit(double celsius)
	{
		return celsius * 9.0 / 5.0 + 32.0;
	}

	public bool IsWindVariable()
	{
		// A calm report (speed 0, direction 0) counts as variable, as does the 400 that VRB is
		// stored as.
		if (windSpeed == 0.0 && windDirection == 0.0)
		{
			return true;
		}

		return windDirection > 399.0;
	}

	public bool IsWindChillCondition()
	{
		return HasTemperature() && HasWindSpeed() && GetTemperatureFahrenheit() < 50.0;
	}

	public bool IsHeatIndexCondition()
	{
		// Heat index applies above 79°F, or above 76°F when the computed index is over 77 and
		// above the air temperature.
		return HasDewPoint() && HasTemperature() &&
		       (GetTemperatureFahrenheit() > 79.0 || (GetTemperatureFahrenheit() > 76.0 && GetHeatIndex() > 77 && GetHeatIndex() > GetTemperatureFahrenheit()));
	}

	private double GetHumidity()
	{
		return CalculateRelativeHumidity();
	}

	private double GetTemperatureFahrenheit()
	{
		return CelsiusToFahrenheit(temperature);
	}

	private double GetTemperatureCelsius()
	{
		return temperature;
	}

	private double GetDewPointCelsius()
	{
		return dewPoint;
	}

	private double GetDewPointFahrenheit()
	{
		return CelsiusToFahrenheit(dewPoint);
	}

	public int GetHeatIndex()
	{
		double num = GetTemperatureFahrenheit();
		double num2 = GetHumidity();
		// Polynomial in Fahrenheit temperature and relative humidity in percent; the result is
		// rounded to the nearest degree.
		double num3 = 16.923 + 0.185212 * num + 5.37941 * num2 - 0.100254 * num * num2 + 0.00941695 * num * num +
		              0.00728898 * num2 * num2 + 0.000345372 * num * num * num2 - 0.000814971 * num * num2 * num2 +
		              1.02102E-05 * num * num * num2 * num2 - 3.8646E-05 * num * num * num + 2.91583E-05 * num2 * num2 * num2 +
		              1.42721E-06 * num * num * num * num2 + 1.97483E-07 * num * num2 * num2 * num2 -
		              2.18429E-08 * num * num * num * num2 * num2 + 8.43296E-10 * num * num * num2 * num2 * num2 -
		              4.81975E-11 * num * num * num * num2 * num2 * num2;
		return (int)Math.Round(num3);
	}

	public int GetFeelsLike()
	{
		// Uses the wind chill formula with wind in mph when the wind is steady and above 1 mph;
		// otherwise returns the rounded temperature.
		if (!IsWindVariable() && GetWindSpeedRounded() > 1)
		{
			double num = GetTemperatureFahrenheit();
			double value = GetWindSpeedRounded();
			return (int)Math.Round(35.74 + 0.6215 * num - 35.74 * Math.Pow(value, 0.16) +
			                       0.4275 * num * Math.Pow(value, 0.16));
		}

		return GetTemperatureRounded();
	}

	public bool HasWindGust()
	{
		return !IsWindVariable() && !(windGust == 0.0);
	}

	private double KnotsToMph(double knots)
	{
		// Converts using 6076 feet per nautical mile over 5280 feet per mile and rounds to a whole
		// mph: 10 knots gives 11.51, then 12.
		return (int)Math.Round(knots * 6076.0 / 5280.0);
	}

	public string GetWindDirectionCardinal()
	{
		// Collapses the sixteen points to eight by folding each three-letter point into its
		// neighbouring diagonal.
		string text = GetWindDirection();
		switch (text)
		{
		case "WNW":
		case "NNW":
			return "NW";
		case "WSW":
		case "SSW":
			return "SW";
		case "ESE":
		case "SSE":
			return "SE";
		case "NNE":
		case "ENE":
			return "NE";
		}

		return GetWindDirection();
	}

	public string GetWindDirection()
	{
		// Each point covers a 22.5° sector centred on it, and north wraps across 360/0. How a
		// value on a sector edge is assigned depends on IsWithin. The unknown sentinel -1 matches
		// no sector and gives an empty string.
		if (windDirection == 400.0)
		{
			return "VRB";
		}

		if (DrawHelper.IsWithin(windDirection, 348.75, 360.0) || DrawHelper.IsWithinInclusive(windDirection, 0.0, 11.25))
		{
			return "N";
		}

		if (DrawHelper.IsWithin(windDirection, 11.25, 33.75))
		{
			return "NNE";
		}

		if (DrawHelper.IsWithin(windDirection, 33.75, 56.25))
		{
			return "NE";
		}

		if (DrawHelper.IsWithin(windDirection, 56.25, 78.75))
		{
			return "ENE";
		}

		if (DrawHelper.IsWithin(windDirection, 78.75, 101.25))
		{
			return "E";
		}

		if (DrawHelper.IsWithin(windDirection, 101.25, 123.75))
		{
			return "ESE";
		}

		if (DrawHelper.IsWithin(windDirection, 123.75, 146.25))
		{
			return "SE";
		}

		if (DrawHelper.IsWithin(windDirection, 146.25, 168.75))
		{
			return "SSE";
		}

		if (DrawHelper.IsWithin(windDirection, 168.75, 191.25))
		{
			return "S";
		}

		if (DrawHelper.IsWithin(windDirection, 191.25, 213.75))
		{
			return "SSW";
		}

		if (DrawHelper.IsWithin(windDirection, 213.75, 236.25))
		{
			return "SW";
		}

		if (DrawHelper.IsWithin(windDirection, 236.25, 258.75))
		{
			return "WSW";
		}

		if (DrawHelper.IsWithin(windDirection, 258.75, 281.25))
		{
			return "W";
		}

		if (DrawHelper.IsWithin(windDirection, 281.25, 303.75))
		{
			return "WNW";
		}

		if (DrawHelper.IsWithin(windDirection, 303.75, 326.25))
		{
			return "NW";
		}

		if (DrawHelper.IsWithin(windDirection, 326.25, 348.75))
		{
			return "NNW";
		}

		return string.Empty;
	}

	private double CalculateRelativeHumidity()
	{
		// Ratio of saturation vapour pressures at the dew point and at the air temperature, as a
		// percent; equal values give 100.
		double num = 6.112 * Math.Pow(10.0, 7.5 * GetDewPointCelsius() / (GetDewPointCelsius() + 237.7));
		double num2 = 6.112 * Math.Pow(10.0, 7.5 * GetTemperatureCelsius() / (GetTemperatureCelsius() + 237.7));
		return num / num2 * 100.0;
	}

	public string GetCloudCoverType()
	{
		return conditionText;
	}

	public string GetRawReport()
	{
		// " RMK " is appended even when remarks is empty.
		return rawReport + " RMK " + remarks;
	}

	public string GetCloudCoverSubtype()
	{
		return conditionShortText;
	}

	public string GetCloudCoverExtent()
	{
		return conditionAbbreviation;
	}

	public string GetCloudCoverAltitude()
	{
		return conditionIcon;
	}

	public string GetAltimeter()
	{
		return altimeter;
	}

	public string GetPressureTrend()
	{
		return pressureTrend;
	}

	public int GetHumidityPercent()
	{
		return (int)Math.Round(CalculateRelativeHumidity(), MidpointRounding.ToEven);
	}

	public int GetCeiling()
	{
		return ceiling;
	}

	public string FormatVisibility(int decimals)
	{
		return Math.Round(visibility, decimals, MidpointRounding.ToEven).ToString("F" + decimals, DrawHelper.Culture);
	}

	public string GetVisibilityText()
	{
		// Below 2 miles one decimal is kept, with banker's rounding: 0.25 gives "0.2" and 2.5
		// gives "2".
		if (visibility < 2.0)
		{
			return Math.Round(visibility, 1, MidpointRounding.ToEven).ToString("F1", DrawHelper.Culture);
		}

		return Math.Round(visibility, 0, MidpointRounding.ToEven).ToString("F0", DrawHelper.Culture);
	}

	public int GetTemperatureRounded()
	{
		return (int)Math.Round(GetTemperatureFahrenheit(), MidpointRounding.ToEven);
	}

	public int GetDewPointRounded()
	{
		return (int)Math.Round(GetDewPointFahrenheit(), MidpointRounding.ToEven);
	}

	public int GetWindSpeedRounded()
	{
		return (int)Math.Round(windSpeed, MidpointRounding.ToEven);
	}

	public int GetWindGustRounded()
	{
		return (int)Math.Round(windGust, MidpointRounding.ToEven);
	}

	public string GetStationId()
	{
		return stationId;
	}

	public void SetStationId(string station)
	{
		stationId = station;
	}
}
