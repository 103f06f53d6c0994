/*
 * Caches images per screen rectangle. Each Rectangle key maps to one entry holding a plain Bitmap
 * plus two image collections stored as PNG bytes: one ordered by date and one keyed by string. Set
 * methods encode incoming bitmaps to PNG and create the entry on first use. Get methods stamp the
 * entry's access time and decode new Bitmap objects from the stored bytes. When a new rectangle is
 * added, the least recently read entries are dropped first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

[Serializable]
sealed class BitmapCache
{
	/// <summary>
	/// Upper bound that AddEntry compares against the number of existing keys, before the new entry
	/// is inserted.
	/// </summary>
	public uint MaxEntries = 16;

	private Dictionary<Rectangle, CacheEntry> results;
	public Dictionary<DateTime, byte[]> RawByDate;

	public BitmapCache()
	{
		results = new Dictionary<Rectangle, CacheEntry>();
	}

	public void Clear()
	{
		// Entries and their access times remain; only the plain image and the dated PNG list are
		// emptied, so GetDatedBitmaps afterwards returns an empty list rather than null.
		foreach (CacheEntry entry in new List<CacheEntry>(results.Values))
		{
			entry.Image = null;
			if (entry.DatedPng != null)
				entry.DatedPng.Clear();
		}

		if (RawByDate != null)
			RawByDate.Clear();
	}

	public SortedList<DateTime, Bitmap> GetDatedBitmaps(Rectangle bounds)
	{
		if (results.ContainsKey(bounds))
		{
			// Reading refreshes the timestamp, which moves this entry away from the front of the
			// eviction order used in AddEntry.
			results[bounds].LastAccess = DateTime.UtcNow;

			SortedList<DateTime, byte[]> sortedList_serializedCache = results[bounds].DatedPng;
			if (sortedList_serializedCache == null)
				return null;
			// Every call decodes a new Bitmap from each PNG array, so callers never share image
			// objects with the cache or with each other.
			SortedList<DateTime, Bitmap> sortedList_cleanDynamicCache = new SortedList<DateTime, Bitmap>(sortedList_serializedCache.Count);
			List<DateTime> dateTimes = new List<DateTime>(sortedList_serializedCache.Keys);
			
			dateTimes.ForEach(dateTime =>
				sortedList_cleanDynamicCache.Add(dateTime, new Bitmap(DrawHelper.ImageFromBytes(sortedList_serializedCache[dateTime])))
			);//DeSerialize

			return sortedList_cleanDynamicCache;
		}
		return null;
	}

	public Dictionary<string, Bitmap> GetNamedBitmaps(Rectangle bounds)
	{
		if (results.ContainsKey(bounds))
		{
			results[bounds].LastAccess = DateTime.UtcNow;

			Dictionary<string, byte[]> dictionary_serializedCache = results[bounds].NamedPng;
			if (dictionary_serializedCache == null)
				return null;
			Dictionary<string, Bitmap> dictionary_cleanDynamicCache = new Dictionary<string, Bitmap>(dictionary_serializedCache.Count);
			List<string> templatePaths = new List<string>(dictionary_serializedCache.Keys);
			
			templatePaths.ForEach(templatePath =>
				dictionary_cleanDynamicCache.Add(templatePath, new Bitmap(DrawHelper.ImageFromBytes(dictionary_serializedCache[templatePath])))
			);//DeSerialize

			return dictionary_cleanDynamicCache;
		}
		return null;
	}

	public Bitmap GetBitmap(Rectangle bounds)
	{
		if (results.ContainsKey(bounds))
		{
			results[bounds].LastAccess = DateTime.UtcNow;

			// Unlike the PNG collections, this returns the very Bitmap object that SetBitmap
			// stored.
			return results[bounds].Image;
		}
		return null;
	}

	public void SetDatedBitmaps(Rectangle bounds,
		SortedList<DateTime, Bitmap> sortedList_cleanDynamicCache)
	{
		if (!results.ContainsKey(bounds))
			AddEntry(bounds);

		// Each bitmap is encoded to PNG here, and the whole dated collection for this rectangle is
		// replaced rather than merged.
		SortedList<DateTime, byte[]> sortedList_serializedCache =
			new SortedList<DateTime, byte[]>(sortedList_cleanDynamicCache.Count);
		List<DateTime> dateTimes = new List<DateTime>(sortedList_cleanDynamicCache.Keys);

		dateTimes.ForEach(dateTime =>
			sortedList_serializedCache.Add(dateTime,
				DrawHelper.ImageToBytes(sortedList_cleanDynamicCache[dateTime],
				System.Drawing.Imaging.ImageFormat.Png))
		);//Serialize

		// LastAccess is not touched on write; a newly created entry starts with its creation time.
		results[bounds].DatedPng = sortedList_serializedCache;
	}

	public void SetNamedBitmaps(Rectangle bounds,
		Dictionary<string, Bitmap> dictionary_cleanAstroCache)
	{

		if (!results.ContainsKey(bounds))
			AddEntry(bounds);

		Dictionary<string, byte[]> dictionary_serializedCache =
			new Dictionary<string, byte[]>(dictionary_cleanAstroCache.Count);
		List<string> templatePaths = new List<string>(dictionary_cleanAstroCache.Keys);

		templatePaths.ForEach(templatePath =>
			dictionary_serializedCache.Add(templatePath,
				DrawHelper.ImageToBytes(dictionary_cleanAstroCache[templatePath], System.Drawing.Imaging.ImageFormat.Png))
		);//Serialize

		results[bounds].NamedPng = dictionary_serializedCache;
	}

	public void SetBitmap(Rectangle bounds, Bitmap bitmap)
	{
		if (!results.ContainsKey(bounds))
			AddEntry(bounds);

		results[bounds].Image = bitmap;
	}

	private void AddEntry(Rectangle bounds)
	{

		// Keys are sorted by their entries' LastAccess, oldest first, so index 0 is the least
		// recently read. With MaxEntries 16 and 17 existing keys, one is removed, and the add then
		// brings the count back to 17.
		List<Rectangle> keys = new List<Rectangle>(results.Keys);
		keys.Sort(CompareEntries);

		while (keys.Count > MaxEntries)
		{//Too many -- destroy the oldest

			Rectangle oldestKey = keys[0];
			results.Remove(oldestKey);
			keys.Remove(oldestKey);
		}

		results.Add(bounds, new CacheEntry());
	}

	private int CompareEntries(Rectangle first, Rectangle second)
	{
		// Orders by the entries' last access time, not by anything in the rectangles themselves.
		return results[first].CompareTo(results[second]);
	}

	[Serializable]
	private sealed class CacheEntry : IComparable<CacheEntry>
	{
		public DateTime LastAccess;
		public SortedList<DateTime, byte[]> DatedPng;
		public Dictionary<string, byte[]> NamedPng;
		public Bitmap Image;

		public CacheEntry()
		{
			LastAccess = DateTime.UtcNow;
		}

		public int CompareTo(CacheEntry other)
		{
			return LastAccess.CompareTo(other.LastAccess);
		}
	}
}
