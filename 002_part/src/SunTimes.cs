/*
 * Fetches a year of sunrise and sunset times from a web service, for either a state and place name
 * or a longitude and latitude. It parses the returned text table into two sorted lists of UTC
 * times and answers questions such as whether it is currently night. Execute runs as a two-step
 * progress job. It downloads only when HasCurrentData fails, then discards entries from before the
 * current UTC year. The lists, location fields, table type and time zone round-trip through
 * Serialize and Parse as eleven "key=value" fields joined by "₪".
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;

sealed class SunTimes : ProgressJob, ICloneable
{
	public enum Type { Sun, Twilight };
	/// <summary>
	/// Values are standard-time offsets from UTC in hours; DownloadYear subtracts them to turn
	/// local table times into UTC.
	/// </summary>
	public enum TimeZone { NONE = 0, Atlantic = -4, Eastern = -5, Central = -6, Mountain = -7, Pacific = -8, Hawaii = -10 };
	/// <summary>
	/// Matches one day row: a two-digit day, then twelve rise/set pairs, one per month, where each
	/// time is four digits or four spaces for a blank cell. Groups 2 and 3 each collect twelve
	/// captures in month order.
	/// </summary>
	private static readonly Regex dayLineRegex = new Regex(@"^(\d\d)  (?:(\d{4}| {4}) (\d{4}| {4})(?:  )?){12}$", RegexOptions.Multiline);
	private static readonly Regex fourDigitsRegex = new Regex(@"^\d{4}$");
	/// <summary>
	/// Captures the zone name from the header line that ends in "Standard Time".
	/// </summary>
	private static readonly Regex timeZoneRegex = new Regex(@"^ +?\b(.+?) Standard Time +?$", RegexOptions.Multiline);
	private static readonly Regex hourMinuteRegex = new Regex(@"(\d{2})(\d{2})");
	private static readonly Regex unknownLocationRegex = new Regex(@"^Unable to find location", RegexOptions.Multiline);
	private static readonly string serviceUrl = "https://astro.example/v3/astro/aa_rstablew.pl";
	private List<DateTime> sunrises, sunsets;
	private string place, state, longitudeDegrees, longitudeMinutes, latitudeDegrees, latitudeMinutes;
	private Type type;
	private TimeZone timeZone;

	private SunTimes()
	{
		sunrises = new List<DateTime>();
		sunsets = new List<DateTime>();
		longitudeDegrees = longitudeMinutes = place = state = latitudeDegrees = latitudeMinutes = string.Empty;

		// Two steps: one after the fetch and one after parsing finishes.
		TotalSteps = 2;
	}

	public SunTimes(string place, string state, Type type)
		: this()
	{
		this.place = place;
		// State is upper-cased before it is placed in the request parameters.
		this.state = (state ?? string.Empty).ToUpper();
		this.type = type;
	}

	public SunTimes(string longitudeDegrees, string longitudeMinutes, string latitudeDegrees,
		string latitudeMinutes, Type type)
		: this()
	{
		this.longitudeDegrees = longitudeDegrees;
		this.longitudeMinutes = longitudeMinutes;
		this.latitudeDegrees = latitudeDegrees;
		this.latitudeMinutes = latitudeMinutes;
		this.type = type;
	}

	public static SunTimes Parse(string text)
	{
		if (text.Equals(string.Empty))
			return null;

		SunTimes ret = new SunTimes();
		string[] values = DrawHelper.Split(text, "₪");

		// Any count other than eleven is rejected, so text written by Serialize must keep every
		// field, even when it is empty.
		if (values.Length != 11)
			throw new FormatException("Invalid string.");

		foreach (string value in values)
		{
			string[] keyValuePair = DrawHelper.SplitLimited(value, "=", 2);

			switch (keyValuePair[0])
			{
				case "1":
					// Field 1 carries the base job's state, written by Serialize with the "‗"
					// separator and read back with the same one.
					ret.Deserialize(keyValuePair[1], "‗");
					break;
				case "2":
					ParseDates(keyValuePair[1], ret.sunrises);
					break;
				case "3":
					ParseDates(keyValuePair[1], ret.sunsets);
					break;
				case "4":
					ret.place = keyValuePair[1];
					break;
				case "5":
					ret.state = keyValuePair[1];
					break;
				case "6":
					ret.longitudeDegrees = keyValuePair[1];
					break;
				case "7":
					ret.longitudeMinutes = keyValuePair[1];
					break;
				case "8":
					ret.latitudeDegrees = keyValuePair[1];
					break;
				case "9":
					ret.latitudeMinutes = keyValuePair[1];
					break;
				case "10":
					// Enum names are parsed back from the ToString output that Serialize writes.
					ret.type = (Type)Enum.Parse(typeof(Type), keyValuePair[1]);
					break;
				case "11":
					ret.timeZone = (TimeZone)Enum.Parse(typeof(TimeZone), keyValuePair[1]);
					break;
			}
		}

		return ret;
	}

	private static void ParseDates(string text, List<DateTime> dates)
	{
		string[] headersOrdered = DrawHelper.SplitByOption(text, ",", true);

		foreach (string dateTime in headersOrdered)
			dates.Add(DrawHelper.ParseDateTime(dateTime));
	}

	public string Serialize()
	{
		// Parse matches on the numeric keys, so only the key numbers, not their order, must stay
		// in step with it.
		return "1=" + Serialize("‗") + "₪" +
			"2=" + FormatDates(sunrises) + "₪" +
			"3=" + FormatDates(sunsets) + "₪" +
			"4=" + place + "₪" +
			"5=" + state + "₪" +
			"6=" + longitudeDegrees + "₪" +
			"7=" + longitudeMinutes + "₪" +
			"8=" + latitudeDegrees + "₪" +
			"9=" + latitudeMinutes + "₪" +
			"10=" + type.ToString() + "₪" +
			"11=" + timeZone.ToString();
	}

	private static string FormatDates(List<DateTime> dates)
	{
		string ret = string.Empty;

		foreach (DateTime dateTime in dates)
			ret += DrawHelper.FormatDateTime(dateTime) + ",";

		// Trimming removes the comma after the last date; an empty list yields an empty string.
		return ret.TrimEnd(new char[] { ',' });
	}

	object System.ICloneable.Clone()
	{
		return Copy();
	}

	public SunTimes Copy()
	{
		// The copy receives the same sunrise and sunset list objects, so dates added or removed on
		// one instance appear in the other.
		return new SunTimes()
		{
			place = place,
			state = state,
			type = type,
			timeZone = timeZone,
			sunrises = sunrises,
			sunsets = sunsets,
			longitudeDegrees = longitudeDegrees,
			longitudeMinutes = longitudeMinutes,
			latitudeDegrees = latitudeDegrees,
			latitudeMinutes = latitudeMinutes
		};
	}

	private void DownloadYear(int year)
	{
		CompletedSteps = 0;

		// The zone is reset on each download and stays NONE (offset 0) when coordinates are used,
		// so those times are stored without a shift.
		timeZone = TimeZone.NONE;

		// Task "0" requests the sun table and "2" the twilight table.
		string task = type == Type.Sun ? "0" : "2";
		if (sunrises == null)
			sunrises = new List<DateTime>();
		if (sunsets == null)
			sunsets = new List<DateTime>();

		// True whenever a longitude was supplied; that selects the coordinate query, otherwise
		// state and place are sent.
		bool atZeroLongLat = !string.IsNullOrEmpty(longitudeDegrees);
		bool usingLongLat = atZeroLongLat;

		string urlParams = !atZeroLongLat
			? "?ID=AA&year=" + year + "&task=" + task + "&state=" + state + "&place=" + place
			: "?ID=AA&year=" + year + "&task=" + task + "&lon_sign=-1&lon_deg=" + longitudeDegrees + "&lon_min=" + longitudeMinutes + "&lat_sign=1&lat_deg=" + latitudeDegrees + "&lat_min=" + latitudeMinutes + "&tz=&tz_sign=-1";
		WebFetcher url = new WebFetcher(serviceUrl + urlParams, true);
		url.Execute(false);

		// If Advance returns false, the method stops before reading the response or touching the
		// lists.
		if (!Advance())
			return;

		string data = url.GetText();

		// An unknown place name is reported as a NetworkException naming the place and state.
		if (unknownLocationRegex.Match(data).Success)
			throw new NetworkException("Invalid location: " + place + ", " + state);

		if (!usingLongLat)
		{
			var match_timeZone = timeZoneRegex.Match(data);
			if (!match_timeZone.Success)
				throw new ConfigurationException("Unrecognized timezone format in data:\n\n" + data);

			// ParseTimeZone signals an unsupported zone with NotSupportedException, which is
			// turned into a configuration error here.
			try { timeZone = DrawHelper.ParseTimeZone(match_timeZone.Groups[1].Value); }
			catch (NotSupportedException)
			{ throw new ConfigurationException("The location " + place + ", " + state + " is outside the lower 48 US and is not supported."); }
		}

		MatchCollection matches_list = dayLineRegex.Matches(data);
		if (matches_list.Count == 0)
			throw new ConfigurationException("No data was returned:\n\n" + data);

		foreach (Match match in matches_list)
		{
			int dayOfMonth = int.Parse(match.Groups[1].Value, DrawHelper.Culture);
			Group dayOfMonth_Rises = match.Groups[2];
			Group dayOfMonth_Sets = match.Groups[3];

			// Both groups repeat twelve times per matched row, so month indexes 0 to 11 are valid
			// for each.
			if (dayOfMonth_Rises.Captures.Count == dayOfMonth_Sets.Captures.Count)
			{
				for (int month = 1; month < 13; month++)
				{
					Capture time_rise = dayOfMonth_Rises.Captures[month - 1];
					Capture time_set = dayOfMonth_Sets.Captures[month - 1];

					// Blank cells of four spaces fail this test and add nothing for that day and
					// month.
					if (fourDigitsRegex.Match(time_rise.Value).Success) // rises during the day
					{
						int hour = int.Parse(time_rise.Value.Substring(0, 2), DrawHelper.Culture);
						int minute = int.Parse(time_rise.Value.Substring(2, 2), DrawHelper.Culture);

						// Converts local standard time to UTC by subtracting the offset; with
						// Eastern (-5), "0712" on 1 March becomes 12:12 that day.
						sunrises.Add(new DateTime(year, month, dayOfMonth, hour, minute, 0).AddHours((-1) * (int)timeZone));
					}
					if (fourDigitsRegex.Match(time_set.Value).Success) // sets during the day
					{
						int hour = int.Parse(time_set.Value.Substring(0, 2), DrawHelper.Culture);
						int minute = int.Parse(time_set.Value.Substring(2, 2), DrawHelper.Culture);

						sunsets.Add(new DateTime(year, month, dayOfMonth, hour, minute, 0).AddHours((-1) * (int)timeZone));
					}
				}
			}
			else
				throw new ConfigurationException("Unexpected day line format in data: #rises != #sets\n\n" + data);
		}

		// Sorting keeps the Find and Exists lookups working on ascending times, even when a second
		// year is appended.
		sunrises.Sort();
		sunsets.Sort();

		Advance();
	}

	private string FormatDateKey(DateTime date)
	{
		return date.Month.ToString("00", DrawHelper.Culture) +
			date.Day.ToString("00", DrawHelper.Culture) +
			date.Year.ToString(DrawHelper.Culture);
	}

	public bool IsNight()
	{
		if (!HasCurrentData())
			throw new ApplicationException("Astronomical data is outdated.");

		var utcNow = DateTime.UtcNow;

		// It is night when the next sunrise comes before the next sunset. If either list has
		// nothing after now, Find returns DateTime.MinValue, which is why HasCurrentData is
		// checked first.
		return sunrises.Find(d => d > utcNow) < sunsets.Find(d => d > utcNow);
	}

	public bool HasCurrentData()
	{
		// Data counts as current only if both lists reach beyond five days from now and some
		// sunrise falls in the year of that date. For example, on 29 December the next year must
		// already be loaded.
		var utcNowPlus5 = DateTime.UtcNow.AddDays(5);
		return (sunrises != null) && (sunsets != null) &&
			sunrises.Exists(d => d > utcNowPlus5) &&
			sunsets.Exists(d => d > utcNowPlus5) &&
			sunrises.Exists(d => d.Year == utcNowPlus5.Year);
	}

	public override bool NeedsRefresh()
	{
		return !HasCurrentData();
	}

	private void RemoveOldDates()
	{
		// Keeps everything from 1 January of the current UTC year onward.
		var dateTime1 = new DateTime(DateTime.UtcNow.Year, 1, 1);
		sunrises.RemoveAll(d => dateTime1 > d);
		sunsets.RemoveAll(d => dateTime1 > d);
	}

	public DateTime GetSunrise(DateTime date)
	{
		// Midnight of the given date, treated as local time, is converted to UTC, and the first
		// stored sunrise after it is returned in local time.
		var dateTime = new DateTime(date.Year, date.Month, date.Day);
		dateTime = dateTime.ToUniversalTime();
		return sunrises.Find(d => d > dateTime).ToLocalTime();
	}

	public DateTime GetSunset(DateTime date)
	{
		var dateTime = new DateTime(date.Year, date.Month, date.Day);
		dateTime = dateTime.ToUniversalTime();
		return sunsets.Find(d => d > dateTime).ToLocalTime();
	}

	public override void Execute()
	{
		if (!HasCurrentData())
		{
			// Targets the year five days ahead, or the following year if sunrises for that year
			// already exist. On 28 December with only the current year loaded, the next year is
			// fetched.
			int year = DateTime.UtcNow.AddDays(5).Year;
			if (sunrises.Exists(d => d.Year == year))
				year++;

			DownloadYear(year);
		}
		else
			AdvanceBy(2);

		// Runs after either branch, so entries before this UTC year are dropped even when nothing
		// was downloaded.
		RemoveOldDates();
	}
}
