/*
 * Hosts PlaylistControl in a shown Form over a Slideshow set as TextUtil.Config and edits a song
 * through the control's named inputs. The checks then look at the QueueItem objects in that
 * profile rather than at the controls. The first test proves the edits reach the profile with a
 * serialize and deserialize round trip after the control is disposed. The second test plays a
 * preview and stops it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The playlist editor is made in code and shown in a form, so it needs a display (Xvfb).
public class PlaylistTests
{
    private static Control Find(Control parent, string name)
    {
        return parent.Controls.Find(name, true)[0];
    }

    [Fact]
    public void SongEditsInThePlaylistAreHeldByTheSavedProfile()
    {
        Slideshow profile = new Slideshow();
        TextUtil.Config = profile;
        DateSeries spring = profile.Seasons.Find(s => s.GetName() == "Spring");
        // b is added before a, yet the list shows names sorted, a first, so index 1 below is
        // b.mp3.
        profile.GetSeasonSongs(spring).Add(new QueueItem("C:\\Music\\b.mp3", null, 0));
        profile.GetSeasonSongs(spring).Add(new QueueItem("C:\\Music\\a.mp3", null, 0));
        ForecastSet flavor = profile.Sources[1];
        using (var form = new Form())
        using (var playlist = new PlaylistControl())
        {
            form.Controls.Add(playlist);
            form.Show();
            // Flavors are loaded before the season so that cbFlavor has titles to select.
            playlist.RefreshFlavors();
            playlist.SetSeason(spring);
            var songs = (ListBox)Find(playlist, "lbSongs");
            Assert.Equal(new[] { "a.mp3", "b.mp3" }, songs.Items.Cast<string>());

            songs.SelectedIndex = 1;
            ((Button)Find(playlist, "btnRemove")).PerformClick();
            // The edits that follow go to a.mp3, the only song left.
            songs.SelectedIndex = 0;
            ((ComboBox)Find(playlist, "cbFlavor")).SelectedItem = flavor.GetTitle();
            ((NumericUpDown)Find(playlist, "nudStart")).Value = 5000;
            ((TrackBar)Find(playlist, "tbVolume")).Value = 600;
            ((CheckBox)Find(playlist, "cbEnabled")).Checked = true;
        }

        // The round trip runs after the control is gone, so only what the profile itself holds
        // survives.
        Slideshow saved = Slideshow.Deserialize(profile.Serialize());
        QueueItem song = Assert.Single(saved.GetSeasonSongs(saved.Seasons.Find(s => s.GetName() == "Spring")));
        Assert.Equal("a.mp3", song.GetFileName());
        Assert.Equal(flavor.GetTitle(), song.GetFlavor().GetTitle());
        Assert.Equal(5000, song.GetStartPosition());
        Assert.Equal(600, song.GetVolume());
        Assert.True(song.GetEnabled());
    }

    [Fact]
    public void PreviewPlaysTheSongAtItsVolumeUntilStopped()
    {
        // The MCI stand-in takes a file of another kind as 128 kbit/s audio: 20 seconds here.
        string path = Path.Combine(Path.GetTempPath(), "preview.wma");
        // 320000 bytes at 128 kbit/s, which is 16000 bytes a second, give the 20 seconds.
        File.WriteAllBytes(path, new byte[320000]);
        Slideshow profile = new Slideshow();
        TextUtil.Config = profile;
        var song = new QueueItem(path, null, 5000);
        profile.GetSeasonSongs(profile.Seasons[0]).Add(song);
        using (var form = new Form())
        using (var playlist = new PlaylistControl())
        {
            form.Controls.Add(playlist);
            form.Show();
            playlist.RefreshFlavors();
            playlist.SetSeason(profile.Seasons[0]);
            ((ListBox)Find(playlist, "lbSongs")).SelectedIndex = 0;
            ((TrackBar)Find(playlist, "tbVolume")).Value = 600;

            ((Button)Find(playlist, "btnPreview")).PerformClick();
            // IsPlaying is true while the song plays.
            Assert.True(song.IsPlaying());
            // The player got the 600 set on the trackbar before the preview started.
            Assert.Equal(600, song.GetPlayerVolume());
            ((Button)Find(playlist, "btnStop")).PerformClick();
            Assert.False(song.IsPlaying());
        }
        // The file sits in the shared temp folder rather than a per-test one, so it is removed by
        // hand.
        File.Delete(path);
    }
}
