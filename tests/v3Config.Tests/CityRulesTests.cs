/*
 * Tests v3Config's city editors and its travel-city rules. The editors are filled from
 * LocationInfo objects, changed through child controls looked up by name, then validated and saved
 * back into those objects; the 14-character cut is tested on PageConfig alone.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The editors are made in code and shown in a form, so they need a display (Xvfb).
public class CityRulesTests
{
    private static Control Find(Control parent, string name)
    {
        // Searches all descendants and takes the first match; a missing name throws
        // IndexOutOfRangeException instead of returning null.
        return parent.Controls.Find(name, true)[0];
    }

    [Fact]
    public void CityNeedsAFourCharacterAsosIdAndMayLeaveItsDisplayNameBlank()
    {
        var city = new LocationInfo("Albany", "NY", "052");
        city.SetStationId("KALB");
        using (var editor = new LdlCityControl())
        {
            editor.SetCity(city);
            // The display name is left blank; after Save the alternate name is expected to be the
            // city name, "Albany".
            Find(editor, "tbDisplayName").Text = string.Empty;
            Control asos = Find(editor, "tbASOS");

            // Three characters fail validation and four pass.
            asos.Text = "KAL";
            Assert.False(editor.IsValid());
            asos.Text = "KALB";
            Assert.True(editor.IsValid());
            editor.Save();
            Assert.Equal("Albany", city.GetAlternateName());
        }
    }

    [Fact]
    public void TravelCityNeedsADisplayNameAndIsListedByItAfterSaving()
    {
        CloneableList<LocationInfo> cities = PageConfig.CreateDefault().TravelCities;
        LocationInfo boston = cities.Find(c => c.GetCityName() == "Boston");
        using (var form = new Form())
        using (var manager = new TCFCityManager())
        {
            form.Controls.Add(manager);
            form.Show();
            manager.LoadItems(cities);
            manager.SetSelectedItem(boston);
            var editor = (CityControl)Find(manager, "tcfCityControl1");
            var name = (TextBox)Find(editor, "tbDisplayName");

            // Unlike the LDL editor, a blank display name is invalid here.
            name.Text = string.Empty;
            Assert.False(editor.IsValid());
            name.Text = "Logan";
            Assert.True(editor.IsValid());
            ((Button)Find(editor, "btnSave")).PerformClick();

            // Saving sets both the city name and the alternate name to the display name.
            Assert.Equal("Logan", boston.GetCityName());
            Assert.Equal("Logan", boston.GetAlternateName());
            // Listed by the display name alone, without the state.
            Assert.Contains("Logan", ((ListBox)Find(manager, "lbCities")).Items.Cast<string>());
        }
    }

    [Fact]
    public void TravelCityNamesAreCutTo14Characters()
    {
        PageConfig config = PageConfig.CreateDefault();
        config.TravelCities[0].SetAlternateName("Atlanta Hartsfield");

        config.NormalizeTravelCities();

        // "Atlanta Hartsfield" has 18 characters and keeps its first 14, "Atlanta Hartsf";
        // "Boston", at 6, is left unchanged.
        Assert.Equal("Atlanta Hartsf", config.TravelCities[0].GetAlternateName());
        Assert.Equal("Boston", config.TravelCities[1].GetAlternateName());
    }
}
