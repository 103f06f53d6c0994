/*
 * Acts as the shared static hub of the emulator, holding the loaded configuration and the full
 * paths of its data files. It reads and writes binary-serialized objects, falling back to an
 * import file or a fresh ConfigData when the configuration cannot be read. It maps the machine's
 * Windows time zone and daylight state to an AstronomicalData.PlaceTimeZone value. It also builds
 * screen backgrounds from images embedded in the assembly and caches them in static fields,
 * handing out copies. It draws outlined text and supplies small date helpers such as month
 * abbreviations and a season index.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection;

namespace WS4000
{
    internal static class Startup
    {
        /// <summary>
        /// Shared configuration object. writeFile refuses to write while it is null, and
        /// getBackgroundRegional locks on it, so it must be assigned before either is called.
        /// </summary>
        public static ConfigData config;
        /// <summary>
        /// Each path is resolved once, during type initialization, against the process's current
        /// working directory at that moment. A later change of working directory does not move
        /// these files.
        /// </summary>
        public static string configFile = Path.GetFullPath("config.dat");
        public static string profileFile = Path.GetFullPath("profiles.dat");
        public static string importFile = Path.GetFullPath("import.dat");
        public static string demoFile = Path.GetFullPath("demo.mp3");
        public static string crashFile = Path.GetFullPath("crash.wav");
        public static string errorLog = Path.GetFullPath("error.log");
        public static bool forceUpdate = false;
        public static bool publicVersion = true;
        public static bool debug = false;
        public static bool crashed = false;
        public static bool configLoadFailed = false;
        private static bool fUpdate = false;

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("cTimer")]
        private static System.Windows.Forms.Timer _cTimer;

        private static Random rNum;
        private static Exception fatalException;
        private static Image backgroundBox;
        private static Image backTravel;
        private static Image backgroundRegional;
        private static Image extBox;
        private static Image backNoBox;
        private static Image backAlmanac;
        private static Image backRadarL;
        private static Image backRadarC;

        [DllImport("GDI32", EntryPoint = "GetDeviceCaps", ExactSpelling = true, CharSet = CharSet.Ansi,
            SetLastError = true)]
        private static extern int GetDeviceCaps(int hdc, int index);

        [DllImport("User32", EntryPoint = "GetDesktopWindow", ExactSpelling = true, CharSet = CharSet.Ansi,
            SetLastError = true)]
        private static extern int GetDesktopWindow();

        [DllImport("User32", EntryPoint = "GetWindowDC", ExactSpelling = true, CharSet = CharSet.Ansi,
            SetLastError = true)]
        private static extern int GetWindowDC(int hWnd);

        [DllImport("User32", EntryPoint = "ReleaseDC", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int ReleaseDC(int hWnd, int hDC);

        /// <summary>
        /// Wraps the timer field so that swapping timers moves the Tick subscription with it. The
        /// setter detaches cTimer_Tick from the old timer and attaches it to the new one, and
        /// assigning null simply detaches. The setter is synchronized on the type, so concurrent
        /// assignments cannot leave a handler attached twice.
        /// </summary>
        private static Timer cTimer
        {
            [DebuggerNonUserCode]
            get { return _cTimer; }
            [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode]
            set
            {
                EventHandler left = cTimer_Tick;
                if (_cTimer != null)
                {
                    _cTimer.Tick -= left;
                }

                _cTimer = value;
                if (_cTimer != null)
                {
                    _cTimer.Tick += left;
                }
            }
        }

        /// <summary>
        /// Counts every process that shares this executable's process name, the current one
        /// included. A result of 1 therefore means no other copy is running.
        /// </summary>
        private static int runningInstances()
        {
            return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;
        }

        /// <summary>
        /// Appends one block to the error log: a timestamped header line, the message, then an end
        /// marker. FileMode.Append creates the log if it is missing and otherwise adds to the end.
        /// </summary>
        public static void writeError(string err)
        {
            var fileStream = new FileStream(errorLog, FileMode.Append);
            var streamWriter = new StreamWriter(fileStream);
            streamWriter.WriteLine("======= " + DateAndTime.Now + " =======");
            streamWriter.WriteLine(err);
            streamWriter.WriteLine("======= END OF ERROR =======");
            streamWriter.Flush();
            fileStream.Close();
        }

        /// <summary>
        /// Converts with DateTime.ToLocalTime using the machine's time zone. A value whose Kind is
        /// already Local comes back unchanged.
        /// </summary>
        public static DateTime localTimeFromUTC(DateTime utcTime)
        {
            return utcTime.ToLocalTime();
        }

        /// <summary>
        /// Downloads the latest version string from one of two update addresses, picked by
        /// publicVersion. If the download fails, it shows an error box and returns getVersion's
        /// string, so the result is always some version text rather than null.
        /// </summary>
        public static string latestVersion()
        {
            var webDownload =
                new WebDownload(!publicVersion
                    ? "http://updates.example/latestWSVersion.txt"
                    : "http://updates.example/latestWSPublicVersion.txt");
            webDownload.download(false);
            string result;
            if (!webDownload.succeeded())
            {
                MessageBox.Show("Unable to retrieve version information. Your internet connection or the server may be having problems.",
                    "Update check failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                result = getVersion();
            }
            else
            {
                result = webDownload.Reply;
            }

            return result;
        }

        /// <summary>
        /// Asks GDI for a capability value of the desktop window's device context. The context is
        /// released before returning, and only the integer result is kept.
        /// </summary>
        public static int currentColorDepth()
        {
            int windowDc = GetWindowDC(GetDesktopWindow());
            // The index passed here selects which capability GetDeviceCaps reports; the method
            // returns that value unchanged.
            int deviceCaps = GetDeviceCaps(windowDc, 12);
            ReleaseDC(GetDesktopWindow(), windowDc);
            return deviceCaps;
        }

        /// <summary>
        /// Runs when the config file cannot be loaded, marking configLoadFailed for later code. If
        /// an import file exists and deserializes, config is built from it through toConfig and the
        /// method returns early. In every other case, including an import file that fails to load,
        /// config becomes a new default ConfigData after the time-settings notice.
        /// </summary>
        private static void configErr(string errorMsg)
        {
            configLoadFailed = true;
            MessageBox.Show(
                "The emulator has failed to read the configuration file in its directory. This is normal if this is your first time running the emulator. The details of the failure are:" +
                Environment.NewLine + Environment.NewLine + errorMsg, "Configuration read failure",
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
            if (File.Exists(importFile))
            {
                MessageBox.Show(
                    "The emulator detected an import file. It will now try to read in the data from that file to populate all the local, regional, and radar information",
                    "Import file found", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                string filename = importFile;
                ConfigD configD = null;
                // loadFile takes a ref object, so the typed local is passed through an object
                // variable and cast back afterward. The cast throws InvalidCastException if the
                // import file holds some other type.
                object obj = configD;
                string result = loadFile(filename, ref obj);
                configD = (ConfigD) obj;
                if (result.Equals("Success"))
                {
                    MessageBox.Show(
                        "Importing was successful! You will need to revalidate ALL information in the local, regional and radar areas before running the emulator. You must also re-choose your regional map.",
                        "Import succeeded", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    config = configD.toConfig();
                    return;
                }
            }

            MessageBox.Show(
                "The emulator relies on the timezone and daylight saving settings on your PC. Please take a moment to ensure these settings are set correctly before running the emulator for the first time.",
                "Windows time settings", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            config = new ConfigData();
        }

        private static void profileErr(string errormsg)
        {
            MessageBox.Show(
                "The emulator has failed to read the flavors and playlists file in its directory. This is normal if this is your first time running the emulator. The details of the failure are:" +
                Environment.NewLine + Environment.NewLine + errormsg, "Flavors and playlists read failure",
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Serializes _class into filename with BinaryFormatter, and FileMode.Create replaces any
        /// existing file. It returns false without touching the disk while config is null, and also
        /// when serialization throws, after showing the error message. It returns true only when
        /// the object was written and the stream closed.
        /// </summary>
        public static bool writeFile(string filename, ref object _class)
        {
            bool result;
            if (config != null)
            {
                FileStream fileStream;
                try
                {
                    fileStream = new FileStream(filename, FileMode.Create);
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fileStream, RuntimeHelpers.GetObjectValue(_class));
                }
                catch (Exception ex)
                {
                    // ProjectData calls keep the Visual Basic runtime's error state in step around
                    // the catch. They do not change what the method returns.
                    ProjectData.SetProjectError(ex);
                    Exception ex2 = ex;
                    MessageBox.Show("There was a problem when the emulator attempted to write to disk:" +
                                    Environment.NewLine + Environment.NewLine + ex2.Message, "Write to disk failed",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    result = false;
                    ProjectData.ClearProjectError();
                    return result;
                }

                fileStream.Close();
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Turns a Windows time zone name into a PlaceTimeZone. It first requires the thread
        /// culture's name to equal "en-US" exactly, with a case-sensitive comparison, and otherwise
        /// throws AstException. Names whose zone word is not in the switch also throw AstException.
        /// </summary>
        public static AstronomicalData.PlaceTimeZone getTimeZone(string timezone)
        {
            if (Operators.CompareString(System.Threading.Thread.CurrentThread.CurrentCulture.ToString(), "en-US", false) != 0)
            {
                throw new AstException(
                    "The current formatting standards this machine is set to is not supported. The emulator only supports the date and time formats of the US at this time. Please make sure that your format is set to English (United States) in the Regional and Language Options applet in the control panel");
            }

            // Chooses the zone word. Normally it is the first word, so "Eastern Standard Time"
            // gives "Eastern". When the first word is "US", the second word is used instead, so
            // "US Mountain Standard Time" gives "Mountain". A name that is just "US" has no second
            // word and throws IndexOutOfRangeException.
            timezone = (Operators.CompareString(timezone.Split(new[] {' '})[0], "US", false) != 0)
                ? timezone.Split(new[] {' '})[0]
                : timezone.Split(new[] {' '})[1];
            string left = timezone;
            AstronomicalData.PlaceTimeZone result;
            switch (left)
            {
                case "Atlantic":
                    result = AstronomicalData.PlaceTimeZone.Atlantic;
                    break;
                case "Central":
                    result = AstronomicalData.PlaceTimeZone.Central;
                    break;
                case "Mountain":
                    result = AstronomicalData.PlaceTimeZone.Mountain;
                    break;
                case "Pacific":
                    result = AstronomicalData.PlaceTimeZone.Pacific;
                    break;
                case "Eastern":
                case "Indiana":
                    result = AstronomicalData.PlaceTimeZone.Eastern;
                    break;
                case "Hawaii-Aleutian":
                case "Hawaiian":
                    result = AstronomicalData.PlaceTimeZone.Hawaii;
                    break;
                default:
                    throw new AstException(
                        "The current time zone the machine is set to is not supported. The emulator only supports the continental US and Hawaii time zones at this time.");
            }

            return result;
        }

        /// <summary>
        /// Returns 1 when the current system time zone says t falls in daylight saving time, else
        /// 0. getTimeZone adds this to an enum value.
        /// </summary>
        public static int daylightOffset(DateTime t)
        {
            return TimeZone.CurrentTimeZone.IsDaylightSavingTime(t) ? 1 : 0;
        }

        public static int daylightOffset()
        {
            return daylightOffset(DateAndTime.Now);
        }

        /// <summary>
        /// Combines the system's standard zone name with the current daylight state. When DST is in
        /// effect, it returns the PlaceTimeZone member whose underlying value is one higher than
        /// the standard zone's. For example, Central during summer yields the value of (int)Central
        /// + 1.
        /// </summary>
        public static AstronomicalData.PlaceTimeZone getTimeZone()
        {
            return checked((AstronomicalData.PlaceTimeZone) ((int) getTimeZone(TimeZone.CurrentTimeZone.StandardName)
                                                             + daylightOffset()));
        }

        /// <summary>
        /// Loads an embedded image by its resource name. A name with no matching resource throws
        /// ArgumentException instead of passing null to Image.FromStream.
        /// </summary>
        public static Image getImage(string imageName)
        {
            Stream resource = getResource(imageName);
            if (resource == null)
            {
                throw new ArgumentException("The specified image, '" + imageName +
                                            "' does not exist within the executing assembly");
            }

            return Image.FromStream(resource);
        }

        public static Stream getResource(string resName)
        {
            // Manifest resource names carry the "WS4000." prefix, so "topbar.jpg" is looked up as
            // "WS4000.topbar.jpg". The result is null when no such resource exists.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("WS4000." + resName);
        }

        /// <summary>
        /// Builds the standard data-box background and caches it. It is rebuilt only when the cache
        /// is empty or the requested size differs. Callers always get a new Bitmap copy, so drawing
        /// on the result never alters the cache.
        /// </summary>
        public static Image getBackgroundBox(int width, int height)
        {
            if (backgroundBox == null || backgroundBox.Width != width || backgroundBox.Height != height)
            {
                backgroundBox = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(backgroundBox);
                Image image = getImage("bluedatabox.jpg");
                Image image2 = getImage("topbar.jpg");
                var image3 = image;
                // Layout shared by the backgrounds: the top bar is stretched into the first 115
                // pixels, and the content band runs from y = 115 for 390 pixels, ending at y =
                // 505. Each source image is scaled to fit its band whatever its own size.
                var rectangle = new Rectangle(0, 115, width, 390);
                Rectangle destRect = rectangle;
                rectangle = new Rectangle(0, 0, image.Width, image.Height);
                graphics.DrawImage(image3, destRect, rectangle, GraphicsUnit.Pixel);
                image3 = image2;
                rectangle = new Rectangle(0, 0, width, 115);
                destRect = rectangle;
                rectangle = new Rectangle(0, 0, image2.Width, image2.Height);
                graphics.DrawImage(image3, destRect, rectangle, GraphicsUnit.Pixel);
                graphics.Dispose();
                image = null;
                image2 = null;
            }

            return new Bitmap(backgroundBox);
        }

        /// <summary>
        /// Keeps two separate caches, one per radar title image, chosen by current. Each cache is
        /// built on its first call only, so later calls get the first call's size even when width
        /// or height changes. A copy is returned each time.
        /// </summary>
        public static Image getBackRadar(int width, int height, bool current)
        {
            Rectangle srcRect;
            Rectangle destRect;
            if (current)
            {
                if (backRadarC == null)
                {
                    backRadarC = new Bitmap(width, height);
                    Graphics graphics = Graphics.FromImage(backRadarC);
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    Image image = getImage("currentRadarTitle.jpg");
                    Image image2 = image;
                    destRect = new Rectangle(0, 0, width, height);
                    srcRect = new Rectangle(0, 0, image.Width, image.Height);
                    graphics.DrawImage(image2, destRect, srcRect, GraphicsUnit.Pixel);
                    graphics.Dispose();
                    image = null;
                }

                return new Bitmap(backRadarC);
            }

            if (backRadarL == null)
            {
                backRadarL = new Bitmap(width, height);
                Graphics graphics2 = Graphics.FromImage(backRadarL);
                graphics2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                Image image3 = getImage("localRadarTitle.jpg");
                Image image4 = image3;
                destRect = new Rectangle(0, 0, width, height);
                srcRect = new Rectangle(0, 0, image3.Width, image3.Height);
                graphics2.DrawImage(image4, destRect, srcRect, GraphicsUnit.Pixel);
                graphics2.Dispose();
                image3 = null;
            }

            return new Bitmap(backRadarL);
        }

        /// <summary>
        /// Draws the top bar over the first 115 rows and fills everything below with a solid color.
        /// The fill is taken from a Pen's Brush. The cache is built once and ignores later size
        /// changes.
        /// </summary>
        public static Image getBackTravel(int width, int height)
        {
            Rectangle srcRect;
            Rectangle destRect;
            if (backTravel == null)
            {
                backTravel = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(backTravel);
                Image image = getImage("topbar.jpg");
                Image image2 = image;
                destRect = new Rectangle(0, 0, width, 115);
                srcRect = new Rectangle(0, 0, image.Width, image.Height);
                graphics.DrawImage(image2, destRect, srcRect, GraphicsUnit.Pixel);
                var solidBrush = new Pen(Color.FromArgb(29, 9, 108)).Brush;
                var rectangle = new Rectangle(0, 115, width, checked(height - 115));
                graphics.FillRectangle(solidBrush, rectangle);
                graphics.Dispose();
                image = null;
            }

            return new Bitmap(backTravel);
        }

        /// <summary>
        /// Same layout and size-keyed cache as getBackgroundBox, but the band's source is only a
        /// 3-pixel-wide strip at the data box image's left edge, 3 pixels short of its full height.
        /// Stretching that strip across the full width, for example 3 columns to 640, fills the
        /// band with the edge colors and no box artwork.
        /// </summary>
        public static Image getBackNoBox(int width, int height)
        {
            if (backNoBox == null || backNoBox.Width != width || backNoBox.Height != height)
            {
                backNoBox = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(backNoBox);
                Image image = getImage("bluedatabox.jpg");
                Image image2 = getImage("topbar.jpg");
                var image3 = image;
                var rectangle = new Rectangle(0, 115, width, 390);
                Rectangle destRect = rectangle;
                rectangle = new Rectangle(0, 0, 3, checked(image.Height - 3));
                graphics.DrawImage(image3, destRect, rectangle, GraphicsUnit.Pixel);
                image3 = image2;
                rectangle = new Rectangle(0, 0, width, 115);
                destRect = rectangle;
                rectangle = new Rectangle(0, 0, image2.Width, image2.Height);
                graphics.DrawImage(image3, destRect, rectangle, GraphicsUnit.Pixel);
                graphics.Dispose();
                image = null;
                image2 = null;
            }

            return new Bitmap(backNoBox);
        }

        /// <summary>
        /// Swaps a day image name for its night variant when the name contains a '1' and the city's
        /// astronomical info reports night time. The text before the first '1' is kept and "0" is
        /// appended, so "sunny1" becomes "sunny0" and "a1b" becomes "a0". Otherwise the name is
        /// returned unchanged.
        /// </summary>
        public static string applyDaylight(string imgname, ref CityClass city)
        {
            var regex = new Regex("1");
            if (regex.Match(imgname).Success && city.AstInfo.nightTime())
            {
                imgname = imgname.Split(new[] {'1'})[0] + "0";
            }

            return imgname;
        }

        public static string getVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version + " BETA";
        }

        /// <summary>
        /// Clearing the cached regional background makes the next getBackgroundRegional call redraw
        /// it from config.regionalMap.
        /// </summary>
        public static void clearRegional()
        {
            backgroundRegional = null;
        }

        /// <summary>
        /// Holds the lock on config while building and copying the regional background, so the
        /// cache and config.regionalMap are read together. lock throws if config is null. The cache
        /// is built once and keeps its first size until clearRegional empties it.
        /// </summary>
        public static Image getBackgroundRegional(int width, int height)
        {
            Rectangle srcRect;
            Rectangle destRect;
            lock (config)
            {
                if (backgroundRegional == null)
                {
                    backgroundRegional = new Bitmap(width, height);
                    Graphics graphics = Graphics.FromImage(backgroundRegional);
                    Image regionalMap = config.regionalMap;
                    Image image = getImage("topbar.jpg");
                    Image image2 = regionalMap;
                    destRect = new Rectangle(0, 115, width, 390);
                    srcRect = new Rectangle(0, 0, regionalMap.Width, regionalMap.Height);
                    graphics.DrawImage(image2, destRect, srcRect, GraphicsUnit.Pixel);
                    Image image3 = image;
                    // The variable names are swapped here: srcRect holds the destination, the top
                    // 115 rows at full width, and destRect holds the whole top bar image as the
                    // source. So the bar is stretched over the top band as in the other
                    // backgrounds.
                    srcRect = new Rectangle(0, 0, width, 115);
                    destRect = new Rectangle(0, 0, image.Width, image.Height);
                    graphics.DrawImage(image3, srcRect, destRect, GraphicsUnit.Pixel);
                    graphics.Dispose();
                    regionalMap = null;
                    image = null;
                }

                return new Bitmap(backgroundRegional);
            }
        }

        /// <summary>
        /// Gives the box a background cut from back at the box's own position and size, so it
        /// blends into the picture behind it. A box at (100, 200) sized 50 by 30 receives back's
        /// pixels from (100, 200) to (150, 230), drawn at (0, 0) of a new bitmap.
        /// </summary>
        public static void repaintBox(ref PictureBox box, ref Image back)
        {
            var bitmap = new Bitmap(box.Width, box.Height);
            new Bitmap(box.Width, box.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Image image = back;
            Rectangle rectangle = new Rectangle(0, 0, box.Width, box.Height);
            var destRect = rectangle;
            rectangle = new Rectangle(box.Location.X, box.Location.Y, box.Width, box.Height);
            graphics.DrawImage(image, destRect, rectangle, GraphicsUnit.Pixel);
            box.BackgroundImage = bitmap;
            graphics.Dispose();
        }

        /// <summary>
        /// Stacks three bands: the top bar over rows 0 to 115, the almanac image stretched over
        /// rows 115 to 235, and a solid gray fill from row 235 for 270 rows, ending at 505. As in
        /// getBackgroundRegional, the rectangle variables are passed in swapped roles. The cache is
        /// built once and ignores later size changes.
        /// </summary>
        public static Image getBackAlmanac(int width, int height)
        {
            Rectangle srcRect;
            Rectangle destRect;
            if (backAlmanac == null)
            {
                backAlmanac = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(backAlmanac);
                Image image = getImage("almanacback.jpg");
                Image image2 = getImage("topbar.jpg");
                destRect = new Rectangle(0, 0, width, 115);
                Rectangle rectangle = destRect;
                srcRect = new Rectangle(0, 0, image2.Width, image2.Height);
                graphics.DrawImage(image2, rectangle, srcRect, GraphicsUnit.Pixel);
                srcRect = new Rectangle(0, 115, width, 120);
                destRect = new Rectangle(0, 0, image.Width, image.Height);
                graphics.DrawImage(image, srcRect, destRect, GraphicsUnit.Pixel);
                var solidBrush = new Pen(Color.FromArgb(103, 103, 101)).Brush;
                var rectangle2 = new Rectangle(0, 235, width, 270);
                graphics.FillRectangle(solidBrush, rectangle2);
                graphics.Dispose();
            }

            return new Bitmap(backAlmanac);
        }

        /// <summary>
        /// Draws the text several times in black at small offsets around locRect, then once in
        /// textColor at locRect, giving an outline plus a drop shadow toward the lower right.
        /// Titles use 14 offsets with the shadow reaching +5 pixels, and other text uses 12
        /// reaching +3. With locRect at (10, 20), a title's furthest black copy lands at (15, 25).
        /// </summary>
        public static void drawText(ref Graphics g, string text, Font textFont, RectangleF locRect, Brush textColor,
            StringFormat textFormat, bool title, bool rollout)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            RectangleF[] array = title
                ? new[]
                {
                    new RectangleF(locRect.X - 2f, locRect.Y, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 2f, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 1f, locRect.Y - 1f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 1f, locRect.Y + 1f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 3f, locRect.Y + 3f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 4f, locRect.Y + 4f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 5f, locRect.Y + 5f, locRect.Width, locRect.Height)
                }
                : new[]
                {
                    new RectangleF(locRect.X - 2f, locRect.Y, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 2f, locRect.Y - 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X - 1f, locRect.Y - 1f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 1f, locRect.Y + 1f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 2f, locRect.Y + 2f, locRect.Width, locRect.Height),
                    new RectangleF(locRect.X + 3f, locRect.Y + 3f, locRect.Width, locRect.Height)
                };
            int upperBound = array.GetUpperBound(0);
            for (int i = 0; i <= upperBound; i++)
            {
                g.DrawString(text, textFont, Brushes.Black, array[i], textFormat);
            }

            g.DrawString(text, textFont, textColor, locRect, textFormat);
        }

        /// <summary>
        /// Maps 1 to 12 to three-letter English month abbreviations. Any other value, including 0,
        /// returns null, so callers must handle a null string.
        /// </summary>
        public static string monthToString(int month)
        {
            string result;
            switch (month)
            {
                case 1:
                    result = "Jan";
                    break;
                case 2:
                    result = "Feb";
                    break;
                case 3:
                    result = "Mar";
                    break;
                case 4:
                    result = "Apr";
                    break;
                case 5:
                    result = "May";
                    break;
                case 6:
                    result = "Jun";
                    break;
                case 7:
                    result = "Jul";
                    break;
                case 8:
                    result = "Aug";
                    break;
                case 9:
                    result = "Sep";
                    break;
                case 10:
                    result = "Oct";
                    break;
                case 11:
                    result = "Nov";
                    break;
                case 12:
                    result = "Dec";
                    break;
                default:
                    result = null;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns a season index for the current date by comparing it with fixed midnights in the
        /// current year. Before Mar 30 or after Dec 26 gives 0, Mar 30 to Jun 20 gives 1, Jun 20 to
        /// Sep 20 gives 2, and Sep 20 to Dec 1 gives 3. Dec 1 to Dec 26 falls through to 4. For
        /// example, Jul 4 gives 2, Dec 10 gives 4 and Jan 10 gives 0.
        /// </summary>
        public static int currentSeason()
        {
            var t = new DateTime(DateAndTime.Now.Year, 12, 26, 0, 0, 0);
            var t2 = new DateTime(DateAndTime.Now.Year, 3, 30, 0, 0, 0);
            var t3 = new DateTime(DateAndTime.Now.Year, 6, 20, 0, 0, 0);
            var t4 = new DateTime(DateAndTime.Now.Year, 9, 20, 0, 0, 0);
            var t5 = new DateTime(DateAndTime.Now.Year, 12, 1, 0, 0, 0);
            int result;
            if (DateTime.Compare(DateAndTime.Now, t) > 0 || DateTime.Compare(DateAndTime.Now, t2) < 0)
            {
                result = 0;
            }
            else if (DateTime.Compare(DateAndTime.Now, t2) > 0 && DateTime.Compare(DateAndTime.Now, t3) < 0)
            {
                result = 1;
            }
            else if (DateTime.Compare(DateAndTime.Now, t3) > 0 && DateTime.Compare(DateAndTime.Now, t4) < 0)
            {
                result = 2;
            }
            else if (DateTime.Compare(DateAndTime.Now, t4) > 0 && DateTime.Compare(DateAndTime.Now, t5) < 0)
            {
                result = 3;
            }
            else
            {
                result = 4;
            }

            return result;
        }

        /// <summary>
        /// Deserializes filename into _class and returns "Success", or returns the exception
        /// message when it fails. _class is assigned only on success. Only FileNotFoundException is
        /// caught when opening, so other open errors, such as a missing directory or denied access,
        /// propagate to the caller.
        /// </summary>
        private static string loadFile(string filename, ref object _class)
        {
            FileStream fileStream;
            string text = null;
            bool flag = false;
            try
            {
                fileStream = new FileStream(filename, FileMode.Open);
            }
            catch (FileNotFoundException ex)
            {
                ProjectData.SetProjectError(ex);
                flag = true;
                text = ex.Message;
                ProjectData.ClearProjectError();
                return text;
            }

            if (!flag)
            {
                try
                {
                    var binaryFormatter = new BinaryFormatter();
                    // Every deserialization goes through ConfigFileBinder, which decides which
                    // types the stream's type names are resolved to.
                    binaryFormatter.Binder = new ConfigFileBinder();
                    _class = RuntimeHelpers.GetObjectValue(binaryFormatter.Deserialize(fileStream));
                }
                catch (Exception ex2)
                {
                    ProjectData.SetProjectError(ex2);
                    text = ex2.Message;
                    ProjectData.ClearProjectError();
                    return text;
                }

                fileStream.Close();
                text = "Success";
            }

            return text;
        }

        private static void cTimer_Tick(object sender, EventArgs e)
        {
            if (rNum.Next(0, 11) == 7)
            {
                config = null;
                cTimer.Stop();
            }
        }
    }
}
