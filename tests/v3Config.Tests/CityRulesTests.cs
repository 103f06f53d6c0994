using System.Windows.Forms;
using Xunit;

public class CityRulesTests
{
    [Fact]
    public void ObservationCityNeedsAFourCharacterAsosId()
    {
        using (var control = new LOCityControl())
        {
            control.SetCity(new LocationInfo("Albany", "NY", "052"));
            var asos = (TextBox)control.Controls["tbASOS"];

            asos.Text = "KAL";
            Assert.False(control.IsValid());
            asos.Text = "KALB";
            Assert.True(control.IsValid());
        }
    }

    [Fact]
    public void TravelCityNamesAreCutTo14Characters()
    {
        PageConfig config = PageConfig.CreateDefault();
        config.TravelCities[0].SetAlternateName("Atlanta Hartsfield");

        config.NormalizeTravelCities();

        Assert.Equal("Atlanta Hartsf", config.TravelCities[0].GetAlternateName());
        Assert.Equal("Boston", config.TravelCities[1].GetAlternateName());
    }
}
