/*
 * Caches images per screen rectangle. Each entry holds a live bitmap, a time-ordered set of
 * PNG-encoded images and a string-keyed set of PNG-encoded images. Setters encode bitmaps to PNG
 * bytes through TextUtil, and getters decode new Bitmap objects on every call. Each get refreshes
 * its entry's access time, and a set creates the entry when it is missing. Adding a new rectangle
 * first evicts the least recently accessed entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

[Serializable]
internal sealed class ImageCache
{
	/// <summary>
	/// AddEntry removes entries while more than this many exist and then adds the new one, so with
	/// the default 16 the dictionary can hold 17 after an add.
	/// </summary>
	public uint MaxEntries;

	private Dictionary<Rectangle, ImageCache.CacheEntry> entries;

	public Dictionary<DateTime, byte[]> encodedByTime;

	public ImageCache()
	{
		this.entries = new Dictionary<Rectangle, ImageCache.CacheEntry>();
		this.MaxEntries = 16u;
	}

	public void Clear()
	{
		// Iterates over a snapshot of the values. Entries stay in the dictionary; only their
		// bitmap and time-ordered images are dropped.
		foreach (ImageCache.CacheEntry entry in new List<ImageCache.CacheEntry>(this.entries.Values))
		{
			entry.bitmap = null;
			if (entry.encodedByTime != null)
			{
				entry.encodedByTime.Clear();
			}
		}
		if (this.encodedByTime != null)
		{
			this.encodedByTime.Clear();
		}
	}

	public SortedList<DateTime, Bitmap> GetSortedBitmaps(Rectangle rectangle)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			return null;
		}
		this.entries[rectangle].lastAccess = DateTime.UtcNow;
		SortedList<DateTime, byte[]> encoded = this.entries[rectangle].encodedByTime;
		if (encoded == null)
		{
			return null;
		}
		SortedList<DateTime, Bitmap> decoded = new SortedList<DateTime, Bitmap>(encoded.Count);
		// Each stored byte array is decoded into a new Bitmap, so repeated calls return distinct
		// objects while the cache itself keeps only the bytes.
		new List<DateTime>(encoded.Keys).ForEach((DateTime time) => decoded.Add(time, new Bitmap(TextUtil.GetImageFromByteArray(encoded[time]))));
		return decoded;
	}

	public Dictionary<string, Bitmap> GetKeyedBitmaps(Rectangle rectangle)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			return null;
		}
		this.entries[rectangle].lastAccess = DateTime.UtcNow;
		Dictionary<string, byte[]> encoded = this.entries[rectangle].encodedByKey;
		if (encoded == null)
		{
			return null;
		}
		Dictionary<string, Bitmap> decoded = new Dictionary<string, Bitmap>(encoded.Count);
		new List<string>(encoded.Keys).ForEach((string key) => decoded.Add(key, new Bitmap(TextUtil.GetImageFromByteArray(encoded[key]))));
		return decoded;
	}

	public Bitmap GetBitmap(Rectangle rectangle)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			return null;
		}
		this.entries[rectangle].lastAccess = DateTime.UtcNow;
		return this.entries[rectangle].bitmap;
	}

	public void SetSortedBitmaps(Rectangle rectangle, SortedList<DateTime, Bitmap> bitmaps)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			this.AddEntry(rectangle);
		}
		SortedList<DateTime, byte[]> encoded = new SortedList<DateTime, byte[]>(bitmaps.Count);
		// Each bitmap is stored as PNG bytes, and the rectangle's whole time-ordered set is
		// replaced rather than merged. Setting does not update lastAccess.
		new List<DateTime>(bitmaps.Keys).ForEach((DateTime time) => encoded.Add(time, TextUtil.ImageToBytes(bitmaps[time], ImageFormat.Png)));
		this.entries[rectangle].encodedByTime = encoded;
	}

	public void SetKeyedBitmaps(Rectangle rectangle, Dictionary<string, Bitmap> bitmaps)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			this.AddEntry(rectangle);
		}
		Dictionary<string, byte[]> encoded = new Dictionary<string, byte[]>(bitmaps.Count);
		new List<string>(bitmaps.Keys).ForEach((string key) => encoded.Add(key, TextUtil.ImageToBytes(bitmaps[key], ImageFormat.Png)));
		this.entries[rectangle].encodedByKey = encoded;
	}

	public void SetBitmap(Rectangle rectangle, Bitmap bitmap)
	{
		if (!this.entries.ContainsKey(rectangle))
		{
			this.AddEntry(rectangle);
		}
		this.entries[rectangle].bitmap = bitmap;
	}

	private void AddEntry(Rectangle rectangle)
	{
		List<Rectangle> rectangles = new List<Rectangle>(this.entries.Keys);
		// Sorts by lastAccess with the oldest first, so index 0 is the least recently read entry.
		// Each evicted rectangle is removed from both the dictionary and this working list so the
		// loop's count stays in step.
		rectangles.Sort(new Comparison<Rectangle>(this.CompareByAccess));
		while ((long)rectangles.Count > (long)this.MaxEntries)
		{
			Rectangle oldest = rectangles[0];
			this.entries.Remove(oldest);
			rectangles.Remove(oldest);
		}
		this.entries.Add(rectangle, new ImageCache.CacheEntry());
	}

	private int CompareByAccess(Rectangle first, Rectangle second)
	{
		return this.entries[first].CompareTo(this.entries[second]);
	}

	[Serializable]
	private sealed class CacheEntry : IComparable<ImageCache.CacheEntry>
	{
		public DateTime lastAccess;

		public SortedList<DateTime, byte[]> encodedByTime;

		public Dictionary<string, byte[]> encodedByKey;

		public Bitmap bitmap;

		public CacheEntry()
		{
			this.lastAccess = DateTime.UtcNow;
		}

		public int CompareTo(ImageCache.CacheEntry other)
		{
			return this.lastAccess.CompareTo(other.lastAccess);
		}
	}
}
