using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// A zone forecast product for one state zone, fetched as text and split into forecast periods.
/// </summary>
internal sealed class ZoneForecast : EllipsisTextEntry, ICloneable
{
	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// <actual_issue_time> <tz> <dayofweek> <monthstr> <monthday> <year>
	/// Example: 530 PM EST THU MAR 18 2010
	/// </summary>
	private static readonly Regex IssueTimeRegex = new Regex("^(\\d{1,2})(\\d{2}) (AM|PM) (A|E|C|M|P|H)(S|D)T (?:MON|TUE|WED|THU|FRI|SAT|SUN) (JAN|FEB|MAR|APR|MAY|JUN|JUL|AUG|SEP|OCT|NOV|DEC) (\\d{1,2}) (\\d{4})(?:\\.{3})?", RegexOptions.IgnoreCase | RegexOptions.Multiline);

	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// Low <lower_int_temp>( to <upper_int_temp>) °/ below( zero)
	/// AND
	/// (lows) <lower_text_temp>( to <upper_text_temp>)°.
	/// </summary>
	private static readonly Regex LowTempRegex = new Regex("(?:\\bLOW(?:S)?(?:\\b|\\.{2,3})|\\bTEMPERATURE(?:S)?\\b)(?= |\\d)([^.]+?\\.)");

	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// High <lower_int_temp>( to <upper_int_temp>)°/ below( zero)
	/// AND
	/// (highs) <lower_text_temp>( to <upper_text_temp>)°.
	/// </summary>
	private static readonly Regex HighTempRegex = new Regex("(?:\\bHIGH(?:S)?(?:\\b|\\.{2,3})|\\bTEMPERATURE(?:S)?\\b)(?= |\\d)([^.]+?\\.)");

	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// ((mid to upper|low to mid|mid|upper|low|near|around) <int_temp>( BELOW ZERO)
	/// </summary>
	private static readonly Regex ModifiedTempRegex = new Regex("(?:IN THE)?(?: )?(\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bAROUND\\b)(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?( BELOW(?: ZERO)?)?(?: ABOVE(?: ZERO)?)?");

	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// <int_temp>( BELOW ZERO)
	/// </summary>
	private static readonly Regex PlainTempRegex = new Regex("(?:IN THE)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?( BELOW(?: ZERO)?)?(?: ABOVE(?: ZERO)?)?");

	/// <summary>
	/// This regular expression is designed to catch the following string:
	/// ((low to mid| mid to upper|mid)?<int_temp> BELOW(?: zero)? to ((low to mid| mid to upper|mid)? <int_temp> BELOW(?: zero)?
	/// </summary>
	private static readonly Regex TempRangeRegex = new Regex("(?:IN THE)?(?: )?(\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bFROM\\b|\\bAROUND\\b)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?(?: (BELOW|ABOVE)(?: ZERO)?)? (?:TO|AND) (\\bMID(?:DLE)? (?:TO|AND) UPPER|\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?|\\bMID(?:DLE)?|\\bUPPER|\\bLOW(?:ER)?|\\bNEAR\\b|\\bAROUND\\b)?(?: )?(\\d{1,3}|TEENS|FREEZING|SINGLE (?:DIGITS|NUMBERS)|ZERO)(S)?(?: (BELOW|ABOVE)(?: ZERO)?)?\\b");

	/// <summary>
	/// Regular expression to capture high and low descriptions, i.e. upper, low to mid, mid.
	/// </summary>
	private static readonly Regex ModifierRegex = new Regex("(\\bMID(?:DLE)? (?:TO|AND) UPPER)|(\\bLOW(?:ER)? (?:TO|AND) MID(?:DLE)?)|(\\bMID(?:DLE)?)|(\\bUPPER)|(\\bLOW(?:ER)?)|(\\bNEAR\\b|\\bAROUND\\b|\\bFROM\\b)");

	/// <summary>
	/// Regular expression to capture sky conditions: cloudy, mostly cloudy, partly cloudy, sunny and fog.
	/// </summary>
	private static readonly Regex SkyRegex = new Regex("(\\bCLOUDY\\b)|(\\bMOSTLY CLOUDY\\b|\\bPARTLY SUNNY\\b|\\bPARTIAL SUNSHINE\\b|\\bMORE CLOUDS THAN SUN\\b|\\bLOW CLOUDS\\b|\\b(?:CONSIDERABLE|INCREASING|THICKENING|MIX(?:TURE)? OF SUN(?:SHINE)? AND) CLOUD(?:S|INESS)\\b|\\bCLOUDS AND SUN(?:SHINE)?\\b|\\bVARIABL(?:Y|E) CLOUD(?:S|INESS)\\b)|(\\bPARTLY CLOUDY\\b|\\bHAZ(?:E|Y)\\b|\\bSUNSHINE THROUGH HIGH CLOUDS\\b|\\bSUN(?:SHINE)? MIX(?:ING|ED) WITH(?: SOME)?(?: AFTERNOON)? CLOUD(?:S|INESS)\\b|\\bMOSTLY (?:SUNNY|CLEAR)\\b|\\bCLEARING\\b|\\bDECREASING CLOUD(?:S|INESS)\\b|\\bINCREASING (?:AMOUNTS OF )?SUNSHINE\\b)|(\\bSUNNY\\b|\\bABUNDANT SUNSHINE\\b|\\bCLEAR\\b)|(\\bFOG(?:GGY)?\\b)");

	/// <summary>
	/// Regular expression to pick up precipitation, wind and thunder.
	/// </summary>
	private static readonly Regex PrecipRegex = new Regex("((\\bLIGHT )?\\bSNOW(?! ACCUMULATIONS?|\\d\\d PERCENT)( SHOWERS?)?)\\b|((\\bLIGHT )?\\bRAIN(?! \\d\\d PERCENT)( SHOWERS?)?)\\b|(\\bFLURR(?:Y|IES))\\b|(\\bSHOWERS?)\\b|(\\bFREEZING (?:RAIN|DRIZZLE))\\b|(\\bSLEET)\\b|\\b(MIXED PRECIPITATION)\\b|\\b(WINDY)\\b|\\b((ISOLATED )?THUNDER(?:STORM|SHOWER)S?)\\b");

	/// <summary>
	/// Regular expression to pick up a percentage in textual forecasts.
	/// </summary>
	private static readonly Regex PercentRegex = new Regex("\\b(\\d{2}) PERCENT\\b");

	/// <summary>
	/// Regular expression to pick up the following sample string:
	/// Christmas day through next Tuesday
	/// </summary>
	private static readonly Regex ThroughPeriodRegex = new Regex("^(Monday(?: Night)?|Tuesday(?: Night)?|Wednesday(?: Night)?|Thursday(?: Night)?|Friday(?: Night)?|Saturday(?: Night)?|Sunday(?: Night)?|Christmas(?: Day| Eve)?|Thanksgiving|New Years(?: Day| Eve)|Martin Luther king jr day|election day|labor day|independence day|fourth of july|memorial day|columbus day|washingtons birthday|presidents day|veterans day) (?:THRU|THROUGH|AND) (Monday(?: Night)?|Tuesday(?: Night)?|Wednesday(?: Night)?|Thursday(?: Night)?|Friday(?: Night)?|Saturday(?: Night)?|Sunday(?: Night)?|Christmas(?: Day| Eve)?|Thanksgiving|New Years(?: Day| Eve)|Martin Luther king jr day|election day|labor day|independence day|fourth of july|memorial day|columbus day|washingtons birthday|presidents day|veterans day)$", RegexOptions.IgnoreCase);

