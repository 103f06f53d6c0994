/*
 * Holds a timestamp and a label. Sorting compares timestamps while equality compares labels only,
 * so two equal entries can still sort apart.
 */
using System;

internal sealed class DatedEntry : IComparable<DatedEntry>, IEquatable<DatedEntry>
{
	public DateTime Timestamp;
	public string Label;
	public DatedEntry(DateTime timestamp, string label)
	{
		this.Timestamp = timestamp;
		this.Label = label;
	}
	public int CompareTo(DatedEntry other)
	{
		return this.Timestamp.CompareTo(other.Timestamp);
	}
	public bool Equals(DatedEntry other)
	{
		return this.Label.Equals(other.Label);
	}
}
