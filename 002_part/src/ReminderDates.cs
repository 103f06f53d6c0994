/*
 * Holds a label together with a list of dates, and converts both to and from a one-line text form.
 * In that form "1=" carries the dates and "2=" the label, with a backtick between the fields.
 * GetEntries moves all dates into the current year when the first date is from another year. It
 * then returns them as sorted DateEntry items that point back to their owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ReminderDates
{
	private List<DateTime> times;
	private string name;

	public ReminderDates(string name, DateTime dateTime) 
    {
        this.name = name;
        this.times = new List<DateTime>();
        times.Add(dateTime);
    }

	public ReminderDates(string name, List<DateTime> times)
    {
        this.name = name;
        this.times = times;
    }

	private ReminderDates()
	{
	}

	public string Serialize()
    {
        // Produces text like "1=<date>,<date>`2=<label>"; the trailing comma left by the loop is
        // trimmed before the label is appended.
        string str = "1=";
		times.ForEach(dateTime => str += DrawHelper.FormatDateTime(dateTime) + ",");
		str = str.TrimEnd(new char[] { ',' }) + "`2=" + name;
		return str;
    }

	public static ReminderDates Parse(string text)
    {
        // Fields are matched by key, so their order in the text does not matter, and keys other
        // than "1" and "2" are skipped.
        if (text.Equals(string.Empty))
			return null;

		ReminderDates ptRet = new ReminderDates();
		string[] values = DrawHelper.Split(text, "`");

		foreach (var value in values)
		{
			// Splitting into at most two parts keeps any "=" inside the label as part of the
			// value.
			string[] keyValuePair = DrawHelper.SplitLimited(value, "=", 2);

			switch (keyValuePair[0])
			{
				case "2":
					ptRet.name = (keyValuePair[1]);
					break;
				case "1":// Declare dates
					string[] stringTimes = DrawHelper.SplitByOption(keyValuePair[1], ",", true);
					ptRet.times = new List<DateTime>();
					foreach(string stringTime in stringTimes)
						ptRet.times.Add(DrawHelper.ParseDateTime(stringTime));
					break;
			}

		}
		return ptRet;
    }

	/// <summary>
	/// Adds a date unless it is already present
	/// </summary>
	public void AddDate(DateTime date)
	{
		if (!times.Contains(date))
		{
			// Sorting after the insert keeps times[0] the earliest date, which GetEntries reads to
			// decide whether to shift years.
			times.Add(date);
			times.Sort();
		}
    }

	/// <summary>
	/// Removes a date
	/// </summary>
	public void RemoveDate(DateTime date)
	{
		times.Remove(date);
    }

    public string GetLabel()
    {
        return name;
    }

	public void SetLabel(string label)
	{
		name = label ?? string.Empty;
    }

	/// <summary>
	/// Assigns existing dates to the current year.
	/// </summary>
	public void ShiftToCurrentYear()
	{
        int currentYear = DateTime.Now.Year;

		List<DateTime> dateTimeList = new List<DateTime>();

		foreach (DateTime dateTime in times) 
		{
			DateTime thisYearDateTime = dateTime;
			try
			{
				// Only month and day are kept, so the time of day becomes midnight.
				thisYearDateTime = new DateTime(currentYear, dateTime.Month, dateTime.Day);
            }
			catch (ArgumentOutOfRangeException)
            {//February 29th?
                // A February 29 date throws in a non-leap year; stepping back one day gives
                // February 28, e.g. 2024-02-29 becomes 2025-02-28 when the current year is 2025.
                thisYearDateTime = new DateTime(currentYear, dateTime.AddDays(-1).Month, dateTime.AddDays(-1).Day);
            }

			dateTimeList.Add(thisYearDateTime);
		}
		
		times = dateTimeList;
    }

	public List<DateEntry> GetEntries()
	{
		// Only the first date's year is checked, and the whole list is shifted once it falls
		// outside the current year.
		if (times.Count > 0 && times[0].Year != DateTime.Now.Year)
			ShiftToCurrentYear();

		List<DateEntry> ret = new List<DateEntry>();
		times.ForEach(dateTime => ret.Add(new DateEntry(this, dateTime)));
		// Sorting uses DateEntry.CompareTo, which compares the dates only.
		ret.Sort();

		return ret;
	}

	[Serializable]
	public sealed class DateEntry : IComparable<DateEntry>
	{
		private ReminderDates pt;
		private DateTime dt;

		public DateEntry(ReminderDates pt, DateTime dt)
		{
			this.pt = pt;
			this.dt = dt;
		}

		public ReminderDates GetOwner()
		{
			return pt;
		}

		public DateTime GetDate()
		{
			return dt;
		}

		public override string ToString()
		{
            // Displays as "<label> - <abbreviated month> <two-digit day>" in the shared DrawHelper
            // culture.
            return pt.GetLabel() + " - " + dt.ToString("MMM dd", DrawHelper.Culture);
		}

		public int CompareTo(DateEntry other)
		{
			return dt.CompareTo(other.dt);
		}
	}
}
