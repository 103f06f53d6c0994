/*
 * Tests the simulator's data jobs against canned replies. Each test writes the files a job will
 * request into a fresh temporary folder, runs Execute, and checks the parsed values or the
 * exception type. Timestamps in the replies are built from the current UTC time, so the jobs see
 * current data. Helpers normalise text to LF, build GIFs with exact palettes, wrap METAR lines in
 * the service's HTML page and draw radar mosaics. WeatherWarning is set up through static calls,
 * so its state is shared by every test that uses it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Feed;
using Xunit;

// Each data job runs through the simulator's own fetcher, which FeedBaseUrl in this project's
// App.config points at the feed stand-in; the replies are files each test writes in its own folder.
public class DataJobsTests : IDisposable
{
    /// <summary>
    /// A fixed culture keeps month names, day names and digits in the replies independent of the
    /// machine's settings.
    /// </summary>
    private static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");
    private readonly string folder = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid().ToString("N"));
    private readonly FeedServer feed;

    public DataJobsTests()
    {
        Directory.CreateDirectory(folder);
        // xUnit builds one instance per test, so each test starts its own server over its own
        // folder, and Dispose stops it.
        feed = FeedServer.Start(18047, folder);
    }

    public void Dispose()
    {
        feed.Stop();
        Directory.Delete(folder, true);
    }

    private void Serve(string path, string text)
    {
        // Line ends become LF before ASCII encoding, so replies read the same whatever line ends
        // the source text has.
        Serve(path, Encoding.ASCII.GetBytes(text.Replace("\r\n", "\n")));
    }

    private void Serve(string path, byte[] data)
    {
        string file = Path.Combine(folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
    }

    /// <summary>A GIF with its own palette (colours stay exact); pixel(x, y) gives the palette index.</summary>
    private static byte[] Gif(int width, int height, Color[] palette, Func<int, int, int> pixel)
    {
        using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed))
        {
            // Palette returns a copy: entries are set on it and assigned back, or the bitmap keeps
            // its default colours; entries past the given array keep those defaults.
            ColorPalette colors = bitmap.Palette;
            for (int i = 0; i < palette.Length; i++)
            {
                colors.Entries[i] = palette[i];
            }
            bitmap.Palette = colors;
            // Rows are written one at a time at Stride offsets, because Stride can exceed the
            // width.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Bytes past the width in the reused row stay zero and fall in the row
                    // padding.
                    row[x] = (byte)pixel(x, y);
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Gif);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// ServeMetars always writes to this path, so a second call replaces the first reply.
    /// </summary>
    private const string MetarPath = "v3/metars?metarIds=KALB&hoursStr=4";

    private void ServeMetars(params string[] reports)
    {
        DateTime now = DateTime.UtcNow;
        // The page carries a generation-time comment in the service's day, month-name and 24-hour
        // form, then one report per line, each ending in <BR>.
        Serve(MetarPath, "<HTML><HEAD><TITLE>METARs form</TITLE></HEAD><BODY>\n"
            + "<!-- Output produced by METARs form (" + now.ToString("d MMMM yyyy", Us) + "&nbsp;&nbsp;" + now.ToString("HH:mm", Us) + "&#160;UTC) -->\n"
            + "<H2>Observations</H2><PRE><SPAN CLASS=\"monospace\">" + string.Join("<BR>\n", reports) + "<BR>\n</SPAN></PRE></BODY></HTML>\n");
    }

    private static string Stamp(DateTime time)
    {
        // Day, hour and minute as six digits plus Z, the METAR time group; 13:45 UTC on the 3rd
        // gives 031345Z.
        return time.ToString("ddHHmm", Us) + "Z";
    }

    [Fact]
    public void MetarReportReadsTheNewestObservationAndThePressureTrend()
    {
        DateTime now = DateTime.UtcNow;
        // Three reports, newest first, with the altimeter rising from 30.04 to 30.08 to 30.12
        // between the oldest and newest; that rise is the trend R asserted below.
        ServeMetars(
            "KALB " + Stamp(now.AddMinutes(-20)) + " 31012G20KT 10SM BKN025 OVC040 M02/M08 A3012 RMK AO2 SLP210 T10221078",
            "KALB " + Stamp(now.AddMinutes(-80)) + " 30010KT 10SM OVC030 M01/M07 A3008 RMK AO2",
            "KALB " + Stamp(now.AddMinutes(-200)) + " 29008KT 8SM OVC028 M01/M06 A3004 RMK AO2");
        MetarReport report = new MetarReport("KALB");

        report.Execute();

        Assert.True(report.HasUsableData());
        // M02/M08, or the finer T10221078 (−2.2 and −7.8 °C), come to about 28 and 18 °F; 310° is
        // NW; 12 and 20 knots are about 13.8 and 23.0 mph; BKN025 gives a 2500-ft ceiling.
        Assert.Equal(28, report.GetTemperatureRounded());
        Assert.Equal(18, report.GetDewPointRounded());
        Assert.Equal("NW", report.GetWindDirection());
        Assert.Equal(14, report.GetWindSpeedRounded());
        Assert.Equal(23, report.GetWindGustRounded());
        Assert.Equal("10", report.GetVisibilityText());
        Assert.Equal(2500, report.GetCeiling());
        Assert.Equal("30.12", report.GetAltimeter());
        Assert.Equal("R", report.GetPressureTrend());

        // Hail alone is valid present weather, and the clouds still name the sky.
        ServeMetars("KALB " + Stamp(now.AddMinutes(-20)) + " 31012KT 10SM GR BKN025 M02/M08 A3012 RMK AO2");
        // A new report reads the replaced reply at the same path.
        report = new MetarReport("KALB");
        report.Execute();
        Assert.True(report.HasUsableData());
        Assert.Equal(2500, report.GetCeiling());
    }

    [Fact]
    public void MetarReportRejectsAnUnknownStationAndAnUnrecognizedPage()
    {
        ServeMetars("Sorry, you did not enter any valid ICAO airport abbreviations");
        // A page in the expected shape whose body is the service's no-station message is bad
        // content; a page without that shape is treated as a configuration problem.
        Assert.Throws<ContentException>(() => new MetarReport("KALB").Execute());

        Serve(MetarPath, "<HTML><BODY>Service unavailable</BODY></HTML>");
        Assert.Throws<ConfigurationException>(() => new MetarReport("KALB").Execute());
    }

    [Fact]
    public void MissingFilesTakeEachJobsOwnErrorPath()
    {
        // ZoneForecast turns the 404 into its own exception; the warnings refresh finds nothing; the
        // other jobs let the fetcher's WebException through.
        Assert.Throws<ValidationException>(() => new ZoneForecast("NY", "052").Execute());
        // Nothing is served in this test, so every request gets a 404, which appears in the
        // WebException message.
        Assert.Contains("(404)", Assert.Throws<WebException>(() => new MetarReport("KALB").Execute()).Message);
        Assert.Throws<WebException>(() => new PrecipitationSummary("KALB").Execute());

        // The warnings refresh meets the missing index without throwing and leaves no current
        // warning.
        WeatherWarning.ConfigureFrom(WarningLocation());
        WeatherWarning.Refresh();
        Assert.Null(WeatherWarning.GetCurrentWarning());
    }

    [Fact]
    public void ZoneForecastSplitsThePeriodsAndBuildsTheExtendedDays()
    {
        // Issued at 3 PM Eastern the day before, so the first period is tonight.
        DateTime issued = DateTime.UtcNow.AddHours(-5).Date.AddDays(-1).AddHours(15);
        // The issue line, upper-cased, appears in both the product header and the zone block.
        string issueLine = "300 PM EST " + issued.ToString("ddd MMM d yyyy", Us).ToUpperInvariant();
        StringBuilder text = new StringBuilder();
        // The header time is the issue time in UTC: 3 PM plus five hours.
        text.Append("FPUS51 KALY " + issued.AddHours(5).ToString("ddHHmm", Us) + "\nZFPALY\n\n");
        text.Append("Zone Forecast Product for Eastern New York\nNational Weather Service Albany NY\n" + issueLine + "\n\n");
        // The zone's expiry is a day after issue, and the Expires line is a day from now.
        text.Append("NYZ052-" + issued.AddDays(1).ToString("ddHHmm", Us) + "-\nSouthern Saratoga-\nIncluding the city of Saratoga Springs\n" + issueLine + "\n");
        text.Append("Expires:" + DateTime.UtcNow.AddDays(1).ToString("yyyyMMddHHmm", Us) + ";;123456\n\n");
        text.Append("...Lake effect snow advisory in effect until 7 PM...\n\n");
        // The first period is TONIGHT, so the day periods below start the day after issue.
        text.Append(".TONIGHT...Mostly cloudy. Lows in the mid teens. North winds\n5 to 10 mph.\n");
        for (int day = 1; day <= 4; day++)
        {
            string name = issued.AddDays(day).DayOfWeek.ToString().ToUpperInvariant();
            // Day n's high is the mid (30+10n)s and night n's low the mid (10+10n)s: day 2 gives
            // mid 50s, night 1 mid 20s.
            text.Append("." + name + "...Partly sunny. Highs in the mid " + (30 + 10 * day) + "s.\n");
            // The fourth day has no night, so the product ends on a day period.
            if (day < 4)
            {
                text.Append("." + name + " NIGHT...Mostly clear. Lows in the mid " + (10 + 10 * day) + "s.\n");
            }
        }
        text.Append("\n$$\n");
        Serve("v3/zone/ny/nyz052.txt", text.ToString());
        ZoneForecast forecast = new ZoneForecast("NY", "052");

        forecast.Execute();

        // Headers come upper-cased, with the line break turned into a space and a trailing space.
        Assert.Equal("TONIGHT...MOSTLY CLOUDY. LOWS IN THE MID TEENS. NORTH WINDS 5 TO 10 MPH. ", forecast.GetPeriodHeader(1));
        Assert.StartsWith(issued.AddDays(1).DayOfWeek.ToString().ToUpperInvariant() + "...PARTLY SUNNY. HIGHS IN THE MID 40S.", forecast.GetPeriodHeader(2));
        Assert.True(forecast.IsFirstPeriodNight());
        TextRecord[] days = forecast.GetForecastPeriods();
        // Two days on from the issue day: the high from each day, the low from the night before it.
        Assert.Equal(new[] { "55", "65", "75" }, days.Select(d => d.GetKey()));
        // So day 2 pairs its "55" with night 1's "25", and day 4 pairs its "75" with night 3's
        // "45".
        Assert.Equal(new[] { "25", "35", "45" }, days.Select(d => d.GetTitle()));
    }

    [Fact]
    public void NowcastForecastReadsTheNowSection()
    {
        DateTime expires = DateTime.UtcNow.AddHours(2);
        // The zone line and the Expires line both use an expiry two hours ahead.
        Serve("v3/nowcast/ny/nyz052.txt", "FPUS71 KALY 141600\nNOWALY\n\nShort Term Forecast\nNational Weather Service Albany NY\n"
            + "1100 AM EST Mon Dec 14 2026\n\nNYZ052-" + expires.ToString("ddHHmm", Us) + "-\nSouthern Saratoga-\n\n"
            + "Expires:" + expires.ToString("yyyyMMddHHmm", Us) + ";;654321\n\n"
            + ".NOW...\nLight snow will continue across the area through\n1 PM. Roads will be slippery.\n\n$$\n");
        NowcastForecast nowcast = new NowcastForecast("NY", "052");

        nowcast.Execute();

        // Only the .NOW... section is kept, upper-cased, with its lines joined by spaces.
        Assert.Equal("LIGHT SNOW WILL CONTINUE ACROSS THE AREA THROUGH 1 PM. ROADS WILL BE SLIPPERY.", nowcast.GetForecastText());
        Assert.False(nowcast.NeedsRefresh());
    }

    [Fact]
    public void SunTimesReadsTheYearTableInItsTimeZone()
    {
        // The year of the date five days ahead, which is the date checked below, so the right
        // table holds it across New Year.
        int year = DateTime.UtcNow.AddDays(5).Year;
        StringBuilder table = new StringBuilder("             o  ,    o  ,                              ALBANY, NEW YORK\n"
            + "                            Eastern Standard Time          \n\n"
            + "       Jan.       Feb.       Mar.       Apr.       May        June       July       Aug.       Sept.      Oct.       Nov.       Dec.\n"
            + "Day Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set  Rise  Set\n"
            + "     h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m   h m  h m\n");
        for (int day = 1; day <= 31; day++)
        {
            // Each row starts with the two-digit day; each month cell is nine characters, rise and
            // set as hhmm, or nine spaces past the month's end.
            table.Append(day.ToString("00", Us) + "  ");
            for (int month = 1; month <= 12; month++)
            {
                // Rise 07:mm and set 16:mm local standard time, the minutes following the day.
                table.Append(day <= DateTime.DaysInMonth(year, month) ? "07" + (day + 10).ToString("00", Us) + " 16" + (day + 10).ToString("00", Us) : "         ");
                // Two spaces between cells, and a line end after December.
                table.Append(month < 12 ? "  " : "\n");
            }
        }
        // The reply must sit under exactly the query string the job requests for this year and
        // place.
        Serve("v3/astro/aa_rstablew.pl?ID=AA&year=" + year + "&task=0&state=NY&place=Albany", table.ToString());
        SunTimes sun = new SunTimes("Albany", "NY", SunTimes.Type.Sun);

        sun.Execute();

        Assert.True(sun.HasCurrentData());
        // On day 5, for example, the table reads 0715 and 1615, which five hours on are 12:15 and
        // 21:15 UTC.
        DateTime date = DateTime.Now.AddDays(5).Date;
        // Eastern standard time is UTC-5.
        Assert.Equal(new DateTime(date.Year, date.Month, date.Day, 12, date.Day + 10, 0), sun.GetSunrise(date).ToUniversalTime());
        Assert.Equal(new DateTime(date.Year, date.Month, date.Day, 21, date.Day + 10, 0), sun.GetSunset(date).ToUniversalTime());
    }

    [Fact]
    public void MoonPhaseScheduleGivesTheNextOfEachPhase()
    {
        // Phases a quarter of a 29.5-day cycle apart, from a new moon early in January; each
        // year's table has the cells that fall in that year.
        int year = DateTime.UtcNow.Year;
        // 708.75 hours is about 29.53 days; 26 cycles from early January run past the end of next
        // year.
        List<DateTime> newMoons = Enumerable.Range(0, 26).Select(i => new DateTime(year, 1, 3, 2, 10, 0).AddHours(708.75 * i)).ToList();
        for (int y = year; y <= year + 1; y++)
        {
            // There is one table for this year and one for next, so the coming phases are found
            // near the end of the year.
            StringBuilder table = new StringBuilder("\n         New Moon       First Quarter       Full Moon       Last Quarter\n\n"
                + "         d  h  m         d  h  m         d  h  m         d  h  m\n\n");
            // A cycle starting late in the previous year is kept, because its last quarter comes
            // 531.6 hours (about 22 days) after the new moon, within the 23 days checked.
            foreach (DateTime start in newMoons.Where(d => d.Year == y || d.AddDays(23).Year == y))
            {
                for (int phase = 0; phase < 4; phase++)
                {
                    DateTime date = start.AddHours(177.1875 * phase);
                    // Cells outside year y are twelve spaces, the width of "MMM dd HH mm", so the
                    // columns stay aligned.
                    table.Append("    " + (date.Year == y ? date.ToString("MMM dd HH mm", Us) : new string(' ', 12)));
                }
                table.Append("\n");
            }
            Serve("v3/astro/aa_moonphases.pl?year=" + y + "&ZZZZ=END", table.ToString());
        }
        MoonPhaseSchedule moon = new MoonPhaseSchedule();

        moon.Execute();

        Assert.False(moon.NeedsRefresh());
        List<DatedLabel> phases = moon.GetUpcomingPhases();
        Assert.Equal(4, phases.Count);
        // The expected new moon is the first generated one after now, compared as a local short
        // date.
        DateTime nextNew = newMoons.First(d => d > DateTime.UtcNow);
        Assert.Equal(nextNew.ToLocalTime().ToString("MMM d", Us), phases.Single(p => p.GetLabel() == "New").FormatShortDate());
    }

    [Fact]
    public void PrecipitationSummaryReadsTheMonthsTotal()
    {
        Serve("v3/monthlyPrecip/KALB", "2.47\n");
        // The id is given in lower case while the reply is served under KALB.
        PrecipitationSummary precipitation = new PrecipitationSummary("kalb");

        precipitation.Execute();

        Assert.Equal(2.47f, precipitation.GetInches());
        Assert.False(precipitation.IsStale());
    }

    /// <summary>
    /// Mosaics at a tenth of the reference size: varied land shades (so each file passes the job's
    /// size check) with a level-50 echo over the viewport at (3000, 1500).
    /// </summary>
    private void ServeRadar(int frames)
    {
        Color[] palette = new Color[256];
        for (int i = 0; i < 256; i++)
        {
            palette[i] = Color.FromArgb(120 + i % 64, 100 + i / 64 * 10, 60 + i % 16);
        }
        // Index 0 is the echo colour, used only in the block drawn below.
        palette[0] = Color.FromArgb(253, 0, 0);
        // Seeded with the frame count, so the noise is the same on every run.
        Random random = new Random(frames);
        // Frames are 10 minutes apart, starting 3 minutes ago, and are listed newest first in
        // mosaic_times.txt.
        DateTime newest = DateTime.UtcNow.AddMinutes(-3);
        StringBuilder times = new StringBuilder();
        for (int i = 0; i < frames; i++)
        {
            string stamp = newest.AddMinutes(-10 * i).ToString("yyyyMMdd_HHmm", Us);
            times.Append(stamp + "\n");
            // The echo block spans x 290–379 and y 140–199; at a tenth of reference size the 640 ×
            // 372 view from (3000, 1500) covers about x 300–364 and y 150–187, inside it, and
            // every other pixel is random land (indexes 1–255).
            Serve("rad/Conus/RadarImg/Conus_" + stamp + "_N0Ronly.gif", Gif(707, 425, palette, (x, y) => x >= 290 && x < 380 && y >= 140 && y < 200 ? 0 : 1 + random.Next(255)));
        }
        Serve("rad/Conus/RadarImg/mosaic_times.txt", times.ToString());
    }

    [Fact]
    public void RadarLayerRendersTheCurrentMosaicAndTheLoop()
    {
        // The level threshold comes from the profile, which the simulator loads at start.
        DrawHelper.Settings = new SeasonSettings();
        RadarLayer current = new RadarLayer(new Point(3000, 1500), true);
        RadarLayer.LoadLayers();
        RadarLayer loop = new RadarLayer(false);
        // The replies are served only after both layers are set up; Execute is where they are
        // first needed.
        ServeRadar(7);

        current.Execute();
        loop.Execute();

        Bitmap image = current.GetCurrentImage();
        Assert.Equal(new Size(640, 372), image.Size);
        // The echo takes the orange of its level (50 dBZ); the land around it stays transparent.
        Assert.Equal(Color.FromArgb(190, 72, 19).ToArgb(), image.GetPixel(320, 186).ToArgb());
        Assert.False(loop.NeedsRefresh());
        Assert.Equal(6, loop.CreateTextures(null).Count);
    }

    [Fact]
    public void ThirtyDayOutlookScoresTheMapColoursInTheSampleArea()
    {
        // The first of next month, the month that the index page's heading names.
        DateTime month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(1);
        Serve("products/predictions/30day/index.html", "<html><body><table>\n<tr><td><center><b><font size=\"4\">OFFICIAL Forecasts</font></b></center></td></tr><tr><td><center><b><font size=\"5\">"
            + month.ToString("MMMM yyyy", Us) + "</font></b></center></td></tr>\n"
            + "<tr><td><img src=\"/products/predictions/30day/off14_temp.gif\" alt=\"Temperature\"></td>"
            + "<td><img src=\"/products/predictions/30day/off14_prcp.gif\" alt=\"Precipitation\"></td></tr>\n</table></body></html>\n");
        Color[] temperature = { Color.White, Color.FromArgb(204, 48, 71) };
        Color[] precipitation = { Color.White, Color.FromArgb(216, 167, 79) };
        // Index 1 fills x 20–59 and y 20–49; the rest is white.
        Func<int, int, int> shaded = (x, y) => x >= 20 && x < 60 && y >= 20 && y < 50 ? 1 : 0;
        Serve("products/predictions/30day/off14_temp.gif", Gif(120, 90, temperature, shaded));
        Serve("products/predictions/30day/off14_prcp.gif", Gif(120, 90, precipitation, shaded));
        // The sample area, x 30–39 and y 30–39, lies wholly inside the shaded block, so only the
        // map colour is scored.
        ThirtyDayOutlook outlook = new ThirtyDayOutlook(new Rectangle(30, 30, 10, 10));

        outlook.Execute();

        Assert.Equal("Above normal", outlook.GetTemperatureCategory());
        Assert.Equal("Below normal", outlook.GetPrecipitationCategory());
        // Half a month either side of the outlook month: a March outlook gives MID-FEB TO MID-MAR.
        Assert.Equal(("MID-" + month.AddMonths(-1).ToString("MMM", Us) + " TO MID-" + month.ToString("MMM", Us)).ToUpper(), outlook.GetPeriodLabel());
    }

    private static Location WarningLocation()
    {
        Location location = new Location("Albany", "NY", "052");
        // County 001 and ALY match the NYC001 line and the ALY bulletin folder served below.
        location.SetCountyCode("001");
        location.SetTimeZone("ALY");
        return location;
    }

    [Fact]
    public void WeatherWarningRefreshFindsTheCurrentWarning()
    {
        DateTime now = DrawHelper.GetUtcNow();
        string file = now.ToString("yyMMdd_HH", Us) + ".txt";
        // The index links an hour file from nine hours ago and the current hour's file, both named
        // yyMMdd_HH.txt from DrawHelper's clock.
        Serve("v3/bulletins/ALY/index.html", "<html><body><pre>\n<a href=\"" + now.AddHours(-9).ToString("yyMMdd_HH", Us) + ".txt\">old</a>\n<a href=\"" + file + "\">" + file + "</a>\n</pre></body></html>\n");
        Serve("v3/bulletins/ALY/" + file, "\u0001\n123 \nWUUS51 KALY " + now.AddMinutes(-30).ToString("ddHHmm", Us) + "\nSVRALY\n"
            + "NYC001-" + now.AddMinutes(30).ToString("ddHHmm", Us) + "-\n/O.NEW.KALY.SV.W.0045." + now.AddMinutes(-30).ToString("yyMMdd'T'HHmm'Z'", Us) + "-" + now.AddMinutes(30).ToString("yyMMdd'T'HHmm'Z'", Us) + "/\n\n"
            + "BULLETIN - IMMEDIATE BROADCAST REQUESTED\nSevere Thunderstorm Warning\nNational Weather Service Albany NY\n"
            + "1020 AM EST MON DEC 14 2026\n\nThe National Weather Service in Albany has issued a\n\n"
            + "* Severe Thunderstorm Warning for...\n  Albany County in eastern New York...\n\n"
            + "LAT...LON 4270 7390 4260 7370 4250 7400\n$$\n\u0003\n");
        WeatherWarning.ConfigureFrom(WarningLocation());

        WeatherWarning.Refresh();

        WeatherWarning warning = WeatherWarning.GetCurrentWarning();
        Assert.NotNull(warning);
        Assert.StartsWith("SVR", warning.GetProductKey());
        // The county line is matched in upper case.
        Assert.Contains("ALBANY COUNTY IN EASTERN NEW YORK", warning.GetText());
    }
}
