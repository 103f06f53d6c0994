/*
 * Serves PNG images stored back to back in one embedded resource, looked up by slash-separated
 * name through a fixed table of offsets and lengths, and turns them into GPU textures on demand. A
 * caller sets GraphicsDevice, calls SetResourceAssembly and SetResourceName, then calls
 * GetTexture. The first request for a name opens the resource stream if none is open, copies that
 * entry's bytes into a shared memory buffer through LoadIntoBuffer and decodes them, and later
 * requests return the cached texture. The stream, the memory buffer and the copy buffer are static
 * and shared by every call. BuildPackFile and ExportAllTextures work in the other direction: one
 * packs a folder of PNGs into one file and writes a table of lines, and the other writes each
 * packed entry back out as a PNG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Static-only holder: every member is static, so the table, the open stream and the cached
/// textures are one set for the whole process.
/// </summary>
internal sealed class PackedTextures
{
    /// <summary>
    /// Name-to-entry table filled once in the static constructor. Each entry also carries its
    /// cached texture, so this table is the only cache.
    /// </summary>
    private static Dictionary<string, AtlasEntry> entries;

    /// <summary>
    /// Resource stream opened lazily by GetTexture or ExportAllTextures and kept open between
    /// calls, so later loads only seek. CloseStream drops it, and the next GetTexture reopens it.
    /// </summary>
    private static Stream packStream;

    /// <summary>
    /// Reused for every load: LoadIntoBuffer resizes it to one entry's length and fills it, and the
    /// caller rewinds it before reading. Its contents are only valid until the next load.
    /// </summary>
    private static MemoryStream textureBuffer;

    /// <summary>
    /// Assembly whose manifest resource holds the packed bytes. GetTexture refuses to run until
    /// SetResourceAssembly has set it.
    /// </summary>
    private static Assembly resourceAssembly;

    /// <summary>
    /// Manifest resource name passed to GetManifestResourceStream. GetTexture refuses to run until
    /// SetResourceName has set it.
    /// </summary>
    private static string resourceName;

    /// <summary>
    /// Chunk buffer for copying from the resource stream. Its 4096-byte size must stay equal to the
    /// cap in LoadIntoBuffer, or Read would be asked for more bytes than the array holds.
    /// </summary>
    private static byte[] copyBuffer;

    /// <summary>
    /// Device used to create textures. GetTexture checks it first and throws
    /// InvalidOperationException while it is null.
    /// </summary>
    public static GraphicsDevice GraphicsDevice;

    /// <summary>
    /// Each key maps to an offset and byte length inside the packed resource. Entries sit back to
    /// back, so each offset is the previous offset plus the previous length. For example,
    /// Almanac/full starts at 4369, which is 0 + 4369, the length of Almanac/first.
    /// RegionalIcons/Config, listed first, sits after the last one. Dictionary.Add throws on a
    /// duplicate key, so every name must be unique.
    /// </summary>
    static PackedTextures()
    {
        // The default comparer makes keys exact and case-sensitive, so a caller must match the
        // folder prefix and the letter case of the name exactly.
        entries = new Dictionary<string, AtlasEntry>();
        textureBuffer = new MemoryStream();
        copyBuffer = new byte[4096];
        entries.Add("RegionalIcons/Config", new AtlasEntry(1413460L, 15078L));
        entries.Add("Almanac/first", new AtlasEntry(0L, 4369L));
        entries.Add("Almanac/full", new AtlasEntry(4369L, 4766L));
        entries.Add("Almanac/last", new AtlasEntry(9135L, 4403L));
        entries.Add("Almanac/new", new AtlasEntry(13538L, 4680L));
        entries.Add("CurrentConditionsIcons/BlowSnow", new AtlasEntry(18218L, 5020L));
        entries.Add("CurrentConditionsIcons/Clear0", new AtlasEntry(23238L, 3851L));
        entries.Add("CurrentConditionsIcons/Clear1", new AtlasEntry(27089L, 7358L));
        entries.Add("CurrentConditionsIcons/Cloudy", new AtlasEntry(34447L, 3917L));
        entries.Add("CurrentConditionsIcons/Fog", new AtlasEntry(38364L, 4126L));
        entries.Add("CurrentConditionsIcons/FreezingRain", new AtlasEntry(42490L, 4949L));
        entries.Add("CurrentConditionsIcons/Haze0", new AtlasEntry(47439L, 4061L));
        entries.Add("CurrentConditionsIcons/Haze1", new AtlasEntry(51500L, 8049L));
        entries.Add("CurrentConditionsIcons/Mix", new AtlasEntry(59549L, 6480L));
        entries.Add("CurrentConditionsIcons/MostlyCloudy0", new AtlasEntry(66029L, 4586L));
        entries.Add("CurrentConditionsIcons/MostlyCloudy1", new AtlasEntry(70615L, 5770L));
        entries.Add("CurrentConditionsIcons/PartlyCloudy0", new AtlasEntry(76385L, 4061L));
        entries.Add("CurrentConditionsIcons/PartlyCloudy1", new AtlasEntry(80446L, 5973L));
        entries.Add("CurrentConditionsIcons/Rain", new AtlasEntry(86419L, 4733L));
        entries.Add("CurrentConditionsIcons/RainSnow", new AtlasEntry(91152L, 7100L));
        entries.Add("CurrentConditionsIcons/Showers", new AtlasEntry(98252L, 4980L));
        entries.Add("CurrentConditionsIcons/Sleet", new AtlasEntry(103232L, 3552L));
        entries.Add("CurrentConditionsIcons/SleetIce", new AtlasEntry(106784L, 6414L));
        entries.Add("CurrentConditionsIcons/SleetRain", new AtlasEntry(113198L, 6440L));
        entries.Add("CurrentConditionsIcons/SleetSnow", new AtlasEntry(119638L, 4756L));
        entries.Add("CurrentConditionsIcons/Snow", new AtlasEntry(124394L, 5514L));
        entries.Add("CurrentConditionsIcons/SnowIce", new AtlasEntry(129908L, 7714L));
        entries.Add("CurrentConditionsIcons/SnowShowers", new AtlasEntry(137622L, 4402L));
        entries.Add("CurrentConditionsIcons/Thunder", new AtlasEntry(142024L, 4564L));
        entries.Add("CurrentConditionsIcons/Thundersnow", new AtlasEntry(146588L, 5102L));
        entries.Add("CurrentConditionsIcons/TStorm", new AtlasEntry(151690L, 6196L));
        entries.Add("CurrentConditionsIcons/WindySnow", new AtlasEntry(157886L, 5020L));
        entries.Add("CurrentConditionsIcons/0491/BlowSnow", new AtlasEntry(162906L, 7229L));
        entries.Add("CurrentConditionsIcons/0491/Clear0", new AtlasEntry(170135L, 18241L));
        entries.Add("CurrentConditionsIcons/0491/Clear1", new AtlasEntry(188376L, 18241L));
        entries.Add("CurrentConditionsIcons/0491/Cloudy", new AtlasEntry(206617L, 4919L));
        entries.Add("CurrentConditionsIcons/0491/Fog", new AtlasEntry(211536L, 5137L));
        entries.Add("CurrentConditionsIcons/0491/FreezingRain", new AtlasEntry(216673L, 14898L));
        entries.Add("CurrentConditionsIcons/0491/Haze0", new AtlasEntry(231571L, 15387L));
        entries.Add("CurrentConditionsIcons/0491/Haze1", new AtlasEntry(246958L, 15387L));
        entries.Add("CurrentConditionsIcons/0491/Mix", new AtlasEntry(262345L, 17355L));
        entries.Add("CurrentConditionsIcons/0491/MostlyCloudy0", new AtlasEntry(279700L, 14835L));
        entries.Add("CurrentConditionsIcons/0491/MostlyCloudy1", new AtlasEntry(294535L, 14835L));
        entries.Add("CurrentConditionsIcons/0491/PartlyCloudy0", new AtlasEntry(309370L, 15387L));
        entries.Add("CurrentConditionsIcons/0491/PartlyCloudy1", new AtlasEntry(324757L, 15387L));
        entries.Add("CurrentConditionsIcons/0491/Rain", new AtlasEntry(340144L, 12762L));
        entries.Add("CurrentConditionsIcons/0491/RainSnow", new AtlasEntry(352906L, 18018L));
        entries.Add("CurrentConditionsIcons/0491/Showers", new AtlasEntry(370924L, 12316L));
        entries.Add("CurrentConditionsIcons/0491/Sleet", new AtlasEntry(383240L, 4371L));
        entries.Add("CurrentConditionsIcons/0491/SleetIce", new AtlasEntry(387611L, 18264L));
        entries.Add("CurrentConditionsIcons/0491/SleetRain", new AtlasEntry(405875L, 15880L));
        entries.Add("CurrentConditionsIcons/0491/SleetSnow", new AtlasEntry(421755L, 6777L));
        entries.Add("CurrentConditionsIcons/0491/Snow", new AtlasEntry(428532L, 8311L));
        entries.Add("CurrentConditionsIcons/0491/SnowIce", new AtlasEntry(436843L, 21783L));
        entries.Add("CurrentConditionsIcons/0491/SnowShowers", new AtlasEntry(458626L, 6051L));
        entries.Add("CurrentConditionsIcons/0491/Thunder", new AtlasEntry(464677L, 5922L));
        entries.Add("CurrentConditionsIcons/0491/ThunderSnow", new AtlasEntry(470599L, 7039L));
        entries.Add("CurrentConditionsIcons/0491/TStorm", new AtlasEntry(477638L, 14357L));
        entries.Add("CurrentConditionsIcons/0491/WindySnow", new AtlasEntry(491995L, 8311L));
        entries.Add("CurrentConditionsIcons/0591/BlowSnow", new AtlasEntry(500306L, 7229L));
        entries.Add("CurrentConditionsIcons/0591/Clear0", new AtlasEntry(507535L, 4866L));
        entries.Add("CurrentConditionsIcons/0591/Clear1", new AtlasEntry(512401L, 18277L));
        entries.Add("CurrentConditionsIcons/0591/Cloudy", new AtlasEntry(530678L, 4919L));
        entries.Add("CurrentConditionsIcons/0591/Fog", new AtlasEntry(535597L, 5137L));
        entries.Add("CurrentConditionsIcons/0591/FreezingRain", new AtlasEntry(540734L, 14898L));
        entries.Add("CurrentConditionsIcons/0591/Haze0", new AtlasEntry(555632L, 5342L));
        entries.Add("CurrentConditionsIcons/0591/Haze1", new AtlasEntry(560974L, 18277L));
        entries.Add("CurrentConditionsIcons/0591/Mix", new AtlasEntry(579251L, 17355L));
        entries.Add("CurrentConditionsIcons/0591/MostlyCloudy0", new AtlasEntry(596606L, 5742L));
        entries.Add("CurrentConditionsIcons/0591/MostlyCloudy1", new AtlasEntry(602348L, 14895L));
        entries.Add("CurrentConditionsIcons/0591/PartlyCloudy0", new AtlasEntry(617243L, 5342L));
        entries.Add("CurrentConditionsIcons/0591/PartlyCloudy1", new AtlasEntry(622585L, 15269L));
        entries.Add("CurrentConditionsIcons/0591/Rain", new AtlasEntry(637854L, 12762L));
        entries.Add("CurrentConditionsIcons/0591/RainSnow", new AtlasEntry(650616L, 18018L));
        entries.Add("CurrentConditionsIcons/0591/Showers", new AtlasEntry(668634L, 12316L));
        entries.Add("CurrentConditionsIcons/0591/Sleet", new AtlasEntry(680950L, 4371L));
        entries.Add("CurrentConditionsIcons/0591/SleetIce", new AtlasEntry(685321L, 18264L));
        entries.Add("CurrentConditionsIcons/0591/SleetRain", new AtlasEntry(703585L, 15880L));
        entries.Add("CurrentConditionsIcons/0591/SleetSnow", new AtlasEntry(719465L, 6777L));
        entries.Add("CurrentConditionsIcons/0591/Snow", new AtlasEntry(726242L, 8311L));
        entries.Add("CurrentConditionsIcons/0591/SnowIce", new AtlasEntry(734553L, 21783L));
        entries.Add("CurrentConditionsIcons/0591/SnowShowers", new AtlasEntry(756336L, 6051L));
        entries.Add("CurrentConditionsIcons/0591/Thunder", new AtlasEntry(762387L, 5956L));
        entries.Add("CurrentConditionsIcons/0591/Thundersnow", new AtlasEntry(768343L, 7325L));
        entries.Add("CurrentConditionsIcons/0591/TStorm", new AtlasEntry(775668L, 14691L));
        entries.Add("CurrentConditionsIcons/0591/WindySnow", new AtlasEntry(790359L, 8311L));
        entries.Add("CurrentConditionsIcons/0791/BlowSnow", new AtlasEntry(798670L, 5523L));
        entries.Add("CurrentConditionsIcons/0791/Clear0", new AtlasEntry(804193L, 4195L));
        entries.Add("CurrentConditionsIcons/0791/Clear1", new AtlasEntry(808388L, 10964L));
        entries.Add("CurrentConditionsIcons/0791/Cloudy", new AtlasEntry(819352L, 4315L));
        entries.Add("CurrentConditionsIcons/0791/Fog", new AtlasEntry(823667L, 4424L));
        entries.Add("CurrentConditionsIcons/0791/FreezingRain", new AtlasEntry(828091L, 7676L));
        entries.Add("CurrentConditionsIcons/0791/Haze0", new AtlasEntry(835767L, 4502L));
        entries.Add("CurrentConditionsIcons/0791/Haze1", new AtlasEntry(840269L, 8683L));
        entries.Add("CurrentConditionsIcons/0791/Mix", new AtlasEntry(848952L, 9755L));
        entries.Add("CurrentConditionsIcons/0791/MostlyCloudy0", new AtlasEntry(858707L, 4961L));
        entries.Add("CurrentConditionsIcons/0791/MostlyCloudy1", new AtlasEntry(863668L, 7642L));
        entries.Add("CurrentConditionsIcons/0791/PartlyCloudy0", new AtlasEntry(871310L, 4502L));
        entries.Add("CurrentConditionsIcons/0791/PartlyCloudy1", new AtlasEntry(875812L, 8683L));
        entries.Add("CurrentConditionsIcons/0791/Rain", new AtlasEntry(884495L, 7272L));
        entries.Add("CurrentConditionsIcons/0791/RainSnow", new AtlasEntry(891767L, 10329L));
        entries.Add("CurrentConditionsIcons/0791/Showers", new AtlasEntry(902096L, 7097L));
        entries.Add("CurrentConditionsIcons/0791/Sleet", new AtlasEntry(909193L, 3810L));
        entries.Add("CurrentConditionsIcons/0791/SleetIce", new AtlasEntry(913003L, 9605L));
        entries.Add("CurrentConditionsIcons/0791/SleetRain", new AtlasEntry(922608L, 9004L));
        entries.Add("CurrentConditionsIcons/0791/SleetSnow", new AtlasEntry(931612L, 5429L));
        entries.Add("CurrentConditionsIcons/0791/Snow", new AtlasEntry(937041L, 6315L));
        entries.Add("CurrentConditionsIcons/0791/SnowIce", new AtlasEntry(943356L, 11743L));
        entries.Add("CurrentConditionsIcons/0791/SnowShowers", new AtlasEntry(955099L, 4934L));
        entries.Add("CurrentConditionsIcons/0791/Thunde2", new AtlasEntry(960033L, 5167L));
        entries.Add("CurrentConditionsIcons/0791/ThunderSnow", new AtlasEntry(965200L, 5774L));
        entries.Add("CurrentConditionsIcons/0791/TStorm", new AtlasEntry(970974L, 8999L));
        entries.Add("CurrentConditionsIcons/0791/WindySnow", new AtlasEntry(979973L, 6315L));
        entries.Add("ExtendedIcons/AMClouds", new AtlasEntry(986288L, 5910L));
        entries.Add("ExtendedIcons/Clear1", new AtlasEntry(992198L, 5603L));
        entries.Add("ExtendedIcons/Cloudy", new AtlasEntry(997801L, 3891L));
        entries.Add("ExtendedIcons/Fog", new AtlasEntry(1001692L, 3847L));
        entries.Add("ExtendedIcons/FreezingRain", new AtlasEntry(1005539L, 3426L));
        entries.Add("ExtendedIcons/IsolatedTStorms", new AtlasEntry(1008965L, 6506L));
        entries.Add("ExtendedIcons/Mix", new AtlasEntry(1015471L, 4709L));
        entries.Add("ExtendedIcons/MostlyCloudy1", new AtlasEntry(1020180L, 4188L));
        entries.Add("ExtendedIcons/PartlyCloudy1", new AtlasEntry(1024368L, 4523L));
        entries.Add("ExtendedIcons/Rain", new AtlasEntry(1028891L, 3859L));
        entries.Add("ExtendedIcons/RainSnow", new AtlasEntry(1032750L, 5624L));
        entries.Add("ExtendedIcons/ScatShowers", new AtlasEntry(1038374L, 6037L));
        entries.Add("ExtendedIcons/ScatSnowShowers", new AtlasEntry(1044411L, 4026L));
        entries.Add("ExtendedIcons/ScatTStorms", new AtlasEntry(1048437L, 4882L));
        entries.Add("ExtendedIcons/Showers", new AtlasEntry(1053319L, 3498L));
        entries.Add("ExtendedIcons/Sleet", new AtlasEntry(1056817L, 3428L));
        entries.Add("ExtendedIcons/Snow", new AtlasEntry(1060245L, 4995L));
        entries.Add("ExtendedIcons/SnowShowers", new AtlasEntry(1065240L, 4095L));
        entries.Add("ExtendedIcons/SnowToRain", new AtlasEntry(1069335L, 5022L));
        entries.Add("ExtendedIcons/TStorm", new AtlasEntry(1074357L, 4903L));
        entries.Add("ExtendedIcons/Windy", new AtlasEntry(1079260L, 3545L));
        entries.Add("Layers/1990-91backgroundgradient", new AtlasEntry(1082805L, 6722L));
        entries.Add("Layers/1990bluebox", new AtlasEntry(1089527L, 4015L));
        entries.Add("Layers/1990ccbanner", new AtlasEntry(1093542L, 3238L));
        entries.Add("Layers/almgradient", new AtlasEntry(1096780L, 9884L));
        entries.Add("Layers/backgroundgradient", new AtlasEntry(1106664L, 27512L));
        entries.Add("Layers/banner", new AtlasEntry(1134176L, 3313L));
        entries.Add("Layers/bluebox", new AtlasEntry(1137489L, 4038L));
        entries.Add("Layers/efbox", new AtlasEntry(1141527L, 3877L));
        entries.Add("Layers/noaalogo", new AtlasEntry(1145404L, 3293L));
        entries.Add("Layers/RadarBannerCurrent", new AtlasEntry(1148697L, 6226L));
        entries.Add("Layers/RadarBannerCurrent0490", new AtlasEntry(1154923L, 5426L));
        entries.Add("Layers/RadarBannerCurrent0790", new AtlasEntry(1160349L, 6043L));
        entries.Add("Layers/RadarBannerCurrent0990", new AtlasEntry(1166392L, 6201L));
        entries.Add("Layers/RadarBannerLocal", new AtlasEntry(1172593L, 6111L));
        entries.Add("Layers/RadarBannerLocal1192", new AtlasEntry(1178704L, 6096L));
        entries.Add("Layers/RadarUnavailable", new AtlasEntry(1184800L, 6340L));
        entries.Add("Layers/tcfgradient", new AtlasEntry(1191140L, 19805L));
        entries.Add("Layers/tcfunavail", new AtlasEntry(1210945L, 18156L));
        entries.Add("RegionalIcons/BlowSnow", new AtlasEntry(1229101L, 3885L));
        entries.Add("RegionalIcons/Clear0", new AtlasEntry(1232986L, 3980L));
        entries.Add("RegionalIcons/Clear1", new AtlasEntry(1236966L, 12790L));
        entries.Add("RegionalIcons/Cloudy", new AtlasEntry(1249756L, 5257L));
        entries.Add("RegionalIcons/Fog", new AtlasEntry(1255013L, 6516L));
        entries.Add("RegionalIcons/FreezingRain", new AtlasEntry(1261529L, 2294L));
        entries.Add("RegionalIcons/Haze0", new AtlasEntry(1263823L, 5064L));
        entries.Add("RegionalIcons/Haze1", new AtlasEntry(1268887L, 4187L));
        entries.Add("RegionalIcons/IsolatedTStorms", new AtlasEntry(1273074L, 9874L));
        entries.Add("RegionalIcons/Mix", new AtlasEntry(1282948L, 3649L));
        entries.Add("RegionalIcons/MostlyCloudy0", new AtlasEntry(1286597L, 6554L));
        entries.Add("RegionalIcons/MostlyCloudy1", new AtlasEntry(1293151L, 7966L));
        entries.Add("RegionalIcons/PartlyCloudy0", new AtlasEntry(1301117L, 5064L));
        entries.Add("RegionalIcons/PartlyCloudy1", new AtlasEntry(1306181L, 9001L));
        entries.Add("RegionalIcons/Rain", new AtlasEntry(1315182L, 3035L));
        entries.Add("RegionalIcons/RainSnow", new AtlasEntry(1318217L, 3246L));
        entries.Add("RegionalIcons/ScatShowers", new AtlasEntry(1321463L, 8396L));
        entries.Add("RegionalIcons/ScatSnowShowers", new AtlasEntry(1329859L, 8723L));
        entries.Add("RegionalIcons/ScatTStorms", new AtlasEntry(1338582L, 9874L));
        entries.Add("RegionalIcons/Showers", new AtlasEntry(1348456L, 2349L));
        entries.Add("RegionalIcons/Sleet", new AtlasEntry(1350805L, 2106L));
        entries.Add("RegionalIcons/SleetIce", new AtlasEntry(1352911L, 4309L));
        entries.Add("RegionalIcons/SleetRain", new AtlasEntry(1357220L, 5145L));
        entries.Add("RegionalIcons/SleetSnow", new AtlasEntry(1362365L, 3197L));
        entries.Add("RegionalIcons/Snow", new AtlasEntry(1365562L, 5065L));
        entries.Add("RegionalIcons/SnowIce", new AtlasEntry(1370627L, 2658L));
        entries.Add("RegionalIcons/SnowShowers", new AtlasEntry(1373285L, 4954L));
        entries.Add("RegionalIcons/Thunder", new AtlasEntry(1378239L, 6848L));
        entries.Add("RegionalIcons/ThunderSnow", new AtlasEntry(1385087L, 6162L));
        entries.Add("RegionalIcons/TStorm", new AtlasEntry(1391249L, 4850L));
        entries.Add("RegionalIcons/Windy", new AtlasEntry(1396099L, 3470L));
        entries.Add("RegionalIcons/WindySnow", new AtlasEntry(1399569L, 3968L));
        entries.Add("RegionalIcons/WindySunny", new AtlasEntry(1403537L, 9923L));
    }

    /// <summary>
    /// Closes and releases only the resource stream. Cached textures stay valid, and the next
    /// GetTexture that needs to load bytes opens a fresh stream. Calling it when no stream is open
    /// only sets the field to null again.
    /// </summary>
    public static void CloseStream()
    {
        if (packStream != null)
        {
            packStream.Close();
            packStream.Dispose();
        }
        packStream = null;
    }

    /// <summary>
    /// Build-time packer: it concatenates every PNG under the gfx folder into Data.000 in the
    /// current directory and writes one table line per file to images.txt. Each line gives the key,
    /// the running offset and the file length, in the same offset and length form the static
    /// constructor uses.
    /// </summary>
    public static void BuildPackFile()
    {
        // Running byte offset into Data.000. It starts at 0 and grows by each file's size, so
        // offsets come out back to back. For example, a first file of 4369 bytes gets offset 0 and
        // the next one gets 4369.
        int num = 0;
        // Climbs three parent levels from the working directory and takes the first gfx folder
        // directly beneath it, then collects PNGs from every subfolder. If no gfx folder exists,
        // indexing [0] throws. The order in which GetFiles returns the files decides every offset.
        FileInfo[] files = new DirectoryInfo(Environment.CurrentDirectory).Parent.Parent.Parent.GetDirectories("gfx", SearchOption.TopDirectoryOnly)[0].GetFiles("*.png", SearchOption.AllDirectories);
        StreamWriter streamWriter = new StreamWriter("images.txt");
        FileStream fileStream = new FileStream("Data.000", FileMode.Create);
        FileInfo[] array = files;
        for (int i = 0; i < array.Length; i++)
        {
            FileInfo fileInfo = array[i];
            byte[] array2 = new byte[fileInfo.Length];
            FileStream fileStream2 = fileInfo.Open(FileMode.Open);
            // The line is written before the file is read, so it records the offset the file's
            // first byte will have in Data.000.
            streamWriter.WriteLine(string.Concat(new string[]
            {
                "imgInfo.Add(@\"",
                PackedTextures.GetImageKey(fileInfo.FullName),
                "\", new ImageInfo(",
                num.ToString(DrawHelper.Culture),
                ", ",
                fileInfo.Length.ToString(DrawHelper.Culture),
                "));"
            }));
            // The offset advances by the count Read reports, while the Write below and the length
            // in the table line use the file size.
            num += fileStream2.Read(array2, 0, (int)fileInfo.Length);
            fileStream2.Close();
            fileStream.Write(array2, 0, (int)fileInfo.Length);
        }
        streamWriter.Flush();
        streamWriter.Close();
        fileStream.Flush();
        fileStream.Close();
    }

    /// <summary>
    /// Turns a backslash-separated PNG path into a lookup key. It keeps the folders after the first
    /// segment equal to the marker name, joins them with '/', and appends the file name without its
    /// last four characters. For example, segments [..., marker, "Layers", "banner.png"] give
    /// "Layers/banner".
    /// </summary>
    private static string GetImageKey(string fullPath)
    {
        List<string> list = new List<string>(fullPath.Split(new char[]
        {
            '\\'
        }));
        string text = string.Empty;
        // When the marker segment is absent, IndexOf returns -1 and the loop starts at 0, so every
        // folder from the drive root onward ends up in the key.
        for (int i = list.IndexOf("WS4000v3") + 1; i < list.Count - 1; i++)
        {
            text = text + list[i] + "/";
        }
        string text2 = list[list.Count - 1];
        // Dropping four characters removes ".png", which every input has because BuildPackFile
        // asks only for *.png files. A name shorter than four characters would make Substring
        // throw.
        text2 = text2.Substring(0, text2.Length - 4);
        return text + text2;
    }

    /// <summary>
    /// Writes every table entry back out as "&lt;key&gt;.png" relative to the working directory.
    /// Keys contain '/', so the matching subfolders such as Almanac must already exist, or
    /// FileStream throws. It needs the resource assembly and name set beforehand, and it neither
    /// creates nor caches any textures.
    /// </summary>
    public static void ExportAllTextures()
    {
        List<string> list = new List<string>(PackedTextures.entries.Keys);
        // Replaces packStream with a newly opened stream, and that stream stays open after the
        // loop for later GetTexture calls.
        PackedTextures.packStream = PackedTextures.OpenResourceStream();
        foreach (string text in list)
        {
            FileStream fileStream = new FileStream(text + ".png", FileMode.Create);
            PackedTextures.LoadIntoBuffer(PackedTextures.entries[text], text);
            // LoadIntoBuffer leaves the position at the end of the copied bytes, so the buffer is
            // rewound before reading them back out.
            PackedTextures.textureBuffer.Position = 0L;
            // Sized from the table length, which LoadIntoBuffer has just given the buffer as its
            // length, so a single Read returns the whole image.
            byte[] array = new byte[PackedTextures.entries[text].Length];
            PackedTextures.textureBuffer.Read(array, 0, array.Length);
            fileStream.Write(array, 0, array.Length);
            fileStream.Flush();
            fileStream.Close();
        }
    }

    /// <summary>
    /// Disposes every cached texture and clears its slot while keeping the table, so a later
    /// GetTexture decodes that name again from the packed bytes. Entries are reference objects, so
    /// clearing Texture here also clears it in the dictionary.
    /// </summary>
    public static void DisposeTextures()
    {
        // Iterates over a copy of the values, so the loop does not enumerate the dictionary itself
        // while it works.
        foreach (PackedTextures.AtlasEntry entry in new List<PackedTextures.AtlasEntry>(PackedTextures.entries.Values))
        {
            if (entry.Texture != null)
            {
                entry.Texture.Dispose();
                entry.Texture = null;
            }
        }
    }

    /// <summary>
    /// Returns the texture for a key and decodes it only on the first request. The device, the
    /// assembly and the resource name are checked in that order, and each missing one throws
    /// InvalidOperationException before the lookup.
    /// </summary>
    public static Texture2D GetTexture(string textureName)
    {
        if (PackedTextures.GraphicsDevice == null)
        {
            throw new InvalidOperationException("GraphicsDevice has not been set.");
        }
        if (PackedTextures.resourceAssembly == null)
        {
            throw new InvalidOperationException("Assembly has not been set.");
        }
        if (PackedTextures.resourceName == null)
        {
            throw new InvalidOperationException("Resource name has not been set.");
        }
        if (PackedTextures.entries.ContainsKey(textureName))
        {
            PackedTextures.AtlasEntry entry = PackedTextures.entries[textureName];
            if (entry.Texture == null)
            {
                // The stream is opened only when it is missing, so after CloseStream the first
                // request that needs to load bytes reopens it.
                if (PackedTextures.packStream == null)
                {
                    PackedTextures.packStream = PackedTextures.OpenResourceStream();
                }
                PackedTextures.LoadIntoBuffer(entry, textureName);
                // Rewinds the buffer because LoadIntoBuffer leaves the position at the end, and
                // FromStream reads from the current position.
                PackedTextures.textureBuffer.Position = 0L;
                entry.Texture = Texture2D.FromStream(PackedTextures.GraphicsDevice, PackedTextures.textureBuffer);
            }
            // Every later call for the same name returns this same instance until DisposeTextures
            // clears it.
            return entry.Texture;
        }
        // Reached only for a name missing from the table. The exception carries the name and the
        // parameter name.
        throw new ArgumentException("The supplied texture name '" + textureName + "' does not exist", "textureName");
    }

    /// <summary>
    /// Copies one entry's bytes from the resource stream into textureBuffer in chunks of at most
    /// 4096 bytes. On return the buffer holds exactly entry.Length bytes, with its position at the
    /// end.
    /// </summary>
    private static void LoadIntoBuffer(PackedTextures.AtlasEntry entry, string textureName)
    {
        PackedTextures.packStream.Seek(entry.Offset, SeekOrigin.Begin);
        // Checks that enough bytes remain past the offset before anything is copied. For example,
        // Config at 1413460 with 15078 bytes needs a stream of at least 1428538 bytes.
        if (PackedTextures.packStream.Length - entry.Offset < entry.Length)
        {
            throw new InvalidOperationException("The texture stream's position is in a location where the remaining data size is less than the size of the texture being requested. Offending texture name: " + textureName);
        }
        // Setting the length to exactly this entry's size trims any leftover bytes from a larger
        // image loaded earlier, so the decoder never sees stale data after the PNG.
        PackedTextures.textureBuffer.SetLength(entry.Length);
        PackedTextures.textureBuffer.Position = 0L;
        long num = 0L;
        while (num < entry.Length)
        {
            long num2 = entry.Length - num;
            // The cap keeps each read within copyBuffer. A 4369-byte entry is read as 4096 bytes
            // and then 273 bytes.
            num2 = Math.Min(4096L, num2);
            // Only the count actually read is written and added to the total, so a short read is
            // followed by another pass for the bytes still missing.
            int count = PackedTextures.packStream.Read(PackedTextures.copyBuffer, 0, (int)num2);
            PackedTextures.textureBuffer.Write(PackedTextures.copyBuffer, 0, count);
            num += (long)count;
        }
    }

    /// <summary>
    /// Sets the assembly searched for the packed resource. The stream is opened only by later
    /// calls, so this should happen before GetTexture or ExportAllTextures.
    /// </summary>
    public static void SetResourceAssembly(Assembly assembly)
    {
        PackedTextures.resourceAssembly = assembly;
    }

    /// <summary>
    /// Sets the manifest resource name. It must match the embedded name exactly, because
    /// GetManifestResourceStream looks it up by that name.
    /// </summary>
    public static void SetResourceName(string name)
    {
        PackedTextures.resourceName = name;
    }

    /// <summary>
    /// Opens the embedded resource by the stored name. Callers rely on the stream supporting Seek
    /// and Length for LoadIntoBuffer.
    /// </summary>
    private static Stream OpenResourceStream()
    {
        return PackedTextures.resourceAssembly.GetManifestResourceStream(PackedTextures.resourceName);
    }

    /// <summary>
    /// One table row: where an image's bytes start and how many there are, plus the texture decoded
    /// from them. It is a class, so an update made through a variable changes the entry held by the
    /// dictionary.
    /// </summary>
    private sealed class AtlasEntry
    {
        public AtlasEntry(long offset, long length)
        {
            this.Offset = offset;
            this.Length = length;
            this.Texture = null;
        }

        /// <summary>
        /// Byte position of the image's first byte, measured from the start of the packed resource.
        /// </summary>
        public long Offset;

        /// <summary>
        /// Exact byte count of the image. It is used for the bounds check, for the copy loop and to
        /// size the buffer.
        /// </summary>
        public long Length;

        /// <summary>
        /// Null until GetTexture first decodes the entry, and null again after DisposeTextures.
        /// </summary>
        public Texture2D Texture;
    }
}
