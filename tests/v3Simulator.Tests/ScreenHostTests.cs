/*
 * Runs the simulator end to end from files written into a temporary folder. WriteFiles saves one
 * page's settings as main.cfglist and a one-scenario profile as profile.dat. The slot test reads
 * them back into DrawHelper's static state and runs ScreenHost in this process. A 5 ms forms timer
 * records each change of active scene and closes the window to end Run. The crash test instead
 * starts the assembly under mono with no active page and waits for crash.txt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Parallel runs are off because both tests touch process-wide state: DrawHelper's static fields
/// and Environment.CurrentDirectory.
/// </summary>
[CollectionDefinition("ScreenHost", DisableParallelization = true)]
public class ScreenHostCollection
{
}

// The simulator started as Launcher.Main starts it: main.cfglist and profile.dat read from the
// current folder, then ScreenHost runs the broadcast (a window, so DISPLAY is needed).
[Collection("ScreenHost")]
public class ScreenHostTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, which Dispose
    /// deletes recursively.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));

    public ScreenHostTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Every city shares county "999" and zone "BTV"; only the name and station code vary.
    /// </summary>
    private static Location City(string name, string station)
    {
        Location city = new Location(name, "VT", "999");
        city.SetStationCode(station);
        city.SetCountyCode("999");
        city.SetTimeZone("BTV");
        return city;
    }

    private void WriteFiles(bool active, WeatherScenario flavor)
    {
        PageSettings page = new PageSettings();
        page.Name = "Test";
        page.IsActive = active;
        page.HomeCity = City("Burlington", "KBTV");
        page.CurrentConditionsCity = City("Burlington", "KBTV");
        page.CurrentConditionsBackupCity = City("Montpelier", "KMPV");
        for (int i = 0; i < 7; i++)
        {
            page.ObservationCities.Add(City("Obs" + i, "KBTV"));
        }
        page.RegionalCities.Add(City("Rutland", "KRUT"));
        page.ExtendedTitle = "Burlington";
        page.OutlookMap = new ThirtyDayOutlook(new Rectangle(0, 0, 100, 100));
        page.RegionalMapOrigin = new Point(10, 10);
        page.RadarPrimary = new RadarLayer(true);
        page.RadarOverlay = new RadarLayer(false);
        // Ten words too long to share a line wrap to ten lines: two Local Update pages.
        string text = string.Join(" ", Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZABCD", 10));
        // The default overlay is serialized, the long text is spliced in after the "№2=" key, and
        // the result is deserialized back, so the page's overlay carries the ten-word text.
        page.Overlay = NowcastForecast.Deserialize(new NowcastForecast("VT", "999").Serialize().Replace("№2=№", "№2=" + text + "№"));
        // These bounds reach RadarLayer.SetViewport once the active page is picked.
        page.ViewBounds = new Rectangle(0, 0, 640, 372);
        File.WriteAllText(Path.Combine(folder, "main.cfglist"), page.Serialize());

        SeasonSettings profile = new SeasonSettings();
        profile.Members.Add(flavor);
        // The single playback entry belongs to the scenario under the latest season, and its file
        // is never created in the folder.
        profile.GetOrAddEntries(profile.GetLatestSeason()).Add(new PlaybackItem(Path.Combine(folder, "missing.mp3"), flavor, 0));
        string[] message = { "Test", "TEST CRAWL" };
        profile.Records.Add(message);
        // The same record object is selected ten times.
        for (int i = 0; i < 10; i++)
        {
            profile.SelectedRecords.Add(message);
        }
        File.WriteAllText(Path.Combine(folder, "profile.dat"), profile.Serialize());
    }

    [Fact]
    public void HostShowsTheSlotScenesInOrderEachForItsDuration()
    {
        WeatherScenario flavor = new WeatherScenario("Test");
        for (int slot = 0; slot < 4; slot++)
        {
            // Slots 0, 1 and 3 get a 0.5 s Almanac, and slot 2 starts with Local Forecast; slot 2
            // then gets Extended Forecast (0.5 s) and Local Update (0.4 s).
            flavor.GetPrimaryItems()[slot].Add(new WeatherProduct(slot == 2 ? "Local Forecast" : "Almanac", 0.5));
        }
        flavor.GetPrimaryItems()[2].Add(new WeatherProduct("Extended Forecast", 0.5));
        flavor.GetPrimaryItems()[2].Add(new WeatherProduct("Local Update", 0.4));
        WriteFiles(true, flavor);

        // Both readers open their files from the current directory, so it is switched here and
        // restored in finally even if a read throws.
        string previous = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        try
        {
            DrawHelper.Pages = DrawHelper.ReadConfigList();
            DrawHelper.Settings = DrawHelper.ReadProfile();
        }
        finally
        {
            Environment.CurrentDirectory = previous;
        }
        // With active set to true, the only written page is found.
        DrawHelper.Data = DrawHelper.Pages.Find(p => p.IsActive);
        RadarLayer.SetViewport(DrawHelper.Data.ViewBounds);
        DrawHelper.Settings.Normalize();
        PackedTextures.SetResourceAssembly(typeof(ScreenHost).Assembly);
        PackedTextures.SetResourceName("v3Simulator.Resources.Data.000");

        List<BannerScene> shown = new List<BannerScene>();
        List<double> times = new List<double>();
        Stopwatch clock = Stopwatch.StartNew();
        using (ScreenHost host = new ScreenHost(new string[0]))
        using (System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer())
        {
            // The host's window is looked up as a Form so the timer can close it, which makes
            // host.Run return.
            System.Windows.Forms.Form window = (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(host.Window.Handle);
            watch.Interval = 5;
            watch.Tick += delegate
            {
                BannerScene scene = host.GetActiveScreen();
                // Scenes are compared by reference, so a scene is logged with its time only when a
                // different instance becomes active.
                if (scene != null && (shown.Count == 0 || shown[shown.Count - 1] != scene))
                {
                    shown.Add(scene);
                    times.Add(clock.Elapsed.TotalSeconds);
                }
                // The 60 s cap ends the run even if fewer than four scenes appear, and the count
                // assertion then fails.
                if (shown.Count == 4 || clock.Elapsed.TotalSeconds > 60)
                {
                    window.Close();
                }
            };
            watch.Start();
            host.Run();
        }

        // Slot 2 (two Local Update pages) in order, then the next track from the start.
        Assert.Equal(4, shown.Count);
        Assert.IsType<LocalForecastScreen>(shown[0]);
        Assert.IsType<ExtendedForecastScreen>(shown[1]);
        Assert.IsType<LocalUpdateScreen>(shown[2]);
        Assert.IsType<LocalForecastScreen>(shown[3]);
        Assert.NotSame(shown[0], shown[3]);
        Assert.Equal(2, ((LocalUpdateScreen)shown[2]).GetPageCount());
        // Each 0.5 s scene must last at least 0.45 s, which leaves room for the 5 ms polling.
        Assert.InRange(times[1] - times[0], 0.45, 5);
        // The Local Update scene has two pages at 0.4 s each, so 0.8 s is expected and at least
        // 0.75 s is required.
        Assert.InRange(times[2] - times[1], 0.45, 5);
        // A Local Update scene lasts its duration once a page.
        Assert.InRange(times[3] - times[2], 0.75, 5);
    }

    [Fact]
    public void FatalErrorWritesCrashFile()
    {
        WeatherScenario flavor = new WeatherScenario("Test");
        flavor.GetPrimaryItems()[0].Add(new WeatherProduct("Almanac", 1));
        // No page is active, so the start-up fails.
        WriteFiles(false, flavor);
        string crash = Path.Combine(folder, "crash.txt");
        // The assembly runs as its own process, so its crash handling cannot end the test run, and
        // crash.txt is written into folder, its working directory.
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(ScreenHost).Assembly.Location + "\"");
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        start.EnvironmentVariables["LANG"] = "en_US.UTF-8";
        using (Process simulator = Process.Start(start))
        {
            try
            {
                // The crash dialog stays up after the file is written.
                for (int i = 0; i < 600 && !(File.Exists(crash) && File.ReadAllText(crash).Contains("NullReferenceException")); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            finally
            {
                // The process is killed in finally because it stays up after writing the file;
                // WaitForExit lets it end before the file is read.
                simulator.Kill();
                simulator.WaitForExit();
            }
        }

        string[] lines = File.ReadAllLines(crash);
        Assert.StartsWith("v3Simulator ", lines[0]);
        Assert.Contains("System.NullReferenceException", lines[1]);
        Assert.Contains("Launcher.Main", File.ReadAllText(crash));
    }
}