	/// <summary>
	/// Regular expression to pick up the string "Monday"
	/// </summary>
	private static readonly Regex MondayRegex = new Regex("\\bMONDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Tuesday"
	/// </summary>
	private static readonly Regex TuesdayRegex = new Regex("\\bTUESDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Wednesday"
	/// </summary>
	private static readonly Regex WednesdayRegex = new Regex("\\bWEDNESDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Thursday"
	/// </summary>
	private static readonly Regex ThursdayRegex = new Regex("\\bTHURSDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Friday"
	/// </summary>
	private static readonly Regex FridayRegex = new Regex("\\bFRIDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Saturday"
	/// </summary>
	private static readonly Regex SaturdayRegex = new Regex("\\bSATURDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Sunday"
	/// </summary>
	private static readonly Regex SundayRegex = new Regex("\\bSUNDAY( NIGHT)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Christmas Day"
	/// </summary>
	private static readonly Regex ChristmasRegex = new Regex("\\bCHRISTMAS(?! EVE\\b)(?: DAY)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Christmas Eve"
	/// </summary>
	private static readonly Regex ChristmasEveRegex = new Regex("\\bCHRISTMAS EVE(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Thanksgiving"
	/// </summary>
	private static readonly Regex ThanksgivingRegex = new Regex("\\bTHANKSGIVING(?: DAY)?(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "New Years Day"
	/// </summary>
	private static readonly Regex NewYearsDayRegex = new Regex("\\bNEW YEARS DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "New Years Eve"
	/// </summary>
	private static readonly Regex NewYearsEveRegex = new Regex("\\bNEW YEARS EVE(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Independence Day" or "fourth of july"
	/// </summary>
	private static readonly Regex IndependenceDayRegex = new Regex("\\b(?:INDEPENDENCE DAY|FOURTH OF JULY)(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Election day"
	/// </summary>
	private static readonly Regex ElectionDayRegex = new Regex("\\bELECTION DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "Memorial Day"
	/// </summary>
	private static readonly Regex MemorialDayRegex = new Regex("\\bMEMORIAL DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "martin luther king day" and its abbreviated variants
	/// </summary>
	private static readonly Regex MlkDayRegex = new Regex("\\bMARTIN LUTHER KING (?:JR )?DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "washingtons birthday"
	/// </summary>
	private static readonly Regex WashingtonsBirthdayRegex = new Regex("\\bWASHINGTONS BIRTHDAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "labor day"
	/// </summary>
	private static readonly Regex LaborDayRegex = new Regex("\\bLABOR DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "columbus day"
	/// </summary>
	private static readonly Regex ColumbusDayRegex = new Regex("\\bCOLUMBUS DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "presidents day"
	/// </summary>
	private static readonly Regex PresidentsDayRegex = new Regex("\\bPRESIDENTS DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Regular expression to pick up the string "veterans day"
	/// </summary>
	private static readonly Regex VeteransDayRegex = new Regex("\\bVETERANS DAY(?: AND| THRU| THROUGH)?\\b");

	/// <summary>
	/// Stores the issue time in UTC.
	/// </summary>
	private DateTime issueTimeUtc;

	/// <summary>
	/// Stores the issue time as stated in the product's own time zone.
	/// </summary>
	private DateTime issueTimeLocal;

	/// <summary>
	/// Contains the forecast text of each period.
	/// </summary>
	private List<string> forecasts;

	/// <summary>
	/// Contains the headers (days) of each period.
	/// </summary>
	private List<string> headers;

	/// <summary>
	/// The state code this zone forecast is for, in lower case.
	/// </summary>
	private string stateCode;

	/// <summary>
	/// This object's zone number.
	/// </summary>
	private string zoneNumber;

	/// <summary>
	/// The raw text returned from the request.
	/// </summary>
	private string rawText;

	/// <summary>
	/// If this product is found to have no forecast data (i.e. only the header), this is set to true.
	/// </summary>
	private bool isEmpty;

	/// <summary>
	/// Constructs a zone forecast for the given state code and zone.
	/// </summary>
	/// <param name="state">The state code this zone forecast is for. Cannot be null.</param>
	/// <param name="zone">The zone.</param>
	public ZoneForecast(string state, string zone) : this()
	{
		stateCode = state.ToLower();
		zoneNumber = zone;
	}

	/// <summary>
	/// Constructs a zone forecast with default values.
	/// </summary>
	private ZoneForecast()
	{
		Lines = new List<string>();
		forecasts = new List<string>();
		headers = new List<string>();
		MaxAge = new TimeSpan(0, 15, 0);
		isEmpty = true;
		TotalSteps = 2;
	}

	/// <summary>
	/// Gets the string representation for this object.
	/// </summary>
	/// <returns>The string representation of this object.</returns>
	public string Serialize()
	{
		ListSerializer serializer = new ListSerializer();
		serializer.Text = "1=" + Serialize("‗") + "₫2=";
		forecasts.ForEach(serializer.AppendForecastText);
		// Removes the final separator, so a list of n items holds n-1 separators.
		serializer.Text = serializer.Text.TrimEnd(new char[1] { '‼' });
		serializer.Text += "₫3=";
		headers.ForEach(serializer.AppendHeader);
		serializer.Text = serializer.Text.TrimEnd('‼');
		string text = serializer.Text;
		serializer.Text = text + "₫4=" + stateCode + "₫5=" + zoneNumber + "₫6=" + rawText + "₫7=" + isEmpty.ToString() + "₫8=" + DrawHelper.FormatDateTime(issueTimeLocal) + "₫9=" + DrawHelper.FormatDateTime(issueTimeUtc);
		return serializer.Text;
	}

	/// <summary>
	/// Static method to populate a zone forecast with data from a string.
	/// </summary>
	/// <param name="data">String to extract data from.</param>
	/// <returns>The completed zone forecast.</returns>
	public static ZoneForecast Deserialize(string data)
	{
		if (data.Equals(string.Empty))
		{
			return null;
		}
		ZoneForecast forecast = new ZoneForecast();
		string[] parts = DrawHelper.Split(data, "₫");
		// Accepts 7 fields, without the two issue times, or all 9. Any other count is rejected.
		if (parts.Length != 7 && parts.Length != 9)
		{
			throw new FormatException("Invalid string.");
		}
		string key;
		foreach (string part in parts)
		{
			string[] pair = DrawHelper.SplitLimited(part, "=", 2);
			if ((key = pair[0]) != null)
			{
				// The key-to-index table is built lazily once and shared through KeywordTables.
				if (KeywordTables.Table14 == null)
				{
					KeywordTables.Table14 = new Dictionary<string, int>(9)
					{
						{ "1", 0 },
						{ "2", 1 },
						{ "3", 2 },
						{ "4", 3 },
						{ "5", 4 },
						{ "6", 5 },
						{ "7", 6 },
						{ "8", 7 },
						{ "9", 8 }
					};
				}
				if (KeywordTables.Table14.TryGetValue(key, out int index))
				{
					switch (index)
					{
					case 0:
						forecast.Deserialize(pair[1], "‗");
						break;
					case 1:
					{
						string[] forecastTexts = DrawHelper.SplitByOption(pair[1], "‼", true);
						foreach (string forecastText in forecastTexts)
						{
							forecast.forecasts.Add(forecastText);
						}
						break;
					}
					case 2:
					{
						string[] headerTexts = DrawHelper.SplitByOption(pair[1], "‼", true);
						foreach (string headerText in headerTexts)
						{
							forecast.headers.Add(headerText);
						}
						break;
					}
					case 3:
						forecast.stateCode = pair[1];
						break;
					case 4:
						forecast.zoneNumber = pair[1];
						break;
					case 5:
						forecast.rawText = pair[1];
						break;
					case 6:
						forecast.isEmpty = bool.Parse(pair[1]);
						break;
					case 7:
						forecast.issueTimeLocal = DrawHelper.ParseDateTime(pair[1]);
						break;
					case 8:
						forecast.issueTimeUtc = DrawHelper.ParseDateTime(pair[1]);
						break;
					}
				}
			}
		}
		return forecast;
	}

    /// <summary>
    /// Implements the System.ICloneable.Clone method. See MSDN docs for further reference.
    /// </summary>
    /// <returns>A cloned zone forecast.</returns>
    object ICloneable.Clone()
    {
        // Both Clone and DeepCopy leave rawText and MaxAge at their defaults in the copy.
        return this.DeepCopy();
    }

    /// <summary>
    /// Clones the current zone forecast.
    /// </summary>
    /// <returns>A copied zone forecast.</returns>
    public ZoneForecast DeepCopy()
    {
        return new ZoneForecast
        {
            StartTime = this.StartTime,
            ExpireTime = this.ExpireTime,
            isEmpty = this.isEmpty,
            headers = new List<string>(this.headers),
            forecasts = new List<string>(this.forecasts),
            issueTimeLocal = this.issueTimeLocal,
            issueTimeUtc = this.issueTimeUtc,
            stateCode = this.stateCode,
            Lines = new List<string>(this.Lines),
            zoneNumber = this.zoneNumber
        };
    }

	/// <summary>
	/// Returns a bracketed, padded, and centered string.
	/// </summary>
	/// <param name="toPad"></param>
	/// <returns></returns>
	private string CenterInStars(string toPad)
	{
		string value = toPad.Trim();
		// Centers the text in a 62-character starred field. The padding is worked out from the
		// untrimmed length, and the trimmed value is overwritten before use.
		int padding = 30 - toPad.Length / 2;
		value = ((toPad.Length % 2 == 0) ? toPad.PadLeft(toPad.Length + padding) : toPad.PadLeft(toPad.Length + padding + 1));
		value = value.PadRight(value.Length + padding);
		return "*" + value + "*";
	}

	/// <summary>
	/// Returns the offset represented by the specified timezone.
	/// </summary>
	/// <param name="timezoneChar"></param>
	/// <param name="daylight"></param>
	/// <returns></returns>
	private int GetZoneOffset(char timezoneChar, bool daylight)
	{
		int offset = timezoneChar switch
		{
			'H' => -10, 
			'A' => -4, 
			'C' => -6, 
			'E' => -5, 
			'M' => -7, 
			'P' => -8, 
			_ => throw new ArgumentException("The specified timezone parameter (" + timezoneChar.ToString() + ") is invalid." + GetZoneDescription()), 
		};
		// Daylight time moves the standard offset one hour toward UTC. For example EDT is -5 + 1 =
		// -4.
		return offset + (daylight ? 1 : 0);
	}

	/// <summary>
	/// Determines whether the specified state code and zone are among a fixed set of Florida zones.
	/// </summary>
	/// <param name="state"></param>
	/// <param name="zone"></param>
	/// <returns></returns>
	private bool IsListedFloridaZone(string state, string zone)
	{
		return state.ToUpper().Equals("FL") && new List<int>
		{
			63, 65, 66, 67, 68, 69, 70, 71, 72, 73,
			74, 75, 76, 77, 78, 168, 172, 173, 174
		}.Contains(int.Parse(zone, DrawHelper.Culture));
	}

	/// <summary>
	/// Requests the forecast associated with the stored zone and parses it.
	/// </summary>
	private void FetchForecast()
	{
		rawText = string.Empty;
		MaxAge = new TimeSpan(0, 30, 0);
		CompletedSteps = 0;
		Lines.Clear();
		headers.Clear();
		forecasts.Clear();
		isEmpty = true;
        string baseuri = "https://zones.example/v3/zone/";
        WebFetcher fetcher = new WebFetcher($"{baseuri}{stateCode}/{stateCode}z{zoneNumber}.txt", false);
        fetcher.Execute(false);
		// Stops without parsing when Advance reports that the operation should not continue.
		if (!Advance())
		{
			return;
		}
		if (fetcher.IsNotFound())
		{
			throw new ValidationException("No such NWS zone exists on the server: " + GetZoneDescription());
		}
		if (fetcher.HasError())
		{
			throw new GameException(fetcher.GetException().Message);
		}
		StartTime = DateTime.UtcNow;
		string text = (rawText = fetcher.GetText());
		Match match = IssueTimeRegex.Match(text);
		if (match.Success)
		{
			int hour = int.Parse(match.Groups[1].Value, DrawHelper.Culture);
			int minute = int.Parse(match.Groups[2].Value, DrawHelper.Culture);
			// Converts the 12-hour clock: 12 AM becomes 0, 12 PM stays 12, and other PM hours gain
			// 12.
			if (match.Groups[3].Value.Equals("AM") && hour == 12)
			{
				hour = 0;
			}
			else if (match.Groups[3].Value.Equals("PM") && hour != 12)
			{
				hour += 12;
			}
			int zoneOffset = GetZoneOffset(match.Groups[4].Value[0], match.Groups[5].Value.Equals("D"));
			// Hours between this machine's UTC offset and the product's zone. Only whole hours are
			// used, so minute parts of an offset are dropped.
			int hourShift = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours - zoneOffset;
			int month = DrawHelper.GetMonthNumber(match.Groups[6].Value);
			int day = int.Parse(match.Groups[7].Value, DrawHelper.Culture);
			int year = int.Parse(match.Groups[8].Value, DrawHelper.Culture);
			issueTimeLocal = new DateTime(year, month, day, hour, minute, 0);
			// issueTimeLocal has Unspecified kind, so ToUniversalTime treats the shifted value as
			// machine-local time.
			issueTimeUtc = issueTimeLocal.AddHours(hourShift).ToUniversalTime();
			// A product more than 30 minutes into the future returns here and leaves everything
			// empty.
			if (issueTimeUtc.Subtract(DrawHelper.GetUtcNow()).TotalMinutes > 30)
			{
				return;
			}
			Match expiresMatch = Regex.Match(text, "^Expires:(\\d{4})(\\d{2})(\\d{2})(\\d{2})(\\d{2});", RegexOptions.Multiline);
			if (expiresMatch.Success)
			{
				// The expiry timestamp is read as YYYYMMDDhhmm and stored with Unspecified kind.
				// NeedsUpdate compares it against UTC now.
				ExpireTime = new DateTime(int.Parse(expiresMatch.Groups[1].Value, DrawHelper.Culture), int.Parse(expiresMatch.Groups[2].Value, DrawHelper.Culture), int.Parse(expiresMatch.Groups[3].Value, DrawHelper.Culture), int.Parse(expiresMatch.Groups[4].Value, DrawHelper.Culture), int.Parse(expiresMatch.Groups[5].Value, DrawHelper.Culture), 0);
				// The parsing from here on assumes upper case. Later regexes match only upper-case
				// keywords.
				text = text.ToUpperInvariant();
				text = ExtractLines(text);
				// Each period begins with ".HEADER..." at the start of a line. Its body runs up to
				// the next line starting with "." and a letter, or up to "&&" or "$$".
				Regex regex = new Regex(@"^\.([^\.]+?)\.{3}(.+?)((?=^^&&)|(?=^\.[A-Z])|(?=^^\$\$))", RegexOptions.Multiline | RegexOptions.Singleline);
				MatchCollection matchCollection = regex.Matches(text);
				if (matchCollection.Count > 0)
				{
					foreach (Match periodMatch in matchCollection)
					{
						headers.Add(periodMatch.Groups[1].Value);
						string value = periodMatch.Groups[2].Value;
						value = value.Replace("\r\n", " ");
						value = value.Replace('\r', ' ');
						value = value.Replace('\n', ' ');
						// Replace runs once, so three or more spaces in a row still leave doubles.
						value = value.Replace("  ", " ");
						forecasts.Add(value);
					}
					isEmpty = false;
					// Second progress step. TotalSteps is 2: one step for the download and one for
					// the parse.
					Advance();
					return;
				}
				throw new ResourceException("Could not parse forecasts from data:\n\n" + text);
			}
			throw new ResourceException("Could not parse forecast expiration time from data:\n\n" + text);
		}
		throw new ResourceException("Could not parse forecast issue time from data:\n\n" + text);
	}

	/// <summary>
	/// Returns the local time representation of the received data's issue timestamp.
	/// </summary>
	/// <returns></returns>
	public DateTime GetLocalIssueTime()
	{
		return issueTimeUtc.ToLocalTime();
	}

	/// <summary>
	/// Determines whether the received data's issue timestamp occurs earlier than the specified forecast's issue timestamp.
	/// </summary>
	/// <param name="compareTo"></param>
	/// <returns></returns>
	public bool IsIssuedBefore(ZoneForecast compareTo)
	{
		return issueTimeUtc < compareTo.issueTimeUtc;
	}

	/// <summary>
	/// Returns a value indicating whether or not this object's issue time and the specified object's issue time occur
	/// on the same day.
	/// </summary>
	/// <param name="compareTo"></param>
	/// <returns></returns>
	public bool IsSameIssueDay(ZoneForecast compareTo)
	{
		// Compares calendar dates in UTC, so two issues on the same local evening can fall on
		// different days.
		return issueTimeUtc.Day == compareTo.issueTimeUtc.Day && issueTimeUtc.Month == compareTo.issueTimeUtc.Month && issueTimeUtc.Year == compareTo.issueTimeUtc.Year;
	}

	/// <summary>
	/// Returns a value indicating whether the given period header denotes the night or evening while the product
	/// was issued in the afternoon or at night.
	/// </summary>
	/// <param name="dayHeader"></param>
	/// <returns></returns>
	private bool IsNightHeader(string dayHeader)
	{
		// Night counts only for products issued after 13:59 or before 02:00 local time. A morning
		// issue with a "TONIGHT" header is not treated as night-first.
		return Regex.Match(dayHeader, "(?:NIGHT|(?:REST OF|REMAINDER OF|LATE) (?:(?:THE|THIS) AFTERNOON)|EVENING)").Success && (issueTimeLocal.Hour > 13 || issueTimeLocal.Hour < 2);
	}

	/// <summary>
	/// Gets a description of the zone associated with this object for error messages.
	/// </summary>
	/// <returns></returns>
	private string GetZoneDescription()
	{
		if (stateCode != null)
		{
			return "\r\nZone: " + stateCode.ToUpper() + "Z" + zoneNumber;
		}
		return string.Empty;
	}

	/// <summary>
	/// Gets the zone associated with this object.
	/// </summary>
	/// <returns></returns>
	public string GetZoneNumber()
	{
		return zoneNumber;
	}

	/// <summary>
	/// Sets the NWS zone for this object.
	/// </summary>
	/// <param name="zone"></param>
	public void SetZoneNumber(string zone)
	{
		zoneNumber = zone;
	}

	/// <summary>
	/// Determines whether or not the first forecast period is for night.
	/// </summary>
	/// <returns></returns>
	public bool IsFirstPeriodNight()
	{
		return IsNightHeader(headers[0]);
	}

	/// <summary>
	/// Determines whether the data is empty, expired or too old.
	/// </summary>
	/// <returns></returns>
	public bool NeedsUpdate()
	{
		DateTime dateTime = DateTime.Now.ToUniversalTime();
		TimeSpan timeSpan = dateTime.Subtract(issueTimeUtc);
		return isEmpty || DateTime.Now.ToUniversalTime() > ExpireTime || timeSpan.TotalHours > 12;
	}

	/// <summary>
	/// Tests whether or not this object is for the state code and zone of the given location.
	/// </summary>
	/// <param name="location"></param>
	/// <returns></returns>
	public bool MatchesZone(Location location)
	{
		return location.GetStateCode().Equals(stateCode) && location.GetZoneId().Equals(zoneNumber);
	}

	/// <summary>
	/// Indicates whether the forecast was fetched recently enough that it need not be fetched again.
	/// </summary>
	/// <returns></returns>
	public bool IsStillCurrent()
	{
		// A fetch less than a minute old is always treated as current. Otherwise the data must be
		// valid, under 48 minutes old, and at least 2 hours before expiry.
		return StartTime.AddMinutes(1.0) > DateTime.UtcNow || !NeedsUpdate() && StartTime.AddHours(0.8) > DateTime.UtcNow && ExpireTime.AddHours(-2.0) > DateTime.UtcNow;
	}

	/// <summary>
	/// Retrieves the data, refreshing this object.
	/// </summary>
	/// <exception cref="ValidationException"> Thrown when the zone does not exist on the server.</exception>
	/// <exception cref="GameException"> Thrown when the request fails.</exception>
	/// <exception cref="ResourceException"> Thrown when the received data cannot be parsed.</exception>
	public override void Execute()
	{
		FetchForecast();
	}

	/// <summary>
	/// Extracts the "header" portion of the specified forecast period, that is, the "Monday night" section.
	/// </summary>
	/// <param name="forecast"></param>
	/// <returns></returns>
	private string ExtractHeader(string forecast)
	{
		return Regex.Match(forecast, "^([^\\.]+?)\\.{3}").Groups[1].Value;
	}

	/// <summary>
	/// Extracts three TextRecord objects for the days following the forecast's first day, each noted with its day name.
	/// </summary>
	/// <returns>Three days of TextRecord weather.</returns>
    public TextRecord[] GetForecastPeriods()
    {
        var array = new TextRecord[3];
        int dayOffset = 2;

        int pos;
        // A forecast that opens with a night period puts each day-part one slot earlier, so the
        // three extended days start at period 4 instead of 5.
        if (IsFirstPeriodNight())
        {
            // Night-first products issued before 10:00 local time (the early-morning hours after
            // midnight) count the first extended day from tomorrow instead of two days out.
            if (this.issueTimeLocal.Hour < 10)
            {
                dayOffset = 1;
            }
            pos = 4;
        }
        else
        {
            pos = 5;
        }
        // DayOfWeek.ToString() gives an English name such as "Thursday", which DayNumberFromText
        // upper-cases and matches.
        int dayNumber = DayNumberFromText(this.issueTimeLocal.AddDays(dayOffset).DayOfWeek.ToString());
        for (int i = 0; i < 3; i++)
        {
            // Wraps day numbers past Sunday night (14) back to Monday. For example 15 becomes 1.
            dayNumber = ((dayNumber > 14) ? (dayNumber - 14) : dayNumber);
            string day = DayNameFromNumber(dayNumber);
            array[i] = BuildPeriod(pos);
            array[i].SetExtra(day);
            pos += 2;
            // Adds 2 to move ahead one full day, covering one day slot and one night slot.
            dayNumber += 2;
        }
        return array;
    }

	/// <summary>
	/// Builds a TextRecord object for the specified period, pairing its day and night parts.
	/// </summary>
	/// <param name="period"></param>
	/// <returns></returns>
	public TextRecord BuildPeriod(int period)
	{
		int firstPeriod = 1;
		string lowTemp = string.Empty;
		string periodText = GetPeriodHeader(period);
		string header = ExtractHeader(periodText);

		// A header ending in "AFTERNOON" counts as day only when it is not "REST OF THIS
		// AFTERNOON" or a similar phrase. Those phrases fall through to the retry loop below.
		Regex dayRegex = new Regex("(?:DAY|(?<!(?:REST|REMAINDER) OF (?:THIS|THE) )\\bAFTERNOON)$");
		Regex nightRegex = new Regex("NIGHT$");

		bool isDay = dayRegex.Match(header).Success;

		bool isNight = nightRegex.Match(header).Success;
		// Only periods 1 and 2 may be skipped to find a day or night header. Any later period that
		// is neither raises an error.
		while (!isDay && !isNight)
		{
			if (period > 1)
			{
				throw new ResourceException("Header parsing failure in the following forecast data:\n" + GetPeriodHeader(1) + "\nAND:\n" + GetPeriodHeader(2) + "\n\n" + rawText);
			}
			period++;
			periodText = GetPeriodHeader(period);
			header = ExtractHeader(periodText);
			isDay = dayRegex.Match(header).Success;
			isNight = nightRegex.Match(header).Success;
			// Remembers the first usable period, so a day period's low is never taken from a
			// skipped header before it.
			firstPeriod = period;
		}

		string[] conditions = ExtractConditions(periodText);
		string highTemp;
		// A combined header, such as a through span that ends in night and day words, supplies
		// both temperatures from one text.
		if (isNight & isDay)
		{
			lowTemp = ExtractTemperature(periodText, true);
			highTemp = ExtractTemperature(periodText, false);
		}
		else if (isNight)
		{
			lowTemp = ExtractTemperature(periodText, true);
			// For a night period, the high and the sky conditions come from the following day
			// period, and the low comes from this night.
			period++;
			periodText = GetPeriodHeader(period);
			highTemp = ExtractTemperature(periodText, false);
			conditions = ExtractConditions(periodText);
			header = ExtractHeader(periodText);
		}
		else if (isDay)
		{
			highTemp = ExtractTemperature(periodText, false);
			period--;
			// When the day is the first usable period there is no night before it, so the low is
			// read from the night after the day (period + 1).
			if (period < firstPeriod)
			{
				period += 2;
			}
			periodText = GetPeriodHeader(period);
			lowTemp = ExtractTemperature(periodText, true);
		}
		else
		{
			throw new ResourceException("nightTime and dayTime BOTH false. Period: " + period.ToString(DrawHelper.Culture) + "\n\n" + rawText);
		}
		return new TextRecord(highTemp, lowTemp, conditions[0], conditions[1], conditions[2]);
	}

	/// <summary>
	/// Determines the integer representation of the given temperature string. Valid temperature strings include: "freezing", "teens",
	/// "zero", "single digits", "single numbers", and any numeric value.
	/// </summary>
	/// <param name="temp"></param>
	/// <returns></returns>
	private int ParseTemperatureWord(string temp)
	{
		int result;
		switch (temp)
		{
		default:
			if (!int.TryParse(temp, out result))
			{
				throw new ResourceException("Unrecognized temp passed in: \"" + temp + "\"\n\n" + rawText);
			}
			break;
		case "FREEZING":
			result = 32;
			break;
		case "TEENS":
			result = 10;
			break;
		case "ZERO":
		case "SINGLE DIGITS":
		case "SINGLE NUMBERS":
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Extracts the temperature from the given sentence.
	/// </summary>
	/// <param name="dayForecast">The forecast to extract temperature info from.</param>
	/// <param name="low">If true, this function will extract "low" temperatures; otherwise, this function will extract "high" temperatures.</param>
	/// <returns>The extracted temperature; e.g. "high near 80" will return "80".</returns>
	private string ExtractTemperature(string dayForecast, bool low)
	{
		MatchCollection matches;
		if (low)
		{
			matches = LowTempRegex.Matches(dayForecast);
		}
		else
		{
			matches = HighTempRegex.Matches(dayForecast);
		}
		foreach (Match item in matches)
		{
			string value = item.Groups[1].Value;
			Match match = TempRangeRegex.Match(value);
			bool hasFirstModifier = match.Groups[1].Success;
			bool hasFirstTemp = match.Groups[2].Success;
			// Group 8 is the second value's BELOW/ABOVE word. A trailing BELOW also makes the
			// first value negative unless that value says ABOVE. For example "5 TO 10 BELOW" gives
			// -5 and -10.
			bool secondBelow = match.Groups[8].Value.Equals("BELOW");
			bool firstBelow = match.Groups[4].Value.Equals("BELOW") || (secondBelow && !match.Groups[4].Value.Equals("ABOVE"));
			bool hasSecondModifier = match.Groups[5].Success;
			bool hasSecondTemp = match.Groups[6].Success;
			// A range needs both values. Otherwise the sentence is read as a single, optionally
			// modified, temperature.
			if (!hasFirstTemp || !hasSecondTemp)
			{
				bool hasModifier;
				bool hasTemp;
				bool plural;
				bool below;
				int temp;
				match = ModifiedTempRegex.Match(value);
				if (match.Success)
				{
					hasModifier = match.Groups[1].Success;
					hasTemp = match.Groups[2].Success;
					plural = match.Groups[3].Success;
					below = match.Groups[4].Success;
					// Runs before hasTemp is checked below. This is harmless only because group 2
					// is mandatory in ModifiedTempRegex.
					temp = ParseTemperatureWord(match.Groups[2].Value);
				}
				else
				{
					hasModifier = false;
					match = PlainTempRegex.Match(value);
					if (!match.Success)
					{
						continue;
					}
					hasTemp = match.Groups[1].Success;
					temp = ParseTemperatureWord(match.Groups[1].Value);
					plural = match.Groups[2].Success;
					below = match.Groups[3].Success;
				}
				if (!hasTemp)
				{
					continue;
				}
				if (below)
				{
					temp *= -1;
				}
				if (hasModifier)
				{
					return ApplyModifier(match.Groups[1].Value, temp).ToString(DrawHelper.Culture);
				}
				// Plural decades and "TEENS" (10) move to the middle of their decade. For example
				// "70S" gives 75 and "TEENS" gives 15.
				if (plural || temp == 10)
				{
					temp += 5;
				}
				return temp.ToString(DrawHelper.Culture);
			}
			int first = (firstBelow ? (-1 * ParseTemperatureWord(match.Groups[2].Value)) : ParseTemperatureWord(match.Groups[2].Value));
			int second = (secondBelow ? (-1 * ParseTemperatureWord(match.Groups[6].Value)) : ParseTemperatureWord(match.Groups[6].Value));
			if (hasFirstModifier)
			{
				first = ApplyModifier(match.Groups[1].Value, first);
			}
			else if (match.Groups[3].Success || first == 10)
			{
				first += 5;
			}
			if (hasSecondModifier)
			{
				second = ApplyModifier(match.Groups[5].Value, second);
			}
			else if (match.Groups[7].Success || second == 10)
			{
				second += 5;
			}
			// Integer division truncates toward zero. For example "UPPER 60S TO LOWER 70S" gives
			// 69 and 71, averaging to 70, while -7 and -10 give -8.
			int average = (first + second) / 2;
			return average.ToString(DrawHelper.Culture);
		}
		// No LOW/HIGH/TEMPERATURE sentence produced a number.
		throw new ResourceException("Unable to parse temperature data from the supplied string:\n" + dayForecast + GetZoneDescription() + "\nLow temp: " + low.ToString(DrawHelper.Culture) + "\n\n" + rawText);
	}

	/// <summary>
	/// Modifies the temperature in response to the modifier.
	/// </summary>
	/// <param name="modifier">The modifier string to be extracted.</param>
	/// <param name="temp">The temperature to be modified.</param>
	/// <returns>The modified temperature.</returns>
	private int ApplyModifier(string modifier, int temp)
	{
		Match match = ModifierRegex.Match(modifier);
		bool success = match.Groups[1].Success;
		bool success2 = match.Groups[2].Success;
		bool success3 = match.Groups[3].Success;
		bool success4 = match.Groups[4].Success;
		bool success5 = match.Groups[5].Success;
		bool success6 = match.Groups[6].Success;
		// The groups are checked from most to least specific. Using ModifierRegex on "MID TO UPPER
		// 70S" gives 70+7 = 77, "LOW TO MID" gives 72, "MID" gives 75, "UPPER" gives 79 and "LOW"
		// gives 71. NEAR, AROUND and FROM (group 6) leave the value unchanged.
		if (success)
		{
			temp += 7;
		}
		else if (success2)
		{
			temp += 2;
		}
		else if (success3)
		{
			temp += 5;
		}
		else if (success4)
		{
			temp += 9;
		}
		else if (success5)
		{
			temp++;
		}
		return temp;
	}

	/// <summary>
	/// Extracts a string array containing weather conditions: icon name, text and short text.
	/// </summary>
	/// <param name="dayForecast"></param>
	/// <returns></returns>
    private string[] ExtractConditions(string dayForecast)
    {
        string[] array = new string[3];
        bool windy = false;
        bool thunder = false;
        bool freezingRain = false;
        bool flurries = false;
        bool mixed = false;
        bool sleet = false;
        bool showers = false;
        bool snowShowers = false;
        bool lightSnow = false;
        bool lightRain = false;
        bool snow = false;
        bool rain = false;
        bool isolated = false;
        bool someClouds = false;
        bool fog = false;
        bool cloudy = false;
        bool mostlyCloudy = false;
        bool partlyCloudy = false;
        bool sunny = false;
		var skyMatches = SkyRegex.Matches(dayForecast);
		foreach (Match item in skyMatches)
		{
			cloudy = (cloudy || item.Groups[1].Success);
			mostlyCloudy = (mostlyCloudy || item.Groups[2].Success);
			partlyCloudy = (partlyCloudy || item.Groups[3].Success);
			sunny = (sunny || item.Groups[4].Success);
			fog = (fog || item.Groups[5].Success);
		}
		// "CLOUDY" also matches inside "PARTLY CLOUDY" and "MOSTLY CLOUDY". When any milder sky
		// term also appears, the result is collapsed to partly cloudy.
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
		someClouds = (partlyCloudy || mostlyCloudy);
		var precipMatches = PrecipRegex.Matches(dayForecast);
		foreach (Match item2 in precipMatches)
		{
			snow = (snow || item2.Groups[1].Success);
			// Requires snow to be seen already, so "LIGHT" is only credited when the snow group
			// matched.
			lightSnow = (lightSnow || (snow && item2.Groups[2].Success));
			snowShowers = (snowShowers || item2.Groups[3].Success);
			rain = (rain || item2.Groups[4].Success);
			lightRain = (lightRain || (rain && item2.Groups[5].Success));
			showers = (showers || item2.Groups[6].Success || item2.Groups[8].Success);
			flurries = (flurries || item2.Groups[7].Success);
			freezingRain = (freezingRain || item2.Groups[9].Success);
			sleet = (sleet || item2.Groups[10].Success);
			mixed = (mixed || item2.Groups[11].Success);
			windy = (windy || item2.Groups[12].Success);
			thunder = (thunder || item2.Groups[13].Success);
			// This is not accumulated across matches, so only the last precipitation match decides
			// whether "ISOLATED" applies.
			isolated = item2.Groups[14].Success;
		}
		// The rules below run in priority order and the first rule that applies returns. Mixed and
		// freezing types beat thunder, which beats plain rain and snow, which beat wind and sky.
		if (mixed || (snow && (freezingRain || sleet)) || (rain && (freezingRain || sleet)))
		{
			array[0] = "Mix";
			array[1] = "Wintry Mix";
			array[2] = "MIXED";
			return array;
		}
		if (freezingRain)
		{
			array[0] = "FreezingRain";
			array[1] = "Freezing Rain";
			array[2] = "FRZ RAIN";
			return array;
		}
		if (sleet)
		{
            array[0] = "Sleet";
            array[1] = "Sleet";
            array[2] = "SLEET";
            return array;
        }
		if ((showers && snowShowers) || (snow && rain))
		{
			array[0] = "RainSnow";
			array[1] = "Rain & Snow";
			array[2] = "RAIN/SNOW";
			return array;
		}
		if (isolated && thunder)
		{
			array[0] = "IsolatedTStorms";
			array[1] = "Isolated T'Storms";
			array[2] = "T SHOWERS";
			return array;
		}
		if (someClouds && thunder)
		{
			Match percentMatch = PercentRegex.Match(dayForecast);
			// Thunder with clouds counts as scattered only when a two-digit chance above 40
			// percent appears. Otherwise it counts as isolated.
			if (percentMatch.Success && int.Parse(percentMatch.Groups[1].Value, DrawHelper.Culture) > 40)
			{
				array[0] = "ScatTStorms";
				array[1] = "Scattered T'Storms";
				array[2] = "T SHOWERS";
				return array;
			}
			array[0] = "IsolatedTStorms";
			array[1] = "Isolated T'Storms";
			array[2] = "T SHOWERS";
			return array;
		}
		if (thunder)
		{
			array[0] = "TStorm";
			array[1] = "T'Storms";
			array[2] = "T SHOWERS";

			return array;
		}
		
		if (rain && windy)
		{
			array[0] = "Rain";
			array[1] = "Rain & Windy";
			array[2] = "RAIN";
			return array;
		}
		if (snow && windy)
		{
			array[0] = "WindySnow";
			array[1] = "Snow & Windy";
			array[2] = "BLIZZARD";
			return array;
		}
		if (snowShowers && someClouds)
		{
			array[0] = "ScatSnowShowers";
			array[1] = "Scat Snow Showers";
			array[2] = "SNOW SHWR";
			return array;
		}
		if (snowShowers)
		{
			array[0] = "SnowShowers";
			array[1] = "Snow Showers";
			array[2] = "SNOW SHWR";
			return array;
		}
		if (showers && someClouds)
		{
			array[0] = "ScatShowers";
			array[1] = "Scattered Showers";
			array[2] = "SHOWERS";
			return array;
		}
		if (showers)
		{
			array[0] = "Showers";
			array[1] = "Showers";
			array[2] = "SHOWERS";
			return array;
		}
		if (lightRain)
		{
			array[0] = "Showers";
			array[1] = "Light Rain";
			array[2] = "LGT RAIN";
			return array;
		}
		if (lightSnow)
		{
			array[0] = "SnowShowers";
			array[1] = "Light Snow";
			array[2] = "LGT SNOW";
			return array;
		}
		if (snow)
		{
			array[0] = "Snow";
			array[1] = "Snow";
			array[2] = "SNOW";
			return array;
		}
		if (rain)
		{
			array[0] = "Rain";
			array[1] = "Rain";
			array[2] = "RAIN";
			return array;
		}
		if (flurries)
		{
			array[0] = "SnowShowers";
			array[1] = "Snow Flurries";
			array[2] = "FLURRIES";
			return array;
		}
		if (windy && (cloudy || mostlyCloudy))
		{
			array[0] = "Windy";
			array[1] = "Windy";
			array[2] = "WINDY";
			return array;
		}
		if (windy && (partlyCloudy || sunny))
		{
			array[0] = "WindySunny";
			array[1] = "Windy";
			array[2] = "WINDY";
			return array;
		}
		if (cloudy)
		{
			array[0] = "Cloudy";
			array[1] = "Cloudy";
			array[2] = "CLOUDY";
			return array;
		}
		if (mostlyCloudy)
		{
			array[0] = "MostlyCloudy1";
			array[1] = "Mostly Cloudy";
			array[2] = "M CLOUDY";
			return array;
		}
		if (partlyCloudy)
		{
			array[0] = "PartlyCloudy1";
			array[1] = "Partly Cloudy";
			array[2] = "P CLOUDY";
			return array;
		}
		if (sunny)
		{
			array[0] = "Clear1";
			array[1] = "Sunny";
			array[2] = "SUNNY";
			return array;
		}
		if (fog)
		{
			array[0] = "Fog";
			array[1] = "Foggy";
			array[2] = "FOG";
			return array;
		}
		// Text with no recognised sky, precipitation or wind term has no condition.
		throw new ResourceException("Unable to parse weather conditions from string: " + dayForecast + GetZoneDescription() + "\n\n" + rawText);
	}

	/// <summary>
	/// Returns the header and text of the specified forecast period (starting at 1). Periods spanned by a "through" header
	/// all return that header's text.
	/// </summary>
	/// <param name="period"></param>
	/// <returns></returns>
    public string GetPeriodHeader(int period)
    {
        // Callers number periods from 1; from here on the index is 0-based, so period 1 reads
        // headers[0].
        period--;
        if (period < 0)
        {
            throw new ResourceException("Period must be greater than zero. Period: " + period.ToString(DrawHelper.Culture) + "\n\n" + rawText);
        }
        // Headers before the first one naming a day or holiday (such as "TONIGHT" or "REST OF
        // TODAY") are returned by plain index, without through-span handling.
        int firstValid = 0;
        do
        {
            // With an empty header list this indexes headers[0] before the loop condition is
            // checked, so it throws instead of reaching the ResourceException below.
            if (HasValidDay(headers[firstValid]))
            {
                break;
            }
            firstValid++;
        }
        while (firstValid < headers.Count);
        if (firstValid >= headers.Count)
        {
            throw new ResourceException("Unable to find a valid header in forecast data\n\n" + rawText);
        }
        if (period < firstValid)
        {
            return headers[period] + "..." + forecasts[period];
        }
        int index = firstValid;
        string fromDay;
        string toDay;
        while (true)
        {
            if (index >= headers.Count)
            {
                break;
            }
            fromDay = headers[index];
            Match match = ThroughPeriodRegex.Match(fromDay);
            if (match.Success)
            {
                fromDay = match.Groups[1].Value;
                toDay = match.Groups[2].Value;
                if (!HasValidDay(fromDay) || !HasValidDay(toDay))
                {
                    throw new ResourceException("Unable to determine day span in through period: " + match.Value + "\n\n" + rawText);
                }
                int spanStart = index;
                int toNumber = DayNumberFromText(toDay);
                int fromNumber = DayNumberFromText(fromDay);
                // Day numbers wrap at 14, so a span such as Saturday through Monday (11 to 1)
                // becomes 11 to 15, a width of 4 day/night slots.
                if (toNumber < fromNumber)
                {
                    toNumber += 14;
                }
                // A through header stands in for every slot in its span. For "SATURDAY THROUGH
                // MONDAY" at index 5, indexes 5 to 9 all return that one header.
                int spanEnd = index + (toNumber - fromNumber);
                if (period >= spanStart && period <= spanEnd)
                {
                    return headers[index] + "..." + forecasts[index];
                }
                // Shifts the requested index back by the span's width, so later headers line up
                // again with the slots the span took over.
                period -= spanEnd - index;
            }
            else if (period == index)
            {
                return headers[index] + "..." + forecasts[index];
            }
            index++;
        }
        throw new ResourceException("Invalid forecast period: " + period.ToString(DrawHelper.Culture) + "\nForecast days: " + DescribeDays() + "\n\n" + rawText);
    }

	/// <summary>
	/// Returns a string representation this object's "days" array.
	/// </summary>
	/// <returns></returns>
	private string DescribeDays()
	{
		string text = string.Empty;
		foreach (string item in headers)
		{
			text = text + "{" + item + "} ";
		}
		return text;
	}

	/// <summary>
	/// Builds one period from each of the given forecasts so that all of them start on a common day. Sets the name of
	/// that day and whether the periods were moved back by one day.
	/// </summary>
	/// <returns></returns>
	public static TextRecord[] BuildCombinedPeriods(List<ZoneForecast> zoneForecasts, ref string startDay, ref bool shiftBack)
	{
		TextRecord[] array = new TextRecord[zoneForecasts.Count];
		int[] periods = new int[zoneForecasts.Count];
		int commonDay = 0;
		int dayNumber = 0;

		foreach (ZoneForecast s2 in zoneForecasts)
		{
			int period = 1;
			// Skips leading periods whose header names no day, such as "TONIGHT".
			// GetPeriodDayNumber returns -1 for those.
			while (!s2.NeedsUpdate() && s2.GetPeriodDayNumber(period) == -1)
			{
				period++;
			}

			if (!s2.NeedsUpdate())
            {
				dayNumber = s2.GetPeriodDayNumber(period);
			}
				
			// Picks a common day from the period day numbers of all forecasts. Values more than 9
			// apart are taken to lie across the week wrap, so the smaller value, which is really
			// the later day, wins. For 13 (Sunday) and 1 (Monday) the result is 1. Otherwise the
			// larger number wins. For 3 and 5 the result is 5.
			commonDay = ((commonDay != 0) ? ((Math.Abs(commonDay - dayNumber) > 9) ? ((commonDay - dayNumber > 0) ? dayNumber : commonDay) : Math.Max(commonDay, dayNumber)) : dayNumber);
		}
		for (int i = 0; i < zoneForecasts.Count; i++)
		{
			ZoneForecast s3 = zoneForecasts[i];
			int period = 1;
			for (; !s3.NeedsUpdate() && s3.GetPeriodDayNumber(period) != commonDay; period++)
			{
			}
			// shiftBack can only be cleared here, never set. The shift stays on only when every
			// forecast reaches the common day at period 3 or later, so stepping back 2 never goes
			// below period 1.
			shiftBack = shiftBack && period > 2;
			if (!s3.NeedsUpdate())
			{
				periods[i] = period;
			}
		}
		commonDay -= (shiftBack ? 2 : 0);
		// Stepping back from Monday (1) gives -1, which wraps to 13 (Sunday).
		commonDay += ((commonDay < 1) ? 14 : 0);
		startDay = DayNameFromNumber(commonDay);
		for (int j = 0; j < zoneForecasts.Count; j++)
		{
			ZoneForecast s3 = zoneForecasts[j];
			periods[j] -= (shiftBack ? 2 : 0);
			try
			{
				// Entries left at 0 or below belong to forecasts that need an update, or were
				// pushed under 1 by the shift. Their array slots stay null.
				if (periods[j] > 0)
				{
					array[j] = s3.BuildPeriod(periods[j]);
				}
			}
			catch (ResourceException)
			{
			}
		}
		return array;
	}

	/// <summary>
	/// Returns the day number of the specified period's header, or -1 if it names no day.
	/// </summary>
	/// <returns></returns>
	private int GetPeriodDayNumber(int day)
	{
		string[] array = GetPeriodHeader(day).Split(new string[1]
		{
			"..."
		}, StringSplitOptions.RemoveEmptyEntries);
		return DayNumberFromText(array[0]);
	}

	/// <summary>
	/// Returns the day name for the given day number (1 for Monday, 3 for Tuesday, and so on).
	/// </summary>
	/// <param name="dayNumber"></param>
	/// <returns></returns>
    private static string DayNameFromNumber(int dayNumber)
    {
        switch (dayNumber)
        {
            // Only odd numbers, the daytime slots, have names here. Night numbers such as 2 throw.
            case 1: return "Monday";
            case 3: return "Tuesday";
            case 5: return "Wednesday";
            case 7: return "Thursday";
            case 9: return "Friday";
            case 11: return "Saturday";
            case 13: return "Sunday";
            default: 
                throw new ResourceException("day: Invalid integer: " + dayNumber.ToString(DrawHelper.Culture));
        }
    }

	/// <summary>
	/// Returns the day number named in the given string: Monday is 1, Monday night 2, Tuesday 3, and so on up to
	/// Sunday night 14. Holidays map to their weekday. Returns -1 if no day is found.
	/// </summary>
	/// <param name="forecastDayOfWeek"></param>
	/// <returns></returns>
	private static int DayNumberFromText(string forecastDayOfWeek)
	{
		// The day regexes are upper case with no IgnoreCase option, so the input has to be
		// upper-cased first.
		forecastDayOfWeek = forecastDayOfWeek.ToUpper();
		Regex regex = null;
		int result = 0;

		// Weekdays are checked before holidays. A header such as "CHRISTMAS DAY THROUGH MONDAY" is
		// therefore read as Monday.
		if (MondayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 1;
			regex = MondayRegex;
		}
		else if (TuesdayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 3;
			regex = TuesdayRegex;
		}
		else if (WednesdayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 5;
			regex = WednesdayRegex;
		}
		else if (ThursdayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 7;
			regex = ThursdayRegex;
		}
		else if (FridayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 9;
			regex = FridayRegex;
		}
		else if (SaturdayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 11;
			regex = SaturdayRegex;
		}
		else if (SundayRegex.Match(forecastDayOfWeek).Success)
		{
			result = 13;
			regex = SundayRegex;
		}
		if (regex != null)
		{
			// Group 1 is " NIGHT". Night slots are the even numbers that follow each day's odd
			// number.
			if (!regex.Match(forecastDayOfWeek).Groups[1].Success)
			{
				return result;
			}
			return result + 1;
		}
		// Fixed-date holidays take this year's weekday. A header read in late December that names
		// a date in the next year gets the wrong weekday.
		if (IndependenceDayRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, 7, 4);
			return DayNumberFromText(dateTime.DayOfWeek.ToString());
		}
		if (VeteransDayRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, 11, 11);
			return DayNumberFromText(dateTime.DayOfWeek.ToString());
		}
		if (ChristmasRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, 12, 25);
			return DayNumberFromText(dateTime.DayOfWeek.ToString());
		}
		if (ChristmasEveRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, 12, 24);
			return DayNumberFromText(dateTime.DayOfWeek.ToString());
		}
		// Thanksgiving and Election Day always fall on the named weekday, so no date arithmetic is
		// needed.
		if (ThanksgivingRegex.Match(forecastDayOfWeek).Success)
		{
			return DayNumberFromText("THURSDAY");
		}
		if (NewYearsEveRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime dateTime = DateTime.Now;
			dateTime = new DateTime(dateTime.Year, 12, 31);
			return DayNumberFromText(dateTime.DayOfWeek.ToString());
		}
		if (NewYearsDayRegex.Match(forecastDayOfWeek).Success)
		{
			DateTime now = DateTime.Now;
			// In any month other than January, "New Years Day" is taken to mean the next year's 1
			// January.
			if (now.Month == 1)
			{
				DateTime dateTime = DateTime.Now;
				dateTime = new DateTime(dateTime.Year, 1, 1);
				return DayNumberFromText(dateTime.DayOfWeek.ToString());
			}
			DateTime dateTime2 = DateTime.Now;
			dateTime2 = new DateTime(dateTime2.Year + 1, 1, 1);
			return DayNumberFromText(dateTime2.DayOfWeek.ToString());
		}
		if (ElectionDayRegex.Match(forecastDayOfWeek).Success)
		{
			return DayNumberFromText("TUESDAY");
		}
		// These are Monday holidays, so they all map to Monday.
		if ((MemorialDayRegex.Match(forecastDayOfWeek).Success || MlkDayRegex.Match(forecastDayOfWeek).Success || WashingtonsBirthdayRegex.Match(forecastDayOfWeek).Success || LaborDayRegex.Match(forecastDayOfWeek).Success || ColumbusDayRegex.Match(forecastDayOfWeek).Success || PresidentsDayRegex.Match(forecastDayOfWeek).Success))
		{
			return DayNumberFromText("MONDAY");
		}
		return -1;
	}

	/// <summary>
	/// Determines whether or not the specified forecast string has a valid day in it.
	/// </summary>
	/// <param name="toTest"></param>
	/// <returns></returns>
	private bool HasValidDay(string toTest)
	{
		return !(DayNumberFromText(toTest) == -1);
	}

    /// <summary>
    /// Private sealed class containing private methods to append to text.
    /// </summary>
    private sealed class ListSerializer
    {
        /// <summary>
        /// Appends text to this object's string value.
        /// </summary>
        /// <param name="text">The text to append.</param>
        public void AppendForecastText(string text)
        {
             Text = Text + text + "‼";
        }

        /// <summary>
        /// Appends text to this object's string value.
        /// </summary>
        /// <param name="text">The text to append.</param>
        public void AppendHeader(string text)
        {
            Text = Text + text + "‼";
        }

        /// <summary>
        /// The converted string.
        /// </summary>
        public string Text;
    }
}
