/*
 * Checks two name rules. ConfigManagerControl accepts a config name only if it is new to the list
 * it was given and begins with a letter. InputForm enables OK only when its checker, here a
 * SeasonControl holding the default seasons, accepts the text.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

public class NameCheckTests
{
    [Fact]
    public void ConfigNamesMustBeNewAndStartWithALetter()
    {
        TextUtil.Configs = new List<PageConfig> { PageConfig.CreateDefault() };
        TextUtil.Settings = TextUtil.Configs[0];
        using (var manager = new ConfigManagerControl())
        {
            manager.SetConfigList(TextUtil.Configs);

            Assert.False(manager.IsValidName(string.Empty));
            // "Default" is the name of the list's only entry, so it is taken; "2nd" starts with a
            // digit, while "Metro 2" shows that digits and spaces are fine after the first letter.
            Assert.False(manager.IsValidName("Default"));
            Assert.False(manager.IsValidName("2nd"));
            Assert.True(manager.IsValidName("Metro 2"));
        }
    }

    [Fact]
    public void NameDialogEnablesOkOnlyForNamesItsCheckerAccepts()
    {
        TextUtil.Config = new Slideshow();
        using (var playlist = new PlaylistControl())
        using (var seasons = new SeasonControl())
        using (var dialog = new InputForm("New Season", "Type the name of the new season.", seasons))
        {
            seasons.SetPlaylistControl(playlist);
            seasons.SetSeasons(TextUtil.Config.Seasons);
            var input = (TextBox)dialog.Controls.Find("tbInput", true)[0];
            var ok = (Button)dialog.Controls.Find("btnOK", true)[0];

            input.Text = "Monsoon";
            Assert.True(ok.Enabled);
            Assert.Equal("Monsoon", dialog.GetInput());
            // Winter is one of a new Slideshow's seasons, so OK turns off again as the text
            // changes.
            input.Text = "Winter";
            Assert.False(ok.Enabled);
            input.Text = string.Empty;
            Assert.False(ok.Enabled);
        }
    }
}
