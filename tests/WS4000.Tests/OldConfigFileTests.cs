/*
 * Writes a ConfigData holding a title, a current-conditions city and two regional cities with a
 * BinaryFormatter, reads it back, and checks the values and how the city lists index and remove.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using WS4000;
using Xunit;

public class OldConfigFileTests
{
    // Written and read back with a BinaryFormatter, as Startup.writeFile/loadFile do and as
    // v3Config's import of an old config reads it.
    private static ConfigData RoundTrip(ConfigData config)
    {
        using (var stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, config);
            // Rewinds the stream, so Deserialize starts at its first byte and not at the end the
            // write left.
            stream.Position = 0;
            // Only the read sets ConfigFileBinder; the write uses the formatter's default type
            // names.
            return (ConfigData)new BinaryFormatter { Binder = new ConfigFileBinder() }.Deserialize(stream);
        }
    }

    [Fact]
    public void ConfigWithCitiesSurvivesTheFile()
    {
        var config = new ConfigData();
        config.extTitle = "Metro Forecast";
        config.ccCity = new CityClass("Albany", "NY", "KALB", "052");
        config.regionalCities.addCity(new CityClass("Boston", "MA", "KBOS", "015"));
        config.regionalCities.addCity(new CityClass("Hartford", "CT", "KHFD", "004"));

        ConfigData read = RoundTrip(config);

        Assert.Equal("Metro Forecast", read.extTitle);
        Assert.Equal("KALB", read.ccCity.ASOS_ID);
        // last() gives the last index and not the count: two cities added, so 1.
        Assert.Equal(1, read.regionalCities.last());
        Assert.Equal("Hartford", read.regionalCities.getCity(1).Name);
        // No travel city was added, so the 24 the test expects come with a new ConfigData.
        Assert.Equal(23, read.travelCities.last());
        Assert.Equal("Washington DC", read.travelCities.getCity(23).Name);

        // Removing index 0 shifts Hartford down to index 0, and last() drops to 0.
        read.regionalCities.removeCity(0);
        Assert.Equal("Hartford", read.regionalCities.getCity(0).Name);
        Assert.Equal(0, read.regionalCities.last());
    }
}
