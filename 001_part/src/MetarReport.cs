/*
 * Fetches a station's METAR reports from a web form and parses the coded text into temperature,
 * dew point, wind, visibility, altimeter, cloud ceiling and weather descriptions. It then derives
 * humidity, heat index, wind chill and compass points from those values. Run performs the fetch,
 * extracts the report lines from the HTML, parses the first one with ParseReport, and compares its
 * altimeter with the last line to set a pressure trend. Reset puts every field at a sentinel
 * value, and the Has methods test against those sentinels. Serialize and Deserialize carry all
 * fields as numbered key=value entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

internal sealed partial class MetarReport : WorkerTask, ICloneable
{
	private string stationId;

	private string longDescription;

	private string mediumDescription;

	private string iconName;

	private string shortDescription;

	private string altimeter;

	private string rawReport;

	private string remarks;

	private string pressureTrend;

	/// <summary>
	/// -100 means no cloud group was parsed. ParseReport sets -1 when any cloud group appears, then
	/// replaces it with a height in feet from a broken, overcast or vertical-visibility layer.
	/// </summary>
	private int ceilingFeet;

	private double dewPointCelsius;

	/// <summary>
	/// Degrees. 400 stands for variable (VRB) and -1 means not parsed.
	/// </summary>
	private double windDirection;

	private double temperatureCelsius;

	/// <summary>
	/// Stored in mph as a whole number, converted from knots by KnotsToMph; the gust below uses the
	/// same units.
	/// </summary>
	private double windSpeed;

	private double windGust;

	/// <summary>
	/// Statute miles taken from the SM group, or -1 when absent.
	/// </summary>
	private double visibility;

	private DateTime observationTime;

	public MetarReport(string stationId)
		: this()
	{
		this.stationId = stationId;
	}

	/// <summary>
	/// Parses already-fetched text without any network request; Run uses it for the line that
	/// drives the pressure trend.
	/// </summary>
	private MetarReport(string stationId, string report, DateTime now)
		: this()
	{
		Reset();
		this.stationId = stationId;
		ParseReport(report, now);
	}

	private MetarReport()
	{
		// Run counts progress in two steps: one after the fetch and one at the end of parsing.
		TotalSteps = 2;
	}

	public string Serialize()
	{
		// Keys 1 to 18 are joined by one separator character. Key 1 holds the base class state
		// from BuildString with its own separator. Numbers use TextUtil.Culture so that
		// Deserialize reads them back identically.
		return "1=" + BuildString("‗") + "℅2=" + stationId + "℅3=" + longDescription + "℅4=" + mediumDescription + "℅5=" + iconName + "℅6=" + shortDescription + "℅7=" + altimeter + "℅8=" + visibility.ToString(TextUtil.Culture) + "℅9=" + rawReport + "℅10=" + remarks + "℅11=" + pressureTrend + "℅12=" + ceilingFeet.ToString(TextUtil.Culture) + "℅13=" + dewPointCelsius.ToString(TextUtil.Culture) + "℅14=" + windDirection.ToString(TextUtil.Culture) + "℅15=" + temperatureCelsius.ToString(TextUtil.Culture) + "℅16=" + windSpeed.ToString(TextUtil.Culture) + "℅17=" + windGust.ToString(TextUtil.Culture) + "℅18=" + TextUtil.FormatDate(observationTime);
	}

	public static MetarReport Deserialize(string data)
	{
		// An empty string yields null rather than a blank report.
		if (data.Equals(string.Empty))
		{
			return null;
		}
		MetarReport report = new MetarReport();
		// Resetting first means any key missing from the data keeps the same sentinel a fresh
		// parse would have.
		report.Reset();
		string[] entries = TextUtil.SplitAll(data, "℅");
		foreach (string entry in entries)
		{
			// Splitting into at most two parts keeps any '=' inside a value intact. Keys not
			// handled below are ignored.
			string[] pair = TextUtil.SplitLimited(entry, "=", 2);
			switch (pair[0])
			{
			case "1":
				report.ParseString(pair[1], "‗");
				break;
			case "2":
				report.stationId = pair[1];
				break;
			case "3":
				report.longDescription = pair[1];
				break;
			case "4":
				report.mediumDescription = pair[1];
				break;
			case "5":
				report.iconName = pair[1];
				break;
			case "6":
				report.shortDescription = pair[1];
				break;
			case "7":
				report.altimeter = pair[1];
				break;
			case "8":
				// Only visibility falls back to -1 on unreadable text; the other numeric keys use
				// Parse and throw on malformed values.
				if (!double.TryParse(pair[1], NumberStyles.Float | NumberStyles.AllowThousands, TextUtil.Culture, out report.visibility))
				{
					report.visibility = -1.0;
				}
				break;
			case "9":
				report.rawReport = pair[1];
				break;
			case "10":
				report.remarks = pair[1];
				break;
			case "11":
				report.pressureTrend = pair[1];
				break;
			case "12":
				report.ceilingFeet = int.Parse(pair[1], TextUtil.Culture);
				break;
			case "13":
				report.dewPointCelsius = double.Parse(pair[1], TextUtil.Culture);
				break;
			case "14":
				report.windDirection = double.Parse(pair[1], TextUtil.Culture);
				break;
			case "15":
				report.temperatureCelsius = double.Parse(pair[1], TextUtil.Culture);
				break;
			case "16":
				report.windSpeed = double.Parse(pair[1], TextUtil.Culture);
				break;
			case "17":
				report.windGust = double.Parse(pair[1], TextUtil.Culture);
				break;
			case "18":
				report.observationTime = TextUtil.ParseDate(pair[1]);
				break;
			}
		}
		return report;
	}

	private void Reset()
	{
		// A group missing from a report therefore reads as absent rather than as zero: -100 for
		// ceiling, temperature and dew point, -1 for visibility, wind speed and direction, and
		// empty text fields.
		ceilingFeet = -100;
		visibility = (windSpeed = (windDirection = -1.0));
		windGust = 0.0;
		temperatureCelsius = (dewPointCelsius = -100.0);
		longDescription = (mediumDescription = (iconName = (shortDescription = (altimeter = (pressureTrend = (remarks = string.Empty))))));
		observationTime = (StartTime = DateTime.MinValue);
	}

	object ICloneable.Clone()
	{
		return CreateCopy();
	}

	public MetarReport CreateCopy()
	{
		// Built through the private constructor, so TotalSteps is 2 as usual. The strings are
		// shared, which is harmless because they are immutable.
		return new MetarReport
		{
			shortDescription = shortDescription,
			altimeter = altimeter,
			pressureTrend = pressureTrend,
			ceilingFeet = ceilingFeet,
			longDescription = longDescription,
			mediumDescription = mediumDescription,
			rawReport = rawReport,
			dewPointCelsius = dewPointCelsius,
			EndTime = EndTime,
			StartTime = StartTime,
			iconName = iconName,
			remarks = remarks,
			observationTime = observationTime,
			stationId = stationId,
			temperatureCelsius = temperatureCelsius,
			visibility = visibility,
			windDirection = windDirection,
			windGust = windGust,
			windSpeed = windSpeed
		};
	}

	public override void Run()
	{
		CompletedSteps = 0;
		// Progress restarts and every field returns to its sentinel, so a run that throws later
		// leaves no values from a previous run.
		Window = new TimeSpan(0, 10, 0);
		Reset();
		string station = stationId.ToUpperInvariant();
		// Asks for the last four hours of reports for the upper-cased station ID.
		WebTextFetcher fetcher = new WebTextFetcher("https://metars.example/v3/metars?metarIds=" + station + "&hoursStr=4", true);
		fetcher.Fetch(false);
		// If Advance returns false the run stops here, with all fields still at their sentinels.
		if (!Advance())
		{
			return;
		}
		DateTime utcNow = DateTime.UtcNow;
		// If the page lacks its generation stamp, it is treated as an unrecognized format, and the
		// whole response goes into the exception message.
		Regex dateRegex = new Regex("Output produced by METARs form \\((\\d{1,2} (?:January|February|March|April|May|June|July|August|September|October|November|December) \\d{4})&nbsp;&nbsp;((\\d{2}):(\\d{2}))&#160;UTC");
		Match match = dateRegex.Match(fetcher.GetResponseText());
		if (!match.Success)
		{
			throw new ConfigurationException("Unrecognized format returned: Could not parse current date from report data\n\n" + fetcher.GetResponseText());
		}
		DateTime reportDate = DateTime.Parse(match.Groups[1].Value, TextUtil.Culture);
		reportDate = reportDate.AddHours(double.Parse(match.Groups[3].Value, TextUtil.Culture));
		reportDate.AddMinutes(double.Parse(match.Groups[4].Value, TextUtil.Culture));
		// Report lines follow the monospace span marker and each ends with <BR>; Singleline lets
		// one report wrap across several source lines.
		string[] sections = fetcher.GetResponseText().Split(new string[1]
		{
			"<SPAN CLASS=\"monospace\">"
		}, StringSplitOptions.None);
		string input = sections[1];
		MatchCollection matchCollection = new Regex("(.+?)<BR>", RegexOptions.Singleline).Matches(input);
		// This check runs before the missing-reports check, so an unknown station raises a
		// ContentException instead of being read as a format change.
		if (new Regex("you did not enter any valid ICAO airport abbreviations").Match(fetcher.GetResponseText()).Success)
		{
			throw new ContentException("The station \"" + stationId + "\" does not exist on the NOAA server.");
		}
		if (matchCollection.Count <= 0 || !matchCollection[0].Groups[1].Success)
		{
			throw new ConfigurationException("Unrecognized format returned: Unable to find METARs in text:\n\n" + fetcher.GetResponseText());
		}
		string reportText = TextUtil.CleanText(matchCollection[0].Groups[1].Value);
		// The year and month of the observation come from the current UTC time, not from the
		// page's date.
		ParseReport(reportText, utcNow);
		StartTime = DateTime.UtcNow;
		// With more than one line, the last line is parsed separately and its altimeter compared
		// with this one. A higher older value gives F, a lower one R and an equal one S; for
		// example, 30.02 then 29.92 gives F. If either altimeter is missing, the trend stays
		// empty.
		if (matchCollection.Count > 1)
		{
			reportText = matchCollection[matchCollection.Count - 1].Groups[1].Value;
			reportText = TextUtil.CleanText(reportText);
			MetarReport olderReport = new MetarReport(stationId, reportText, utcNow);
			if (!olderReport.GetAltimeter().Equals(string.Empty) && !GetAltimeter().Equals(string.Empty))
			{
				if (float.Parse(olderReport.GetAltimeter(), TextUtil.Culture) > float.Parse(GetAltimeter(), TextUtil.Culture))
				{
					pressureTrend = "F";
				}
				else if (float.Parse(olderReport.GetAltimeter(), TextUtil.Culture) < float.Parse(GetAltimeter(), TextUtil.Culture))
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

	private void ParseReport(string report, DateTime now)
	{
		// Each flag marks a field still wanted from the body tokens. Found flags are cleared at
		// the start of the next token, so only the first matching token supplies a field.
		ReportFlags pending = ReportFlags.Time | ReportFlags.Wind | ReportFlags.Visibility | ReportFlags.Temperature | ReportFlags.Altimeter;
		Regex timeRegex = new Regex("^(\\d{2})(\\d{2})(\\d{2})Z$");
		Regex remarksRegex = new Regex(" RMK (.+)$");
		Regex windRegex = new Regex("^(\\d{3}|VRB)(\\d{2,3})(?:G(\\d{2,3}))?KT$");
		Regex temperatureRegex = new Regex("^(M)?(\\d{2})/(M)?(\\d{2})?$");
		Regex altimeterRegex = new Regex("^A\\d{4}$");
		Regex cloudRegex = new Regex("^(SKC|CLR)|(FEW|SCT|BKN|OVC)(\\d{3})|(VV)\\d{3}$");
		List<string> cloudTokens = new List<string>();
		List<string> weatherTokens = new List<string>();
		// Remarks are removed first so that groups after RMK are never read as body groups; they
		// stay available for the precise temperature below.
		if (remarksRegex.Match(report).Success)
		{
			remarks = remarksRegex.Match(report).Groups[1].Value;
			report = remarksRegex.Replace(report, string.Empty);
		}
		// Tries whole plus fraction, then whole miles, then a fraction with optional M. The
		// matched text is removed before splitting on spaces, so "1 1/2SM" is not broken into two
		// tokens. That example gives 1/2 + 1 = 1.5.
		Match match = Regex.Match(report, "\\b(\\d{1,3}) (\\d/\\d{1,2})SM ");
		match = (match.Success ? match : Regex.Match(report, "(?<= )(\\d{1,3})SM "));
		match = (match.Success ? match : Regex.Match(report, "(?<= )M?(\\d/\\d{1,2})SM "));
		// Saved after remarks are cut but before visibility and station ID are, and GetFullReport
		// rejoins it with the remarks.
		rawReport = report;
		if (match.Success)
		{
			report = report.Substring(0, match.Index) + report.Substring(match.Index + match.Length);
			if (match.Groups.Count > 2 && match.Groups[2].Success)
			{
				string value = match.Groups[2].Value.Replace(" ", string.Empty);
				visibility = double.Parse(value.Split('/')[0], TextUtil.Culture) / double.Parse(value.Split('/')[1], TextUtil.Culture);
				if (match.Groups[1].Success)
				{
					visibility += double.Parse(match.Groups[1].Value, TextUtil.Culture);
				}
			}
			else
			{
				string[] parts = match.Groups[1].Value.Split('/');
				if (parts.Length > 1)
				{
					double numerator = double.Parse(parts[0], TextUtil.Culture);
					double denominator = double.Parse(parts[1], TextUtil.Culture);
					visibility = numerator / denominator;
				}
				else
				{
					visibility = double.Parse(match.Groups[1].Value, TextUtil.Culture);
				}
			}
		}
		report = report.Replace(stationId + " ", string.Empty);
		pending &= ~ReportFlags.Visibility;
		ReportFlags found = 0;
		string[] tokens = report.Split(' ');
		if (!remarks.Equals(string.Empty))
		{
			// A remark such as T01560083 gives 15.6 °C and 8.3 °C, and a leading 1 would make a
			// value negative. Finding it marks temperature as done, so the whole-degree body group
			// is skipped.
			Regex preciseTemperatureRegex = new Regex("\\bT([0-1])(\\d\\d)(\\d)([0-1])(\\d\\d)(\\d)\\b");
			Match preciseMatch = preciseTemperatureRegex.Match(remarks);
			if (preciseMatch.Success)
			{
				found |= ReportFlags.Temperature;
				string temperatureText = (preciseMatch.Groups[1].Value.Equals("1") ? "-" : string.Empty);
				temperatureText = temperatureText + preciseMatch.Groups[2].Value + ".";
				temperatureText += preciseMatch.Groups[3].Value;
				string dewPointText = (preciseMatch.Groups[4].Value.Equals("1") ? "-" : string.Empty);
				dewPointText = dewPointText + preciseMatch.Groups[5].Value + ".";
				dewPointText += preciseMatch.Groups[6].Value;
				temperatureCelsius = double.Parse(temperatureText, TextUtil.Culture);
				dewPointCelsius = double.Parse(dewPointText, TextUtil.Culture);
			}
		}
		foreach (string token in tokens)
		{
			pending &= ~found;
			bool checkTime = (pending & ReportFlags.Time) == ReportFlags.Time;
			bool checkWind = (pending & ReportFlags.Wind) == ReportFlags.Wind;
			bool checkTemperature = (pending & ReportFlags.Temperature) == ReportFlags.Temperature;
			bool checkAltimeter = (pending & ReportFlags.Altimeter) == ReportFlags.Altimeter;
			Match timeMatch = (checkTime ? timeRegex.Match(token) : null);
			Match windMatch = (checkWind ? windRegex.Match(token) : null);
			Match cloudMatch = cloudRegex.Match(token);
			Match temperatureMatch = (checkTemperature ? temperatureRegex.Match(token) : null);
			Match altimeterMatch = (checkAltimeter ? altimeterRegex.Match(token) : null);
			if (checkTime && timeMatch.Success)
			{
				found |= ReportFlags.Time;
				// The group holds only day, hour and minute. For 121853Z this is the 12th at 18:53
				// in the current month. If that day does not exist, the previous month is tried,
				// and the result then steps back a month at a time until it is not after now.
				int year = now.Year;
				int month = now.Month;
				int dayVal = int.Parse(timeMatch.Groups[1].Value, TextUtil.Culture);
				int hourVal = int.Parse(timeMatch.Groups[2].Value, TextUtil.Culture);
				int minVal = int.Parse(timeMatch.Groups[3].Value, TextUtil.Culture);
				try
				{
					observationTime = new DateTime(year, month, dayVal, hourVal, minVal, 0);
				}
				catch (ArgumentOutOfRangeException)
				{
					month--;
					observationTime = new DateTime(year, month, dayVal, hourVal, minVal, 0);
				}
				while (observationTime > now)
				{
					observationTime = observationTime.AddMonths(-1);
				}
				// EndTime is set 2.1 hours after the observation.
				EndTime = observationTime.AddHours(2.1);
			}
			if (checkWind && windMatch.Success)
			{
				found |= ReportFlags.Wind;
				string direction = windMatch.Groups[1].Value;
				if (direction.Equals("VRB"))
				{
					// Stored as 400 so that IsVariableWind and GetCompassPoint can recognise it.
					direction = "400";
				}
				windDirection = float.Parse(direction, TextUtil.Culture);
				// For 27015G25KT: direction 270, speed round(15 × 6076 / 5280) = 17 mph, gust 29
				// mph.
				windSpeed = KnotsToMph(double.Parse(windMatch.Groups[2].Value, TextUtil.Culture));
				if (windMatch.Groups[3].Success)
				{
					windGust = KnotsToMph(int.Parse(windMatch.Groups[3].Value, TextUtil.Culture));
				}
			}
			// Weather and cloud groups are collected from every token rather than only the first,
			// and are resolved after the loop.
			if (PresentWeather.IsValidPresentWx(token))
			{
				weatherTokens.Add(token);
			}
			if (cloudMatch.Success)
			{
				// -1 records that cloud groups exist; the layer loop below turns it into a height.
				ceilingFeet = -1;
				cloudTokens.Add(token);
			}
			if (checkTemperature && temperatureMatch.Success)
			{
				found |= ReportFlags.Temperature;
				string temperatureValue = temperatureMatch.Value;
				// M marks a negative value, so M05/M10 gives -5 and -10. A missing dew point, as
				// in 15/, keeps the earlier dew point.
				temperatureCelsius = float.Parse(temperatureValue.Split('/')[0].Replace('M', '-'), TextUtil.Culture);
				string dewPointValue = temperatureValue.Split('/')[1].Replace('M', '-');
				dewPointCelsius = ((!dewPointValue.Equals(string.Empty)) ? float.Parse(dewPointValue, TextUtil.Culture) : dewPointCelsius);
			}
			if (checkAltimeter && altimeterMatch.Success)
			{
				found |= ReportFlags.Altimeter;
				string altimeterValue = altimeterMatch.Value;
				// A2992 becomes the text 29.92.
				altimeter = altimeterValue.Substring(1, 2) + "." + altimeterValue.Substring(3);
			}
		}
		List<PresentWeather> conditions = new List<PresentWeather>();
		string weatherText = string.Empty;
		// All weather tokens are joined into one string, which becomes a single condition only if
		// the combination is still valid.
		foreach (string item in weatherTokens)
		{
			weatherText = weatherText + item + " ";
		}
		weatherText = weatherText.Trim();
		if (PresentWeather.IsValidPresentWx(weatherText))
		{
			PresentWeather weather = new PresentWeather(weatherText, true);
			conditions.Add(weather);
		}
		foreach (string cloudToken in cloudTokens)
		{
			Match layerMatch = cloudRegex.Match(cloudToken);
			string cover = (layerMatch.Groups[1].Success ? layerMatch.Groups[1].Value : layerMatch.Groups[2].Value);
			// Applies only while the ceiling is still -1, so the first broken or overcast layer
			// sets it; BKN015, for example, gives 1500 feet. Few and scattered layers add a
			// condition but no ceiling.
			if (layerMatch.Groups[2].Success && ceilingFeet == -1)
			{
				int layerHeight = int.Parse(layerMatch.Groups[3].Value + "00", TextUtil.Culture);
				if (cover.Equals("BKN") || cover.Equals("OVC"))
				{
					ceilingFeet = Math.Max(ceilingFeet, layerHeight);
				}
			}
			// Vertical visibility such as VV003 counts as overcast with a 300-foot ceiling,
			// keeping the larger of that and any ceiling already set.
			Match verticalVisibilityMatch = Regex.Match(cloudToken, "VV(\\d{3})");
			if (verticalVisibilityMatch.Success)
			{
				cover = "OVC";
				int verticalVisibility = int.Parse(verticalVisibilityMatch.Groups[1].Value + "00", TextUtil.Culture);
				ceilingFeet = Math.Max(ceilingFeet, verticalVisibility);
			}
			PresentWeather sky = new PresentWeather(cover, false);
			conditions.Add(sky);
		}
		// After sorting by PresentWeather's own ordering, the last condition supplies all four
		// descriptions. With no conditions they stay empty.
		conditions.Sort();
		if (conditions.Count > 0)
		{
			PresentWeather dominant = conditions[conditions.Count - 1];
			longDescription = dominant.GetLongDescription();
			mediumDescription = dominant.GetMediumDescription();
			shortDescription = dominant.GetShortDescription();
			iconName = dominant.GetIconName();
		}
	}

	public bool HasCeiling()
	{
		// Also true at -1, meaning cloud groups were seen but no broken or overcast height.
		return ceilingFeet != -100;
	}

	public bool HasTemperature()
	{
		return temperatureCelsius > -100.0;
	}

	public bool HasDewPoint()
	{
		return dewPointCelsius > -100.0;
	}

	public bool HasTemperatureAndDewPoint()
	{
		return HasDewPoint() && HasTemperature();
	}

	public bool HasWindSpeed()
	{
		return windSpeed > -1.0;
	}

	public bool HasTertiaryCloud()
	{
		return !iconName.Equals(string.Empty);
	}

	public bool HasAltimeter()
	{
		return !altimeter.Equals(string.Empty);
	}

	public bool HasVisibility()
	{
		return visibility > -1.0;
	}

	public bool HasAnyData()
	{
		// Any single field is enough, but the result is false whenever HasNoError fails.
		bool result = HasAltimeter() || HasCeiling() || HasTertiaryCloud() || HasDewPoint() || HasTemperatureAndDewPoint() || HasTemperature() || HasVisibility() || HasWindSpeed();
		if (HasNoError())
		{
			return result;
		}
		return false;
	}

	public bool HasUsableWeather()
	{
		return HasNoError() && (HasTertiaryCloud() || HasTemperature() || HasWindSpeed());
	}

	public bool HasNoError()
	{
		return !IsOutsideWindow();
	}

	public bool IsRecent()
	{
		// Counts as recent if observed within the last 15 minutes or fetched within the last 5.
		return observationTime.AddMinutes(15.0) > DateTime.UtcNow || StartTime.AddMinutes(5.0) > DateTime.UtcNow;
	}

	private double CelsiusToFahrenheit(double celsius)
	{
		return celsius * 9.0 / 5.0 + 32.0;
	}

	public bool IsVariableWind()
	{
		// Calm air (speed 0, direction 0) also counts as variable, which suppresses gusts and wind
		// chill.
		if (windSpeed == 0.0 && windDirection == 0.0)
		{
			return true;
		}
		return windDirection > 399.0;
	}

	public bool IsIcingLikely()
	{
		return HasTemperature() && HasWindSpeed() && GetTemperatureFahrenheit() < 50.0;
	}

	public bool IsHumidHot()
	{
		// Counts as humid heat above 79 °F, or above 76 °F when the heat index exceeds both 77 and
		// the temperature.
		return HasDewPoint() && HasTemperature() && (GetTemperatureFahrenheit() > 79.0 || (GetTemperatureFahrenheit() > 76.0 && HeatIndex() > 77 && (double)HeatIndex() > GetTemperatureFahrenheit()));
	}

	private double GetHumidity()
	{
		return CalculateRelativeHumidity();
	}

	private double GetTemperatureFahrenheit()
	{
		return CelsiusToFahrenheit(temperatureCelsius);
	}

	private double GetTemperatureCelsius()
	{
		return temperatureCelsius;
	}

	private double GetDewPointCelsius()
	{
		return dewPointCelsius;
	}

	private double GetDewPointFahrenheit()
	{
		return CelsiusToFahrenheit(dewPointCelsius);
	}

	public int HeatIndex()
	{
		// A polynomial in Fahrenheit temperature and relative humidity percent, rounded to whole
		// degrees.
		return (int)Math.Round(16.923 + 0.185212 * GetTemperatureFahrenheit() + 5.37941 * GetHumidity() - 0.100254 * GetTemperatureFahrenheit() * GetHumidity() + 0.00941695 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() + 0.00728898 * GetHumidity() * GetHumidity() + 0.000345372 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() - 0.000814971 * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() + 1.02102E-05 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() - 3.8646E-05 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() + 2.91583E-05 * GetHumidity() * GetHumidity() * GetHumidity() + 1.42721E-06 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() + 1.97483E-07 * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() * GetHumidity() - 2.18429E-08 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() + 8.43296E-10 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() * GetHumidity() - 4.81975E-11 * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetTemperatureFahrenheit() * GetHumidity() * GetHumidity() * GetHumidity());
	}

	public int WindChill()
	{
		// Uses the rounded mph speed. With variable wind, or a speed of 1 or less, it returns the
		// rounded temperature instead.
		if (!IsVariableWind() && GetRoundedWindSpeed() > 1)
		{
			return (int)Math.Round(35.74 + 0.6215 * GetTemperatureFahrenheit() - 35.74 * Math.Pow(GetRoundedWindSpeed(), 0.16) + 0.4275 * GetTemperatureFahrenheit() * Math.Pow(GetRoundedWindSpeed(), 0.16));
		}
		return GetRoundedTemperature();
	}

	public bool HasWindGust()
	{
		return !IsVariableWind() && windGust != 0.0;
	}

	private double KnotsToMph(double knots)
	{
		// A knot is 6076 feet per hour and a mile 5280 feet, so 10 knots gives round(11.51) = 12;
		// the result is always whole.
		return (int)Math.Round(knots * 6076.0 / 5280.0);
	}

	public string GetCardinalDirection()
	{
		// Folds sixteen points into eight by mapping each three-letter point to its neighbouring
		// intercardinal; all other points pass through.
		switch (GetCompassPoint())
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
		return GetCompassPoint();
	}

	public string GetCompassPoint()
	{
		if (windDirection == 400.0)
		{
			return "VRB";
		}
		// Each sector is 22.5 degrees wide, and north wraps from 348.75 round to 11.25. For 270
		// the W sector, 258.75 to 281.25, matches. The variable marker 400 is handled first, and
		// -1 matches no sector, which yields an empty string.
		if (!TextUtil.InRange(windDirection, 348.75, 360.0) && !TextUtil.InRangeInclusive(windDirection, 0.0, 11.25))
		{
			if (TextUtil.InRange(windDirection, 11.25, 33.75))
			{
				return "NNE";
			}
			if (TextUtil.InRange(windDirection, 33.75, 56.25))
			{
				return "NE";
			}
			if (TextUtil.InRange(windDirection, 56.25, 78.75))
			{
				return "ENE";
			}
			if (TextUtil.InRange(windDirection, 78.75, 101.25))
			{
				return "E";
			}
			if (TextUtil.InRange(windDirection, 101.25, 123.75))
			{
				return "ESE";
			}
			if (TextUtil.InRange(windDirection, 123.75, 146.25))
			{
				return "SE";
			}
			if (TextUtil.InRange(windDirection, 146.25, 168.75))
			{
				return "SSE";
			}
			if (TextUtil.InRange(windDirection, 168.75, 191.25))
			{
				return "S";
			}
			if (TextUtil.InRange(windDirection, 191.25, 213.75))
			{
				return "SSW";
			}
			if (TextUtil.InRange(windDirection, 213.75, 236.25))
			{
				return "SW";
			}
			if (TextUtil.InRange(windDirection, 236.25, 258.75))
			{
				return "WSW";
			}
			if (TextUtil.InRange(windDirection, 258.75, 281.25))
			{
				return "W";
			}
			if (TextUtil.InRange(windDirection, 281.25, 303.75))
			{
				return "WNW";
			}
			if (TextUtil.InRange(windDirection, 303.75, 326.25))
			{
				return "NW";
			}
			if (TextUtil.InRange(windDirection, 326.25, 348.75))
			{
				return "NNW";
			}
			return string.Empty;
		}
		return "N";
	}

	private double CalculateRelativeHumidity()
	{
		// Divides the vapour pressure at the dew point by the saturation pressure at the
		// temperature, so equal temperature and dew point give 100.
		double dewPointPressure = 6.112 * Math.Pow(10.0, 7.5 * GetDewPointCelsius() / (GetDewPointCelsius() + 237.7));
		double saturationPressure = 6.112 * Math.Pow(10.0, 7.5 * GetTemperatureCelsius() / (GetTemperatureCelsius() + 237.7));
		return dewPointPressure / saturationPressure * 100.0;
	}

	public string GetPrimaryCloud()
	{
		return longDescription;
	}

	public string GetFullReport()
	{
		return rawReport + " RMK " + remarks;
	}

	public string GetSecondaryCloud()
	{
		return mediumDescription;
	}

	public string GetQuaternaryCloud()
	{
		return shortDescription;
	}

	public string GetTertiaryCloud()
	{
		return iconName;
	}

	public string GetAltimeter()
	{
		return altimeter;
	}

	public string GetPressureTrend()
	{
		return pressureTrend;
	}

	public int GetHumidityRounded()
	{
		// Rounds midpoints to even, so 62.5 becomes 62.
		return (int)Math.Round(CalculateRelativeHumidity(), MidpointRounding.ToEven);
	}

	public int GetCeilingFeet()
	{
		return ceilingFeet;
	}

	public string FormatVisibilityDigits(int digits)
	{
		return Math.Round(visibility, digits, MidpointRounding.ToEven).ToString("F" + digits.ToString(TextUtil.Culture), TextUtil.Culture);
	}

	public string FormatVisibility()
	{
		// Below 2 miles it shows one decimal, otherwise whole miles; midpoints round to even, so
		// 2.5 shows as 2.
		if (visibility < 2.0)
		{
			return Math.Round(visibility, 1, MidpointRounding.ToEven).ToString("F1", TextUtil.Culture);
		}
		return Math.Round(visibility, 0, MidpointRounding.ToEven).ToString("F0", TextUtil.Culture);
	}

	public int GetRoundedTemperature()
	{
		return (int)Math.Round(GetTemperatureFahrenheit(), MidpointRounding.ToEven);
	}

	public int GetRoundedDewPointFahrenheit()
	{
		return (int)Math.Round(GetDewPointFahrenheit(), MidpointRounding.ToEven);
	}

	public int GetRoundedWindSpeed()
	{
		return (int)Math.Round(windSpeed, MidpointRounding.ToEven);
	}

	public int GetRoundedWindGust()
	{
		return (int)Math.Round(windGust, MidpointRounding.ToEven);
	}

	public string GetStationId()
	{
		return stationId;
	}

	public void SetStationId(string stationId)
	{
		this.stationId = stationId;
	}
}
