/*
 * Serves textures cut out of one embedded resource blob: each name is looked up in a fixed
 * offset/length table, and its bytes are decoded into a Texture2D on first request. Before
 * GetTexture can work, TargetDevice, SetAssembly and SetResourceName must all be set. The resource
 * stream is then opened lazily and stays open, shared by every load, until CloseStream. Each load
 * seeks that stream, copies the range through a 4096-byte buffer into one reused MemoryStream and
 * decodes from it, and the result is cached on the table entry until DisposeTextures.
 * ExportGfxImages builds a blob and table lines from PNG files, and ExtractAllTextures writes
 * every entry back out as a file.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// All members are static, so the table, the stream, the buffers and the cached textures are shared
/// by every caller in the process.
/// </summary>
internal sealed class EmbeddedTextureLoader
{
    /// <summary>
    /// Keyed by exact, case-sensitive name. The values are mutable and also hold the decoded
    /// texture, so this table doubles as the texture cache.
    /// </summary>
    private static Dictionary<string, TextureEntry> textures = new Dictionary<string, TextureEntry>();
    /// <summary>
    /// Null until the first load or extraction opens it. CloseStream resets it to null so that the
    /// next GetTexture reopens it.
    /// </summary>
    private static Stream resourceStream = null;
    /// <summary>
    /// Holds only the most recent texture's bytes, because each LoadIntoBuffer resizes it to that
    /// entry's length and overwrites it; it must be consumed before the next load.
    /// </summary>
    private static MemoryStream textureBuffer = new MemoryStream();
    private static Assembly resourceAssembly = null;
    private static string resourceName = null;
    /// <summary>
    /// Chunk buffer for copies. Its 4096 length matches the 0x1000 cap in LoadIntoBuffer, which
    /// must not exceed it.
    /// </summary>
    private static byte[] readBuffer = new byte[4096];
    /// <summary>
    /// Must be set before GetTexture, which throws otherwise; every texture is created on this
    /// device.
    /// </summary>
    public static GraphicsDevice TargetDevice = null;

    /// <summary>
    /// Each entry is a byte offset and length into the blob. Entries follow each other with no
    /// gaps, so each offset equals the previous offset plus its length. For example, Almanac/first
    /// is 0 + 4369, so Almanac/full starts at 4369. RegionalIcons/Config, listed first, comes after
    /// RegionalIcons/WindySunny (1403537 + 9923 = 1413460) and ends the blob at 1428538 bytes. Keys
    /// are case-sensitive, so "Thundersnow" and "ThunderSnow" are different keys.
    /// Adding a key twice throws inside the static constructor, and then the type cannot be used at
    /// all.
    /// </summary>
    static EmbeddedTextureLoader()
    {
        textures.Add("RegionalIcons/Config", new TextureEntry(1413460L, 15078L));
        textures.Add("Almanac/first", new TextureEntry(0L, 4369L));
        textures.Add("Almanac/full", new TextureEntry(4369L, 4766L));
        textures.Add("Almanac/last", new TextureEntry(9135L, 4403L));
        textures.Add("Almanac/new", new TextureEntry(13538L, 4680L));
        textures.Add("CurrentConditionsIcons/BlowSnow", new TextureEntry(18218L, 5020L));
        textures.Add("CurrentConditionsIcons/Clear0", new TextureEntry(23238L, 3851L));
        textures.Add("CurrentConditionsIcons/Clear1", new TextureEntry(27089L, 7358L));
        textures.Add("CurrentConditionsIcons/Cloudy", new TextureEntry(34447L, 3917L));
        textures.Add("CurrentConditionsIcons/Fog", new TextureEntry(38364L, 4126L));
        textures.Add("CurrentConditionsIcons/FreezingRain", new TextureEntry(42490L, 4949L));
        textures.Add("CurrentConditionsIcons/Haze0", new TextureEntry(47439L, 4061L));
        textures.Add("CurrentConditionsIcons/Haze1", new TextureEntry(51500L, 8049L));
        textures.Add("CurrentConditionsIcons/Mix", new TextureEntry(59549L, 6480L));
        textures.Add("CurrentConditionsIcons/MostlyCloudy0", new TextureEntry(66029L, 4586L));
        textures.Add("CurrentConditionsIcons/MostlyCloudy1", new TextureEntry(70615L, 5770L));
        textures.Add("CurrentConditionsIcons/PartlyCloudy0", new TextureEntry(76385L, 4061L));
        textures.Add("CurrentConditionsIcons/PartlyCloudy1", new TextureEntry(80446L, 5973L));
        textures.Add("CurrentConditionsIcons/Rain", new TextureEntry(86419L, 4733L));
        textures.Add("CurrentConditionsIcons/RainSnow", new TextureEntry(91152L, 7100L));
        textures.Add("CurrentConditionsIcons/Showers", new TextureEntry(98252L, 4980L));
        textures.Add("CurrentConditionsIcons/Sleet", new TextureEntry(103232L, 3552L));
        textures.Add("CurrentConditionsIcons/SleetIce", new TextureEntry(106784L, 6414L));
        textures.Add("CurrentConditionsIcons/SleetRain", new TextureEntry(113198L, 6440L));
        textures.Add("CurrentConditionsIcons/SleetSnow", new TextureEntry(119638L, 4756L));
        textures.Add("CurrentConditionsIcons/Snow", new TextureEntry(124394L, 5514L));
        textures.Add("CurrentConditionsIcons/SnowIce", new TextureEntry(129908L, 7714L));
        textures.Add("CurrentConditionsIcons/SnowShowers", new TextureEntry(137622L, 4402L));
        textures.Add("CurrentConditionsIcons/Thunder", new TextureEntry(142024L, 4564L));
        textures.Add("CurrentConditionsIcons/Thundersnow", new TextureEntry(146588L, 5102L));
        textures.Add("CurrentConditionsIcons/TStorm", new TextureEntry(151690L, 6196L));
        textures.Add("CurrentConditionsIcons/WindySnow", new TextureEntry(157886L, 5020L));
        // The numeric folder segment is part of the key, so callers pass the full path such as
        // "CurrentConditionsIcons/0491/Rain". Equal lengths do not mean shared bytes: 0491/Clear0
        // and 0491/Clear1 both hold 18241 bytes, but at 170135 and 188376.
        textures.Add("CurrentConditionsIcons/0491/BlowSnow", new TextureEntry(162906L, 7229L));
        textures.Add("CurrentConditionsIcons/0491/Clear0", new TextureEntry(170135L, 18241L));
        textures.Add("CurrentConditionsIcons/0491/Clear1", new TextureEntry(188376L, 18241L));
        textures.Add("CurrentConditionsIcons/0491/Cloudy", new TextureEntry(206617L, 4919L));
        textures.Add("CurrentConditionsIcons/0491/Fog", new TextureEntry(211536L, 5137L));
        textures.Add("CurrentConditionsIcons/0491/FreezingRain", new TextureEntry(216673L, 14898L));
        textures.Add("CurrentConditionsIcons/0491/Haze0", new TextureEntry(231571L, 15387L));
        textures.Add("CurrentConditionsIcons/0491/Haze1", new TextureEntry(246958L, 15387L));
        textures.Add("CurrentConditionsIcons/0491/Mix", new TextureEntry(262345L, 17355L));
        textures.Add("CurrentConditionsIcons/0491/MostlyCloudy0", new TextureEntry(279700L, 14835L));
        textures.Add("CurrentConditionsIcons/0491/MostlyCloudy1", new TextureEntry(294535L, 14835L));
        textures.Add("CurrentConditionsIcons/0491/PartlyCloudy0", new TextureEntry(309370L, 15387L));
        textures.Add("CurrentConditionsIcons/0491/PartlyCloudy1", new TextureEntry(324757L, 15387L));
        textures.Add("CurrentConditionsIcons/0491/Rain", new TextureEntry(340144L, 12762L));
        textures.Add("CurrentConditionsIcons/0491/RainSnow", new TextureEntry(352906L, 18018L));
        textures.Add("CurrentConditionsIcons/0491/Showers", new TextureEntry(370924L, 12316L));
        textures.Add("CurrentConditionsIcons/0491/Sleet", new TextureEntry(383240L, 4371L));
        textures.Add("CurrentConditionsIcons/0491/SleetIce", new TextureEntry(387611L, 18264L));
        textures.Add("CurrentConditionsIcons/0491/SleetRain", new TextureEntry(405875L, 15880L));
        textures.Add("CurrentConditionsIcons/0491/SleetSnow", new TextureEntry(421755L, 6777L));
        textures.Add("CurrentConditionsIcons/0491/Snow", new TextureEntry(428532L, 8311L));
        textures.Add("CurrentConditionsIcons/0491/SnowIce", new TextureEntry(436843L, 21783L));
        textures.Add("CurrentConditionsIcons/0491/SnowShowers", new TextureEntry(458626L, 6051L));
        textures.Add("CurrentConditionsIcons/0491/Thunder", new TextureEntry(464677L, 5922L));
        textures.Add("CurrentConditionsIcons/0491/ThunderSnow", new TextureEntry(470599L, 7039L));
        textures.Add("CurrentConditionsIcons/0491/TStorm", new TextureEntry(477638L, 14357L));
        textures.Add("CurrentConditionsIcons/0491/WindySnow", new TextureEntry(491995L, 8311L));
        textures.Add("CurrentConditionsIcons/0591/BlowSnow", new TextureEntry(500306L, 7229L));
        textures.Add("CurrentConditionsIcons/0591/Clear0", new TextureEntry(507535L, 4866L));
        textures.Add("CurrentConditionsIcons/0591/Clear1", new TextureEntry(512401L, 18277L));
        textures.Add("CurrentConditionsIcons/0591/Cloudy", new TextureEntry(530678L, 4919L));
        textures.Add("CurrentConditionsIcons/0591/Fog", new TextureEntry(535597L, 5137L));
        textures.Add("CurrentConditionsIcons/0591/FreezingRain", new TextureEntry(540734L, 14898L));
        textures.Add("CurrentConditionsIcons/0591/Haze0", new TextureEntry(555632L, 5342L));
        textures.Add("CurrentConditionsIcons/0591/Haze1", new TextureEntry(560974L, 18277L));
        textures.Add("CurrentConditionsIcons/0591/Mix", new TextureEntry(579251L, 17355L));
        textures.Add("CurrentConditionsIcons/0591/MostlyCloudy0", new TextureEntry(596606L, 5742L));
        textures.Add("CurrentConditionsIcons/0591/MostlyCloudy1", new TextureEntry(602348L, 14895L));
        textures.Add("CurrentConditionsIcons/0591/PartlyCloudy0", new TextureEntry(617243L, 5342L));
        textures.Add("CurrentConditionsIcons/0591/PartlyCloudy1", new TextureEntry(622585L, 15269L));
        textures.Add("CurrentConditionsIcons/0591/Rain", new TextureEntry(637854L, 12762L));
        textures.Add("CurrentConditionsIcons/0591/RainSnow", new TextureEntry(650616L, 18018L));
        textures.Add("CurrentConditionsIcons/0591/Showers", new TextureEntry(668634L, 12316L));
        textures.Add("CurrentConditionsIcons/0591/Sleet", new TextureEntry(680950L, 4371L));
        textures.Add("CurrentConditionsIcons/0591/SleetIce", new TextureEntry(685321L, 18264L));
        textures.Add("CurrentConditionsIcons/0591/SleetRain", new TextureEntry(703585L, 15880L));
        textures.Add("CurrentConditionsIcons/0591/SleetSnow", new TextureEntry(719465L, 6777L));
        textures.Add("CurrentConditionsIcons/0591/Snow", new TextureEntry(726242L, 8311L));
        textures.Add("CurrentConditionsIcons/0591/SnowIce", new TextureEntry(734553L, 21783L));
        textures.Add("CurrentConditionsIcons/0591/SnowShowers", new TextureEntry(756336L, 6051L));
        textures.Add("CurrentConditionsIcons/0591/Thunder", new TextureEntry(762387L, 5956L));
        textures.Add("CurrentConditionsIcons/0591/Thundersnow", new TextureEntry(768343L, 7325L));
        textures.Add("CurrentConditionsIcons/0591/TStorm", new TextureEntry(775668L, 14691L));
        textures.Add("CurrentConditionsIcons/0591/WindySnow", new TextureEntry(790359L, 8311L));
        textures.Add("CurrentConditionsIcons/0791/BlowSnow", new TextureEntry(798670L, 5523L));
        textures.Add("CurrentConditionsIcons/0791/Clear0", new TextureEntry(804193L, 4195L));
        textures.Add("CurrentConditionsIcons/0791/Clear1", new TextureEntry(808388L, 10964L));
        textures.Add("CurrentConditionsIcons/0791/Cloudy", new TextureEntry(819352L, 4315L));
        textures.Add("CurrentConditionsIcons/0791/Fog", new TextureEntry(823667L, 4424L));
        textures.Add("CurrentConditionsIcons/0791/FreezingRain", new TextureEntry(828091L, 7676L));
        textures.Add("CurrentConditionsIcons/0791/Haze0", new TextureEntry(835767L, 4502L));
        textures.Add("CurrentConditionsIcons/0791/Haze1", new TextureEntry(840269L, 8683L));
        textures.Add("CurrentConditionsIcons/0791/Mix", new TextureEntry(848952L, 9755L));
        textures.Add("CurrentConditionsIcons/0791/MostlyCloudy0", new TextureEntry(858707L, 4961L));
        textures.Add("CurrentConditionsIcons/0791/MostlyCloudy1", new TextureEntry(863668L, 7642L));
        textures.Add("CurrentConditionsIcons/0791/PartlyCloudy0", new TextureEntry(871310L, 4502L));
        textures.Add("CurrentConditionsIcons/0791/PartlyCloudy1", new TextureEntry(875812L, 8683L));
        textures.Add("CurrentConditionsIcons/0791/Rain", new TextureEntry(884495L, 7272L));
        textures.Add("CurrentConditionsIcons/0791/RainSnow", new TextureEntry(891767L, 10329L));
        textures.Add("CurrentConditionsIcons/0791/Showers", new TextureEntry(902096L, 7097L));
        textures.Add("CurrentConditionsIcons/0791/Sleet", new TextureEntry(909193L, 3810L));
        textures.Add("CurrentConditionsIcons/0791/SleetIce", new TextureEntry(913003L, 9605L));
        textures.Add("CurrentConditionsIcons/0791/SleetRain", new TextureEntry(922608L, 9004L));
        textures.Add("CurrentConditionsIcons/0791/SleetSnow", new TextureEntry(931612L, 5429L));
        textures.Add("CurrentConditionsIcons/0791/Snow", new TextureEntry(937041L, 6315L));
        textures.Add("CurrentConditionsIcons/0791/SnowIce", new TextureEntry(943356L, 11743L));
        textures.Add("CurrentConditionsIcons/0791/SnowShowers", new TextureEntry(955099L, 4934L));
        textures.Add("CurrentConditionsIcons/0791/Thunde2", new TextureEntry(960033L, 5167L));
        textures.Add("CurrentConditionsIcons/0791/ThunderSnow", new TextureEntry(965200L, 5774L));
        textures.Add("CurrentConditionsIcons/0791/TStorm", new TextureEntry(970974L, 8999L));
        textures.Add("CurrentConditionsIcons/0791/WindySnow", new TextureEntry(979973L, 6315L));
        textures.Add("ExtendedIcons/AMClouds", new TextureEntry(986288L, 5910L));
        textures.Add("ExtendedIcons/Clear1", new TextureEntry(992198L, 5603L));
        textures.Add("ExtendedIcons/Cloudy", new TextureEntry(997801L, 3891L));
        textures.Add("ExtendedIcons/Fog", new TextureEntry(1001692L, 3847L));
        textures.Add("ExtendedIcons/FreezingRain", new TextureEntry(1005539L, 3426L));
        textures.Add("ExtendedIcons/IsolatedTStorms", new TextureEntry(1008965L, 6506L));
        textures.Add("ExtendedIcons/Mix", new TextureEntry(1015471L, 4709L));
        textures.Add("ExtendedIcons/MostlyCloudy1", new TextureEntry(1020180L, 4188L));
        textures.Add("ExtendedIcons/PartlyCloudy1", new TextureEntry(1024368L, 4523L));
        textures.Add("ExtendedIcons/Rain", new TextureEntry(1028891L, 3859L));
        textures.Add("ExtendedIcons/RainSnow", new TextureEntry(1032750L, 5624L));
        textures.Add("ExtendedIcons/ScatShowers", new TextureEntry(1038374L, 6037L));
        textures.Add("ExtendedIcons/ScatSnowShowers", new TextureEntry(1044411L, 4026L));
        textures.Add("ExtendedIcons/ScatTStorms", new TextureEntry(1048437L, 4882L));
        textures.Add("ExtendedIcons/Showers", new TextureEntry(1053319L, 3498L));
        textures.Add("ExtendedIcons/Sleet", new TextureEntry(1056817L, 3428L));
        textures.Add("ExtendedIcons/Snow", new TextureEntry(1060245L, 4995L));
        textures.Add("ExtendedIcons/SnowShowers", new TextureEntry(1065240L, 4095L));
        textures.Add("ExtendedIcons/SnowToRain", new TextureEntry(1069335L, 5022L));
        textures.Add("ExtendedIcons/TStorm", new TextureEntry(1074357L, 4903L));
        textures.Add("ExtendedIcons/Windy", new TextureEntry(1079260L, 3545L));
        // Entries stay contiguous across group boundaries: ExtendedIcons/Windy ends at 1079260 +
        // 3545 = 1082805, where this group starts.
        textures.Add("Layers/1990-91backgroundgradient", new TextureEntry(1082805L, 6722L));
        textures.Add("Layers/1990bluebox", new TextureEntry(1089527L, 4015L));
        textures.Add("Layers/1990ccbanner", new TextureEntry(1093542L, 3238L));
        textures.Add("Layers/almgradient", new TextureEntry(1096780L, 9884L));
        textures.Add("Layers/backgroundgradient", new TextureEntry(1106664L, 27512L));
        textures.Add("Layers/banner", new TextureEntry(1134176L, 3313L));
        textures.Add("Layers/bluebox", new TextureEntry(1137489L, 4038L));
        textures.Add("Layers/efbox", new TextureEntry(1141527L, 3877L));
        textures.Add("Layers/noaalogo", new TextureEntry(1145404L, 3293L));
        textures.Add("Layers/RadarBannerCurrent", new TextureEntry(1148697L, 6226L));
        textures.Add("Layers/RadarBannerCurrent0490", new TextureEntry(1154923L, 5426L));
        textures.Add("Layers/RadarBannerCurrent0790", new TextureEntry(1160349L, 6043L));
        textures.Add("Layers/RadarBannerCurrent0990", new TextureEntry(1166392L, 6201L));
        textures.Add("Layers/RadarBannerLocal", new TextureEntry(1172593L, 6111L));
        textures.Add("Layers/RadarBannerLocal1192", new TextureEntry(1178704L, 6096L));
        textures.Add("Layers/RadarUnavailable", new TextureEntry(1184800L, 6340L));
        textures.Add("Layers/tcfgradient", new TextureEntry(1191140L, 19805L));
        textures.Add("Layers/tcfunavail", new TextureEntry(1210945L, 18156L));
        // RegionalIcons/Config belongs to this group by name but is added first; the order of Add
        // calls has no effect on lookups, only the offsets matter.
        textures.Add("RegionalIcons/BlowSnow", new TextureEntry(1229101L, 3885L));
        textures.Add("RegionalIcons/Clear0", new TextureEntry(1232986L, 3980L));
        textures.Add("RegionalIcons/Clear1", new TextureEntry(1236966L, 12790L));
        textures.Add("RegionalIcons/Cloudy", new TextureEntry(1249756L, 5257L));
        textures.Add("RegionalIcons/Fog", new TextureEntry(1255013L, 6516L));
        textures.Add("RegionalIcons/FreezingRain", new TextureEntry(1261529L, 2294L));
        textures.Add("RegionalIcons/Haze0", new TextureEntry(1263823L, 5064L));
        textures.Add("RegionalIcons/Haze1", new TextureEntry(1268887L, 4187L));
        textures.Add("RegionalIcons/IsolatedTStorms", new TextureEntry(1273074L, 9874L));
        textures.Add("RegionalIcons/Mix", new TextureEntry(1282948L, 3649L));
        textures.Add("RegionalIcons/MostlyCloudy0", new TextureEntry(1286597L, 6554L));
        textures.Add("RegionalIcons/MostlyCloudy1", new TextureEntry(1293151L, 7966L));
        textures.Add("RegionalIcons/PartlyCloudy0", new TextureEntry(1301117L, 5064L));
        textures.Add("RegionalIcons/PartlyCloudy1", new TextureEntry(1306181L, 9001L));
        textures.Add("RegionalIcons/Rain", new TextureEntry(1315182L, 3035L));
        textures.Add("RegionalIcons/RainSnow", new TextureEntry(1318217L, 3246L));
        textures.Add("RegionalIcons/ScatShowers", new TextureEntry(1321463L, 8396L));
        textures.Add("RegionalIcons/ScatSnowShowers", new TextureEntry(1329859L, 8723L));
        textures.Add("RegionalIcons/ScatTStorms", new TextureEntry(1338582L, 9874L));
        textures.Add("RegionalIcons/Showers", new TextureEntry(1348456L, 2349L));
        textures.Add("RegionalIcons/Sleet", new TextureEntry(1350805L, 2106L));
        textures.Add("RegionalIcons/SleetIce", new TextureEntry(1352911L, 4309L));
        textures.Add("RegionalIcons/SleetRain", new TextureEntry(1357220L, 5145L));
        textures.Add("RegionalIcons/SleetSnow", new TextureEntry(1362365L, 3197L));
        textures.Add("RegionalIcons/Snow", new TextureEntry(1365562L, 5065L));
        textures.Add("RegionalIcons/SnowIce", new TextureEntry(1370627L, 2658L));
        textures.Add("RegionalIcons/SnowShowers", new TextureEntry(1373285L, 4954L));
        textures.Add("RegionalIcons/Thunder", new TextureEntry(1378239L, 6848L));
        textures.Add("RegionalIcons/ThunderSnow", new TextureEntry(1385087L, 6162L));
        textures.Add("RegionalIcons/TStorm", new TextureEntry(1391249L, 4850L));
        textures.Add("RegionalIcons/Windy", new TextureEntry(1396099L, 3470L));
        textures.Add("RegionalIcons/WindySnow", new TextureEntry(1399569L, 3968L));
        textures.Add("RegionalIcons/WindySunny", new TextureEntry(1403537L, 9923L));
    }

    /// <summary>
    /// Close and Dispose both release the stream. The field is nulled even when it was already
    /// null, and cached textures are not touched.
    /// </summary>
    public static void CloseStream()
    {
        if (resourceStream != null)
        {
            resourceStream.Close();
            resourceStream.Dispose();
        }
        resourceStream = null;
    }

    /// <summary>
    /// Builds a new blob and matching table source. It walks three levels up from the current
    /// directory, takes the first "gfx" folder there and appends every PNG beneath it into Data.000
    /// in the current directory. For each file it also writes one imgInfo.Add line to images.txt,
    /// recording the running byte total as the offset and the file length, so offsets come out
    /// contiguous like the static constructor's table.
    /// </summary>
    public static void ExportGfxImages()
    {
        int num = 0;
        // Indexing [0] throws if no "gfx" folder exists three levels up, and the order GetFiles
        // returns decides the order of entries in the blob.
        FileInfo[] files = new DirectoryInfo(Environment.CurrentDirectory).Parent.Parent.Parent.GetDirectories("gfx", SearchOption.TopDirectoryOnly)[0].GetFiles("*.png", SearchOption.AllDirectories);
        StreamWriter writer = new StreamWriter("images.txt");
        FileStream stream3 = new FileStream("Data.000", FileMode.Create);
        foreach (FileInfo info in files)
        {
            byte[] buffer = new byte[(int) info.Length];
            FileStream stream2 = info.Open(FileMode.Open);
            // The offset is written before num advances, so the first file gets 0 and a 4369-byte
            // file moves the next one to 4369.
            writer.WriteLine("imgInfo.Add(@\"" + GetImageKey(info.FullName) + "\", new ImageInfo(" + num.ToString(TextUtil.Culture) + ", " + info.Length.ToString(TextUtil.Culture) + "));");
            num += stream2.Read(buffer, 0, (int) info.Length);
            stream2.Close();
            // Each file is appended to Data.000 in one write, in the same order as its line in
            // images.txt.
            stream3.Write(buffer, 0, (int) info.Length);
        }
        writer.Flush();
        writer.Close();
        stream3.Flush();
        stream3.Close();
    }

    /// <summary>
    /// Turns a backslash-separated path into a table key. The directory segments after the one
    /// matching the IndexOf literal are joined with '/', then the file name is added minus its last
    /// four characters, so "...\&lt;that segment&gt;\Layers\banner.png" gives "Layers/banner". If
    /// that segment is absent, IndexOf gives -1 and every directory segment, drive included, enters
    /// the key.
    /// </summary>
    private static string GetImageKey(string path)
    {
        List<string> list = new List<string>(path.Split(new char[] { '\\' }));
        string text1 = string.Empty;
        for (int i = list.IndexOf("WS4000v3") + 1; i < (list.Count - 1); i++)
        {
            text1 += list[i] + "/";
        }
        string text2 = list[list.Count - 1];
        // Assumes a four-character extension such as ".png"; a file name shorter than four
        // characters makes Substring throw.
        text2 = text2.Substring(0, text2.Length - 4);
        return (text1 + text2);
    }

    /// <summary>
    /// Writes each table entry to key + ".png" under the current directory, reading through the
    /// same LoadIntoBuffer path as GetTexture. It needs SetAssembly and SetResourceName but not
    /// TargetDevice. FileStream does not create folders, so directories such as Almanac and
    /// CurrentConditionsIcons/0491 must already exist. The resource stream is opened
    /// unconditionally and left open for CloseStream.
    /// </summary>
    public static void ExtractAllTextures()
    {
        List<string> list = new List<string>(textures.Keys);
        resourceStream = OpenResourceStream();
        foreach (string str in list)
        {
            FileStream stream1 = new FileStream(str + ".png", FileMode.Create);
            LoadIntoBuffer(textures[str], str);
            // LoadIntoBuffer leaves the position at the end, so the buffer is rewound before its
            // bytes are read back out.
            textureBuffer.Position = 0L;
            byte[] buffer = new byte[(int) textures[str].Length];
            textureBuffer.Read(buffer, 0, buffer.Length);
            stream1.Write(buffer, 0, buffer.Length);
            stream1.Flush();
            stream1.Close();
        }
    }

    /// <summary>
    /// Copies the values first, then disposes each cached texture and clears its slot, so a later
    /// GetTexture decodes it again from the blob. The resource stream and the table are left as
    /// they are.
    /// </summary>
    public static void DisposeTextures()
    {
        List<TextureEntry> list = new List<TextureEntry>(textures.Values);
        foreach (TextureEntry current in list)
        {
            if (current.Texture != null)
            {
                current.Texture.Dispose();
                current.Texture = null;
            }
        }
    }

    /// <summary>
    /// Checks the three settings and then the key, throwing InvalidOperationException for a missing
    /// setting and ArgumentException for an unknown name; the name must match exactly, including
    /// case. A cache hit returns the same Texture2D instance every time, so one caller disposing it
    /// affects all others, and DisposeTextures frees them all.
    /// </summary>
    public static Texture2D GetTexture(string textureName)
    {
        if (TargetDevice == null)
        {
            throw new InvalidOperationException("GraphicsDevice has not been set.");
        }
        if (resourceAssembly == null)
        {
            throw new InvalidOperationException("Assembly has not been set.");
        }
        if (resourceName == null)
        {
            throw new InvalidOperationException("Resource name has not been set.");
        }
        if (!textures.ContainsKey(textureName))
        {
            throw new ArgumentException("The supplied texture name '" + textureName + "' does not exist", "textureName");
        }
        TextureEntry entry = textures[textureName];
        if (entry.Texture == null)
        {
            if (resourceStream == null)
            {
                resourceStream = OpenResourceStream();
            }
            LoadIntoBuffer(entry, textureName);
            // FromStream reads from the current position, so the buffer filled by LoadIntoBuffer
            // is rewound to 0 first.
            textureBuffer.Position = 0L;
            entry.Texture = Texture2D.FromStream(TargetDevice, textureBuffer);
        }
        return entry.Texture;
    }

    /// <summary>
    /// Copies one entry's byte range from the shared resource stream into textureBuffer. It seeks
    /// to the offset and checks that at least Length bytes remain past it. It then sizes the buffer
    /// to exactly Length, so no bytes from a longer earlier texture linger, and copies in chunks of
    /// at most 4096. Example: Almanac/full, 4766 bytes at 4369, copies 4096 and then 670.
    /// </summary>
    private static void LoadIntoBuffer(TextureEntry entry, string textureName)
    {
        resourceStream.Seek(entry.Offset, SeekOrigin.Begin);
        // With the blob ending at 1428538, RegionalIcons/Config at 1413460 leaves exactly its
        // 15078 bytes and passes; an entry reaching past the end throws before anything is copied.
        if ((resourceStream.Length - entry.Offset) < entry.Length)
        {
            throw new InvalidOperationException("The texture stream's position is in a location where the remaining data size is less than the size of the texture being requested. Offending texture name: " + textureName);
        }
        textureBuffer.SetLength(entry.Length);
        textureBuffer.Position = 0L;

        long num1 = 0L;
        while (num1 < entry.Length)
        {
            long count = entry.Length - num1;
            // Caps each request at the read buffer's size; the copy then advances by the count
            // Read actually returns.
            count = Math.Min(0x1000L, count);
            int num = resourceStream.Read(readBuffer, 0, (int) count);
            textureBuffer.Write(readBuffer, 0, num);
            num1 += num;
        }
    }

    /// <summary>
    /// Only stores the assembly. GetTexture keeps using an already opened stream, so a change has
    /// no effect there until CloseStream.
    /// </summary>
    public static void SetAssembly(Assembly assembly)
    {
        resourceAssembly = assembly;
    }

    /// <summary>
    /// Stored the same way; it names the manifest resource that holds the blob.
    /// </summary>
    public static void SetResourceName(string name)
    {
        resourceName = name;
    }

    /// <summary>
    /// Relies on SetAssembly and SetResourceName having been called; GetTexture checks both first,
    /// ExtractAllTextures does not.
    /// </summary>
    private static Stream OpenResourceStream()
    {
        return resourceAssembly.GetManifestResourceStream(resourceName);
    }

    /// <summary>
    /// One table row: where the texture's bytes lie in the blob, plus the decoded texture, null
    /// until GetTexture creates it and again after DisposeTextures.
    /// </summary>
    private sealed class TextureEntry
    {
        public long Offset;
        public long Length;
        public Texture2D Texture;

        public TextureEntry(long offset, long length)
        {
            this.Offset = offset;
            this.Length = length;
            this.Texture = null;
        }
    }
}
