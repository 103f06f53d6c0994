/*
 * Pairs a text label with a date, sorts by the date alone and formats the date as abbreviated
 * month and day in TextUtil's culture.
 */
using System;

internal sealed class DateLabel : IComparable<DateLabel>
{
	private string label;
	private DateTime date;
	public DateLabel(string label, DateTime date)
	{
		this.label = label;
		this.date = date;
	}
	public string GetLabel()
	{
		return this.label;
	}
	public string FormatMonthDay()
	{
		return this.date.ToString("MMM d", TextUtil.Culture);
	}
	public int CompareTo(DateLabel other)
	{
		return this.date.CompareTo(other.date);
	}
}
