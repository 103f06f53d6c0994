/*
 * Drives ConfigWindow through its named controls the way a user would, then checks what the edits
 * left behind: the static TextUtil settings, the static RadarLayer bounds, and the files that the
 * simulator assembly, reached through the sim alias, reads back. Each test gets a fresh temporary
 * folder as its current directory. The constructor resets the shared statics so no test sees
 * another's config. Small helpers find controls, select tab pages and enter text, and WaitFor
 * pumps messages while background work runs. Tests that need web replies start a FeedServer over
 * the folder's feed subfolder, which Dispose stops before restoring the directory and deleting the
 * folder.
 */
extern alias sim;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Feed;
using Xunit;

// The main window driven in code, as Startup runs it, in a folder of its own (it saves main.cfglist
// and profile.dat into the current directory). It needs a display (Xvfb).
public class ConfigWindowTests : IDisposable
{
    /// <summary>
    /// Field initialisers run before the constructor body, so this holds the directory from before
    /// the switch, and Dispose can return to it.
    /// </summary>
    private readonly string previous = Directory.GetCurrentDirectory();
    /// <summary>
    /// The Guid in "N" form gives every instance its own folder, and xUnit builds one instance per
    /// test.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "cfgwin-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Stays null unless the test calls StartFeed, which is why Dispose checks it.
    /// </summary>
    private FeedServer feed;

    public ConfigWindowTests()
    {
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        // What Startup loads on a first run.
        TextUtil.Configs = new List<PageConfig> { PageConfig.CreateDefault() };
        // Settings is the same object as the list's first entry, so edits made through Settings
        // are also the list's.
        TextUtil.Settings = TextUtil.Configs[0];
        TextUtil.Config = new Slideshow();
        TextUtil.Config.EnsureDefaults();
        // RadarLayer bounds are static and outlive a test; clearing them keeps the radar test's
        // bounds assertion from seeing an earlier test's value.
        RadarLayer.SetBounds(Rectangle.Empty);
    }

    public void Dispose()
    {
        if (feed != null)
        {
            feed.Stop();
        }
        // Leaving the folder first matters on Windows, where a process's current directory can't
        // be deleted.
        Directory.SetCurrentDirectory(previous);
        Directory.Delete(folder, true);
    }

    private static Control Find(Control parent, string name)
    {
        // Searches all descendants and takes the first match; an unknown name throws
        // IndexOutOfRangeException rather than returning null.
        return parent.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Shows the tab page, as a click on its tab does: a button on a hidden page can't be clicked.
    /// </summary>
    private static void ShowPage(Form window, string page)
    {
        ((TabControl)Find(window, "tabControl1")).SelectedTab = (TabPage)Find(window, page);
    }

    private static void Type(Control parent, string name, string text)
    {
        // Setting Text raises TextChanged when the value changes, the same event typing raises, so
        // the window's change tracking sees it.
        Find(parent, name).Text = text;
    }

    /// <summary>
    /// Runs the window's messages until the button is enabled again (the background work ended).
    /// </summary>
    private static void WaitFor(Button button)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!button.Enabled && watch.Elapsed.TotalSeconds < 60)
        {
            // Without DoEvents nothing queued for this UI thread runs while the loop sleeps, so an
            // update that re-enables the button through the message queue could not arrive before
            // the 60-second cap.
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        // On a timeout the failure message is the status label's text, which shows where the work
        // stopped.
        Assert.True(button.Enabled, button.FindForm().Controls.Find("lblStatus", true)[0].Text);
    }

    private void Serve(string path, byte[] data)
    {
        string file = Path.Combine(folder, "feed", path);
        // Paths with forward slashes combine fine, and parent folders are made first so nested
        // reply paths can be written.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
    }

    private void StartFeed()
    {
        Directory.CreateDirectory(Path.Combine(folder, "feed"));
        feed = FeedServer.Start(18048, Path.Combine(folder, "feed"));
    }

