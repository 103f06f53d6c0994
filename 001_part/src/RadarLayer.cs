/*
 * Builds radar map frames by fetching a list of mosaic scan times from a radar server, downloading
 * the matching GIF scans, recoloring their pixels through a color lookup table and compositing
 * them over cached background layers. Run drives the work. In one mode it produces a single
 * current frame; in the other it produces a set of recent timestamped frames that ToTextures turns
 * into textures. The layer rectangle, background layers, color map and raw download cache are
 * static and shared by every instance. SetBounds and LoadLayerImages must run before Run, which
 * throws while no background layers are loaded.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Microsoft.Xna.Framework.Graphics;

sealed class RadarLayer : WorkerTask {
    /// <summary>
    /// Selects the mode: true keeps one frame in ProcessedCurrentRadar, false keeps several frames
    /// in ProcessedExtraRadars. Most methods branch on it.
    /// </summary>
    Boolean Conus;

    /// <summary>
    /// Captures the year, month, day, hour and minute of names shaped like yyyyMMdd_HHmm in the
    /// times file.
    /// </summary>
    static readonly Regex ScanTimeRegex = new Regex(@"(\d{4})(\d\d)(\d\d)_(\d\d)(\d\d)");
	

    //Tracking location of requested radar
    static Rectangle LayerBounds;

    /// <summary>
    /// Set by Run only when usable frames exist. While false, NeedsRefresh reports true.
    /// </summary>
    bool MostRecentScanFound = false;

	Bitmap ProcessedCurrentRadar;
	/// <summary>
	/// Keyed by scan timestamp, so iteration and index order run oldest to newest.
	/// </summary>
	SortedList<DateTime, Bitmap> ProcessedExtraRadars;

    //Caching
    static Dictionary<DateTime, byte[]> DownloadImageDictionary = new Dictionary<DateTime, byte[]>(); //Cache of downloaded images, shared between all RadarLayers


    //Colors
    static Dictionary<Color, Color> ColorMap;
    static readonly Color LightGreen = Color.FromArgb(49, 210, 22);
    static readonly Color MedGreen = Color.FromArgb(28, 138, 18);
    static readonly Color DarkGreen = Color.FromArgb(20, 90, 15);
    static readonly Color DarkestGreen = Color.FromArgb(10, 40, 10);
    static readonly Color YellowMain = Color.FromArgb(196, 179, 70);
    static readonly Color OrangeMain = Color.FromArgb(190, 72, 19);
    static readonly Color DarkRedMain = Color.FromArgb(171, 14, 14);
    static readonly Color RedMain = Color.FromArgb(115, 31, 4);

    //Background Layers
    static Dictionary<string, Bitmap> BackgroundLayers;

    //Delegates, for predicates etc.
    static Action<DateTime> DateTimeRemover = (t) => { DownloadImageDictionary.Remove(t); };

    //Public creation.
    public RadarLayer(Boolean Conus) : this() {
        this.Conus = Conus;
        this.Window = new TimeSpan(0, 4, 0);
    }


    /// <summary>
    /// Bounds are static, so constructing with a new position moves the layer for every instance.
    /// The size is fixed at 640x372, matching the background resource crops.
    /// </summary>
    public RadarLayer(System.Drawing.Point PixelPosition, Boolean _b) : this(_b) {
        RadarLayer.LayerBounds = new Rectangle(PixelPosition.X, PixelPosition.Y, 640, 372);
    }

    /// <summary>
    /// Private; Deserialize uses it to build an instance before filling fields from the string.
    /// </summary>
    RadarLayer() {
		this.ProcessedExtraRadars = new SortedList<DateTime, Bitmap>();
    }

    //Returns a concatenation with all the required data to restore this instance from a preferences string.
    public string Serialize() {
        // Fields are joined with the ℮ separator as key=value pairs. BuildString gets a different
        // separator so its output stays one field.
        return "1=" + this.BuildString("‗") + "℮" +
                "3=" + this.Conus.ToString() + "℮" +
                "4=" + MostRecentScanFound.ToString();
    }


    /// <summary>
    /// An empty string yields null. Unknown keys are ignored and missing keys leave defaults, so
    /// "3=True" alone gives a current-mode layer with MostRecentScanFound false.
    /// </summary>
    public static RadarLayer Deserialize(string data) {
        if (data.Equals(string.Empty)) { return null; }

        RadarLayer T = new RadarLayer();
        foreach (string entry in TextUtil.Split(data, "℮")) {
            // The split limit of 2 keeps any '=' inside the BuildString payload in Setting[1].
            string[] Setting = TextUtil.Split(entry, "=", 2);
            switch (Setting[0]) {
                case "1": T.ParseString(Setting[1], "‗"); break;
                case "3": T.Conus = Boolean.Parse(Setting[1]); break;
                case "4": T.MostRecentScanFound = Boolean.Parse(Setting[1]); break;
            }
        }
        return T;
    }



    public override void Run() {
        // Counts the Advance calls on each path: one after the times fetch, one after the scan
        // load, and twelve inside GetBitmapFromScan, which gives 14 in current mode.
        base.TotalSteps = Conus ? 14 : 300;
        this.CompletedSteps = 0;
        this.MostRecentScanFound = false;
        WorkerTask.GlobalWorker = null;
        this.ProcessedCurrentRadar = null;

        // Drops frames older than two hours before new ones are considered, so the duplicate check
        // below doesn't keep stale frames alive.
        this.UpdateCache();


        // Checked only at the top of each local-mode iteration, so a download already in progress
        // can run past it.
        DateTime HardTimeOut = DateTime.Now.AddSeconds(45);

        if (BackgroundLayers == null || BackgroundLayers.Count == 0)
        {
            throw new ApplicationException("Radar layers not initialized.");
        }


        WebTextFetcher TimesFile = new WebTextFetcher("https://radar-host.example/rad/Conus/RadarImg/mosaic_times.txt", true);
        TimesFile.SetTimeout(9000);
        TimesFile.Fetch(false);
        // A false Advance means the task was stopped, and Run leaves without touching EndTime or
        // MostRecentScanFound.
        if (!Advance()) { return; }
        MatchCollection matches = ScanTimeRegex.Matches(TimesFile.GetResponseText());

        List<DatedEntry> TimesAvailable = new List<DatedEntry>();
        foreach (Match match in matches)
        {
            int year = int.Parse(match.Groups[1].Value, TextUtil.Culture);
            int month = int.Parse(match.Groups[2].Value, TextUtil.Culture);
            int day = int.Parse(match.Groups[3].Value, TextUtil.Culture);
            int hour = int.Parse(match.Groups[4].Value, TextUtil.Culture);
            int minute = int.Parse(match.Groups[5].Value, TextUtil.Culture);
            DatedEntry Scan = new DatedEntry(new DateTime(year, month, day, hour, minute, 0), "Conus_" + match.Value + "_N0Ronly.gif");
            if (!TimesAvailable.Contains(Scan))
            {
                TimesAvailable.Add(Scan);
            }
        }
        // No matches means the response wasn't a usable times list. Without this check,
        // TimesAvailable[0] below would throw.
        if (TimesAvailable.Count == 0) { throw new GameException("Corrupted file names data received from radar server."); }
        TimesAvailable.Sort();
        // Index 0 is treated from here on as the newest scan.
        TimesAvailable.Reverse();
        // The task ends 30 minutes after the newest scan, and GetStartTime derives from this
        // value.
        this.EndTime = TimesAvailable[0].Timestamp.AddMinutes(30);

        if (Conus) {
            DateTime MostRecentScanTime = TimesAvailable[0].Timestamp;
            Image MostRecentScanNextBytes;
            // The shared cache is keyed by scan time, so another layer that already downloaded
            // this scan saves a fetch.
            if (DownloadImageDictionary.ContainsKey(MostRecentScanTime)) {
                MostRecentScanNextBytes = TextUtil.GetImageFromByteArray(DownloadImageDictionary[MostRecentScanTime]);
            }
            else {
                WebTextFetcher file = new WebTextFetcher("https://radar-host.example/rad/Conus/RadarImg/" + TimesAvailable[0].Label, true);
                file.SetTimeout(9000);
                file.Fetch(true);
                if (file.GetResponseBytes().Length < 100000) {
                    //Check likely size for invalid data
                    throw new GameException("Malformed image data from radar server");
                }
                MostRecentScanNextBytes = file.ToImage();
                // Bytes are cached only after the size check, so a rejected response never enters
                // the shared cache.
                DownloadImageDictionary.Add(MostRecentScanTime, file.GetResponseBytes());
            }
            if (!Advance()) { return; }
            this.ProcessedCurrentRadar = this.GetBitmapFromScan(MostRecentScanNextBytes);
        } else {
            int CurrentDownloads = 0;
            // Thirteen steps per scan (one Advance plus GetBitmapFromScan's twelve), plus one for
            // the times fetch. Skipped scans use AdvanceBy(13), so the total is still reached.
            TotalSteps = (TimesAvailable.Count * 13) + 1;
            DateTime UTCTime = DateTime.UtcNow;
            DateTime PreviousScanTime = DateTime.MinValue;
            foreach (DatedEntry RadarScan in TimesAvailable) //For each radar scan the server is reporting:
            {
                if (DateTime.Now > HardTimeOut) { throw new GameException("Server timed out."); }
                // Existing frames are reused, and at most six new frames are built per run. Later
                // scans are only counted as progress.
                if (ProcessedExtraRadars.ContainsKey(RadarScan.Timestamp) || CurrentDownloads >= 6) {
                    if (!AdvanceBy(13)) { return; }
                    continue;
                }

                // Compared with UtcNow, so the parsed scan times are treated as UTC. A scan 125 or
                // more minutes old is skipped.
                if (UTCTime.Subtract(RadarScan.Timestamp).TotalMinutes >= 125) {
                    if (!AdvanceBy(13)) { return; }
                    continue;
                }

                // PreviousScanTime holds the last accepted, newer scan. Example: scans at 12:00,
                // 11:55 and 11:50 keep 12:00, skip 11:55 (5 minutes apart) and keep 11:50 (10
                // minutes).
                if (PreviousScanTime != DateTime.MinValue && PreviousScanTime.Subtract(RadarScan.Timestamp).TotalMinutes <= 7) {
                    if (!AdvanceBy(13)) { return; }
                    continue;
                }

                Image DrawImage;
                Bitmap DrawBitmap;
                if (DownloadImageDictionary.ContainsKey(RadarScan.Timestamp)) {
                    DrawImage = TextUtil.GetImageFromByteArray(DownloadImageDictionary[RadarScan.Timestamp]);
                }
                else {
                    WebTextFetcher Scan = new WebTextFetcher("https://radar-host.example/rad/Conus/RadarImg/" + RadarScan.Label, true);
                    Scan.SetTimeout(3000);
                    Scan.Fetch(true);
                    if (Scan.GetResponseBytes().Length < 100000) {
                        //Check likely size for invalid data
                        throw new GameException("Malformed image data from radar server");
                    }
                    DownloadImageDictionary.Add(RadarScan.Timestamp, Scan.GetResponseBytes());
                    DrawImage = Scan.ToImage();
                }
                PreviousScanTime = RadarScan.Timestamp;
                if (!Advance()) { return; }
                DrawBitmap = this.GetBitmapFromScan(DrawImage);
                // A null bitmap means GetBitmapFromScan saw a stop request, so the run ends
                // without adding the frame or setting MostRecentScanFound.
                if (DrawBitmap == null) { return; }
                ProcessedExtraRadars.Add(RadarScan.Timestamp, DrawBitmap);
                CurrentDownloads++;
            }
        }

        this.StartTime = DateTime.UtcNow;
        // In local mode, more than five frames are needed before the layer counts as having a
        // recent scan.
        this.MostRecentScanFound = this.ProcessedCurrentRadar != null || this.ProcessedExtraRadars.Count > 5;
    }


    public static Point GetOrigin() { return LayerBounds.Location; }
    public static void SetOrigin(Point point) { LayerBounds.Location = point; }
    public static Rectangle GetBounds() { return LayerBounds; }
    /// <summary>
    /// Changing the rectangle drops the background layers, because they were cropped for the old
    /// position. LoadLayerImages has to run again before Run.
    /// </summary>
    public static void SetBounds(Rectangle rect) {
        if (LayerBounds != rect) {
            BackgroundLayers = null;
        }
        LayerBounds = rect;
    }

    public override bool IsExpired() { return base.IsExpired() || NeedsRefresh(); }

    /// <summary>
    /// Twenty minutes before EndTime, which is ten minutes before the newest scan.
    /// </summary>
    public DateTime GetStartTime() { return this.EndTime.AddMinutes(-20); }

    /// <summary>
    /// Clears only the storage of the current mode. Resetting MostRecentScanFound makes
    /// NeedsRefresh true.
    /// </summary>
    public void ClearFrames() {
        this.MostRecentScanFound = false;
        if (this.Conus) {
            this.ProcessedCurrentRadar = null;
        } else {
            this.ProcessedExtraRadars.Clear();
        }
    }


    public Boolean IsEmpty() {
        if (this.Conus) {
            if (this.ProcessedCurrentRadar != null) {
                return false;
            }
            return true;
        } else {
            if (this.ProcessedExtraRadars.Count == 0) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Frames more than two hours older than UtcNow are removed from this instance and from the
    /// shared download cache. Only timestamps found among this instance's frames are pruned from
    /// the shared dictionary.
    /// </summary>
    void UpdateCache() {

        DateTime Now = DateTime.UtcNow;
        List<DateTime> Remove = new List<DateTime>();

        // Iterates over a copy of the keys, and the removals run afterwards from the Remove list.
        foreach (DateTime entry in new List<DateTime>(this.ProcessedExtraRadars.Keys)) {
            if (Now.Subtract(entry).TotalHours > 2) {
                Remove.Add(entry);
            }
        }
        Remove.ForEach(t => ProcessedExtraRadars.Remove(t));
        Remove.ForEach(DateTimeRemover);
    }
    



    /// <summary>
    /// In local mode ProcessedCurrentRadar stays null, so this returns the blank composite.
    /// </summary>
    public Bitmap GetImage() {
        return this.NeedsRefresh() || ProcessedCurrentRadar == null
            ? CreateBlankImage()
            : ProcessedCurrentRadar;
    }

    public static Boolean HasBounds() {
        return LayerBounds.Width != 0 && LayerBounds.Height != 0;
    }
    public static Boolean HasLayerImages() {
        return BackgroundLayers != null && BackgroundLayers.Count > 0;
    }
    public static int GetMaxFrames() {
        return 8;
    }
    /// <summary>
    /// Encodes each frame as PNG into one reused stream, rewinds it for Texture2D.FromStream, then
    /// truncates it for the next frame. The textures come out oldest to newest.
    /// </summary>
    public List<Texture2D> ToTextures(GraphicsDevice graphicsDevice) {
        List<Bitmap> overlays = this.LinearExtras();
        List<Texture2D> entireList = new List<Texture2D>();
        MemoryStream memoryStream = new MemoryStream();
        foreach (Bitmap bitMap in overlays) {
            bitMap.Save(memoryStream, ImageFormat.Png);
            memoryStream.Position = 0L;
            Texture2D texture2D = Texture2D.FromStream(graphicsDevice, memoryStream);
            if (texture2D != null){
                entireList.Add(texture2D);
                memoryStream.SetLength(0L);
                memoryStream.Position = 0L;
            }else{
                throw new InvalidDataException("Texture loading failed: Null texture was returned. Possibly caused by low system or video card resources.");
            }
        }
        memoryStream.Close();
        memoryStream.Dispose();
        return entireList;
    }
    /// <summary>
    /// Writes each local frame as a BMP in the application folder, named with its index and its
    /// MMddyyyyHHmm timestamp.
    /// </summary>
    void ExportCacheToDesktop() {
        List<DateTime> dateTimeList = new List<DateTime>((IEnumerable<DateTime>)this.ProcessedExtraRadars.Keys);
        for (int index = 0; index < dateTimeList.Count; ++index)
            this.ProcessedExtraRadars[dateTimeList[index]].Save(TextUtil.GetApplicationFolder() + "LRCache" + index.ToString((IFormatProvider)TextUtil.Culture) + "_" + dateTimeList[index].ToString("MMddyyyyHHmm", (IFormatProvider)TextUtil.Culture) + ".bmp");
    }
    /// <summary>
    /// Takes at most the six newest frames in ascending time order. With 9 frames it starts at
    /// index 3 and returns indices 3 to 8.
    /// </summary>
    List<Bitmap> LinearExtras() {
		List<Bitmap> Bitmaps = new List<Bitmap>();
        int num1 = this.ProcessedExtraRadars.Count - 6;
        if (num1 < 0) { num1 = 0; }
        for (; num1 < this.ProcessedExtraRadars.Count; ++num1){
            DateTime key = this.ProcessedExtraRadars.Keys[num1];
            Bitmaps.Add(this.ProcessedExtraRadars[key]);
		}
		return Bitmaps;
	}

    /// <summary>
    /// Without a recent scan, or with no frame for the current mode, it always reports true.
    /// Otherwise it depends on the base time window.
    /// </summary>
    public Boolean NeedsRefresh() {
        if (!this.MostRecentScanFound)
            return true;
        if (Conus) {
            if (this.ProcessedCurrentRadar != null)
                return this.IsOutsideWindow();
        } else if (this.ProcessedExtraRadars != null && this.ProcessedExtraRadars.Count != 0) {
            return this.IsOutsideWindow();
        }
        return true; //Allow to update
    }


    /// <summary>
    /// Nulling the map makes the next GetBitmapFromScan rebuild it, which picks up the current
    /// Preferences.CurrentIndex.
    /// </summary>
    public static void ResetColorMap() {
        if (ColorMap != null) {
            ColorMap.Clear();
            ColorMap = null;
        }
    }

	/// <summary>
	/// Maps each source palette color, plus nearby shades, to a fixed display color. Regions 0, 5
	/// and 10 are included only when they are at least Preferences.CurrentIndex; with CurrentIndex
	/// 10, only region 10 is added below 15.
	/// </summary>
	void LoadColorMapChart() {
        int[] regions = new int[] { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75 };
        Color[] colors = new Color[] {
            Color.FromArgb(227, 227, 227),
            Color.FromArgb(4, 233, 231),
            Color.FromArgb(1, 159, 244),
            Color.FromArgb(3, 0, 244),

            Color.FromArgb(2, 253, 2),
            Color.FromArgb(1, 197, 1),
            Color.FromArgb(0, 142, 0),
            Color.FromArgb(253, 248, 2),

            Color.FromArgb(229, 188, 0),
            Color.FromArgb(253, 139, 0),
            Color.FromArgb(253, 0, 0),
            Color.FromArgb(212, 0, 0),

            Color.FromArgb(188, 0, 0),
            Color.FromArgb(248, 0, 253),
            Color.FromArgb(152, 84, 198),
            Color.FromArgb(253, 253, 253)};
        // Preallocated, because each group can add up to 12×12×12 = 1728 entries.
        ColorMap = new Dictionary<Color, Color>(20000);

        //Generate all colors that we then want to convert to another color, so we don't compute them in progress on the first load.
        Dictionary<int, Color> colorDictionary = new Dictionary<int, Color>();
        for (int index = 0; index < regions.Length; index++)
            colorDictionary.Add(regions[index], colors[index]);
        List<int> regionList = new List<int>((IEnumerable<int>)colorDictionary.Keys);
        regionList.FindAll(i => i < 15 && !(i < TextUtil.Preferences.CurrentIndex)).ForEach(i => {
			this.CalcColorGroup(ColorMap, colorDictionary[i], LightGreen);
		});
        this.CalcColorGroup(ColorMap, colorDictionary[15], LightGreen);
        this.CalcColorGroup(ColorMap, colorDictionary[20], MedGreen);
        this.CalcColorGroup(ColorMap, colorDictionary[25], MedGreen);
        this.CalcColorGroup(ColorMap, colorDictionary[30], DarkGreen);
        this.CalcColorGroup(ColorMap, colorDictionary[35], DarkestGreen);
        this.CalcColorGroup(ColorMap, colorDictionary[40], YellowMain);
        this.CalcColorGroup(ColorMap, colorDictionary[45], OrangeMain);
        this.CalcColorGroup(ColorMap, colorDictionary[50], OrangeMain);
        this.CalcColorGroup(ColorMap, colorDictionary[55], DarkRedMain);
        this.CalcColorGroup(ColorMap, colorDictionary[60], RedMain);
        this.CalcColorGroup(ColorMap, colorDictionary[65], RedMain);
        this.CalcColorGroup(ColorMap, colorDictionary[70], RedMain);
        this.CalcColorGroup(ColorMap, colorDictionary[75], RedMain);
    }

    /// <summary>
    /// The new bitmap has alpha 0 everywhere, so every radar pixel becomes transparent and only the
    /// background layers remain.
    /// </summary>
    public Bitmap CreateBlankImage()
    {
        if (HasLayerImages() && HasBounds()) {
            return GetBitmapFromScan(new Bitmap(LayerBounds.Width, LayerBounds.Height));
        } else { return null; }
    }

    /// <summary>
    /// Crops the scan's part that matches LayerBounds, scaled by the scan's size relative to
    /// 7066x4248. Example: a 3533-wide scan gives a ratio of 0.5, so a layer X of 1000 and width
    /// 640 read source x 500 and width 320.
    /// </summary>
    Bitmap GetBitmapFromScan(Image scan) {
		Bitmap bitmap0 = new Bitmap(LayerBounds.Width, LayerBounds.Height);
		Bitmap bitmap1 = new Bitmap(LayerBounds.Width, LayerBounds.Height);

        //Find sizes and positions on server image that mirror the sizes on the local bitmap
        double num1 = (double)(scan.Width / 7066.0);
        double num2 = (double)(scan.Height / 4248.0); //Source mosaic dimensions
        int Width = (int)Math.Round((double)(LayerBounds.Width * num1));
        int Height = (int)Math.Round((double)(LayerBounds.Height * num2));
		int x = (int)Math.Round((double)(LayerBounds.X * num1));
		int y = (int)Math.Round((double)(LayerBounds.Y * num2));
        Rectangle sourceData = new Rectangle(x, y, Width, Height);

		// A false Advance aborts with a null bitmap. Run then stores that null as
		// ProcessedCurrentRadar, or stops without storing a local frame.
		if (!Advance()) { return null; }

        //Scale the image to fit our layer size
        Graphics graphics = Graphics.FromImage(bitmap0);
        graphics.SmoothingMode = SmoothingMode.None;
        // Nearest-neighbor sampling keeps exact palette colors. Blended colors would miss the
        // ColorMap lookup and turn transparent.
        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
        graphics.DrawImage(scan, new Rectangle(0, 0, bitmap0.Width, bitmap0.Height), sourceData, GraphicsUnit.Pixel);
        graphics.Dispose();

		if (!Advance()) { return null; }

        // The caller's image is disposed here, so callers must not use it after the call.
        scan.Dispose();
        if (ColorMap == null) {
            this.LoadColorMapChart();
        }

		if (!Advance()) { return null; }

        // Opaque pixels with a mapped color are recolored; all other pixels, including unmapped
        // colors, become transparent.
        for (int w = 0; w < bitmap0.Width; w++) {
            for (int h = 0; h < bitmap0.Height; h++) {
                Color pixel = bitmap0.GetPixel(w, h);
                if (pixel.A == 255 && ColorMap.ContainsKey(pixel)) {
                    bitmap0.SetPixel(w, h, ColorMap[pixel]);
                } else {
                    bitmap0.SetPixel(w, h, Color.Transparent);
                }
            }
        }

		if (!Advance()) { return null; }

        graphics = Graphics.FromImage(bitmap1);
        graphics.SmoothingMode = SmoothingMode.None;
        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
        // Draw order sets stacking: fill and shield fill go under the radar, then counties,
        // highways, shield borders, state borders and airports go over it.
        graphics.DrawImageUnscaled(BackgroundLayers["bg"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["hwsf"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(bitmap0, Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["counties"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["hw"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["hwsb"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["borders"], Point.Empty);
		if (!Advance()) { return null; }

        graphics.DrawImageUnscaled(BackgroundLayers["airports"], Point.Empty);
		if (!Advance()) { return null; }
        graphics.Dispose();
        bitmap0.Dispose();

        return bitmap1;
    }

    /// <summary>
    /// Crops each embedded layer at the static layer position to 640x372. The dictionary is created
    /// first and filled only after all seven load, so an abort leaves it empty and HasLayerImages
    /// false.
    /// </summary>
    public static void LoadLayerImages() {

		GlobalCompletedSteps = 0;
		// One step before the loads and one after each of the seven.
		GlobalTotalSteps = 8;


        BackgroundLayers = new Dictionary<string, Bitmap>();

        int X = LayerBounds.X;
        int Y = LayerBounds.Y;

		if (!AdvanceGlobal()) { return; }
        Bitmap bg = TextUtil.GenerateBitmapFromResource("Radar.Background Fill.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap hwsf = TextUtil.GenerateBitmapFromResource("Radar.Hwy Shields - Fill.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap counties = TextUtil.GenerateBitmapFromResource("Radar.Counties.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap hw = TextUtil.GenerateBitmapFromResource("Radar.Highways.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap hwsb = TextUtil.GenerateBitmapFromResource("Radar.Hwy Shields - Borders.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap borders = TextUtil.GenerateBitmapFromResource("Radar.Borders.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        Bitmap airports = TextUtil.GenerateBitmapFromResource("Radar.Airports.png", X, Y, 640, 372);
		if (!AdvanceGlobal()) { return; }

        BackgroundLayers.Add("bg", bg);
        BackgroundLayers.Add("hwsf", hwsf);
        BackgroundLayers.Add("counties", counties);
        BackgroundLayers.Add("hw", hw);
        BackgroundLayers.Add("hwsb", hwsb);
        BackgroundLayers.Add("borders", borders);
        BackgroundLayers.Add("airports", airports);
    }

    public static Dictionary<string, Bitmap> GetLayerImages() {
        return BackgroundLayers;
    }
    public static void SetLayerImages(Dictionary<string, Bitmap> backgrounds) {
        BackgroundLayers = backgrounds;
    }

    /// <summary>
    /// Stores layers and frames keyed by LayerBounds. The download cache is assigned by reference,
    /// so the ImageCache and this class share the same dictionary.
    /// </summary>
    public void SaveState(ImageCache imageCache) {
        imageCache.SetKeyedBitmaps(LayerBounds, BackgroundLayers);
        imageCache.encodedByTime = DownloadImageDictionary;

        if (Conus) {
            imageCache.SetBitmap(LayerBounds, ProcessedCurrentRadar);
        } else {
            imageCache.SetSortedBitmaps(LayerBounds, ProcessedExtraRadars);
        }
    }
    public void LoadState(ImageCache imageCache) {
        // A null from the cache keeps the current value. ProcessedCurrentRadar below is assigned
        // even when it is null.
        BackgroundLayers = imageCache.GetKeyedBitmaps(LayerBounds) ?? BackgroundLayers;
        DownloadImageDictionary = imageCache.encodedByTime ?? DownloadImageDictionary;

        if (Conus) {
            this.ProcessedCurrentRadar = imageCache.GetBitmap(LayerBounds);
        } else {
            this.ProcessedExtraRadars = imageCache.GetSortedBitmaps(LayerBounds) ??  this.ProcessedExtraRadars;
        }
    }

    /// <summary>
    /// Returns "Current Radar" or "Local Radar", depending on the mode.
    /// </summary>
    public override string GetPayload() {
        return (this.Conus ? "Current " : "Local ") + "Radar";
    }
    public override void SetPayload(string value) {
        base.SetPayload(value);
    }








    /// <summary>
    /// Adds every color within the range [c-6, c+6) on each channel, clamped to 0..255, all mapped
    /// to color0. Example: (0,142,0) gives 6×12×6 = 432 entries, since 0-6 clamps to 0 and the
    /// range stops at 5.
    /// </summary>
    void CalcColorGroup(Dictionary<Color, Color> colorChart, Color matchChart, Color color0) {
		int colorDeviation = 6;
        List<Color> colorList = new List<Color>();
        for (int _R = this.colorBounded(matchChart.R - 6, 0, (int)byte.MaxValue); _R < this.colorBounded(matchChart.R + 6, 0, (int)byte.MaxValue); ++_R) {
            for (int _G = this.colorBounded(matchChart.G - colorDeviation, 0, (int)byte.MaxValue); _G < this.colorBounded(matchChart.G + colorDeviation, 0, (int)byte.MaxValue); ++_G) {
                for (int _B = this.colorBounded(matchChart.B - colorDeviation, 0, (int)byte.MaxValue); _B < this.colorBounded(matchChart.B + colorDeviation, 0, (int)byte.MaxValue); ++_B)
                    colorList.Add(Color.FromArgb(_R, _G, _B));
            }
        }
        foreach (Color color1 in colorList) {
            colorChart.Add(color1, color0);
        }
    }

    /// <summary>
    /// Clamps through MathHelper's float clamp, which is exact for these small integers.
    /// </summary>
    int colorBounded(int value, int min, int max) {
        return (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, (float)min, (float)max);
    }
}
