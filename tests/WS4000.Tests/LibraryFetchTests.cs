/*
 * Tests the library's data jobs (moon phases, nowcast, monthly precipitation, radar image and
 * radar frames) against a FeedServer on port 18049 that answers from a temporary folder. Each test
 * writes its replies at the request path plus query, then builds the job, whose constructor
 * fetches, and checks the parsed values and the job's freshness check. xUnit makes a new instance
 * for each test, so every test gets its own folder and server, and Dispose stops the server and
 * deletes the folder afterwards. The radar frame tests run the job through StatusForm and RadarJob
 * so that the status messages can be compared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Feed;
using WS4000;
using Xunit;

// The library's data jobs fetch from the feed stand-in that App.config's FeedBaseUrl points at,
// serving the files each test writes. The radar frame tests make a form: run under xvfb-run.
public class LibraryFetchTests : IDisposable
{
    // One year of phases in the service's fixed-width table, each row New, First, Full, Last.
    private const string MoonTable =
        "            Moon phases, Universal Time\n\n" +
        "        New           First Qtr        Full          Last Qtr\n\n" +
        "    Jan  7 23 26    Jan 15 08 37    Jan 22 17 48    Jan 30 02 59\n" +
        "    Feb  6 12 10    Feb 13 21 21    Feb 21 06 32    Feb 28 15 43\n" +
        "    Mar  8 00 54    Mar 15 10 05    Mar 22 19 16    Mar 30 04 27\n" +
        "    Apr  6 13 38    Apr 13 22 49    Apr 21 08 00    Apr 28 17 11\n" +
        "    May  6 02 22    May 13 11 33    May 20 20 44    May 28 05 55\n" +
        "    Jun  4 15 06    Jun 12 00 17    Jun 19 09 28    Jun 26 18 39\n" +
        "    Jul  4 03 50    Jul 11 13 01    Jul 18 22 12    Jul 26 07 23\n" +
        "    Aug  2 16 34    Aug 10 01 45    Aug 17 10 56    Aug 24 20 07\n" +
        "    Sep  1 05 18    Sep  8 14 29    Sep 15 23 40    Sep 23 08 51\n" +
        "    Sep 30 18 02    Oct  8 03 13    Oct 15 12 24    Oct 22 21 35\n" +
        "    Oct 30 06 46    Nov  6 15 57    Nov 14 01 08    Nov 21 10 19\n" +
        "    Nov 28 19 30    Dec  6 04 41    Dec 13 13 52    Dec 20 23 03\n" +
        "    Dec 28 08 14                                                \n";

    /// <summary>
    /// A new GUID-named folder for each test instance, so no test sees another's replies.
    /// </summary>
    private readonly string folder;
    private readonly FeedServer feed;

    public LibraryFetchTests()
    {
        folder = Path.Combine(Path.GetTempPath(), "ws4000-feed-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // xUnit runs the tests of one class one after another, so only one instance holds the
        // fixed port at a time; Stop in Dispose frees it for the next test.
        feed = FeedServer.Start(18049, folder);
    }

    public void Dispose()
    {
        // Stopped before the folder is deleted, so no request is answered from a folder that is
        // half removed.
        feed.Stop();
        Directory.Delete(folder, true);
    }

    private string Reply(string name, string text)
    {
        // The name is the request target relative to the folder, as the server maps it, for
        // example "v3/monthlyPrecip/KSPI". Parent folders are made because names contain slashes.
        string file = Path.Combine(folder, name);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        return file;
    }

    private void GifReply(string name, int width, int height)
    {
        // Reply writes an empty file only to make the folders and get the path; a blank GIF of the
        // given size is then saved over it, and the tests check only its size.
        using (Bitmap image = new Bitmap(width, height))
            image.Save(Reply(name, ""), ImageFormat.Gif);
    }

    [Fact]
    public void MoonDataGivesTheNextOfEachPhaseFromTheYearlyTables()
    {
        int year = DateTime.Now.Year;
        // The same table is served for this year and next, so every phase falls on the same dates
        // each year.
        Reply("v3/astro/aa_moonphases.pl?year=" + year + "&ZZZ=END", MoonTable);
        Reply("v3/astro/aa_moonphases.pl?year=" + (year + 1) + "&ZZZ=END", MoonTable);
        // Under 10 rows ends the years read.
        Reply("v3/astro/aa_moonphases.pl?year=" + (year + 2) + "&ZZZ=END", "No data for this year.\n");

        MoonData moon = new MoonData();
        MoonPhase[] phases = moon.getPhases();

        string[] rows = MoonTable.Split('\n');
        string[] columns = { "New", "First", "Full", "Last" };
        DateTime now = DateTime.Now;
        // Sorting both sides compares the names regardless of order, and the equal lengths mean
        // exactly one entry for each of the four phases.
        Assert.Equal(columns.OrderBy(c => c), phases.Select(p => p.phase).OrderBy(c => c));
        foreach (MoonPhase phase in phases)
        {
            DateTime utc = phase.time.ToUniversalTime();
            // Each time is printed in UTC the way the table prints it, with the day padded to two
            // places; for example the first First Qtr gives "Jan 15 08 37".
            string cell = utc.ToString("MMM", CultureInfo.InvariantCulture) + " " + utc.Day.ToString().PadLeft(2)
                + " " + utc.ToString("HH mm", CultureInfo.InvariantCulture);
            int column = Array.IndexOf(columns, phase.phase);
            // Cells are 16 characters wide with 4 leading spaces, so column c spans 16*c+4 to
            // 16*c+15; First (c = 1) is read from Substring(20, 12), which in the first row is
            // "Jan 15 08 37".
            Assert.Contains(rows, row => row.Length >= 16 * column + 16 && row.Substring(16 * column + 4, 12) == cell);
            // The same table each year leaves at most 41 days between two of a phase.
            Assert.True(phase.time >= now && phase.time < now.AddDays(42), phase.ToString());
        }
        // Each phase is no later than the one after it, so the list is in time order.
        Assert.True(phases.Zip(phases.Skip(1), (a, b) => a.time <= b.time).All(x => x));
        Assert.True(moon.upToDate());
    }

    [Fact]
    public void NowCastDataReadsTheNowSectionAsOneParagraph()
    {
        // An expiry two hours ahead, in UTC and the yyyyMMddHHmm form of the product's Expires
        // line, so nowcastIsCurrent must return true.
        string expires = DateTime.UtcNow.AddHours(2).ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture);
        Reply("v3/nowcast/il/ilz051.txt",
            "FPUS73 KILX 141530\nNOWILX\n\nShort Term Forecast\nNational Weather Service Lincoln IL\n\n" +
            "ILZ051-141730-\nSangamon-\nExpires:" + expires + ";\n930 AM CST Mon Dec 14 2026\n\n" +
            ".NOW...\nLight snow will continue through midday, with\nvisibilities of one to two miles.\n\n$$\n");

        // The reply sits at v3/nowcast/il/ilz051.txt, so the job has to request the lower-cased
        // state, followed by the state, "z" and the zone.
        NowCastData nowcast = new NowCastData("IL", "051");

        // The two lines of the .NOW... section are expected joined by a single space, and the text
        // stops at the blank line before $$.
        Assert.Equal("Light snow will continue through midday, with visibilities of one to two miles.", nowcast.nowCastText);
        Assert.True(nowcast.nowcastIsCurrent());
    }

    [Fact]
    public void PrecipInfoReadsTheStationsMonthlyTotal()
    {
        Reply("v3/monthlyPrecip/KSPI", "1.37");

        // The id is passed in lower case while the reply file is named KSPI, so on a
        // case-sensitive file system this passes only if the request upper-cases the id.
        PrecipInfo precip = new PrecipInfo("kspi");

        Assert.Equal(1.37, precip.PrecipValue);
        Assert.False(precip.badData());

        // The feed's decimal point holds under a locale whose separator is a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(1.37, new PrecipInfo("kspi").PrecipValue);
        }
        finally
        {
            // The current culture is restored in finally, so a failed assertion does not leave
            // de-DE behind for later code on this thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RadarDataFetchesTheStationsLatestImage()
    {
        GifReply("v3/radar/kilx/latest.gif", 60, 40);

        // The reverse case from PrecipInfo: "KILX" has to be requested as
        // v3/radar/kilx/latest.gif.
        RadarData radar = new RadarData("KILX");

        Assert.Equal(new Size(60, 40), radar.lastestRadar().Size);
        Assert.True(radar.isCurrent());
    }

    [Fact]
    public void RadarDataFetchesEachFrameOnTheList()
    {
        // The list entries are relative to v3/radar/, so the job has to fetch each one as
        // v3/radar/ followed by the entry.
        Reply("v3/radar/kilx/frames.txt", "kilx/kilx_1440.gif\nkilx/kilx_1445.gif\n");
        GifReply("v3/radar/kilx/kilx_1440.gif", 60, 40);
        GifReply("v3/radar/kilx/kilx_1445.gif", 60, 40);

        using (StatusForm form = new StatusForm())
        {
            RadarData radar = form.FetchFrames("KILX");

            // With two frames on the list, last() is 1, and getObj(1) holds an image of the served
            // size.
            Assert.Equal(1, radar.imageCollection().last());
            Assert.Equal(new Size(60, 40), ((Image)radar.imageCollection().getObj(1)).Size);
            Assert.True(radar.isCurrent());
            // One status line before the list, one after it, and then one per frame, numbered
            // against the list's length.
            Assert.Equal(new[] { "Attempting to fetch the radar list from the NWS server...",
                "Successfully obtained the radar list, now attempting to download the frames...",
                "Downloading frame 1 of 2...", "Downloading frame 2 of 2..." }, form.Status);
        }
    }

    [Fact]
    public void MissingRepliesTakeEachJobsOwnErrorPath()
    {
        // The moon tables and the latest radar image throw; the nowcast, the precipitation and the
        // radar frames keep no data.
        Assert.Contains("404", Assert.Throws<WebException>(() => new MoonData()).Message);
        Assert.StartsWith("Radar download failed: ", Assert.ThrowsAny<ApplicationException>(() => new RadarData("kilx")).Message);

        NowCastData nowcast = new NowCastData("IL", "051");
        Assert.Null(nowcast.nowCastText);
        Assert.False(nowcast.nowcastIsCurrent());

        PrecipInfo precip = new PrecipInfo("KSPI");
        // -1 is the value a failed fetch leaves, and badData reports it.
        Assert.Equal(-1, precip.PrecipValue);
        Assert.True(precip.badData());

        using (StatusForm form = new StatusForm())
        {
            RadarData radar = form.FetchFrames("kilx");

            Assert.Null(radar.imageCollection());
            Assert.False(radar.isCurrent());
            Assert.StartsWith("Download failed: ", form.Status.Last());
        }
    }

    /// <summary>
    /// The caller's side of a radar frame download: the form the job posts its status to.
    /// </summary>
    private class StatusForm : ThreadMarshalForm
    {
        /// <summary>
        /// The text of each "statusmsg" message, in the order it came; other message kinds are
        /// ignored.
        /// </summary>
        public readonly List<string> Status = new List<string>();

        public override void processThreadMsg(ref object[] parms)
        {
            if ((string)parms[0] == "statusmsg")
                Status.Add((string)parms[1]);
        }

        public RadarData FetchFrames(string station)
        {
            // Reading Handle creates the window handle without showing the form; Windows Forms
            // needs a handle before Invoke or BeginInvoke can run on a control. The local variable
            // itself is not used.
            IntPtr handle = Handle;
            // A ref argument needs a variable, and this cannot be passed by ref, so a local copy
            // is made.
            ThreadMarshalForm form = this;
            RadarJob job = new RadarJob(station, ref form);
            // Runs the work on the test's own thread, so the job has finished when Run returns.
            job.Run();
            // Handles any messages still queued on this thread, so status sent through the message
            // queue is in Status before the asserts read it.
            System.Windows.Forms.Application.DoEvents();
            return job.Radar;
        }
    }

    private class RadarJob : WorkerThread
    {
        private readonly string station;
        public RadarData Radar;

        public RadarJob(string station, ref ThreadMarshalForm form) : base("radar", ref form)
        {
            this.station = station;
        }

        protected override void beginwork()
        {
            // Copied to a local for the same reason as in FetchFrames: RadarData takes the job by
            // ref.
            WorkerThread job = this;
            Radar = new RadarData(station, ref job);
        }

        // StartThread locks Startup.config, which only the WS4000 program sets.
        public void Run()
        {
            beginwork();
        }
    }
}