    [Fact]
    public void EditsMadeInTheWindowAreSavedOnCloseForTheSimulator()
    {
        TextUtil.Configs.Add(new PageConfig { Name = "Other" });
        using (ConfigWindow window = new ConfigWindow())
        {
            // Showing the window creates its controls; PerformClick does nothing for a control
            // that can't be selected, and a hidden one can't be.
            window.Show();
            ShowPage(window, "tpCities");
            Control home = Find(window, "homeCityControl1");
            Type(home, "tbDisplayName", "Albany");
            Type(home, "tbASOS", "KALB");
            Type(home, "tbCity", "Albany");
            Type(home, "tbState", "NY");
            Type(home, "tbZone", "052");
            ((Button)Find(home, "btnSave")).PerformClick();
            // The office, county, title and crawl boxes are window-level, outside the home city
            // control; office and county come back below as the home city's time zone and county
            // code.
            Type(window, "tbOffice", "ALY");
            Type(window, "tbCounty", "001");
            Type(window, "tbTitle", "Capital Region");
            Type(window, "tbCrawl2", "Welcome to the Capital Region");
            ((NumericUpDown)Find(window, "nudRotation")).Value = 5;
            // Nothing has been validated, yet Close must still save, as the file checks below
            // require.
            Assert.True(window.HasUnvalidatedChanges());
            window.Close();
        }

        // Read with the simulator's own readers after the window is disposed, so the test checks
        // the written files and not the window's memory.
        List<sim::PageSettings> pages = sim::DrawHelper.ReadConfigList();
        sim::PageSettings page = pages.Find(p => p.IsActive);
        sim::SeasonSettings profile = sim::DrawHelper.ReadProfile();
        // Two pages: the default from the constructor and "Other".
        Assert.Equal(2, pages.Count);
        Assert.Equal("Capital Region", page.ExtendedTitle);
        Assert.Equal("Albany", page.HomeCity.GetCity());
        Assert.Equal("ALY", page.HomeCity.GetTimeZone());
        Assert.Equal("001", page.HomeCity.GetCountyCode());
        // The overlay is serialized only after ConfigureFrom is given the saved home city; it must
        // end with the state, now lower case, and the zone typed above.
        sim::WeatherWarning.ConfigureFrom(page.HomeCity);
        Assert.EndsWith("№3=ny№4=052", page.Overlay.Serialize());
        // The 5 set in nudRotation is saved as the profile's refresh minutes, and tbCrawl2's text
        // as the second message of the second crawl list.
        Assert.Equal(5, profile.RefreshMinutes);
        Assert.Equal("Welcome to the Capital Region", profile.CrawlMessages[1][1]);
        Assert.Equal(10, TextUtil.LoadProfile().Selections.Count);
    }

    [Fact]
    public void SwitchingConfigShowsItsCitiesAndDropsUnvalidatedEdits()
    {
        PageConfig other = new PageConfig { Name = "Other" };
        other.AlmanacCity.SetDistrictCode("BOX");
        TextUtil.Configs.Add(other);
        using (ConfigWindow window = new ConfigWindow())
        {
            window.Show();
            // Reload runs first, then Settings points at the other config; ReloadFromProfile is
            // what puts that config's values in the boxes, so tbOffice shows its district code
            // BOX.
            window.Reload();
            TextUtil.Settings = other;
            window.ReloadFromProfile();

            Assert.Equal("BOX", Find(window, "tbOffice").Text);
            // Values loaded by the reload do not count as unvalidated edits.
            Assert.False(window.HasUnvalidatedChanges());
        }
    }

    [Fact]
    public void PickedAreasComeBackIntoTheNextWindowAndTheRadarAreaMustBeApplied()
    {
        // Not disposed here: the second window is built from it and takes its pending map pick.
        ConfigWindow first = new ConfigWindow();
        first.Show();
        ShowPage(first, "tpMaps");
        ((Button)Find(first, "btnRadarArea")).PerformClick();
        // The click only marks a picker as pending; the test takes the RegionPickerGame itself and
        // sets the box.
        Assert.True(first.IsOpeningMapPicker());
        Microsoft.Xna.Framework.Vector2 radar;
        using (RegionPickerGame picker = first.GetMapPickerRequest())
        {
            picker.SetMapBounds(new Microsoft.Xna.Framework.Rectangle(3, 2, 1, 1));
            radar = picker.GetScaledBoxPosition();
        }
        ConfigWindow second = new ConfigWindow(first);
        second.Show();

        // Building the next window from the first applies the picked position as the radar bounds,
        // at the fixed 640 × 372 size.
        Assert.Equal(new Rectangle((int)radar.X, (int)radar.Y, 640, 372), RadarLayer.GetBounds());
        // A new radar area counts as unvalidated until the validate and apply steps below.
        Assert.True(second.HasUnvalidatedChanges());
        Button validate = (Button)Find(second, "btnValidate");
        validate.PerformClick();
        WaitFor(validate);
        // Validation ends by asking for the radar to be applied, quoting the button's caption.
        Assert.Contains("\"Apply Radar Changes\"", Find(second, "lblStatus").Text);
        ((Button)Find(second, "btnApplyRadar")).PerformClick();
        // Applying copies the bounds into the config's viewport and loads the radar layer images
        // and the primary radar.
        Assert.Equal(RadarLayer.GetBounds(), TextUtil.Settings.MapViewport);
        Assert.True(RadarLayer.HasLayerImages());
        Assert.NotNull(TextUtil.Settings.PrimaryRadar);

        ((Button)Find(second, "btnRegionalMap")).PerformClick();
        Microsoft.Xna.Framework.Vector2 map;
        using (RegionPickerGame picker = second.GetMapPickerRequest())
        {
            picker.SetMapBounds(new Microsoft.Xna.Framework.Rectangle(5, 4, 1, 1));
            map = picker.GetScaledBoxPosition();
        }
        // The third window takes the regional pick from the second: the point becomes the map
        // origin, the map is 640 × 309, and no picker is pending any more.
        using (ConfigWindow third = new ConfigWindow(second))
        {
            Assert.Equal(new Point((int)map.X, (int)map.Y), TextUtil.Settings.RegionalMapOrigin);
            Assert.Equal(new Size(640, 309), TextUtil.Settings.RegionalMap.Size);
            Assert.False(third.IsOpeningMapPicker());
        }
    }

