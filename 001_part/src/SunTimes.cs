/*
 * Downloads a yearly table of rise and set times for a named place or for given coordinates,
 * converts each time to UTC and keeps sorted rise and set lists. Run downloads only when the held
 * data no longer reaches five days ahead into a held year. It then drops dates before the current
 * year, so the lists hold the current year and possibly the next. IsNight, GetNextRise and
 * GetNextSet answer from these lists. Serialize and Deserialize round-trip all fields as eleven
 * key=value parts joined by ₪.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal sealed class SunTimes : WorkerTask, ICloneable
{
	private static readonly Regex DayLineRegex;

	private static readonly Regex TimeRegex;

	private static readonly Regex TimeZoneRegex;

	private static readonly Regex HourMinuteRegex;

	private static readonly Regex UnknownLocationRegex;

	private static readonly string TableUrl;

	private List<DateTime> rises;

	private List<DateTime> sets;

	private string place;

	private string state;

	private string longitudeDegrees;

	private string longitudeMinutes;

	private string latitudeDegrees;

	private string latitudeMinutes;

	private SunTimes.Type type;

	private SunTimes.TimeZone timeZone;

	static SunTimes()
	{
		SunTimes.DayLineRegex = new Regex("^(\\d\\d)  (?:(\\d{4}| {4}) (\\d{4}| {4})(?:  )?){12}$", RegexOptions.Multiline);
		SunTimes.TimeRegex = new Regex("^\\d{4}$");
		SunTimes.TimeZoneRegex = new Regex("^ +?\\b(.+?) Standard Time +?$", RegexOptions.Multiline);
		SunTimes.HourMinuteRegex = new Regex("(\\d{2})(\\d{2})");
		SunTimes.UnknownLocationRegex = new Regex("^Unable to find location", RegexOptions.Multiline);
		SunTimes.TableUrl = "https://tables.example/v3/astro/aa_rstablew.pl";
	}

	/// <summary>
	/// Used by Copy and Deserialize. TotalSteps of 2 matches the two Advance calls in Download.
	/// </summary>
	private SunTimes()
	{
		this.rises = new List<DateTime>();
		this.sets = new List<DateTime>();
		this.longitudeDegrees = string.Empty;
		this.longitudeMinutes = string.Empty;
		this.place = string.Empty;
		this.state = string.Empty;
		this.latitudeDegrees = string.Empty;
		this.latitudeMinutes = string.Empty;
		this.TotalSteps = 2;
	}

	public SunTimes(string place, string state, SunTimes.Type type) : this()
	{
		this.place = place;
		// The state is upper-cased and a null state becomes empty, so the place query always
		// carries a state value.
		this.state = (state ?? string.Empty).ToUpper();
		this.type = type;
	}

	public SunTimes(string longitudeDegrees, string longitudeMinutes, string latitudeDegrees, string latitudeMinutes, SunTimes.Type type) : this()
	{
		// Coordinates are kept as text and placed directly in the query. A non-empty
		// longitudeDegrees switches Download to coordinate mode.
		this.longitudeDegrees = longitudeDegrees;
		this.longitudeMinutes = longitudeMinutes;
		this.latitudeDegrees = latitudeDegrees;
		this.latitudeMinutes = latitudeMinutes;
		this.type = type;
	}

	object ICloneable.Clone()
	{
		return this.Copy();
	}

	public SunTimes Copy()
	{
		// The copy shares the same rise and set List objects with this instance, so a download or
		// RemovePastYears on either one changes both. The other fields are strings or enums.
		return new SunTimes
		{
			place = this.place,
			state = this.state,
			type = this.type,
			timeZone = this.timeZone,
			rises = this.rises,
			sets = this.sets,
			longitudeDegrees = this.longitudeDegrees,
			longitudeMinutes = this.longitudeMinutes,
			latitudeDegrees = this.latitudeDegrees,
			latitudeMinutes = this.latitudeMinutes
		};
	}

	public static SunTimes Deserialize(string text)
	{
		// An empty string yields null. Any other input must have exactly eleven ₪-separated parts,
		// or a FormatException is thrown.
		if (text.Equals(string.Empty))
		{
			return null;
		}
		SunTimes sunTimes = new SunTimes();
		string[] parts = TextUtil.Split(text, "₪");
		if (parts.Length != 11)
		{
			throw new FormatException("Invalid string.");
		}
		for (int i = 0; i < parts.Length; i++)
		{
			string[] pair = TextUtil.Split(parts[i], "=", 2);
			string key = pair[0];
			if (key != null)
			{
				// Maps keys 1 to 11 to case indexes 0 to 10. The table is built once on first use
				// and kept in LookupTables.Lookup8.
				if (LookupTables.Lookup8 == null)
				{
					LookupTables.Lookup8 = new Dictionary<string, int>(11)
					{
						{ "1", 0 },
						{ "2", 1 },
						{ "3", 2 },
						{ "4", 3 },
						{ "5", 4 },
						{ "6", 5 },
						{ "7", 6 },
						{ "8", 7 },
						{ "9", 8 },
						{ "10", 9 },
						{ "11", 10 }
					};
				}
				int index;
				// Keys outside 1 to 11 are skipped, although the part count check still requires
				// eleven parts.
				if (LookupTables.Lookup8.TryGetValue(key, out index))
				{
					switch (index)
					{
						case 0:
						{
							sunTimes.ParseString(pair[1], "‗");
							break;
						}
						case 1:
						{
							SunTimes.ParseDates(pair[1], sunTimes.rises);
							break;
						}
						case 2:
						{
							SunTimes.ParseDates(pair[1], sunTimes.sets);
							break;
						}
						case 3:
						{
							sunTimes.place = pair[1];
							break;
						}
						case 4:
						{
							sunTimes.state = pair[1];
							break;
						}
						case 5:
						{
							sunTimes.longitudeDegrees = pair[1];
							break;
						}
						case 6:
						{
							sunTimes.longitudeMinutes = pair[1];
							break;
						}
						case 7:
						{
							sunTimes.latitudeDegrees = pair[1];
							break;
						}
						case 8:
						{
							sunTimes.latitudeMinutes = pair[1];
							break;
						}
						case 9:
						{
							// Enum values are parsed by the names Serialize writes with ToString.
							// An unknown name makes Enum.Parse throw.
							sunTimes.type = (SunTimes.Type)Enum.Parse(typeof(SunTimes.Type), pair[1]);
							break;
						}
						case 10:
						{
							sunTimes.timeZone = (SunTimes.TimeZone)Enum.Parse(typeof(SunTimes.TimeZone), pair[1]);
							break;
						}
					}
				}
			}
		}
		return sunTimes;
	}

	private static void ParseDates(string text, List<DateTime> dates)
	{
		string[] values = TextUtil.SplitList(text, ",", true);
		for (int i = 0; i < values.Length; i++)
		{
			dates.Add(TextUtil.ParseDate(values[i]));
		}
	}

	public string Serialize()
	{
		// Writes keys 1 to 11 in the order Deserialize reads them, with rises and sets as
		// comma-separated formatted dates.
		return "1=" + this.BuildString("‗") + "₪2=" + SunTimes.FormatDates(this.rises) + "₪3=" + SunTimes.FormatDates(this.sets) + "₪4=" + this.place + "₪5=" + this.state + "₪6=" + this.longitudeDegrees + "₪7=" + this.longitudeMinutes + "₪8=" + this.latitudeDegrees + "₪9=" + this.latitudeMinutes + "₪10=" + this.type.ToString() + "₪11=" + this.timeZone.ToString();
	}

	private static string FormatDates(List<DateTime> dates)
	{
		string text = string.Empty;
		foreach (DateTime date in dates)
		{
			text = (text + TextUtil.FormatDate(date) + ",");
		}
		return text.TrimEnd(new char[] { ',' });
	}

	private void Download(int year)
	{
		this.CompletedSteps = 0;
		this.timeZone = SunTimes.TimeZone.NONE;
		// Type.Sun sends task 0 and any other type sends task 2.
		string task = (this.type == SunTimes.Type.Sun ? "0" : "2");
		// Existing dates are kept and new ones appended, because Download never clears the lists.
		if (this.rises == null)
		{
			this.rises = new List<DateTime>();
		}
		if (this.sets == null)
		{
			this.sets = new List<DateTime>();
		}
		// Coordinate mode fixes the longitude sign at -1 and the latitude sign at 1, and leaves
		// timeZone at NONE.
		bool useCoordinates = (this.longitudeDegrees == null || this.longitudeDegrees.Equals(string.Empty) ? false : true);
		string query = (!useCoordinates ? "?ID=AA&year=" + year.ToString() + "&task=" + task + "&state=" + this.state + "&place=" + this.place : "?ID=AA&year=" + year.ToString() + "&task=" + task + "&lon_sign=-1&lon_deg=" + this.longitudeDegrees + "&lon_min=" + this.longitudeMinutes + "&lat_sign=1&lat_deg=" + this.latitudeDegrees + "&lat_min=" + this.latitudeMinutes + "&tz=&tz_sign=-1");
		WebTextFetcher fetcher = new WebTextFetcher(SunTimes.TableUrl + query, true);
		fetcher.Fetch(false);
		if (!this.Advance())
		{
			return;
		}
		string data = fetcher.GetResponseText();
		// A page reporting an unknown location fails with NetworkException before any parsing.
		if (SunTimes.UnknownLocationRegex.Match(data).Success)
		{
			throw new NetworkException("Invalid location: " + this.place + ", " + this.state);
		}
		if (!useCoordinates)
		{
			// In place mode, the page's Standard Time heading sets timeZone. A zone that
			// TextUtil.ParseTimeZone does not support is reported as outside the lower 48 states.
			Match match = SunTimes.TimeZoneRegex.Match(data);
			if (!match.Success)
			{
				throw new ConfigurationException("Unrecognized timezone format in data:\n\n" + data);
			}
			try
			{
				this.timeZone = TextUtil.ParseTimeZone(match.Groups[1].Value);
			}
			catch (NotSupportedException)
			{
				throw new ConfigurationException("The location " + this.place + ", " + this.state + " is outside the lower 48 US and is not supported.");
			}
		}
		MatchCollection dayLines = SunTimes.DayLineRegex.Matches(data);
		if (dayLines.Count == 0)
		{
			throw new ConfigurationException("No data was returned:\n\n" + data);
		}

		foreach (Match dayLine in dayLines)
		{
			int day = int.Parse(dayLine.Groups[1].Value, TextUtil.Culture);
			Group riseGroup = dayLine.Groups[2];
			Group setGroup = dayLine.Groups[3];
			if (riseGroup.Captures.Count != setGroup.Captures.Count)
			{
				throw new ConfigurationException("Unexpected day line format in data: #rises != #sets\n\n" + data);
			}
			// Each day line has one rise and one set column per month. A cell of four spaces, such
			// as day 31 of a 30-day month, fails TimeRegex and is skipped, so no invalid date is
			// built.
			for (int month = 1; month < 13; month++)
			{
				Capture rise = riseGroup.Captures[month - 1];
				Capture set = setGroup.Captures[month - 1];
				if (SunTimes.TimeRegex.Match(rise.Value).Success)
				{
					int riseHour = int.Parse(rise.Value.Substring(0, 2), TextUtil.Culture);
					int riseMinute = int.Parse(rise.Value.Substring(2, 2), TextUtil.Culture);
					// Table times are local standard time, and subtracting the offset gives UTC.
					// For example, 0712 in Eastern (-5) becomes 07:12 plus 5 hours, which is
					// 12:12. With NONE the offset is 0.
					this.rises.Add((new DateTime(year, month, day, riseHour, riseMinute, 0)).AddHours(-1d * (int)this.timeZone));
				}
				if (SunTimes.TimeRegex.Match(set.Value).Success)
				{
					int setHour = int.Parse(set.Value.Substring(0, 2), TextUtil.Culture);
					int setMinute = int.Parse(set.Value.Substring(2, 2), TextUtil.Culture);
					this.sets.Add((new DateTime(year, month, day, setHour, setMinute, 0)).AddHours(-1d * (int)this.timeZone));
				}
			}
		}
		// Sorting keeps dates merged from several downloads in order, because the Find calls take
		// the first match.
		this.rises.Sort();
		this.sets.Sort();
		this.Advance();
	}

	private string FormatDateKey(DateTime date)
	{
		return date.Month.ToString("00", TextUtil.Culture) + date.Day.ToString("00", TextUtil.Culture) + date.Year.ToString(TextUtil.Culture);
	}

	public bool IsNight()
	{
		if (!this.HasCurrentData())
		{
			throw new ApplicationException("Astronomical data is outdated.");
		}
		DateTime now = DateTime.UtcNow;
		// It is night when the next rise comes before the next set. HasCurrentData guarantees both
		// lists hold a date after now plus five days, so each Find locates a real date.
		return this.rises.Find((DateTime d) => d > now) < this.sets.Find((DateTime d) => d > now);
	}

	public bool HasCurrentData()
	{
		DateTime reference = DateTime.UtcNow.AddDays(5);
		// False when either list is null or has no date after now plus five days. Otherwise true
		// only if some rise falls in that reference date's year, so on 29 December the following
		// year's table must be held.
		return (this.rises == null || this.sets == null || !this.rises.Exists((DateTime d) => d > reference) || !this.sets.Exists((DateTime d) => d > reference) ? false : this.rises.Exists((DateTime d) => d.Year == reference.Year));
	}

	[SpecialName]
	public override bool IsExpired()
	{
		return !this.HasCurrentData();
	}

	private void RemovePastYears()
	{
		// Drops dates before 1 January of the current UTC year.
		int year = DateTime.UtcNow.Year;
		DateTime cutoff = new DateTime(year, 1, 1);
		this.rises.RemoveAll((DateTime d) => cutoff > d);
		this.sets.RemoveAll((DateTime d) => cutoff > d);
	}

	public DateTime GetNextRise(DateTime date)
	{
		// Midnight of the given calendar day has unspecified kind, which ToUniversalTime treats as
		// local. The first rise after it is returned in local time.
		DateTime midnight = new DateTime(date.Year, date.Month, date.Day);
		DateTime threshold = midnight.ToUniversalTime();
		return this.rises.Find((DateTime d) => d > threshold).ToLocalTime();
	}

	public DateTime GetNextSet(DateTime date)
	{
		DateTime midnight = new DateTime(date.Year, date.Month, date.Day);
		DateTime threshold = midnight.ToUniversalTime();
		return this.sets.Find((DateTime d) => d > threshold).ToLocalTime();
	}

	public override void Run()
	{
		if (!this.HasCurrentData())
		{
			DateTime now = DateTime.UtcNow;
			DateTime reference = now.AddDays(5);
			// Fetches the year of the date five days ahead, or the following year if rises for
			// that year are already held. For example, on 28 December the reference is 2 January,
			// whose year is not held, so that year is downloaded.
			int year = reference.Year;
			if (this.rises.Exists((DateTime d) => d.Year == year))
			{
				year++;
			}
			this.Download(year);
		}
		else
		{
			// With current data no download happens, and both progress steps are marked done at
			// once.
			this.AdvanceBy(2);
		}
		this.RemovePastYears();
	}

	/// <summary>
	/// Values are hour offsets from UTC, used by Download. NONE is 0 and applies no shift.
	/// </summary>
	public enum TimeZone
	{
		NONE,
		Atlantic = -4,
		Eastern = -5,
		Central = -6,
		Mountain = -7,
		Pacific = -8,
		Hawaii = -10
	}

	public enum Type
	{
		Sun,
		Twilight
	}
}
