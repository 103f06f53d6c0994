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
    public void OldWs4000ConfigImportsAsAPageConfig()
    {
        var old = new ConfigData();
        old.extTitle = "Metro Forecast";
        old.ccCity = new CityClass("Albany", "NY", "KALB", "052");
        old.homeCity = new CityClass("Schenectady", "NY", "KSCH", "054");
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

        PageConfig config = PageConfig.FromConfig(TextUtil.DeserializeFile<ConfigData>(path));

        Assert.Equal("Metro Forecast", config.Title);
        Assert.Equal("KALB", config.CurrentCity.GetStationId());
        // At most 10 regional cities are kept, dropping the first ones.
        Assert.Equal(10, config.RegionalCities.Count);
        Assert.Equal("City2", config.RegionalCities[0].GetCityName());
        // Observation and travel cities without a display name show their city name.
        Assert.Equal("Troy", config.ObservationCities[0].GetAlternateName());
        Assert.Equal(24, config.TravelCities.Count);
        // The nowcast follows the home city.
        Assert.EndsWith("№3=ny№4=054", config.WidgetSettings.ToSerialString());
        File.Delete(path);
    }
}