    [Fact]
    public void ValidationNamesTheCityTheServicesHaveNoDataFor()
    {
        // Every field that validation reads is filled, so the failure can only come from the
        // services.
        PageConfig config = TextUtil.Settings;
        RadarLayer.SetBounds(config.MapViewport = new Rectangle(100, 50, 640, 372));
        config.RegionalMap = new Bitmap(640, 309);
        config.Outlook = new ThirtyDayOutlook(new Rectangle(0, 0, 10, 10));
        config.CurrentCity = new LocationInfo("Albany", "NY", "052");
        config.CurrentCity.SetStationId("KALB");
        config.CurrentBackupCity = new LocationInfo("Schenectady", "NY", "053");
        config.CurrentBackupCity.SetStationId("KSCH");
        config.AlmanacCity = new LocationInfo("Albany", "NY", "052");
        config.AlmanacCity.SetDistrictCode("ALY");
        config.AlmanacCity.SetCountyId("001");
        config.RegionalCities.Add(config.CurrentBackupCity.CreateCopy());
        for (int i = 0; i < 7; i++)
        {
            config.ObservationCities.Add(config.CurrentCity.CreateCopy());
        }
        // The feed folder stays empty, so every request gets a 404.
        StartFeed();
        using (ConfigWindow window = new ConfigWindow())
        {
            window.Show();
            Button validate = (Button)Find(window, "btnValidate");
            validate.PerformClick();
            WaitFor(validate);

            string status = Find(window, "lblStatus").Text;
            // The current-conditions city is the one the failure names, carrying the 404 from the
            // first request.
            Assert.StartsWith("Validation failed: Validating Current Conditions City Albany, NY: ", status);
            Assert.Contains("404", status);
        }
    }

    [Fact]
    public void OutlookFromTheServiceIsKeptInTheConfig()
    {
        StartFeed();
        Serve("products/predictions/30day/index.html", Encoding.ASCII.GetBytes("<table><tr><td><center><b><font size=\"3\">OFFICIAL Forecasts</font></b></center></td></tr><tr><td><center><b><font size=\"5\">January 2027</font></b></center></td></tr>"
            + "<img src=\"/products/predictions/30day/off14_temp.gif\"><img src=\"/products/predictions/30day/off14_prcp.gif\"></table>"));
        // Both images are one colour throughout, so wherever the 20 × 20 sample area falls it
        // reads only that colour, scored above normal for temperature and below normal for
        // precipitation.
        Serve("products/predictions/30day/off14_temp.gif", Filled(Color.FromArgb(0xe7, 0xb1, 0x68)));
        Serve("products/predictions/30day/off14_prcp.gif", Filled(Color.FromArgb(0x4f, 0x2f, 0x2f)));
        using (ConfigWindow window = new ConfigWindow())
        {
            window.Show();
            ShowPage(window, "tpMaps");
            ((NumericUpDown)Find(window, "nudOutlookWidth")).Value = 20;
            ((NumericUpDown)Find(window, "nudOutlookHeight")).Value = 20;
            Button outlook = (Button)Find(window, "btnOutlook");
            outlook.PerformClick();
            WaitFor(outlook);

            // Once the button's background work ends, the label shows the result and the config's
            // outlook holds it.
            Assert.Contains("Temperatures: Above normal", Find(window, "lblOutlook").Text);
            Assert.Equal("Above normal", TextUtil.Settings.Outlook.GetTemperatureOutlook());
            Assert.Equal("Below normal", TextUtil.Settings.Outlook.GetPrecipitationOutlook());
        }
    }

    private static byte[] Filled(Color color)
    {
        // A 50 × 50 image cleared to one colour and encoded as PNG.
        using (Bitmap bitmap = new Bitmap(50, 50))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (MemoryStream stream = new MemoryStream())
        {
            graphics.Clear(color);
            bitmap.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }
}
