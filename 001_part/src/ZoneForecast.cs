/*
 * Downloads a zone forecast text product, reads its issue and expiry times, splits it into period
 * headers and descriptions, and turns chosen periods into TextRecord values with a high, a low and
 * a condition. Run calls FetchForecast, which fills headers and descriptions as parallel lists, so
 * index i of one belongs with index i of the other. isUnparsed is cleared only when that parse
 * reaches its end. GetPeriodText maps a 1-based period number onto those lists and expands "X
 * THROUGH Y" headers into several periods; GetPeriod, GetDayForecasts and GetComparedPeriods build
 * on it, with ExtractTemperature and GetConditions reading each period's text. GetDayNumber
 * numbers Monday to Sunday as 1, 3, ... 13, and each day's night as the next even number.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// StartTime, EndTime, Window, TotalSteps, CompletedSteps, Advance, BuildString, ParseString and
/// ExtractEllipsisSegments are not declared here and come from EllipsisTextValue.
/// </summary>
internal sealed class ZoneForecast : EllipsisTextValue, ICloneable
{
	/// <summary>
	/// Chains to the private constructor so the lists exist before the fields are set. region is
	/// lowercased and must not be null; MatchesZone later compares it case-sensitively.
	/// </summary>
	public ZoneForecast(string region, string zoneNumber)
		: this()
	{
		this.region = region.ToLower();
		this.zoneNumber = zoneNumber;
	}

	/// <summary>
	/// Deserialize and Copy start from this constructor. TotalSteps is 2 to match the two Advance
	/// calls in FetchForecast, one after the download and one after a full parse.
	/// </summary>
	private ZoneForecast()
	{
		extractedValues = new List<string>();
		descriptions = new List<string>();
		headers = new List<string>();
		Window = new TimeSpan(0, 15, 0);
		isUnparsed = true;
		TotalSteps = 2;
	}

	/// <summary>
	/// Produces numbered fields "n=value" joined by ₫: 1 is the base state, 2 the descriptions, 3
	/// the headers, 4 to 7 region, zone, raw text and the unparsed flag, 8 and 9 the two issue
	/// times. For headers ["TODAY", "TONIGHT"] field 3 becomes "3=TODAY‼TONIGHT".
	/// </summary>
	public string Serialize()
	{
		ZoneForecast.SerializeBuffer buffer = new ZoneForecast.SerializeBuffer();
		// Field 1 holds BuildString output with ‗ as its separator; Deserialize hands the same
		// text and separator to ParseString.
		buffer.Text = "1=" + BuildString("‗") + "₫2=";
		descriptions.ForEach(new Action<string>(buffer.AppendDescription));
		// Each appended item ends in ‼, so trimming removes the separator after the last item;
		// with an empty list the field is left as just "2=".
		buffer.Text = buffer.Text.TrimEnd(new char[]
		{
			'‼'
		});
		buffer.Text += "₫3=";
		headers.ForEach(new Action<string>(buffer.AppendHeader));
		buffer.Text = buffer.Text.TrimEnd(new char[]
		{
			'‼'
		});
		string text = buffer.Text;
		// bool.ToString gives "True" or "False", which bool.Parse reads back in Deserialize.
		buffer.Text = text + "₫4=" + region + "₫5=" + zoneNumber + "₫6=" + rawText + "₫7=" + isUnparsed.ToString();
		// The dates go through TextUtil.FormatDate here and TextUtil.ParseDate on the way back.
		buffer.Text = buffer.Text + "₫8=" + TextUtil.FormatDate(issuedLocal);
		buffer.Text = buffer.Text + "₫9=" + TextUtil.FormatDate(issuedUtc);
		return buffer.Text;
	}

	/// <summary>
	/// Returns null for an empty string and throws FormatException unless the ₫ split gives exactly
	/// 7 or 9 parts. The 9-part form is what Serialize writes; with 7 parts the two issue times
	/// stay at their defaults. Keys other than 1 to 9 are skipped.
	/// </summary>
	public static ZoneForecast Deserialize(string data)
	{
		if (data.Equals(string.Empty))
		{
			return null;
		}
		ZoneForecast forecast = new ZoneForecast();
		string[] parts = TextUtil.Split(data, "₫");
		if (parts.Length != 7 && parts.Length != 9)
		{
			throw new FormatException("Invalid string.");
		}
		foreach (string part in parts)
		{
			// Splits at the first "=" only, so a value such as the raw forecast text may itself
			// contain "=".
			string[] pair = TextUtil.Split(part, "=", 2);
			switch (pair[0])
			{
			case "1":
				forecast.ParseString(pair[1], "‗");
				break;
			case "2":
				foreach (string item in TextUtil.SplitList(pair[1], "‼", true))
				{
					forecast.descriptions.Add(item);
				}
				break;
			case "3":
				foreach (string item in TextUtil.SplitList(pair[1], "‼", true))
				{
					forecast.headers.Add(item);
				}
				break;
			case "4":
				forecast.region = pair[1];
				break;
			case "5":
				forecast.zoneNumber = pair[1];
				break;
			case "6":
				forecast.rawText = pair[1];
				break;
			case "7":
				forecast.isUnparsed = bool.Parse(pair[1]);
				break;
			case "8":
				forecast.issuedLocal = TextUtil.ParseDate(pair[1]);
				break;
			case "9":
				forecast.issuedUtc = TextUtil.ParseDate(pair[1]);
				break;
			}
		}
		return forecast;
	}

	/// <summary>
	/// The explicit ICloneable member returns the same object that Copy builds.
	/// </summary>
	object ICloneable.Clone()
	{
		return Copy();
	}

	/// <summary>
	/// The copy gets new list instances, so clearing or adding to one object's lists does not touch
	/// the other's. rawText is not set in the copy, and Window and the step counts keep the private
	/// constructor's values.
	/// </summary>
	public ZoneForecast Copy()
	{
		return new ZoneForecast
		{
			StartTime = StartTime,
			EndTime = EndTime,
			isUnparsed = isUnparsed,
			headers = new List<string>(headers),
			descriptions = new List<string>(descriptions),
			issuedLocal = issuedLocal,
			issuedUtc = issuedUtc,
			region = region,
			extractedValues = new List<string>(extractedValues),
			zoneNumber = zoneNumber
		};
	}

	/// <summary>
	/// Maps the zone letter from the issue line to its standard UTC offset in hours and adds one
	/// when daylight is true. For 'E' with daylight the result is -5 + 1 = -4. IssueTimeRegex only
	/// admits A, C, E, H, M and P, so the exception is reached only through other callers.
	/// </summary>
	private int GetUtcOffset(char zoneLetter, bool daylight)
	{
		int offset;
		switch (zoneLetter)
		{
		case 'A':
			offset = -4;
			break;
		case 'C':
			offset = -6;
			break;
		case 'E':
			offset = -5;
			break;
		case 'H':
			offset = -10;
			break;
		case 'M':
			offset = -7;
			break;
		case 'P':
			offset = -8;
			break;
		default:
			throw new ArgumentException(string.Concat(new string[]
			{
				"The specified timezone parameter (",
				zoneLetter.ToString(),
				") is invalid.",
				GetZoneDescription()
			}));
		}
		if (!daylight)
		{
			return offset;
		}
		return offset + 1;
	}

	/// <summary>
	/// Everything is reset first, so a download or parse failure leaves an empty object with
	/// isUnparsed true. The URL is the base path, the region as a folder, then region + "z" + zone
	/// + ".txt"; region "ny" and zone "072" give ".../ny/nyz072.txt".
	/// </summary>
	private void FetchForecast()
	{
		rawText = string.Empty;
		Window = new TimeSpan(0, 30, 0);
		CompletedSteps = 0;
		extractedValues.Clear();
		headers.Clear();
		descriptions.Clear();
		isUnparsed = true;
		string baseUrl = "https://forecasts.example/v3/zone/";
		WebTextFetcher fetcher = new WebTextFetcher(string.Concat(new string[]
		{
			baseUrl,
			region,
			"/",
			region,
			"z",
			zoneNumber,
			".txt"
		}), false);
		fetcher.Fetch(false);
		// When Advance returns false the method stops here, with the state still reset and
		// isUnparsed true.
		if (!Advance())
		{
			return;
		}
		// The not-found check comes before the general failure check, so a missing zone raises
		// ValidationException and not GameException.
		if (fetcher.IsNotFound())
		{
			throw new ValidationException("No such NWS zone exists on the server: " + GetZoneDescription());
		}
		if (fetcher.HasFailed())
		{
			throw new GameException(fetcher.GetError().Message);
		}
		StartTime = DateTime.UtcNow;
		// rawText keeps the whole response; the later ResourceException messages append it.
		string text = rawText = fetcher.GetResponseText();
		Match match = ZoneForecast.IssueTimeRegex.Match(text);
		if (!match.Success)
		{
			throw new ResourceException("Could not parse forecast issue time from data:\n\n" + text);
		}
		// Group 1 is greedy but must leave two digits for group 2, so "945" splits into hour 9 and
		// minute 45 and "1045" into 10 and 45.
		int hour = int.Parse(match.Groups[1].Value, TextUtil.Culture);
		int minute = int.Parse(match.Groups[2].Value, TextUtil.Culture);
		// Converts the 12-hour clock: 12 AM becomes 0, 1 to 11 PM gain 12, and 12 PM stays 12, so
		// 9:45 PM becomes 21:45.
		if (match.Groups[3].Value.Equals("AM") && hour == 12)
		{
			hour = 0;
		}
		else if (match.Groups[3].Value.Equals("PM") && hour != 12)
		{
			hour += 12;
		}
		int zoneOffset = GetUtcOffset(match.Groups[4].Value[0], match.Groups[5].Value.Equals("D"));
		// Difference in whole hours between this machine's current UTC offset and the forecast
		// zone's offset; .Hours drops any minutes part of the machine offset.
		int hourShift = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours - zoneOffset;
		int month = TextUtil.GetMonthNumber(match.Groups[6].Value);
		int day = int.Parse(match.Groups[7].Value, TextUtil.Culture);
		int year = int.Parse(match.Groups[8].Value, TextUtil.Culture);
		issuedLocal = new DateTime(year, month, day, hour, minute, 0);
		// issuedLocal is the wall-clock time in the forecast's zone. Shifting it by hourShift
		// gives machine-local time, which ToUniversalTime converts. For 3:00 PM EDT on a machine
		// at UTC-5: shift = -5 - (-4) = -1, giving 14:00 local and then 19:00 UTC.
		issuedUtc = issuedLocal.AddHours(hourShift).ToUniversalTime();
		// The code returns here, before reading the expiry or the periods, when the computed
		// minute difference between the issue time and the TextUtil.GetUtcNow time is above 30. In
		// that case isUnparsed stays true.
		if (issuedUtc.Subtract(TextUtil.GetUtcNow()).TotalMinutes > 30)
		{
			return;
		}
		// Reads a line starting "Expires:" followed by twelve digits as year, month, day, hour and
		// minute, ending in a semicolon; seconds are set to 0.
		Match expiresMatch = Regex.Match(text, "^Expires:(\\d{4})(\\d{2})(\\d{2})(\\d{2})(\\d{2});", RegexOptions.Multiline);
		if (!expiresMatch.Success)
		{
			throw new ResourceException("Could not parse forecast expiration time from data:\n\n" + text);
		}
		EndTime = new DateTime(int.Parse(expiresMatch.Groups[1].Value, TextUtil.Culture), int.Parse(expiresMatch.Groups[2].Value, TextUtil.Culture), int.Parse(expiresMatch.Groups[3].Value, TextUtil.Culture), int.Parse(expiresMatch.Groups[4].Value, TextUtil.Culture), int.Parse(expiresMatch.Groups[5].Value, TextUtil.Culture), 0);
		// All later matching (section headers, day names, temperatures, conditions) works on
		// upper-case text, so the stored headers and descriptions are upper case.
		text = text.ToUpperInvariant();
		text = ExtractEllipsisSegments(text);
		// Matches a line starting with "." followed by a header without dots, then "...", then the
		// description up to the next line starting with "&&", "$$" or "." plus a letter.
		// Singleline lets the description span lines. ".TONIGHT...MOSTLY CLEAR. LOWS AROUND 40."
		// followed by ".FRIDAY..." gives header "TONIGHT" and that description.
		Regex regex = new Regex("^\\.([^\\.]+?)\\.{3}(.+?)((?=^^&&)|(?=^\\.[A-Z])|(?=^^\\$\\$))", RegexOptions.Multiline | RegexOptions.Singleline);
		MatchCollection sections = regex.Matches(text);
		// With no sections the method throws and isUnparsed stays true.
		if (sections.Count <= 0)
		{
			throw new ResourceException("Could not parse forecasts from data:\n\n" + text);
		}
		foreach (Match section in sections)
		{
			headers.Add(section.Groups[1].Value);
			string description = section.Groups[2].Value;
			// CRLF is replaced before the lone CR and LF so a line break becomes a single space.
			// The double-space replacement runs once, so four spaces shrink to two.
			description = description.Replace("\r\n", " ");
			description = description.Replace('\r', ' ');
			description = description.Replace('\n', ' ');
			description = description.Replace("  ", " ");
			descriptions.Add(description);
		}
		// The only place isUnparsed becomes false, after both lists are filled.
		isUnparsed = false;
		Advance();
	}

	public DateTime GetLocalTime()
	{
		// Converts the stored UTC issue time to this machine's local time.
		return issuedUtc.ToLocalTime();
	}

	public bool IsEarlierThan(ZoneForecast other)
	{
		return issuedUtc < other.issuedUtc;
	}

	/// <summary>
	/// Compares calendar dates in UTC, so two forecasts issued on the same local evening can fall
	/// on different UTC days.
	/// </summary>
	public bool IsSameDay(ZoneForecast other)
	{
		return issuedUtc.Day == other.issuedUtc.Day && issuedUtc.Month == other.issuedUtc.Month && issuedUtc.Year == other.issuedUtc.Year;
	}

	/// <summary>
	/// Both parts are needed: a night-like phrase in the header and a local issue hour from 14
	/// through 1. A "TONIGHT" header in a forecast issued at 10 AM therefore returns false.
	/// </summary>
	private bool IsNightHeader(string header)
	{
		return Regex.Match(header, "(?:NIGHT|(?:REST OF|REMAINDER OF|LATE) (?:(?:THE|THIS) AFTERNOON)|EVENING)").Success && (issuedLocal.Hour > 13 || issuedLocal.Hour < 2);
	}

	private string GetZoneDescription()
	{
		if (region != null)
		{
			// Starts with a line break so it can be appended straight to error messages; region
			// "ny" and zone "072" give "Zone: NYZ072".
			return "\r\nZone: " + region.ToUpper() + "Z" + zoneNumber;
		}
		return string.Empty;
	}

	public string GetZoneNumber()
	{
		return zoneNumber;
	}

	public void SetZoneNumber(string value)
	{
		zoneNumber = value;
	}

	public bool IsFirstPeriodNight()
	{
		// headers[0] throws when the list is empty, for example on a forecast that never finished
		// parsing.
		return IsNightHeader(headers[0]);
	}

	public bool NeedsRefresh()
	{
		DateTime now = DateTime.Now;
		now = now.ToUniversalTime();
		// EndTime is compared with the UTC clock below, so it is treated as a UTC time.
		TimeSpan age = now.Subtract(issuedUtc);
		// A forecast needs a refresh when it is unparsed, when it is past its expiry time, or when
		// more than 12 hours have passed since it was issued.
		return isUnparsed || !(DateTime.Now.ToUniversalTime() <= EndTime) || age.TotalHours > 12;
	}

	public bool MatchesZone(LocationInfo location)
	{
		// region was lowercased by the public constructor, and Equals here is case-sensitive.
		return location.GetRegion().Equals(region) && location.GetZoneId().Equals(zoneNumber);
	}

	public bool IsCurrent()
	{
		// True for one minute after StartTime regardless of content. After that it needs all
		// three: no refresh due, fetched less than 0.8 hours (48 minutes) ago, and EndTime more
		// than two hours away.
		return StartTime.AddMinutes(1.0) > DateTime.UtcNow || (!NeedsRefresh() && StartTime.AddHours(0.8) > DateTime.UtcNow && EndTime.AddHours(-2.0) > DateTime.UtcNow);
	}

	public override void Run()
	{
		FetchForecast();
	}

	private string GetHeader(string periodText)
	{
		// Returns the text before the first "..."; when there is none the result is an empty
		// string, which matches neither the day nor the night pattern in GetPeriod.
		return Regex.Match(periodText, "^([^\\.]+?)\\.{3}").Groups[1].Value;
	}

	/// <summary>
	/// Builds three records from periods 5, 7 and 9, or 4, 6 and 8 when the first period is a night
	/// one. Issued Monday at 4 PM with "TONIGHT" first: period 4, two days ahead gives Wednesday
	/// (5), and the records are labelled Wednesday, Thursday, Friday. When the first period is
	/// night and the issue hour is before 10, the label starts only one day ahead.
	/// </summary>
	public TextRecord[] GetDayForecasts()
	{
		TextRecord[] records = new TextRecord[3];
		int dayOffset = 2;
		int period;
		if (IsFirstPeriodNight())
		{
			period = 4;
			dayOffset = ((issuedLocal.Hour < 10) ? 1 : dayOffset);
		}
		else
		{
			period = 5;
		}
		int dayNumber = ZoneForecast.GetDayNumber(issuedLocal.AddDays((double)dayOffset).DayOfWeek.ToString());
		for (int i = 0; i < 3; i++)
		{
			// Wraps past Sunday: 15 becomes 1 (Monday).
			dayNumber = ((dayNumber > 14) ? (dayNumber - 14) : dayNumber);
			string dayName = ZoneForecast.GetDayName(dayNumber);
			records[i] = GetPeriod(period);
			records[i].SetExtra(dayName);
			period += 2;
			dayNumber += 2;
		}
		return records;
	}

	/// <summary>
	/// Finds the period's header; only period 1 may move on to period 2 when its header ends in
	/// neither a day word nor NIGHT, otherwise it throws. A night period gives the low, and the
	/// next period gives the high and the conditions. A day period gives the high and conditions,
	/// and the low comes from the period before, or from the one after when the one before is
	/// earlier than firstPeriod.
	/// </summary>
	public TextRecord GetPeriod(int period)
	{
		int firstPeriod = 1;
		string lowTemp = string.Empty;
		string periodText = GetPeriodText(period);
		string header = GetHeader(periodText);
		// "TODAY" and "THIS AFTERNOON" count as day, while "REST OF THIS AFTERNOON" and "REMAINDER
		// OF THE AFTERNOON" do not, because of the lookbehind.
		Regex dayRegex = new Regex("(?:DAY|(?<!(?:REST|REMAINDER) OF (?:THIS|THE) )\\bAFTERNOON)$");
		Regex nightRegex = new Regex("NIGHT$");
		bool isDay = dayRegex.Match(header).Success;
		bool isNight = nightRegex.Match(header).Success;
		bool found = isDay || isNight;
		while (!found)
		{
			if (period > 1)
			{
				throw new ResourceException("Header parsing failure in the following forecast data:\n" + GetPeriodText(1) + "\nAND:\n" + GetPeriodText(2) + "\n\n" + rawText);
			}
			period++;
			periodText = GetPeriodText(period);
			header = GetHeader(periodText);
			isDay = dayRegex.Match(header).Success;
			isNight = nightRegex.Match(header).Success;
			found = (isDay || isNight);
			firstPeriod = period;
		}
		string[] conditions = GetConditions(periodText);
		string highTemp;
		if (isNight && isDay)
		{
			lowTemp = ExtractTemperature(periodText, true);
			highTemp = ExtractTemperature(periodText, false);
		}
		else if (isNight)
		{
			lowTemp = ExtractTemperature(periodText, true);
			period++;
			periodText = GetPeriodText(period);
			highTemp = ExtractTemperature(periodText, false);
			conditions = GetConditions(periodText);
		}
		else
		{
			if (!isDay)
			{
				throw new ResourceException("nightTime and dayTime BOTH false. Period: " + period.ToString(TextUtil.Culture) + "\n\n" + rawText);
			}
			highTemp = ExtractTemperature(periodText, false);
			// Day case example: period 1 "TODAY" moves to 0, which is below firstPeriod 1, so the
			// low is read from period 2, such as "TONIGHT".
			period--;
			if (period < firstPeriod)
			{
				period += 2;
			}
			periodText = GetPeriodText(period);
			lowTemp = ExtractTemperature(periodText, true);
		}
		return new TextRecord(highTemp, lowTemp, conditions[0], conditions[1], conditions[2]);
	}

	/// <summary>
	/// Word values map to fixed numbers and anything else must parse as an integer or a
	/// ResourceException carrying the raw text is thrown. TEENS gives 10, and ExtractTemperature
	/// then adds 5 to any unqualified value of 10.
	/// </summary>
	private int ParseTemperature(string value)
	{
		int result;
		switch (value)
		{
		case "FREEZING":
			return 32;
		case "TEENS":
			return 10;
		case "ZERO":
		case "SINGLE DIGITS":
		case "SINGLE NUMBERS":
			return 0;
		default:
			if (!int.TryParse(value, out result))
			{
				throw new ResourceException("Unrecognized temp passed in: \"" + value + "\"\n\n" + rawText);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Tries each LOW or HIGH keyword match in turn and returns the first value it can read, first
	/// as a range, then as a qualified single value, then as a plain number. If no match gives a
	/// value it throws.
	/// </summary>
	private string ExtractTemperature(string periodText, bool low)
	{
		MatchCollection matches = (!low) ? ZoneForecast.HighTempRegex.Matches(periodText) : ZoneForecast.LowTempRegex.Matches(periodText);
		foreach (Match match in matches)
		{
			string value = match.Groups[1].Value;
			Match tempMatch = ZoneForecast.TempRangeRegex.Match(value);
			bool hasFromQualifier = tempMatch.Groups[1].Success;
			bool hasFrom = tempMatch.Groups[2].Success;
			bool toBelow = tempMatch.Groups[8].Value.Equals("BELOW");
			// A BELOW on the second end also makes the first end negative unless the first end
			// says ABOVE: "5 TO 15 BELOW" gives -5 and -15, averaging -10.
			bool fromBelow = tempMatch.Groups[4].Value.Equals("BELOW") || (toBelow && !tempMatch.Groups[4].Value.Equals("ABOVE"));
			bool hasToQualifier = tempMatch.Groups[5].Success;
			bool hasTo = tempMatch.Groups[6].Success;
			if (hasFrom && hasTo)
			{
				// Example " IN THE UPPER 30S TO MID 40S.": from 30 plus 9 = 39, to 40 plus 5 = 45,
				// result (39 + 45) / 2 = 42. Integer division truncates toward zero.
				int from = fromBelow ? (-1 * ParseTemperature(tempMatch.Groups[2].Value)) : ParseTemperature(tempMatch.Groups[2].Value);
				int to = toBelow ? (-1 * ParseTemperature(tempMatch.Groups[6].Value)) : ParseTemperature(tempMatch.Groups[6].Value);
				if (hasFromQualifier)
				{
					from = ApplyQualifier(tempMatch.Groups[1].Value, from);
				}
				else if (tempMatch.Groups[3].Success || from == 10)
				{
					from += 5;
				}
				if (hasToQualifier)
				{
					to = ApplyQualifier(tempMatch.Groups[5].Value, to);
				}
				else if (tempMatch.Groups[7].Success || to == 10)
				{
					to += 5;
				}
				return ((from + to) / 2).ToString(TextUtil.Culture);
			}
			tempMatch = ZoneForecast.SingleTempQualifiedRegex.Match(value);
			bool hasQualifier;
			int temperature;
			bool hasTemperature;
			bool isRange;
			bool isBelow;
			if (tempMatch.Success)
			{
				hasQualifier = tempMatch.Groups[1].Success;
				hasTemperature = tempMatch.Groups[2].Success;
				isRange = tempMatch.Groups[3].Success;
				isBelow = tempMatch.Groups[4].Success;
				temperature = ParseTemperature(tempMatch.Groups[2].Value);
			}
			else
			{
				hasQualifier = false;
				tempMatch = ZoneForecast.SingleTempRegex.Match(value);
				if (!tempMatch.Success)
				{
					continue;
				}
				hasTemperature = tempMatch.Groups[1].Success;
				temperature = ParseTemperature(tempMatch.Groups[1].Value);
				isRange = tempMatch.Groups[2].Success;
				isBelow = tempMatch.Groups[3].Success;
			}
			if (!hasTemperature)
			{
				continue;
			}
			if (isBelow)
			{
				temperature *= -1;
			}
			if (hasQualifier)
			{
				// A qualified single value returns right away, so "AROUND 10" stays 10 while a
				// plain "IN THE 40S" becomes 45 below.
				return ApplyQualifier(tempMatch.Groups[1].Value, temperature).ToString(TextUtil.Culture);
			}
			if (isRange || temperature == 10)
			{
				temperature += 5;
			}
			return temperature.ToString(TextUtil.Culture);
		}
		throw new ResourceException("Unable to parse temperature data from the supplied string:\n" + periodText + GetZoneDescription() + "\nLow temp: " + low.ToString(TextUtil.Culture) + "\n\n" + rawText);
	}

	/// <summary>
	/// Moves a decade value to the part of the decade the wording names: MID TO UPPER +7, LOW TO
	/// MID +2, MID +5, UPPER +9, LOWER +1, and NEAR, AROUND or FROM unchanged. "LOWER 40S" gives
	/// 41. The combined phrases are tested first so "MID TO UPPER" is not read as plain MID.
	/// </summary>
	private int ApplyQualifier(string qualifier, int temperature)
	{
		Match match = ZoneForecast.QualifierRegex.Match(qualifier);
		bool midToUpper = match.Groups[1].Success;
		bool lowToMid = match.Groups[2].Success;
		bool mid = match.Groups[3].Success;
		bool upper = match.Groups[4].Success;
		bool lower = match.Groups[5].Success;
		if (midToUpper)
		{
			temperature += 7;
		}
		else if (lowToMid)
		{
			temperature += 2;
		}
		else if (mid)
		{
			temperature += 5;
		}
		else if (upper)
		{
			temperature += 9;
		}
		else if (lower)
		{
			temperature++;
		}
		return temperature;
	}

	/// <summary>
	/// Returns three strings: a code such as "ScatShowers", a display phrase, and a short
	/// upper-case label. The checks below run in priority order and the first one that holds
	/// decides.
	/// </summary>
	private string[] GetConditions(string periodText)
	{
		string[] result = new string[3];
		bool windy = false;
		bool thunder = false;
		bool freezingRain = false;
		bool mixed = false;
		bool flurries = false;
		bool showers = false;
		bool sleet = false;
		bool snowShowers = false;
		bool lightSnow = false;
		bool snow = false;
		bool lightRain = false;
		bool rain = false;
		bool showersAny = false;
		bool someSun = false;
		bool foggy = false;
		bool cloudy = false;
		bool mostlyCloudy = false;
		bool sunny = false;
		bool partlyCloudy = false;
		bool isolatedThunder = false;
		foreach (Match match in ZoneForecast.SkyConditionRegex.Matches(periodText))
		{
			cloudy |= match.Groups[1].Success;
			mostlyCloudy |= match.Groups[2].Success;
			partlyCloudy |= match.Groups[3].Success;
			sunny |= match.Groups[4].Success;
			foggy |= match.Groups[5].Success;
		}
		// Resolves conflicting sky words: plain CLOUDY alongside any other sky phrase becomes
		// partly cloudy alone. "MOSTLY SUNNY THEN CLOUDY" sets the partly and cloudy groups and
		// ends as partly cloudy.
		if (cloudy && (partlyCloudy || sunny || mostlyCloudy))
		{
			cloudy = false;
			partlyCloudy = true;
			mostlyCloudy = false;
			sunny = false;
		}
		else if (partlyCloudy && (mostlyCloudy || sunny))
		{
			mostlyCloudy = false;
			sunny = false;
		}
		someSun = (partlyCloudy || mostlyCloudy);
		// SNOW or RAIN followed directly by a two-digit percentage, and SNOW ACCUMULATION, are not
		// counted. LIGHT is only counted once snow or rain has been seen. isolatedThunder is
		// assigned rather than combined, so only the last match decides it.
		foreach (Match match2 in ZoneForecast.PrecipitationRegex.Matches(periodText))
		{
			snow = (snow || match2.Groups[1].Success);
			lightSnow = (lightSnow || (snow && match2.Groups[2].Success));
			snowShowers = (snowShowers || match2.Groups[3].Success);
			rain = (rain || match2.Groups[4].Success);
			lightRain = (lightRain || (rain && match2.Groups[5].Success));
			// Group 6 is SHOWERS after RAIN and group 8 a standalone SHOWERS; SNOW SHOWERS sets
			// snowShowers instead.
			showersAny = (showersAny || match2.Groups[6].Success || match2.Groups[8].Success);
			flurries = (flurries || match2.Groups[7].Success);
			freezingRain = (freezingRain || match2.Groups[9].Success);
			sleet = (sleet || match2.Groups[10].Success);
			mixed = (mixed || match2.Groups[11].Success);
			windy = (windy || match2.Groups[12].Success);
			thunder = (thunder || match2.Groups[13].Success);
			isolatedThunder = match2.Groups[14].Success;
		}
		showers = showersAny;
		if (mixed)
		{
			result[0] = "Mix";
			result[1] = "Wintry Mix";
			result[2] = "MIXED";
			return result;
		}
		// Snow or rain together with freezing rain or sleet skips every check below and gives the
		// wintry mix at the end, so "RAIN AND SLEET" reports a mix.
		if ((!snow || (!freezingRain && !sleet)) && (!rain || (!freezingRain && !sleet)))
		{
			if (freezingRain)
			{
				result[0] = "FreezingRain";
				result[1] = "Freezing Rain";
				result[2] = "FRZ RAIN";
				return result;
			}
			if (sleet)
			{
				result[0] = "Sleet";
				result[1] = "Sleet";
				result[2] = "SLEET";
				return result;
			}
			if ((showers && snowShowers) || (snow && rain))
			{
				result[0] = "RainSnow";
				result[1] = "Rain & Snow";
				result[2] = "RAIN/SNOW";
				return result;
			}
			if (isolatedThunder && thunder)
			{
				result[0] = "IsolatedTStorms";
				result[1] = "Isolated T'Storms";
				result[2] = "T SHOWERS";
				return result;
			}
			if (someSun && thunder)
			{
				// Uses the first two-digit percentage in the text: "THUNDERSTORMS 50 PERCENT" with
				// partial sun gives scattered, while 40 or no percentage gives isolated.
				Match percentMatch = ZoneForecast.PercentRegex.Match(periodText);
				if (percentMatch.Success && int.Parse(percentMatch.Groups[1].Value, TextUtil.Culture) > 40)
				{
					result[0] = "ScatTStorms";
					result[1] = "Scattered T'Storms";
					result[2] = "T SHOWERS";
					return result;
				}
				result[0] = "IsolatedTStorms";
				result[1] = "Isolated T'Storms";
				result[2] = "T SHOWERS";
				return result;
			}
			else if (thunder)
			{
				result[0] = "TStorm";
				result[1] = "T'Storms";
				result[2] = "T SHOWERS";
				return result;
			}
			else if (rain && windy)
			{
				result[0] = "Rain";
				result[1] = "Rain & Windy";
				result[2] = "RAIN";
				return result;
			}
			else if (snow && windy)
			{
				result[0] = "WindySnow";
				result[1] = "Snow & Windy";
				result[2] = "BLIZZARD";
				return result;
			}
			else if (snowShowers && someSun)
			{
				result[0] = "ScatSnowShowers";
				result[1] = "Scat Snow Showers";
				result[2] = "SNOW SHWR";
				return result;
			}
			else if (snowShowers)
			{
				result[0] = "SnowShowers";
				result[1] = "Snow Showers";
				result[2] = "SNOW SHWR";
				return result;
			}
			else if (showers && someSun)
			{
				result[0] = "ScatShowers";
				result[1] = "Scattered Showers";
				result[2] = "SHOWERS";
				return result;
			}
			else if (showers)
			{
				result[0] = "Showers";
				result[1] = "Showers";
				result[2] = "SHOWERS";
				return result;
			}
			else if (lightRain)
			{
				result[0] = "Showers";
				result[1] = "Light Rain";
				result[2] = "LGT RAIN";
				return result;
			}
			else if (lightSnow)
			{
				result[0] = "SnowShowers";
				result[1] = "Light Snow";
				result[2] = "LGT SNOW";
				return result;
			}
			else if (snow)
			{
				result[0] = "Snow";
				result[1] = "Snow";
				result[2] = "SNOW";
				return result;
			}
			else if (rain)
			{
				result[0] = "Rain";
				result[1] = "Rain";
				result[2] = "RAIN";
				return result;
			}
			else if (flurries)
			{
				result[0] = "SnowShowers";
				result[1] = "Snow Flurries";
				result[2] = "FLURRIES";
				return result;
			}
			else if (windy && (cloudy || mostlyCloudy))
			{
				result[0] = "Windy";
				result[1] = "Windy";
				result[2] = "WINDY";
				return result;
			}
			else if (windy && (partlyCloudy || sunny))
			{
				result[0] = "WindySunny";
				result[1] = "Windy";
				result[2] = "WINDY";
				return result;
			}
			else if (cloudy)
			{
				result[0] = "Cloudy";
				result[1] = "Cloudy";
				result[2] = "CLOUDY";
				return result;
			}
			else if (mostlyCloudy)
			{
				result[0] = "MostlyCloudy1";
				result[1] = "Mostly Cloudy";
				result[2] = "M CLOUDY";
				return result;
			}
			else if (partlyCloudy)
			{
				result[0] = "PartlyCloudy1";
				result[1] = "Partly Cloudy";
				result[2] = "P CLOUDY";
				return result;
			}
			else if (sunny)
			{
				result[0] = "Clear1";
				result[1] = "Sunny";
				result[2] = "SUNNY";
				return result;
			}
			else
			{
				// Fog is the last resort; text matching no sky or precipitation phrase throws with
				// the zone and raw text.
				if (foggy)
				{
					result[0] = "Fog";
					result[1] = "Foggy";
					result[2] = "FOG";
					return result;
				}
				throw new ResourceException("Unable to parse weather conditions from string: " + periodText + GetZoneDescription() + "\n\n" + rawText);
			}
		}
		else
		{
			result[0] = "Mix";
			result[1] = "Wintry Mix";
			result[2] = "MIXED";
			return result;
		}
	}

	/// <summary>
	/// Turns a 1-based period into a list index. Headers before the first named-day header map one
	/// to one. From there a "X THROUGH Y" header covers one slot per day and night in its span, and
	/// later indices are shifted back by that extra width. Headers [TONIGHT, FRIDAY, FRIDAY NIGHT,
	/// SATURDAY THROUGH MONDAY, TUESDAY]: period 5 gives the through header, and period 9 gives
	/// TUESDAY.
	/// </summary>
	public string GetPeriodText(int period)
	{
		period--;
		if (period < 0)
		{
			// The message shows the already decremented value, so period 0 is reported as -1.
			throw new ResourceException("Period must be greater than zero. Period: " + period.ToString(TextUtil.Culture) + "\n\n" + rawText);
		}
		int firstDay = 0;
		while (firstDay < headers.Count)
		{
			if (!IsDayHeader(headers[firstDay]))
			{
				firstDay++;
				continue;
			}
			if (period < firstDay)
			{
				return headers[period] + "..." + descriptions[period];
			}
			for (int index = firstDay; index < headers.Count; index++)
			{
				string header = headers[index];
				Match match = ZoneForecast.ThroughPeriodRegex.Match(header);
				if (match.Success)
				{
					string fromDay = match.Groups[1].Value;
					string toDay = match.Groups[2].Value;
					if (!IsDayHeader(fromDay) || !IsDayHeader(toDay))
					{
						throw new ResourceException("Unable to determine day span in through period: " + match.Value + "\n\n" + rawText);
					}
					int start = index;
					int toNumber = ZoneForecast.GetDayNumber(toDay);
					int fromNumber = ZoneForecast.GetDayNumber(fromDay);
					// A span crossing Sunday wraps: Saturday 11 to Monday 1 becomes 11 to 15,
					// covering five slots from this index.
					if (toNumber < fromNumber)
					{
						toNumber += 14;
					}
					int end = index + (toNumber - fromNumber);
					if (period >= start && period <= end)
					{
						return headers[index] + "..." + descriptions[index];
					}
					// Removes the extra slots the span took, so the following headers line up
					// again with the caller's period.
					period -= end - index;
				}
				else if (period == index)
				{
					return headers[index] + "..." + descriptions[index];
				}
			}
			// Reached when the period lies past the last header; the message lists every header
			// through DescribeHeaders.
			throw new ResourceException("Invalid forecast period: " + period.ToString(TextUtil.Culture) + "\nForecast days: " + DescribeHeaders() + "\n\n" + rawText);
		}
		throw new ResourceException("Unable to find a valid header in forecast data\n\n" + rawText);
	}

	private string DescribeHeaders()
	{
		string text = string.Empty;
		foreach (string header in headers)
		{
			// Wraps each header in braces followed by a space, so ["TODAY", "TONIGHT"] gives
			// "{TODAY} {TONIGHT} ".
			text = text + "{" + header + "} ";
		}
		return text;
	}

	/// <summary>
	/// Chooses one day shared by several forecasts and returns each forecast's record for that day,
	/// naming it through dayName. shiftBack is combined with the caller's value, so passing false
	/// keeps it false. A ResourceException raised while the periods are searched propagates out;
	/// only the final GetPeriod calls are guarded.
	/// </summary>
	public static TextRecord[] GetComparedPeriods(List<ZoneForecast> forecasts, ref string dayName, ref bool shiftBack)
	{
		TextRecord[] records = new TextRecord[forecasts.Count];
		int[] periods = new int[forecasts.Count];
		int commonDay = 0;
		int firstDay = 0;
		foreach (ZoneForecast forecast in forecasts)
		{
			int period = 1;
			while (!forecast.NeedsRefresh() && forecast.GetPeriodDay(period) == -1)
			{
				period++;
			}
			// A forecast that needs a refresh leaves firstDay as the previous forecast's value, or
			// 0 for the first.
			if (!forecast.NeedsRefresh())
			{
				firstDay = forecast.GetPeriodDay(period);
			}
			// Takes the later of the first days, except when they differ by more than 9, which is
			// read as a wrap past Sunday: Sunday 13 and Monday 1 give 1.
			commonDay = ((commonDay != 0) ? ((Math.Abs(commonDay - firstDay) > 9) ? ((commonDay - firstDay <= 0) ? commonDay : firstDay) : Math.Max(commonDay, firstDay)) : firstDay);
		}
		for (int i = 0; i < forecasts.Count; i++)
		{
			ZoneForecast forecast = forecasts[i];
			int period = 1;
			while (!forecast.NeedsRefresh() && forecast.GetPeriodDay(period) != commonDay)
			{
				period++;
			}
			// Stays true only if every forecast reaches the common day after period 2; a forecast
			// needing a refresh keeps period 1 and so clears it.
			shiftBack &= (period > 2);
			if (!forecast.NeedsRefresh())
			{
				periods[i] = period;
			}
		}
		commonDay -= (shiftBack ? 2 : 0);
		// Moving back one day from Monday gives 1 - 2 = -1, which wraps to 13, Sunday.
		commonDay += (commonDay < 1) ? 14 : 0;
		// GetDayName accepts only odd numbers, so a common day that is a night number throws here.
		dayName = GetDayName(commonDay);
		for (int j = 0; j < forecasts.Count; j++)
		{
			ZoneForecast forecast = forecasts[j];
			// Periods that end up at 0 or below, and forecasts that need a refresh, leave their
			// slot in the result null. A ResourceException from one forecast also leaves only that
			// slot null.
			periods[j] -= (shiftBack ? 2 : 0);
			try
			{
				if (periods[j] > 0)
				{
					records[j] = forecast.GetPeriod(periods[j]);
				}
			}
			catch (ResourceException)
			{
			}
		}
		return records;
	}

	private int GetPeriodDay(int period)
	{
		// Reads the day number of the header part; "TODAY" or "TONIGHT" give -1 and "MONDAY NIGHT"
		// gives 2.
		return ZoneForecast.GetDayNumber(GetPeriodText(period).Split(new string[]
		{
			"..."
		}, StringSplitOptions.RemoveEmptyEntries)[0]);
	}

	private static string GetDayName(int dayNumber)
	{
		switch (dayNumber)
		{
		case 1:
			return "Monday";
		case 3:
			return "Tuesday";
		case 5:
			return "Wednesday";
		case 7:
			return "Thursday";
		case 9:
			return "Friday";
		case 11:
			return "Saturday";
		case 13:
			return "Sunday";
		default:
			throw new ResourceException("day: Invalid integer: " + dayNumber.ToString(TextUtil.Culture));
		}
	}

	/// <summary>
	/// Weekdays are tried Monday first, so the first day in that order wins, not the first in the
	/// text: "SATURDAY THROUGH MONDAY" gives 1. A captured " NIGHT" adds one, so "TUESDAY NIGHT" is
	/// 4. Holidays resolve to the weekday of their date in the current year, with New Year's Day
	/// taken from the next year during December. Anything else gives -1.
	/// </summary>
	private static int GetDayNumber(string header)
	{
		header = header.ToUpper();
		Regex regex = null;
		int result = 0;
		if (ZoneForecast.MondayRegex.Match(header).Success)
		{
			result = 1;
			regex = ZoneForecast.MondayRegex;
		}
		else if (ZoneForecast.TuesdayRegex.Match(header).Success)
		{
			result = 3;
			regex = ZoneForecast.TuesdayRegex;
		}
		else if (ZoneForecast.WednesdayRegex.Match(header).Success)
		{
			result = 5;
			regex = ZoneForecast.WednesdayRegex;
		}
		else if (ZoneForecast.ThursdayRegex.Match(header).Success)
		{
			result = 7;
			regex = ZoneForecast.ThursdayRegex;
		}
		else if (ZoneForecast.FridayRegex.Match(header).Success)
		{
			result = 9;
			regex = ZoneForecast.FridayRegex;
		}
		else if (ZoneForecast.SaturdayRegex.Match(header).Success)
		{
			result = 11;
			regex = ZoneForecast.SaturdayRegex;
		}
		else if (ZoneForecast.SundayRegex.Match(header).Success)
		{
			result = 13;
			regex = ZoneForecast.SundayRegex;
		}
		if (regex != null)
		{
			if (!regex.Match(header).Groups[1].Success)
			{
				return result;
			}
			return result + 1;
		}
		else
		{
			if (ZoneForecast.IndependenceDayRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime(now.Year, 7, 4);
				// DayOfWeek.ToString gives a name such as "Friday", which the recursive call
				// upper-cases and matches against the weekday patterns.
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.VeteransDayRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime(now.Year, 11, 11);
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.ChristmasRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime(now.Year, 12, 25);
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.ChristmasEveRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime(now.Year, 12, 24);
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.ThanksgivingRegex.Match(header).Success)
			{
				return ZoneForecast.GetDayNumber("THURSDAY");
			}
			if (ZoneForecast.NewYearsEveRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime(now.Year, 12, 31);
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.NewYearsDayRegex.Match(header).Success)
			{
				DateTime now = DateTime.Now;
				now = new DateTime((now.Month == 12) ? (now.Year + 1) : now.Year, 1, 1);
				return ZoneForecast.GetDayNumber(now.DayOfWeek.ToString());
			}
			if (ZoneForecast.ElectionDayRegex.Match(header).Success)
			{
				return ZoneForecast.GetDayNumber("TUESDAY");
			}
			if (ZoneForecast.MemorialDayRegex.Match(header).Success | ZoneForecast.MlkDayRegex.Match(header).Success | ZoneForecast.WashingtonsBirthdayRegex.Match(header).Success | ZoneForecast.LaborDayRegex.Match(header).Success | ZoneForecast.ColumbusDayRegex.Match(header).Success | ZoneForecast.PresidentsDayRegex.Match(header).Success)
			{
				return ZoneForecast.GetDayNumber("MONDAY");
			}
			return -1;
		}
	}

	private bool IsDayHeader(string header)
	{
		// Used by GetPeriodText to find the first dated header and to check both ends of a through
		// period.
		return ZoneForecast.GetDayNumber(header) != -1;
	}

	/// <summary>
	/// Groups: 1 hour, 2 minute, 3 AM or PM, 4 zone letter, 5 S or D, 6 month abbreviation, 7 day,
	/// 8 year; the weekday is matched but not captured. Multiline lets it find the issue line
	/// anywhere in the response.
	/// </summary>
	private static readonly Regex IssueTimeRegex = new Regex("^(\\d{1,2})(\\d{2}) (AM|PM) (A|E|C|M|P|H)(S|D)T (?:MON|TUE|WED|THU|FRI|SAT|SUN) (JAN|FEB|MAR|APR|MAY|JUN|JUL|AUG|SEP|OCT|NOV|DEC) (\\d{1,2}) (\\d{4})(?:\\.{3})?", RegexOptions.IgnoreCase | RegexOptions.Multiline);

	/// <summary>
	/// Group 1 runs from after the keyword to the first period, such as " IN THE UPPER 30S." after
	/// LOWS; TEMPERATURE(S) feeds both this and the high pattern.
	/// </summary>
	private static readonly Regex LowTempRegex = new Regex("(?:\\bLOW(?:S)?(?:\\b|\\.{2,3})|\\bTEMPERATURE(?:S)?\\b)(?= |\\d)([^.]+?\\.)");

	private static readonly Regex HighTempRegex = new Regex("(?:\\bHIGH(?:S)?(?:\\b|\\.{2,3})|\\bTEMPERATURE(?:S)?\\b)(?= |\\d)([^.]+?\\.)");

	private static readonly Regex SingleTempQualifiedRegex = new Regex("(?:IN THE)?(?: )?(\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bAROUND\\b)(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?( BELOW(?: ZERO)?)?(?: ABOVE(?: ZERO)?)?");

	private static readonly Regex SingleTempRegex = new Regex("(?:IN THE)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?( BELOW(?: ZERO)?)?(?: ABOVE(?: ZERO)?)?");

	/// <summary>
	/// Groups: 1 first qualifier (FROM allowed only here), 2 first value, 3 its S, 4 its BELOW or
	/// ABOVE, 5 second qualifier, 6 second value, 7 its S, 8 its BELOW or ABOVE.
	/// </summary>
	private static readonly Regex TempRangeRegex = new Regex("(?:IN THE)?(?: )?(\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bFROM\\b|\\bAROUND\\b)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?(?: (BELOW|ABOVE)(?: ZERO)?)? (?:TO|AND) (\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bAROUND\\b)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?(?: (BELOW|ABOVE)(?: ZERO)?)?\\b");

	private static readonly Regex QualifierRegex = new Regex("(\\bMID(?:DLE)? (?:TO|AND) UPPER)|(\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?)|(\\bMID(?:DLE)?)|(\\bUPPER)|(\\bLOW(?:ER)?)|(\\bNEAR\\b|\\bAROUND\\b|\\bFROM\\b)");

	/// <summary>
	/// Groups 1 to 5 are cloudy, mostly cloudy, partly cloudy, sunny and fog; HAZY and MOSTLY SUNNY
	/// count as partly cloudy, and LOW CLOUDS as mostly cloudy.
	/// </summary>
	private static readonly Regex SkyConditionRegex = new Regex("(\\bCLOUDY\\b)|(\\bMOSTLY CLOUDY\\b|\\bPARTLY SUNNY\\b|\\bPARTIAL SUNSHINE\\b|\\bMORE CLOUDS THAN SUN\\b|\\bLOW CLOUDS\\b|\\b(?:CONSIDERABLE|INCREASING|THICKENING|MIX(?:TURE)? OF SUN(?:SHINE)? AND) CLOUD(?:S|INESS)\\b|\\bCLOUDS AND SUN(?:SHINE)?\\b|\\bVARIABL(?:Y|E) CLOUD(?:S|INESS)\\b)|(\\bPARTLY CLOUDY\\b|\\bHAZ(?:E|Y)\\b|\\bSUNSHINE THROUGH HIGH CLOUDS\\b|\\bSUN(?:SHINE)? MIX(?:ING|ED) WITH(?: SOME)?(?: AFTERNOON)? CLOUD(?:S|INESS)\\b|\\bMOSTLY (?:SUNNY|CLEAR)\\b|\\bCLEARING\\b|\\bDECREASING CLOUD(?:S|INESS)\\b|\\bINCREASING (?:AMOUNTS OF )?SUNSHINE\\b)|(\\bSUNNY\\b|\\bABUNDANT SUNSHINE\\b|\\bCLEAR\\b)|(\\bFOG(?:GGY)?\\b)");

	private static readonly Regex PrecipitationRegex = new Regex("((\\bLIGHT )?\\bSNOW(?! ACCUMULATIONS?|\\d\\d PERCENT)( SHOWERS?)?)\\b|((\\bLIGHT )?\\bRAIN(?! \\d\\d PERCENT)( SHOWERS?)?)\\b|(\\bFLURR(?:Y|IES))\\b|(\\bSHOWERS?)\\b|(\\bFREEZING (?:RAIN|DRIZZLE))\\b|(\\bSLEET)\\b|\\b(MIXED PRECIPITATION)\\b|\\b(WINDY)\\b|\\b((ISOLATED )?THUNDER(?:STORM|SHOWER)S?)\\b");

	private static readonly Regex PercentRegex = new Regex("\\b(\\d{2}) PERCENT\\b");

	/// <summary>
	/// Matches only a whole header of the form "X THRU|THROUGH|AND Y", ignoring case; groups 1 and
	/// 2 are the two ends.
	/// </summary>
	private static readonly Regex ThroughPeriodRegex = new Regex("^(Monday(?: Night)?|Tuesday(?: Night)?|Wednesday(?: Night)?|Thursday(?: Night)?|Friday(?: Night)?|Saturday(?: Night)?|Sunday(?: Night)?|Christmas(?: Day| Eve)?|Thanksgiving|New Years(?: Day| Eve)|Martin Luther king jr day|election day|labor day|independence day|fourth of july|memorial day|columbus day|washingtons birthday|presidents day|veterans day) (?:THRU|THROUGH|AND) (Monday(?: Night)?|Tuesday(?: Night)?|Wednesday(?: Night)?|Thursday(?: Night)?|Friday(?: Night)?|Saturday(?: Night)?|Sunday(?: Night)?|Christmas(?: Day| Eve)?|Thanksgiving|New Years(?: Day| Eve)|Martin Luther king jr day|election day|labor day|independence day|fourth of july|memorial day|columbus day|washingtons birthday|presidents day|veterans day)$", RegexOptions.IgnoreCase);

	/// <summary>
	/// Group 1 captures " NIGHT", which GetDayNumber turns into the odd day number plus one.
	/// </summary>
	private static readonly Regex MondayRegex = new Regex("\\bMONDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex TuesdayRegex = new Regex("\\bTUESDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex WednesdayRegex = new Regex("\\bWEDNESDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex ThursdayRegex = new Regex("\\bTHURSDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex FridayRegex = new Regex("\\bFRIDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex SaturdayRegex = new Regex("\\bSATURDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex SundayRegex = new Regex("\\bSUNDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// The lookahead keeps "CHRISTMAS EVE" from counting as Christmas Day.
	/// </summary>
	private static readonly Regex ChristmasRegex = new Regex("\\bCHRISTMAS(?! EVE\\b)(?: DAY)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex ChristmasEveRegex = new Regex("\\bCHRISTMAS EVE(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex ThanksgivingRegex = new Regex("\\bTHANKSGIVING(?: DAY)?(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex NewYearsDayRegex = new Regex("\\bNEW YEARS DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex NewYearsEveRegex = new Regex("\\bNEW YEARS EVE(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex IndependenceDayRegex = new Regex("\\b(?:INDEPENDENCE DAY|FOURTH OF JULY)(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex ElectionDayRegex = new Regex("\\bELECTION DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex MemorialDayRegex = new Regex("\\bMEMORIAL DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex MlkDayRegex = new Regex("\\bMARTIN LUTHER KING (?:JR )?DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex WashingtonsBirthdayRegex = new Regex("\\bWASHINGTONS BIRTHDAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex LaborDayRegex = new Regex("\\bLABOR DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex ColumbusDayRegex = new Regex("\\bCOLUMBUS DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex PresidentsDayRegex = new Regex("\\bPRESIDENTS DAY(?: AND| THRU| THROUGH)?\\b");

	private static readonly Regex VeteransDayRegex = new Regex("\\bVETERANS DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// The issue time in UTC, used for age, ordering and same-day checks.
	/// </summary>
	private DateTime issuedUtc;

	/// <summary>
	/// The issue time as printed, in the forecast's own zone; used for the night check and the day
	/// offsets in GetDayForecasts.
	/// </summary>
	private DateTime issuedLocal;

	private List<string> descriptions;

	private List<string> headers;

	private string region;

	private string zoneNumber;

	/// <summary>
	/// The full downloaded text, kept for error messages and for Serialize.
	/// </summary>
	private string rawText;

	/// <summary>
	/// True until FetchForecast completes a full parse; NeedsRefresh treats a true value as due for
	/// refresh.
	/// </summary>
	private bool isUnparsed;

	/// <summary>
	/// Gives List.ForEach a target whose methods append each item followed by ‼ to Text; Serialize
	/// trims the separator after the last item.
	/// </summary>
	private sealed class SerializeBuffer
	{
		public void AppendDescription(string value)
		{
			this.Text = this.Text + value + "‼";
		}

		public void AppendHeader(string value)
		{
			this.Text = this.Text + value + "‼";
		}

		public SerializeBuffer()
		{
		}

		public string Text;
	}
}
