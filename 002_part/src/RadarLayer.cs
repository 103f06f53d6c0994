/*
 * Builds radar map images for a 640x372 viewport. A job reads a list of timestamped mosaic file
 * names from a radar server, then downloads either the newest image (current mode) or up to six
 * spaced-out recent frames. Each image is rendered by cropping the matching region, recoloring its
 * palette pixels through a shared color map, and stacking the result between fixed map overlay
 * layers. The viewport, overlay layers, raw download cache and color map are static and shared by
 * every instance, so LoadLayers must fill the layers for the current viewport before Execute runs.
 * Progress and cancellation go through the base job's Advance calls, and a false result stops work
 * at once.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;

internal sealed class RadarLayer : ProgressJob
{
	static RadarLayer()
	{
		// Captures a four-digit year and two-digit month, day, hour and minute around an
		// underscore; the whole match is reused to build each image file name.
		RadarLayer.TimestampRegex = new Regex("(\\d{4})(\\d\\d)(\\d\\d)_(\\d\\d)(\\d\\d)");
		// Output palette that AddColorRange maps source reflectivity colors onto.
		RadarLayer.LightGreenColor = Color.FromArgb(49, 210, 22);
		RadarLayer.GreenColor = Color.FromArgb(28, 138, 18);
		RadarLayer.DarkGreenColor = Color.FromArgb(20, 90, 15);
		RadarLayer.DeepGreenColor = Color.FromArgb(10, 40, 10);
		RadarLayer.YellowColor = Color.FromArgb(196, 179, 70);
		RadarLayer.OrangeColor = Color.FromArgb(190, 72, 19);
		RadarLayer.RedColor = Color.FromArgb(171, 14, 14);
		RadarLayer.DarkRedColor = Color.FromArgb(115, 31, 4);
		// Downloaded image bytes keyed by frame timestamp; being static, a frame fetched by one
		// layer is reused by another without a new request.
		RadarLayer.rawImageCache = new Dictionary<DateTime, byte[]>();
	}

	/// <summary>
	/// MaxAge of four minutes is handed to the base job's refresh logic.
	/// </summary>
	public RadarLayer(bool isCurrent) : this()
	{
		this.isCurrent = isCurrent;
		this.MaxAge = new TimeSpan(0, 4, 0);
	}

	public RadarLayer(Point location, bool isCurrent) : this(isCurrent)
	{
		// Writes the static viewport, so constructing a layer moves the viewport for all layers;
		// the size matches the fixed crop size in LoadLayers.
		RadarLayer.viewport = new Rectangle(location.X, location.Y, 640, 372);
	}

	/// <summary>
	/// Used by ParseSettings; isCurrent stays false until a "3" entry sets it.
	/// </summary>
	private RadarLayer()
	{
		this.frames = new SortedList<DateTime, Bitmap>();
	}

	public string ToSettingsString()
	{
		// Key 1 holds the base Serialize output, keys 3 and 4 the two flags as bool text;
		// ParseSettings reads back the same keys.
		return "1=" + this.Serialize("‗") + "℮3=" + this.isCurrent.ToString() + "℮4=" + this.isLoaded.ToString();
	}

	/// <summary>
	/// Returns null on an empty string; unknown keys are ignored, a repeated key overwrites the
	/// earlier value, and bool.Parse throws on text other than True/False.
	/// </summary>
	public static RadarLayer ParseSettings(string settings)
	{
		if (settings.Equals(string.Empty))
		{
			return null;
		}
		RadarLayer layer = new RadarLayer();
		foreach (string text in DrawHelper.Split(settings, "℮"))
		{
			string[] parts = DrawHelper.SplitLimited(text, "=", 2);
			string key = parts[0];
			if (key != null)
			{
				if (!(key == "4"))
				{
					if (!(key == "3"))
					{
						if (key == "1")
						{
							layer.Deserialize(parts[1], "‗");
						}
					}
					else
					{
						layer.isCurrent = bool.Parse(parts[1]);
					}
				}
				else
				{
					layer.isLoaded = bool.Parse(parts[1]);
				}
			}
		}
		return layer;
	}

	public override void Execute()
	{
		// First estimate of steps; in current mode 14 = one Advance after the list fetch, one
		// after the image, and twelve inside RenderFrame.
		this.TotalSteps = (this.isCurrent ? 14 : 300);
		this.CompletedSteps = 0;
		this.isLoaded = false;
		ProgressJob.GlobalWorker = null;
		this.currentBitmap = null;
		// Runs before the skip test below, so frames older than two hours are dropped and become
		// candidates again only if still in the server list.
		this.PruneOldFrames();
		// Local-time deadline 45 seconds ahead, checked only between frames in the multi-frame
		// loop.
		DateTime deadline = DateTime.Now;
		deadline = deadline.AddSeconds(45.0);
		// RenderFrame indexes the layers by name, so Execute refuses to run until LoadLayers has
		// filled them or after SetViewport has cleared them.
		if (RadarLayer.layers == null || RadarLayer.layers.Count == 0)
		{
			throw new ApplicationException("Radar layers not initialized.");
		}
		WebFetcher fetcher = new WebFetcher("https://radar.example/rad/Conus/RadarImg/mosaic_times.txt", true);
		fetcher.SetTimeout(9000);
		fetcher.Execute(false);
		if (!this.Advance())
		{
			return;
		}
		// Each match becomes one KeyedTimestamp; Contains drops repeats as far as KeyedTimestamp
		// equality decides.
		MatchCollection matchCollection = RadarLayer.TimestampRegex.Matches(fetcher.GetText());
		List<KeyedTimestamp> list = new List<KeyedTimestamp>();
		foreach (object obj in matchCollection)
		{
			Match match = (Match)obj;
			int year = int.Parse(match.Groups[1].Value, DrawHelper.Culture);
			int month = int.Parse(match.Groups[2].Value, DrawHelper.Culture);
			int day = int.Parse(match.Groups[3].Value, DrawHelper.Culture);
			int hour = int.Parse(match.Groups[4].Value, DrawHelper.Culture);
			int minute = int.Parse(match.Groups[5].Value, DrawHelper.Culture);
			KeyedTimestamp item = new KeyedTimestamp(new DateTime(year, month, day, hour, minute, 0), "Conus_" + match.Value + "_N0Ronly.gif");
			if (!list.Contains(item))
			{
				list.Add(item);
			}
		}
		// An empty or unparseable list is treated as corrupt data.
		if (list.Count == 0)
		{
			throw new GameException("Corrupted file names data received from radar server.");
		}
		// Sort then Reverse gives descending order under KeyedTimestamp's comparison; the code
		// below uses list[0] as the latest entry.
		list.Sort();
		list.Reverse();
		// Expiry is 30 minutes after the newest listed timestamp; GetExpiryTime reports 20 minutes
		// before that.
		this.ExpireTime = list[0].Timestamp.AddMinutes(30.0);
		if (this.isCurrent)
		{
			DateTime dateTime = list[0].Timestamp;
			Image image;
			if (RadarLayer.rawImageCache.ContainsKey(dateTime))
			{
				image = DrawHelper.ImageFromBytes(RadarLayer.rawImageCache[dateTime]);
			}
			else
			{
				WebFetcher imageFetcher = new WebFetcher("https://radar.example/rad/Conus/RadarImg/" + list[0].Key, true);
				imageFetcher.SetTimeout(9000);
				imageFetcher.Execute(true);
				// Responses under 100000 bytes are rejected before decoding and before caching, so
				// a short response is never stored.
				if (imageFetcher.GetBytes().Length < 100000)
				{
					throw new GameException("Malformed image data from radar server");
				}
				image = imageFetcher.GetImage();
				RadarLayer.rawImageCache.Add(dateTime, imageFetcher.GetBytes());
			}
			if (!this.Advance())
			{
				return;
			}
			this.currentBitmap = this.RenderFrame(image);
		}
		else
		{
			int frameCount = 0;
			// Thirteen steps per entry: one after the fetch plus twelve in RenderFrame, plus one
			// for the list fetch; skipped entries advance by the same 13.
			this.TotalSteps = list.Count * 13 + 1;
			// Listed timestamps are compared with UTC here, while the deadline uses local time.
			DateTime utcNow = DateTime.UtcNow;
			DateTime lastTime = DateTime.MinValue;
			foreach (KeyedTimestamp entry in list)
			{
				if (DateTime.Now > deadline)
				{
					throw new GameException("Server timed out.");
				}
				// Skips frames already rendered, entries once six new frames were added, entries
				// 125 minutes old or more, and entries within 7 minutes of the last accepted
				// frame; e.g. after accepting 12:30, 12:25 is skipped and 12:20 taken.
				if (this.frames.ContainsKey(entry.Timestamp) || frameCount >= 6 || utcNow.Subtract(entry.Timestamp).TotalMinutes >= 125.0 || (!(lastTime == DateTime.MinValue) && lastTime.Subtract(entry.Timestamp).TotalMinutes <= 7.0))
				{
					if (this.AdvanceBy(13))
					{
						continue;
					}
					return;
				}
				Image frameImage;
				if (RadarLayer.rawImageCache.ContainsKey(entry.Timestamp))
				{
					frameImage = DrawHelper.ImageFromBytes(RadarLayer.rawImageCache[entry.Timestamp]);
				}
				else
				{
					WebFetcher frameFetcher = new WebFetcher("https://radar.example/rad/Conus/RadarImg/" + entry.Key, true);
					// Each frame gets a shorter three-second timeout than the list and current
					// image.
					frameFetcher.SetTimeout(3000);
					frameFetcher.Execute(true);
					if (frameFetcher.GetBytes().Length < 100000)
					{
						throw new GameException("Malformed image data from radar server");
					}
					RadarLayer.rawImageCache.Add(entry.Timestamp, frameFetcher.GetBytes());
					frameImage = frameFetcher.GetImage();
				}
				// Updated only for accepted frames, so spacing is measured from the last frame
				// actually kept.
				lastTime = entry.Timestamp;
				if (!this.Advance())
				{
					return;
				}
				Bitmap value = this.RenderFrame(frameImage);
				// Null means rendering was cancelled; isLoaded stays false as set at the start.
				if (value == null)
				{
					return;
				}
				this.frames.Add(entry.Timestamp, value);
				frameCount++;
			}
		}
		this.StartTime = DateTime.UtcNow;
		// Multi-frame mode counts as loaded only with more than five frames; with five,
		// NeedsRefresh2 keeps asking for a refresh, and with none an exception follows.
		this.isLoaded = (this.currentBitmap != null || this.frames.Count > 5);
		if (!this.isCurrent && this.frames.Count == 0)
		{
			throw new GameException("No frames found.");
		}
	}

	public static Point GetViewportLocation()
	{
		return RadarLayer.viewport.Location;
	}

	public static void SetViewportLocation(Point location)
	{
		RadarLayer.viewport.Location = location;
	}

	public static Rectangle GetViewport()
	{
		return RadarLayer.viewport;
	}

	/// <summary>
	/// A different rectangle discards the layers, which were cropped for the old position, so
	/// LoadLayers must run again; an equal rectangle keeps them.
	/// </summary>
	public static void SetViewport(Rectangle rectangle)
	{
		if (RadarLayer.viewport != rectangle)
		{
			RadarLayer.layers = null;
		}
		RadarLayer.viewport = rectangle;
	}

	public override bool NeedsRefresh()
	{
		return base.NeedsRefresh() || this.NeedsRefresh2();
	}

	public DateTime GetExpiryTime()
	{
		// Ten minutes after the newest listed timestamp.
		return this.ExpireTime.AddMinutes(-20.0);
	}

	/// <summary>
	/// Clears only the storage the layer's mode uses.
	/// </summary>
	public void ClearFrames()
	{
		this.isLoaded = false;
		if (this.isCurrent)
		{
			this.currentBitmap = null;
			return;
		}
		this.frames.Clear();
	}

	public bool IsEmpty()
	{
		if (this.isCurrent)
		{
			return this.currentBitmap == null;
		}
		return this.frames.Count == 0;
	}

	/// <summary>
	/// Keys are copied before iterating so removal does not change the collection being enumerated;
	/// matching raw bytes leave the shared cache too.
	/// </summary>
	private void PruneOldFrames()
	{
		DateTime utcNow = DateTime.UtcNow;
		List<DateTime> list = new List<DateTime>();
		foreach (DateTime dateTime in new List<DateTime>(this.frames.Keys))
		{
			if (utcNow.Subtract(dateTime).TotalHours > 2.0)
			{
				list.Add(dateTime);
			}
		}
		list.ForEach(date => this.frames.Remove(date));
		list.ForEach(date => RadarLayer.rawImageCache.Remove(date));
	}

	public Bitmap GetCurrentImage()
	{
		// Falls back to a blank map render, which is null when layers or viewport size are
		// missing.
		if (!this.NeedsRefresh2() && this.currentBitmap != null)
		{
			return this.currentBitmap;
		}
		return this.CreateBlankImage();
	}

	public static bool HasViewportSize()
	{
		return RadarLayer.viewport.Width != 0 && RadarLayer.viewport.Height != 0;
	}

	public static bool HasLayers()
	{
		return RadarLayer.layers != null && RadarLayer.layers.Count > 0;
	}

	public static int GetMaxFrameCount()
	{
		return 8;
	}

	public List<Texture2D> CreateTextures(GraphicsDevice graphicsDevice)
	{
		List<Bitmap> list = this.GetLatestFrames();
		List<Texture2D> list2 = new List<Texture2D>();
		// One stream is reused: each bitmap is encoded as PNG, rewound, decoded into a texture,
		// then truncated for the next.
		MemoryStream memoryStream = new MemoryStream();
		foreach (Bitmap bitmap in list)
		{
			bitmap.Save(memoryStream, ImageFormat.Png);
			memoryStream.Position = 0L;
			Texture2D texture2D = Texture2D.FromStream(graphicsDevice, memoryStream);
			if (texture2D != null)
			{
				list2.Add(texture2D);
				memoryStream.SetLength(0L);
				memoryStream.Position = 0L;
			}
			else
			{
				throw new InvalidDataException("Texture loading failed: Null texture was returned. Possibly caused by low system or video card resources.");
			}
		}
		memoryStream.Close();
		memoryStream.Dispose();
		return list2;
	}

	private List<Bitmap> GetLatestFrames()
	{
		List<Bitmap> list = new List<Bitmap>();
		// Takes the last six entries, oldest first, since SortedList keeps keys ascending; with 9
		// frames indices 3 to 8, with 4 frames all of them.
		int start = this.frames.Count - 6;
		start = ((start >= 0) ? start : 0);
		for (int i = start; i < this.frames.Count; i++)
		{
			DateTime key = this.frames.Keys[i];
			list.Add(this.frames[key]);
		}
		return list;
	}

	public bool NeedsRefresh2()
	{
		// Needs refresh unless loaded and the mode's storage is populated; in that case the base
		// IsOutOfWindow decides.
		if (this.isLoaded && (!this.isCurrent || this.currentBitmap != null) && (this.isCurrent || (this.frames != null && this.frames.Count != 0)))
		{
			return this.IsOutOfWindow();
		}
		return true;
	}

	/// <summary>
	/// Once cleared, the next RenderFrame rebuilds the map using the current
	/// DrawHelper.Settings.Mode.
	/// </summary>
	public static void ClearColorMap()
	{
		if (RadarLayer.colorMap != null)
		{
			RadarLayer.colorMap.Clear();
			RadarLayer.colorMap = null;
		}
	}

	private void BuildColorMap()
	{
		RadarLayer.colorMap = new Dictionary<Color, Color>(20000);
		// Source radar palette keyed by level in steps of 5.
		Dictionary<int, Color> levelColors = new Dictionary<int, Color>();
		levelColors.Add(0, Color.FromArgb(227, 227, 227));
		levelColors.Add(5, Color.FromArgb(4, 233, 231));
		levelColors.Add(10, Color.FromArgb(1, 159, 244));
		levelColors.Add(15, Color.FromArgb(3, 0, 244));
		levelColors.Add(20, Color.FromArgb(2, 253, 2));
		levelColors.Add(25, Color.FromArgb(1, 197, 1));
		levelColors.Add(30, Color.FromArgb(0, 142, 0));
		levelColors.Add(35, Color.FromArgb(253, 248, 2));
		levelColors.Add(40, Color.FromArgb(229, 188, 0));
		levelColors.Add(45, Color.FromArgb(253, 139, 0));
		levelColors.Add(50, Color.FromArgb(253, 0, 0));
		levelColors.Add(55, Color.FromArgb(212, 0, 0));
		levelColors.Add(60, Color.FromArgb(188, 0, 0));
		levelColors.Add(65, Color.FromArgb(248, 0, 253));
		levelColors.Add(70, Color.FromArgb(152, 84, 198));
		levelColors.Add(75, Color.FromArgb(253, 253, 253));
		List<int> list = new List<int>(levelColors.Keys);
		// Levels below 15 are kept only when they reach the threshold in
		// DrawHelper.Settings.Mode, so light returns under that value stay unmapped and render
		// transparent.
		List<int> list2 = list.FindAll(level => level < 15 && level >= DrawHelper.Settings.Mode);
		list2.ForEach(level => this.AddColorRange(RadarLayer.colorMap, levelColors[level], RadarLayer.LightGreenColor));
		// Levels 15 and up are always mapped, several sharing one output color; source boxes must
		// not overlap, since Dictionary.Add throws on a repeated key.
		this.AddColorRange(RadarLayer.colorMap, levelColors[15], RadarLayer.LightGreenColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[20], RadarLayer.GreenColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[25], RadarLayer.GreenColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[30], RadarLayer.DarkGreenColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[35], RadarLayer.DeepGreenColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[40], RadarLayer.YellowColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[45], RadarLayer.OrangeColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[50], RadarLayer.OrangeColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[55], RadarLayer.RedColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[60], RadarLayer.DarkRedColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[65], RadarLayer.DarkRedColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[70], RadarLayer.DarkRedColor);
		this.AddColorRange(RadarLayer.colorMap, levelColors[75], RadarLayer.DarkRedColor);
	}

	/// <summary>
	/// An empty bitmap has no opaque pixels, so recoloring leaves no radar data and only the map
	/// layers show; it still consumes RenderFrame's progress steps.
	/// </summary>
	public Bitmap CreateBlankImage()
	{
		if (RadarLayer.HasLayers() && RadarLayer.HasViewportSize())
		{
			return this.RenderFrame(new Bitmap(RadarLayer.viewport.Width, RadarLayer.viewport.Height));
		}
		return null;
	}

	/// <summary>
	/// Crops, recolors and composites one source image, returning null as soon as Advance reports
	/// cancellation; the source image is disposed.
	/// </summary>
	private Bitmap RenderFrame(Image source)
	{
		Bitmap bitmap = new Bitmap(RadarLayer.viewport.Width, RadarLayer.viewport.Height);
		Bitmap result = new Bitmap(RadarLayer.viewport.Width, RadarLayer.viewport.Height);
		// Viewport coordinates are taken in a 7066x4248 space and scaled into source pixels; a
		// source 3533 wide gives scaleX 0.5, so viewport X 1000 and width 640 become crop X 500
		// and width 320, stretched back to 640.
		double scaleX = (double)source.Width / 7066.0;
		double scaleY = (double)source.Height / 4248.0;
		int width = (int)Math.Round((double)RadarLayer.viewport.Width * scaleX);
		int height = (int)Math.Round((double)RadarLayer.viewport.Height * scaleY);
		Rectangle rectangle = new Rectangle((int)Math.Round((double)RadarLayer.viewport.X * scaleX), (int)Math.Round((double)RadarLayer.viewport.Y * scaleY), width, height);
		if (!this.Advance())
		{
			return null;
		}
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.SmoothingMode = SmoothingMode.None;
		// Nearest neighbor keeps exact palette colors; blended pixels would miss the color map
		// lookup and turn transparent.
		graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
		graphics.DrawImage(source, new Rectangle(0, 0, bitmap.Width, bitmap.Height), rectangle, GraphicsUnit.Pixel);
		graphics.Dispose();
		if (!this.Advance())
		{
			return null;
		}
		source.Dispose();
		if (RadarLayer.colorMap == null)
		{
			this.BuildColorMap();
		}
		if (!this.Advance())
		{
			return null;
		}
		for (int i = 0; i < bitmap.Width; i++)
		{
			for (int j = 0; j < bitmap.Height; j++)
			{
				Color color = bitmap.GetPixel(i, j);
				// Only fully opaque pixels with an exact map entry are kept, recolored; every
				// other pixel becomes transparent.
				if (color.A == 255 && RadarLayer.colorMap.ContainsKey(color))
				{
					bitmap.SetPixel(i, j, RadarLayer.colorMap[color]);
				}
				else
				{
					bitmap.SetPixel(i, j, Color.Transparent);
				}
			}
		}
		if (!this.Advance())
		{
			return null;
		}
		// Draw order sets stacking: background, shield fill, radar, counties, highways, shield
		// borders, borders, airports. Layers are drawn unscaled at the origin, so they must match
		// the viewport size.
		graphics = Graphics.FromImage(result);
		graphics.SmoothingMode = SmoothingMode.None;
		graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
		graphics.DrawImageUnscaled(RadarLayer.layers["bg"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["hwsf"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(bitmap, Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["counties"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["hw"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["hwsb"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["borders"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.DrawImageUnscaled(RadarLayer.layers["airports"], Point.Empty);
		if (!this.Advance())
		{
			return null;
		}
		graphics.Dispose();
		bitmap.Dispose();
		return result;
	}

	public static void LoadLayers()
	{
		// Eight global steps: one before the crops and one after each of the seven.
		ProgressJob.GlobalCompletedSteps = 0;
		ProgressJob.GlobalTotalSteps = 8;
		// The empty dictionary is assigned first, so a cancelled load leaves HasLayers false and
		// Execute refusing to run.
		RadarLayer.layers = new Dictionary<string, Bitmap>();
		// Crop origin follows the viewport, but the crop size is fixed at 640x372 whatever the
		// viewport size.
		int x = RadarLayer.viewport.X;
		int y = RadarLayer.viewport.Y;
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap background = DrawHelper.CropResourceImage("Radar.Background Fill.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap shieldFill = DrawHelper.CropResourceImage("Radar.Hwy Shields - Fill.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap counties = DrawHelper.CropResourceImage("Radar.Counties.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap highways = DrawHelper.CropResourceImage("Radar.Highways.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap shieldBorders = DrawHelper.CropResourceImage("Radar.Hwy Shields - Borders.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap borders = DrawHelper.CropResourceImage("Radar.Borders.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		Bitmap airports = DrawHelper.CropResourceImage("Radar.Airports.png", x, y, 640, 372);
		if (!ProgressJob.AdvanceGlobal())
		{
			return;
		}
		// Layers are added only after all seven crops succeed, under the names RenderFrame looks
		// up.
		RadarLayer.layers.Add("bg", background);
		RadarLayer.layers.Add("hwsf", shieldFill);
		RadarLayer.layers.Add("counties", counties);
		RadarLayer.layers.Add("hw", highways);
		RadarLayer.layers.Add("hwsb", shieldBorders);
		RadarLayer.layers.Add("borders", borders);
		RadarLayer.layers.Add("airports", airports);
	}

	public static Dictionary<string, Bitmap> GetLayers()
	{
		return RadarLayer.layers;
	}

	public static void SetLayers(Dictionary<string, Bitmap> value)
	{
		RadarLayer.layers = value;
	}

	public void SaveState(BitmapCache cache)
	{
		// Viewport is the key, so a LoadState at another viewport finds nothing matching.
		cache.SetNamedBitmaps(RadarLayer.viewport, RadarLayer.layers);
		cache.RawByDate = RadarLayer.rawImageCache;
		if (this.isCurrent)
		{
			cache.SetBitmap(RadarLayer.viewport, this.currentBitmap);
			return;
		}
		cache.SetDatedBitmaps(RadarLayer.viewport, this.frames);
	}

	public void LoadState(BitmapCache cache)
	{
		// Each shared value falls back to the current one when the cache returns null;
		// currentBitmap is taken as returned, even null.
		Dictionary<string, Bitmap> dictionary = cache.GetNamedBitmaps(RadarLayer.viewport);
		if (dictionary == null)
		{
			dictionary = RadarLayer.layers;
		}
		RadarLayer.layers = dictionary;
		Dictionary<DateTime, byte[]> dictionary2 = cache.RawByDate;
		if (dictionary2 == null)
		{
			dictionary2 = RadarLayer.rawImageCache;
		}
		RadarLayer.rawImageCache = dictionary2;
		if (this.isCurrent)
		{
			this.currentBitmap = cache.GetBitmap(RadarLayer.viewport);
			return;
		}
		SortedList<DateTime, Bitmap> sortedList = cache.GetDatedBitmaps(RadarLayer.viewport);
		if (sortedList == null)
		{
			sortedList = this.frames;
		}
		this.frames = sortedList;
	}

	public override string GetNote()
	{
		return ((this.isCurrent ? "Current " : "Local ") + "Radar");
	}

	public override void SetNote(string value)
	{
		base.SetNote(value);
	}

	/// <summary>
	/// Adds every color whose R, G and B each fall in [c-6, c+6) after clamping to 0..255; source
	/// (3,0,244) gives 9 reds, 6 greens and 12 blues, 648 colors, all opaque to match the alpha
	/// test in RenderFrame.
	/// </summary>
	private void AddColorRange(Dictionary<Color, Color> map, Color sourceColor, Color targetColor)
	{
		int range = 6;
		List<Color> list = new List<Color>();
		for (int r = this.ClampInt(sourceColor.R - 6, 0, 255); r < this.ClampInt(sourceColor.R + range, 0, 255); r++)
		{
			for (int g = this.ClampInt(sourceColor.G - range, 0, 255); g < this.ClampInt(sourceColor.G + range, 0, 255); g++)
			{
				for (int b = this.ClampInt(sourceColor.B - range, 0, 255); b < this.ClampInt(sourceColor.B + range, 0, 255); b++)
				{
					list.Add(Color.FromArgb(r, g, b));
				}
			}
		}
		foreach (Color color in list)
		{
			map.Add(color, targetColor);
		}
	}

	/// <summary>
	/// Clamps through float and truncates back; integers in range come back unchanged.
	/// </summary>
	private int ClampInt(int value, int min, int max)
	{
		return (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, (float)min, (float)max);
	}

	private static readonly Regex TimestampRegex;

	/// <summary>
	/// Shared by every instance; Width and Height of zero make HasViewportSize false.
	/// </summary>
	private static Rectangle viewport;

	/// <summary>
	/// Chooses single newest image (true) or multi-frame mode (false).
	/// </summary>
	private bool isCurrent;

	private bool isLoaded;

	private Bitmap currentBitmap;

	/// <summary>
	/// Rendered frames in ascending time order, used only in multi-frame mode.
	/// </summary>
	private SortedList<DateTime, Bitmap> frames;

	private static Dictionary<DateTime, byte[]> rawImageCache;

	private static Dictionary<string, Bitmap> layers;

	/// <summary>
	/// Built lazily on first render and shared; null until then or after ClearColorMap.
	/// </summary>
	private static Dictionary<Color, Color> colorMap;

	private static readonly Color LightGreenColor;

	private static readonly Color GreenColor;

	private static readonly Color DarkGreenColor;

	private static readonly Color DeepGreenColor;

	private static readonly Color YellowColor;

	private static readonly Color OrangeColor;

	private static readonly Color RedColor;

	private static readonly Color DarkRedColor;
}
