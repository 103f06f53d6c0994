/*
 * Pairs a timestamp with a string key; sorting compares only timestamps while Equals compares only
 * keys, so equal items may sort apart.
 */
using System;

internal sealed class KeyedTimestamp : IComparable<KeyedTimestamp>, IEquatable<KeyedTimestamp>
{
	public DateTime Timestamp;

	public string Key;

	public KeyedTimestamp(DateTime timestamp, string key)
	{
		Timestamp = timestamp;
		Key = key;
	}

	public int CompareTo(KeyedTimestamp other)
	{
		return Timestamp.CompareTo(other.Timestamp);
	}

	public bool Equals(KeyedTimestamp other)
	{
		return Key.Equals(other.Key);
	}
}
