/*
 * Downloads a yearly table of moon phase times as text, parses each row into four per-phase lists
 * of dates, and reports the next upcoming time of each phase. Execute clears the lists, fetches
 * the current year and, when the data is still stale, the next year, sorting the lists after each
 * fetch so GetNextPhase can take the first later date. HasStaleData drives both NeedsRefresh and
 * whether GetUpcomingPhases returns anything. Serialize and Deserialize carry the job's base state
 * plus the date lists as text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed class MoonPhaseSchedule : ProgressJob
{
	/// <summary>
	/// Values start at 1 so that a capture group number in FetchYear, 1 to 4, casts straight to its
	/// phase.
	/// </summary>
	public enum Phase
	{
		New = 1,
		First,
		Full,
		Last
	}

	private static readonly Regex tableRowRegex;

	private static readonly Regex entryRegex;

	/// <summary>
	/// One list per phase, kept sorted ascending by FetchYear; the constructor creates all four
	/// keys so lookups by phase work on a fresh instance.
	/// </summary>
	private Dictionary<MoonPhaseSchedule.Phase, List<DateTime>> phaseDates;

	public MoonPhaseSchedule()
	{
		// One step is counted after the download and one after parsing.
		base.TotalSteps = 2;
		this.phaseDates = new Dictionary<MoonPhaseSchedule.Phase, List<DateTime>>();
		this.phaseDates.Add(MoonPhaseSchedule.Phase.New, new List<DateTime>());
		this.phaseDates.Add(MoonPhaseSchedule.Phase.First, new List<DateTime>());
		this.phaseDates.Add(MoonPhaseSchedule.Phase.Full, new List<DateTime>());
		this.phaseDates.Add(MoonPhaseSchedule.Phase.Last, new List<DateTime>());
	}

	public string Serialize()
	{
		// Field 1 holds the base job state written with its own separator, field 2 the phase table
		// built by FormatPhaseTable.
		return "1=" + this.Serialize("‗") + "&2=" + this.FormatPhaseTable(this.phaseDates);
	}

	public static MoonPhaseSchedule Deserialize(string serialized)
	{
		MoonPhaseSchedule result = new MoonPhaseSchedule();
		string[] array = DrawHelper.Split(serialized, "&");
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = DrawHelper.SplitLimited(array[i], "=", 2);
			string key;
			// Unknown keys are ignored; key 2 replaces the four lists made by the constructor with
			// whatever phases the table names.
			switch (key = array2[0])
			{
			case "1":
				result.Deserialize(array2[1], "‗");
				break;
			case "2":
				result.phaseDates = MoonPhaseSchedule.ParsePhaseTable(array2[1]);
				break;
			}
		}
		return result;
	}

	private static Dictionary<MoonPhaseSchedule.Phase, List<DateTime>> ParsePhaseTable(string table)
	{
		Dictionary<MoonPhaseSchedule.Phase, List<DateTime>> dictionary = new Dictionary<MoonPhaseSchedule.Phase, List<DateTime>>();
		// Each caret-separated row is a phase name, a space and its comma-separated dates, as
		// FormatPhaseTable writes them; for example "New d1,d2^First d3" gives New two dates and
		// First one.
		string[] array = DrawHelper.SplitByOption(table, "^", true);
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = DrawHelper.SplitByOption(array[i], " ", true);
			// Reads the name that Phase.ToString wrote; an unknown name makes Enum.Parse throw.
			MoonPhaseSchedule.Phase phase = (MoonPhaseSchedule.Phase)Enum.Parse(typeof(MoonPhaseSchedule.Phase), array2[0]);
			dictionary.Add(phase, new List<DateTime>());
			// A phase written with no dates has nothing after its name, so it keeps only its empty
			// list.
			if (array2.Length > 1)
			{
				string[] array3 = DrawHelper.Split(array2[1], ",");
				for (int j = 0; j < array3.Length; j++)
				{
					string date = array3[j];
					dictionary[phase].Add(DrawHelper.ParseDateTime(date));
				}
			}
		}
		return dictionary;
	}

	private string FormatPhaseTable(Dictionary<MoonPhaseSchedule.Phase, List<DateTime>> dates)
	{
		string text = string.Empty;
		List<MoonPhaseSchedule.Phase> list = new List<MoonPhaseSchedule.Phase>(dates.Keys);
		foreach (MoonPhaseSchedule.Phase current in list)
		{
			// Each phase adds "Name date,date," and its trailing comma is trimmed before a caret
			// is added; the final TrimEnd drops the last caret.
			text = text + current.ToString() + " ";
			foreach (DateTime current2 in dates[current])
			{
				text += DrawHelper.FormatDateTime(current2);
				text += ",";
			}
			text = text.TrimEnd(new char[]
			{
				','
			});
			text += "^";
		}
		return text.TrimEnd(new char[]
		{
			'^'
		});
	}

	private void FetchYear(int year)
	{
		// Progress restarts for each year fetched, so the call for the next year counts its own
		// two steps.
		base.CompletedSteps = 0;
		WebFetcher fetcher = new WebFetcher("https://moonphases.example/v3/astro/aa_moonphases.pl?year=" + year.ToString(DrawHelper.Culture) + "&ZZZZ=END");
		fetcher.Execute(false);
		// If Advance returns false, the method returns before checking for errors or parsing,
		// leaving the lists unchanged.
		if (!this.Advance())
		{
			return;
		}
		if (fetcher.HasError())
		{
			throw fetcher.GetException();
		}
		string text = fetcher.GetText();
		// Each matching line holds four fixed-width columns, each either twelve spaces or three
		// letters and nine more characters; group i is column i, and a blank column leaves its
		// group unsuccessful so it is skipped.
		foreach (Match match in MoonPhaseSchedule.tableRowRegex.Matches(text))
		{
			for (int i = 1; i < match.Groups.Count; i++)
			{
				Group group = match.Groups[i];
				if (group.Success)
				{
					// Groups give month abbreviation, day, hour and minute; for example "Jan  5 14
					// 23" yields GetMonthNumber("Jan"), day 5, 14:23.
					Match match2 = MoonPhaseSchedule.entryRegex.Match(group.Value);
					if (!match2.Success)
					{
						throw new StateException("Encountered unknown format in moon phases table:\n\n" + text);
					}
					MoonPhaseSchedule.Phase key = (MoonPhaseSchedule.Phase)i;
					int month = DrawHelper.GetMonthNumber(match2.Groups[1].Value.Trim());
					int day = int.Parse(match2.Groups[2].Value, DrawHelper.Culture);
					int hour = int.Parse(match2.Groups[3].Value, DrawHelper.Culture);
					int minute = int.Parse(match2.Groups[4].Value, DrawHelper.Culture);
					// Stored with the fetched year and no kind; elsewhere these values are
					// compared with DateTime.UtcNow, and ToLocalTime treats an unspecified kind as
					// UTC.
					this.phaseDates[key].Add(new DateTime(year, month, day, hour, minute, 0));
				}
			}
		}
		// Sorting after each fetch keeps next year's dates after this year's, which GetNextPhase
		// relies on.
		this.phaseDates[MoonPhaseSchedule.Phase.New].Sort();
		this.phaseDates[MoonPhaseSchedule.Phase.First].Sort();
		this.phaseDates[MoonPhaseSchedule.Phase.Full].Sort();
		this.phaseDates[MoonPhaseSchedule.Phase.Last].Sort();
		this.Advance();
	}

	public List<DatedLabel> GetPhases() { return GetUpcomingPhases(); }

	public List<DatedLabel> GetUpcomingPhases()
	{
		List<DatedLabel> list = new List<DatedLabel>();
		// When data is stale the list is left empty rather than holding past or missing dates.
		if (!this.HasStaleData())
		{
			list.Add(new DatedLabel("New", this.GetNextPhase(MoonPhaseSchedule.Phase.New).ToLocalTime()));
			list.Add(new DatedLabel("First", this.GetNextPhase(MoonPhaseSchedule.Phase.First).ToLocalTime()));
			list.Add(new DatedLabel("Full", this.GetNextPhase(MoonPhaseSchedule.Phase.Full).ToLocalTime()));
			list.Add(new DatedLabel("Last", this.GetNextPhase(MoonPhaseSchedule.Phase.Last).ToLocalTime()));
			// Orders the four labels by DatedLabel's own comparison.
			list.Sort();
		}
		return list;
	}

	private DateTime GetNextPhase(MoonPhaseSchedule.Phase phase)
	{
		DateTime utcNow = DateTime.UtcNow;
		List<DateTime> list = this.phaseDates[phase];
		// Returns the first date strictly after now, which in a sorted list is the earliest
		// upcoming one; DateTime.MinValue marks a phase with no later date.
		foreach (DateTime current in list)
		{
			if (current > utcNow)
			{
				return current;
			}
		}
		return DateTime.MinValue;
	}

	public override bool NeedsRefresh()
	{
		return this.HasStaleData();
	}

	public bool HasStaleData()
	{
		DateTime now = DateTime.UtcNow;
		List<DateTime> list = new List<DateTime>();
		list.Add(this.GetNextPhase(MoonPhaseSchedule.Phase.New));
		list.Add(this.GetNextPhase(MoonPhaseSchedule.Phase.First));
		list.Add(this.GetNextPhase(MoonPhaseSchedule.Phase.Full));
		list.Add(this.GetNextPhase(MoonPhaseSchedule.Phase.Last));
		list.Sort();
		// Stale when any phase has no upcoming date, since MinValue is before now, or when the
		// earliest upcoming phase is more than ten whole days away; an earliest date 12 days ahead
		// gives Days 12 and counts as stale, one 10 days and some hours ahead gives 10 and does
		// not.
		return list.Exists(delegate(DateTime date)
		{
			return now > date;
		}) || list[0].Subtract(now).Days > 10;
	}

	private void ClearPhases()
	{
		this.phaseDates[MoonPhaseSchedule.Phase.New].Clear();
		this.phaseDates[MoonPhaseSchedule.Phase.First].Clear();
		this.phaseDates[MoonPhaseSchedule.Phase.Full].Clear();
		this.phaseDates[MoonPhaseSchedule.Phase.Last].Clear();
	}

	public override string GetNote()
	{
		return "Moon phases data";
	}

	public override void SetNote(string note)
	{
		base.SetNote(note);
	}

	/// <summary>
	/// Fetches this year first and adds next year only if that still leaves stale data; late in
	/// the year the next phases may fall in January.
	/// </summary>
	public override void Execute()
	{
		// Clearing first makes each run build fresh lists instead of appending to old ones.
		this.ClearPhases();
		int year = DateTime.UtcNow.Year;
		int nextYear = year + 1;
		this.FetchYear(year);
		if (this.HasStaleData())
		{
			this.FetchYear(nextYear);
		}
	}

	static MoonPhaseSchedule()
	{
		// Built once for the type; Multiline lets ^ and $ match each line of the fetched text, and
		// both ignore case.
		MoonPhaseSchedule.tableRowRegex = new Regex("^ {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9}))$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
		MoonPhaseSchedule.entryRegex = new Regex("^([a-z]{3}) {1,2}(\\d{1,2}) {1,2}(\\d{1,2}) (\\d{2})$", RegexOptions.IgnoreCase);
	}
}
