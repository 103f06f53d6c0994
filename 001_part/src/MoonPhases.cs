/*
 * Downloads yearly moon phase tables, parses each row of four columns into dates grouped by phase,
 * and gives the next occurrence of each phase. Run clears the lists and downloads the current
 * year, then downloads the next year too when the check afterwards returns true. Download reports
 * progress in two steps through Advance. Serialize and Deserialize round-trip the base task state
 * and the phase lists as text: each phase is written as its name, a space and comma-separated
 * dates, with phases joined by ^.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal sealed class MoonPhases : WorkerTask
{
	private static readonly Regex PhaseLineRegex;

	private static readonly Regex PhaseEntryRegex;

	private Dictionary<MoonPhases.Phase, List<DateTime>> phases;

	static MoonPhases()
	{
		// Matches a table line of four fixed-width columns. Each column is four spaces followed by
		// either twelve blanks or a twelve-character entry that starts with a three-letter month.
		MoonPhases.PhaseLineRegex = new Regex("^ {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9})) {4}(?:(?: {12})|([a-z]{3}.{9}))$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
		// Splits one entry into month name, day, hour and two-digit minute. For example, an entry
		// reading Jan 13 05 24 gives 13 January at 05:24.
		MoonPhases.PhaseEntryRegex = new Regex("^([a-z]{3}) {1,2}(\\d{1,2}) {1,2}(\\d{1,2}) (\\d{2})$", RegexOptions.IgnoreCase);
	}

	public MoonPhases()
	{
		this.TotalSteps = 2;
		this.phases = new Dictionary<MoonPhases.Phase, List<DateTime>>();
		this.phases.Add(MoonPhases.Phase.New, new List<DateTime>());
		this.phases.Add(MoonPhases.Phase.First, new List<DateTime>());
		this.phases.Add(MoonPhases.Phase.Full, new List<DateTime>());
		this.phases.Add(MoonPhases.Phase.Last, new List<DateTime>());
	}

	public string Serialize()
	{
		// A phase with no dates is written as its name and a space, for example New ^Full d1,d2.
		return "1=" + this.BuildString("‗") + "&" + "2=" + this.FormatPhases(this.phases);
	}

	public static MoonPhases Deserialize(string text)
	{
		MoonPhases moonPhases = new MoonPhases();
		string[] parts = TextUtil.Split(text, "&");
		for (int i = 0; i < parts.Length; i++)
		{
			string[] pair = TextUtil.Split(parts[i], "=", 2);
			// Unknown keys are ignored. When key 2 is missing, the four empty lists from the
			// constructor remain.
			switch (pair[0])
			{
				case "2":
				{
					moonPhases.phases = MoonPhases.ParsePhases(pair[1]);
					break;
				}
				case "1":
				{
					moonPhases.ParseString(pair[1], "‗");
					break;
				}
			}
		}
		return moonPhases;
	}

	private static Dictionary<MoonPhases.Phase, List<DateTime>> ParsePhases(string text)
	{
		Dictionary<MoonPhases.Phase, List<DateTime>> parsed = new Dictionary<MoonPhases.Phase, List<DateTime>>();
		string[] entries = TextUtil.SplitList(text, "^", true);
		for (int i = 0; i < entries.Length; i++)
		{
			string[] fields = TextUtil.SplitList(entries[i], " ", true);
			// The phase is parsed by the enum name FormatPhases wrote. A repeated phase name makes
			// Dictionary.Add throw.
			MoonPhases.Phase phase = (MoonPhases.Phase)Enum.Parse(typeof(MoonPhases.Phase), fields[0]);
			parsed.Add(phase, new List<DateTime>());
			if (fields.Length > 1)
			{
				string[] dates = TextUtil.Split(fields[1], ",");
				for (int j = 0; j < dates.Length; j++)
				{
					parsed[phase].Add(TextUtil.ParseDate(dates[j]));
				}
			}
		}
		return parsed;
	}

	private string FormatPhases(Dictionary<MoonPhases.Phase, List<DateTime>> phaseDates)
	{
		string text = string.Empty;
		List<MoonPhases.Phase> keys = new List<MoonPhases.Phase>(phaseDates.Keys);
		foreach (MoonPhases.Phase phase in keys)
		{
			text = text + phase.ToString() + " ";
			foreach (DateTime date in phaseDates[phase])
			{
				text = text + TextUtil.FormatDate(date) + ",";
			}
			text = text.TrimEnd(new char[] { ',' });
			text = text + "^";
		}
		return text.TrimEnd(new char[] { '^' });
	}

	private void Download(int year)
	{
		this.CompletedSteps = 0;
		WebTextFetcher fetcher = new WebTextFetcher("https://tables.example/v3/astro/aa_moonphases.pl?year=" + year.ToString(TextUtil.Culture) + "&ZZZZ=END");
		fetcher.Fetch(false);
		// When Advance returns false, the method stops before reading the response.
		if (!this.Advance())
		{
			return;
		}
		if (fetcher.HasFailed())
		{
			throw fetcher.GetError();
		}
		string data = fetcher.GetResponseText();
		// A blank column means that phase has no entry in that row. A non-blank column that fails
		// the entry pattern aborts the whole download.
		foreach (Match line in MoonPhases.PhaseLineRegex.Matches(data))
		{
			for (int i = 1; i < line.Groups.Count; i++)
			{
				Group column = line.Groups[i];
				if (column.Success)
				{
					Match entry = MoonPhases.PhaseEntryRegex.Match(column.Value);
					if (!entry.Success)
					{
						throw new StateException("Encountered unknown format in moon phases table:\n\n" + data);
					}
					// The capture group index is cast directly to Phase, so the enum values 1 to 4
					// must stay in the table's column order.
					MoonPhases.Phase phase = (MoonPhases.Phase)i;
					int month = TextUtil.GetMonthNumber(entry.Groups[1].Value.Trim());
					int day = int.Parse(entry.Groups[2].Value, TextUtil.Culture);
					int hour = int.Parse(entry.Groups[3].Value, TextUtil.Culture);
					int minute = int.Parse(entry.Groups[4].Value, TextUtil.Culture);
					// Dates are built with unspecified kind and compared with UtcNow elsewhere, so
					// they are treated as UTC.
					this.phases[phase].Add(new DateTime(year, month, day, hour, minute, 0));
				}
			}
		}
		// Sorting each list lets GetNextPhase take the first date after now, and it also orders
		// dates added by a second year's download.
		this.phases[MoonPhases.Phase.New].Sort();
		this.phases[MoonPhases.Phase.First].Sort();
		this.phases[MoonPhases.Phase.Full].Sort();
		this.phases[MoonPhases.Phase.Last].Sort();
		this.Advance();
	}

	public List<DateLabel> GetPhaseEvents()
	{
		List<DateLabel> labels = new List<DateLabel>();
		// The list is filled only when HasCurrentData is false. That means every phase has a
		// future date and the nearest lies at most 10 days ahead; otherwise an empty list is
		// returned.
		if (!this.HasCurrentData())
		{
			// ToLocalTime treats these unspecified-kind dates as UTC.
			DateTime newMoon = this.GetNextPhase(MoonPhases.Phase.New).ToLocalTime();
			labels.Add(new DateLabel("New", newMoon));
			DateTime firstQuarter = this.GetNextPhase(MoonPhases.Phase.First).ToLocalTime();
			labels.Add(new DateLabel("First", firstQuarter));
			DateTime fullMoon = this.GetNextPhase(MoonPhases.Phase.Full).ToLocalTime();
			labels.Add(new DateLabel("Full", fullMoon));
			DateTime lastQuarter = this.GetNextPhase(MoonPhases.Phase.Last).ToLocalTime();
			labels.Add(new DateLabel("Last", lastQuarter));
			labels.Sort();
		}
		return labels;
	}

	private DateTime GetNextPhase(MoonPhases.Phase phase)
	{
		// Returns the first listed date later than now, which relies on the list being sorted.
		// DateTime.MinValue means no future date is held for the phase.
		DateTime now = DateTime.UtcNow;
		foreach (DateTime date in this.phases[phase])
		{
			if (date <= now)
			{
				continue;
			}
			return date;
		}
		return DateTime.MinValue;
	}

	[SpecialName]
	public override bool IsExpired()
	{
		return this.HasCurrentData();
	}

	public bool HasCurrentData()
	{
		DateTime now = DateTime.UtcNow;
		List<DateTime> nextPhases = new List<DateTime>();
		nextPhases.Add(this.GetNextPhase(MoonPhases.Phase.New));
		nextPhases.Add(this.GetNextPhase(MoonPhases.Phase.First));
		nextPhases.Add(this.GetNextPhase(MoonPhases.Phase.Full));
		nextPhases.Add(this.GetNextPhase(MoonPhases.Phase.Last));
		nextPhases.Sort();
		// A MinValue from GetNextPhase is earlier than now, so any phase without a future date
		// makes this return true. Otherwise it is true only when the nearest phase is more than 10
		// whole days away; 10 days 23 hours gives Days 10, so false.
		if (!nextPhases.Exists((DateTime d) => now > d))
		{
			return nextPhases[0].Subtract(now).Days > 10;
		}
		return true;
	}

	private void ClearPhases()
	{
		this.phases[MoonPhases.Phase.New].Clear();
		this.phases[MoonPhases.Phase.First].Clear();
		this.phases[MoonPhases.Phase.Full].Clear();
		this.phases[MoonPhases.Phase.Last].Clear();
	}

	[SpecialName]
	public override string GetPayload()
	{
		return "Moon phases data";
	}

	[SpecialName]
	public override void SetPayload(string payload)
	{
		base.SetPayload(payload);
	}

	public override void Run()
	{
		this.ClearPhases();
		// The current year is fetched first. Next year is fetched as well when the check
		// afterwards returns true, as it does late in the year when a phase has no later date,
		// and since phase lists are only cleared before the first download, both years are kept.
		int year = DateTime.UtcNow.Year;
		this.Download(year);
		if (this.HasCurrentData())
		{
			this.Download(year + 1);
		}
	}

	/// <summary>
	/// Values 1 to 4 match the capture group order of PhaseLineRegex's columns.
	/// </summary>
	public enum Phase
	{
		New = 1,
		First = 2,
		Full = 3,
		Last = 4
	}
}
