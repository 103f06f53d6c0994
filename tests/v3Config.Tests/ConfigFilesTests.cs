extern alias sim;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using WS4000;
using Xunit;

// The utility's files are relative to the current directory and its shared state is static, so
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigFilesTests
{
    [Fact]
    public void SavedConfigListAndProfileAreWhatTheSimulatorReads()
    {
        string previous = Directory.GetCurrentDirectory();
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        try
        {
            PageConfig metro = PageConfig.CreateDefault();
            metro.Name = "Metro";
            metro.Title = "Metro Forecast";
            metro.MapViewport = new Rectangle(100, 50, 640, 372);
            metro.CurrentCity = new LocationInfo("Albany", "NY", "052");
            metro.CurrentCity.SetStationId("KALB");
            Slideshow profile = new Slideshow();
            profile.IntervalSeconds = 7;
            profile.ImageCaption = "logo.png";

            TextUtil.SaveConfigList(new List<PageConfig> { new PageConfig { Name = "Other" }, metro });
            TextUtil.SaveProfile(profile);
            List<sim::PageSettings> pages = sim::DrawHelper.smethod_55();
            sim::SeasonSettings season = sim::DrawHelper.smethod_74();

            Assert.Equal(2, pages.Count);
            sim::PageSettings active = pages.Find(page => page.IsActive);
            Assert.Equal("Metro", active.Name);
            Assert.Equal("Metro Forecast", active.ExtendedTitle);
            Assert.Equal(metro.MapViewport, active.ViewBounds);
            Assert.Equal("KALB", active.CurrentConditionsCity.GetStationCode());
            Assert.Equal(24, active.TravelCities.Count);
            Assert.Equal(7, season.RefreshMinutes);
            Assert.Equal("logo.png", season.Caption);
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void OldWs4000ConfigImportsAsAPageConfig()
    {
        var old = new ConfigData();
        old.extTitle = "Metro Forecast";
        old.ccCity = new CityClass("Albany", "NY", "KALB", "052");
        old.obsCities.addCity(new CityClass("Troy", "NY", "KTRY", "053"));
        for (int i = 0; i < 12; i++)
        {
            old.regionalCities.addCity(new CityClass("City" + i, "NY", "KC0" + (i % 10), "05" + (i % 10)));
        }
        string path = Path.GetTempFileName();
        using (FileStream stream = File.Create(path))
        {
            new BinaryFormatter().Serialize(stream, old);
        }

        PageConfig config = PageConfig.FromConfig(TextUtil.smethod_48<ConfigData>(path));

        Assert.Equal("Metro Forecast", config.Title);
        Assert.Equal("KALB", config.CurrentCity.GetStationId());
        // At most 10 regional cities are kept, dropping the first ones.
        Assert.Equal(10, config.RegionalCities.Count);
        Assert.Equal("City2", config.RegionalCities[0].GetCityName());
        // Observation and travel cities without a display name show their city name.
        Assert.Equal("Troy", config.ObservationCities[0].GetAlternateName());
        Assert.Equal(24, config.TravelCities.Count);
        File.Delete(path);
    }

    [Fact]
    public void SavedV3ConfigFileIsNotReadableThroughTheHiddenString()
    {
        string path = Path.GetTempFileName();
        TextUtil.smethod_52(TextUtil.smethod_60(PageConfig.CreateDefault().Serialize()), path);

        // Not an old binary config, so the import falls back to the v3 parser, which needs the
        // separator from the string table that was not shipped.
        Assert.ThrowsAny<Exception>(() => TextUtil.smethod_48<ConfigData>(path));
        NotSupportedException error = Assert.Throws<NotSupportedException>(() => PageConfig.Parse(TextUtil.smethod_61(TextUtil.smethod_6(path))));
        Assert.Contains("1621", error.Message);
        File.Delete(path);
    }
}
