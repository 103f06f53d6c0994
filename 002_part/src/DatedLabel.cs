/*
 * Pairs a label with a date; instances sort by date only, and the date prints as abbreviated month
 * and day in DrawHelper.Culture.
 */
using System;

internal sealed class DatedLabel : IComparable<DatedLabel>
{
	public DatedLabel(string label, DateTime date)
	{
		this.label = label;
		this.date = date;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public string FormatShortDate()
	{
		return this.date.ToString("MMM d", DrawHelper.Culture);
	}

	public int CompareTo(DatedLabel other)
	{
		return this.date.CompareTo(other.date);
	}

	private string label;

	private DateTime date;
}
