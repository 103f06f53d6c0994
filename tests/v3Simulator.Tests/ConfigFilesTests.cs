/*
 * Round-trips a page's settings and a season profile through their text forms and checks what
 * comes back: cities, map origin, view bounds and cropped map for a page; seasons, playlist
 * entries, selected crawl records, window placement and refresh for the profile. It also checks
 * that page text cut short or with its marker string changed throws FormatException, and that
 * Normalize puts the year's first of January back into Winter after it was removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

// The simulator rebuilds static tables (WeatherProduct's clip list) without locks, as it builds
// them on one thread, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A page of main.cfglist and the profile.dat text read back through the simulator's own parsers.
public class ConfigFilesTests
{
    [Fact]
    public void PageReadsBackWithItsCitiesAndMap()
    {
        PageSettings page = PageSettings.CreateDefault();
        for (int i = 0; i < 7; i++)
        {
            // Zone ids run "040" to "046", so each of the seven observation cities reads back
            // distinct.
            page.ObservationCities.Add(new Location("Obs" + i, "NY", "0" + (40 + i)));
        }
        page.RegionalCities.Add(new Location("Albany", "NY", "043"));
        page.RegionalCities.Add(new Location("Boston", "MA", "015"));
        // The home city repeats the first regional city, so equal locations in two lists must each
        // survive the text.
        page.HomeCity = new Location("Albany", "NY", "043");
        page.CurrentConditionsCity = new Location("Troy", "NY", "052");
        page.ExtendedTitle = "Albany";
        page.RegionalMapOrigin = new Point(20, 30);
        // The view bounds are set apart from the map origin, so both are checked on their own
        // after the read.
        page.ViewBounds = new Rectangle(1, 2, 640, 372);

        PageSettings back = PageSettings.Deserialize(page.Serialize());

        Assert.Equal("Default", back.Name);
        Assert.True(back.IsActive);
        Assert.Equal(new[] { "Obs0", "Obs1", "Obs2", "Obs3", "Obs4", "Obs5", "Obs6" }, back.ObservationCities.ConvertAll(c => c.GetCity()));
        Assert.Equal(new[] { "Albany", "Boston" }, back.RegionalCities.ConvertAll(c => c.GetCity()));
        Assert.Equal("015", back.RegionalCities[1].GetZoneId());
        // No travel city was added to the page, so the 24 expected come from CreateDefault.
        Assert.Equal(24, back.TravelCities.Count);
        Assert.Equal("Washington DC", back.TravelCities[23].GetCity());
        Assert.Equal("Albany", back.HomeCity.GetCity());
        Assert.Equal("NY", back.HomeCity.GetStateCode());
        Assert.Equal("Troy", back.CurrentConditionsCity.GetCity());
        // No backup city was set, so it must read back empty rather than null.
        Assert.True(back.CurrentConditionsBackupCity.IsEmpty());
        Assert.Equal("Albany", back.ExtendedTitle);
        Assert.Equal(new Rectangle(1, 2, 640, 372), back.ViewBounds);
        // The map origin crops the embedded regional map.
        Assert.Equal(new Point(20, 30), back.RegionalMapOrigin);
        Assert.Equal(new Size(640, 309), back.RegionalMap.Size);
    }

    [Fact]
    public void PageWithWrongFieldCountIsRefused()
    {
        string text = PageSettings.CreateDefault().Serialize();
        // Cutting the text just before "⁄ⁿ₣9=" drops that part and everything after it.
        Assert.Throws<FormatException>(() => PageSettings.Deserialize(text.Substring(0, text.IndexOf("⁄ⁿ₣9="))));
        // Replacing every "⁄ⁿ₣" with "|" changes how the text splits, so it must also be refused.
        Assert.Throws<FormatException>(() => PageSettings.Deserialize(text.Replace("⁄ⁿ₣", "|")));
    }

    [Fact]
    public void ProfileReadsBackWithSeasonsPlaylistAndCrawl()
    {
        SeasonSettings profile = new SeasonSettings();
        ReminderDates spring = profile.Seasons.Find(s => s.GetLabel() == "Spring");
        // The playlist item points at Members[3], so the parse must tie it back to a member of the
        // new profile.
        profile.GetOrAddEntries(spring).Add(new PlaybackItem("music/spring.mp3", profile.Members[3], 1500));
        profile.Records.Add(new[] { "first", "Crawl one" });
        profile.Records.Add(new[] { "second", "Crawl two" });
        profile.SelectedRecords.Add(profile.Records[1]);
        // A slot of two nulls that is not one of Records, written back as an empty slot.
        profile.SelectedRecords.Add(new string[2]);
        profile.WindowLocation = new Point(12, 34);
        profile.WindowSize = new Point(800, 600);
        profile.RefreshMinutes = 5;
        profile.Caption = "logo.png";
        profile.IsVisible = false;

        SeasonSettings back = SeasonSettings.Parse(profile.Serialize());

        Assert.Equal(profile.Seasons.ConvertAll(s => s.GetLabel()), back.Seasons.ConvertAll(s => s.GetLabel()));
        Assert.Equal(profile.Members.ConvertAll(m => m.GetLabel()), back.Members.ConvertAll(m => m.GetLabel()));
        List<PlaybackItem> songs = back.GetOrAddEntries(back.Seasons.Find(s => s.GetLabel() == "Spring"));
        Assert.Equal("music/spring.mp3", Assert.Single(songs).GetPath());
        // Assert.Same checks object identity: the parsed item's source is the parsed profile's own
        // Members[3], not a copy.
        Assert.Same(back.Members[3], songs[0].GetSource());
        // Winter got no entries, so GetOrAddEntries hands back an empty list.
        Assert.Empty(back.GetOrAddEntries(back.Seasons.Find(s => s.GetLabel() == "Winter")));
        // Selected crawl messages come back as the same records; -1 as an empty slot.
        Assert.Same(back.Records[1], back.SelectedRecords[0]);
        Assert.Equal("Crawl two", back.CrawlMessages[0][1]);
        Assert.Null(back.SelectedRecords[1][1]);
        // No selected crawl message reads back as none, not as one empty slot.
        Assert.Empty(SeasonSettings.Parse(new SeasonSettings().Serialize()).SelectedRecords);
        Assert.Equal(new Point(12, 34), back.WindowLocation);
        Assert.Equal(new Point(800, 600), back.WindowSize);
        // The value set through RefreshMinutes reads back through CrawlRotationMinutes, and
        // Caption through LogoPath.
        Assert.Equal(5, back.CrawlRotationMinutes);
        Assert.Equal("logo.png", back.LogoPath);
        Assert.False(back.IsVisible);
    }

    [Fact]
    public void ProfileNormalizeGivesWinterTheNewYear()
    {
        SeasonSettings profile = new SeasonSettings();
        ReminderDates winter = profile.Seasons.Find(s => s.GetLabel() == "Winter");
        // Removes this year's first of January from Winter, so the read-back profile starts
        // without it and only Normalize can restore it.
        winter.RemoveDate(new DateTime(DateTime.Now.Year, 1, 1));

        SeasonSettings back = SeasonSettings.Parse(profile.Serialize());
        back.Normalize();

        Assert.Contains(back.Seasons.Find(s => s.GetLabel() == "Winter").GetEntries(), e => e.GetDate() == new DateTime(DateTime.Now.Year, 1, 1));
    }
}
