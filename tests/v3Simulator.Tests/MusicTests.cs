using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

// Music goes through VideoPlayer's MCI commands, which v3Simulator.exe.config maps to the winmm
// stand-in (stubs/winmm) built next to the test assembly.
public class MusicTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "music-" + Guid.NewGuid().ToString("N"));

    public MusicTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>A silent 8 kHz, 8-bit mono PCM WAV file of the given length.</summary>
    private string Wav(string name, int milliseconds)
    {
        int samples = 8 * milliseconds;
        string path = Path.Combine(folder, name);
        using (BinaryWriter writer = new BinaryWriter(File.Create(path), Encoding.ASCII))
        {
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + samples);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(8000);
            writer.Write(8000);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write("data".ToCharArray());
            writer.Write(samples);
            writer.Write(Enumerable.Repeat((byte)128, samples).ToArray());
        }
        return path;
    }

    [Fact]
    public void PlaybackItemPlaysPausesAndStops()
    {
        PlaybackItem item = new PlaybackItem(Wav("theme.wav", 60000), null, 2000);

        item.PlayFromStart();

        Assert.Equal(60000, item.GetLength());
        // IsPlaying reads true while the clip plays.
        Assert.True(item.IsPlaying());
        Assert.False(item.IsPaused());
        item.SetPaused(true);
        Assert.True(item.IsPaused());
        Assert.False(item.IsPlaying());
        item.SetPaused(false);
        Assert.True(item.IsPlaying());
        // The warning ticker ducks the music through the item's volume.
        item.SetPlayerVolume(300);
        Assert.Equal(300, item.GetPlayerVolume());
        item.StopAtEnd();
        Assert.True(item.IsAtEnd());
        Assert.False(item.IsPlaying());
        item.Release();
        Assert.Equal(-1, item.GetLength());
    }

    [Fact]
    public void ChainSwitchesToTheNextClipAtTheSameOffset()
    {
        PlaybackItem item = new PlaybackItem(Wav("first.wav", 60000), null, 1000);
        item.SetNext(new PlaybackItem(Wav("second.wav", 60000), null, 4000));
        item.PlayFromStart();
        Thread.Sleep(200);

        item.SyncWithNext(true);

        Assert.True(item.IsNextActive());
        Assert.True(item.IsAtEnd());
        item.SyncWithNext(false);
        Assert.True(item.IsPlaying());
        Assert.False(item.IsAtEnd());
        // Switching back released the next clip's player; the next switch opens it again.
        item.SyncWithNext(true);
        Assert.True(item.IsNextActive());
        item.Release();
    }

    [Fact]
    public void VideoFilesAreRefused()
    {
        string video = Path.Combine(folder, "intro.avi");
        File.WriteAllBytes(video, new byte[4096]);

        MediaException refused = Assert.Throws<MediaException>(() => new PlaybackItem(video, null, 0).Open());

        Assert.Equal("Cannot play video files.", refused.Message);
    }
}
