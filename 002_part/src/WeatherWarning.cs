/*
 * Parses weather bulletin text into warnings, keeps them in one shared static list and picks the
 * warning that matters most for one configured area. Configure or ConfigureFrom must run first,
 * because ParseProduct builds its area pattern from StateCode and IsRelevant compares against
 * ZoneNumber or CountyNumber. Refresh clears the list, gets bulletin text (from fetched files, or
 * from local warningtest_*.txt files in test mode) and passes it to ParseBulletins. ParseBulletins
 * builds one warning per product through ParseProduct and keeps only relevant ones. The list is
 * then sorted by Priority, highest first, for GetCurrentWarning; Serialize and FromDataString turn
 * one warning into a key=value string and back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;

/// <summary>
/// Weather warnings parsed from bulletin text.
/// </summary>
[Serializable()]
internal sealed class WeatherWarning : IComparable<WeatherWarning>
{
    private static readonly Regex BulletinRegex = new Regex("(?<=\u0001)\\n{1,3}\\d{3} *?\\n(.+?)\\n(?=\u0003)", RegexOptions.Singleline);

    private static readonly Regex ProductBodyRegex = new Regex("(.+)\\$\\$", RegexOptions.Singleline);

    /// <summary>
    /// Finds quoted file names of the form yyMMdd_HH.txt in the listing; groups 1 to 4 are year,
    /// month, day and hour, and Refresh appends "00" for the minutes.
    /// </summary>
    private static readonly Regex FileNameRegex = new Regex("(?<=\")(\\d\\d)(\\d\\d)(\\d\\d)_(\\d\\d)\\.txt(?=\")");

    /// <summary>
    /// Matches a block of lines after a newline that ends in a time line or in one or more /.../
    /// lines, followed by a blank line. ParseProduct drops each such block unless AgencyRegex finds
    /// the agency name in it.
    /// </summary>
    private static readonly Regex HeaderBlockRegex = new Regex("(?<=\\n)(?:.+\\n)+?(?:(?:\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4})|(?:/.+?/\\n)+?)\\n");

    /// <summary>
    /// One segment: a blank line, one or more area lines starting with two letters and Z or C, a
    /// time line with an optional second time line in slashes, then text up to "$$". ParseProduct
    /// removes segments whose areas miss the configured one.
    /// </summary>
    private static readonly Regex SegmentRegex = new Regex("\\n ?\\n(?:[A-Z]{2}[ZC].+?\\n)+?\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4}(?: /\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4}/)?\\n.+?\\$\\$", RegexOptions.Singleline);

    /// <summary>
    /// Group 1 is the six-digit ddHHmm issue stamp; group 2 is the first three letters of the next
    /// line, which is used as the product type.
    /// </summary>
    private static readonly Regex WmoHeaderRegex = new Regex("\\d{3} *?\\n[A-Z]{4}\\d\\d [A-Z]{4} (\\d{6})\\n([A-Z]{3})[A-Z]{3}.*?\\n", RegexOptions.Singleline);

    /// <summary>
    /// Matches from a "LAT...LON" coordinate line through the closing "$$", so that coordinates are
    /// removed from the displayed text.
    /// </summary>
    private static readonly Regex LatLonRegex = new Regex("LAT\\.\\.\\.LON \\d{4} \\d{4}.+?\\$\\$", RegexOptions.Singleline);

    private static readonly Regex AgencyRegex = new Regex("NATIONAL WEATHER SERVICE");

    /// <summary>
    /// Finds the first line made only of area codes and ranges that ends in a six-digit ddHHmm
    /// stamp and "-"; group 1 is that expiration stamp.
    /// </summary>
    private static readonly Regex ExpirationRegex = new Regex("^(?:(?:[A-Z]{3})?\\d{3}(?:-|>))*?(\\d{6})-\\n", RegexOptions.Multiline);

    /// <summary>
    /// Only runs of exactly three dots with a non-dot on both sides match; ParseProduct replaces
    /// each with ", ".
    /// </summary>
    private static readonly Regex EllipsisRegex = new Regex("(?<=[^\\.])\\.{3}(?=[^\\.])");

    /// <summary>
    /// A whole line like "...HEADLINE..." becomes "HEADLINE.", because group 1 keeps the first
    /// trailing dot and drops the other two.
    /// </summary>
    private static readonly Regex HeadlineRegex = new Regex("(?<=\\n)\\.{3}(.+?\\.)\\.{2}(?=\\n)", RegexOptions.Singleline);

    /// <summary>
    /// Any character outside printable ASCII, line feed and carriage return; ParseBulletins skips a
    /// bulletin that contains one.
    /// </summary>
    private static readonly Regex InvalidCharRegex = new Regex("[^\\u0020-\\u007F\\u000A\\u000D]");

    /// <summary>
    /// Shared by all callers; Refresh clears and rebuilds it and leaves it sorted by descending
    /// Priority.
    /// </summary>
    private static List<WeatherWarning> Warnings = new List<WeatherWarning>();

    private static string Office;

    private static string StateCode;

    private static int ZoneNumber;

    private static int CountyNumber;

    /// <summary>
    /// False while Refresh runs and after any early return from it, so GetCurrentWarning then
    /// returns null.
    /// </summary>
    private static bool IsLoaded;

    /// <summary>
    /// Set only by Configure in this class; makes Refresh read local files and IsRelevant ignore
    /// the expiration time.
    /// </summary>
    private static bool TestMode = false;

    private static DateTimeStyles ParseStyles = DateTimeStyles.None;

    private string ProductKey;

    private string Text;

    private bool UsesZones;

    private bool IsValid;

    private bool IsActive;

    /// <summary>
    /// Issue time in seconds since DateTime.MinValue, shifted left by GetPriorityShift. Each shift
    /// step doubles the value, so for issue times of similar size a shifted type outranks an
    /// unshifted one.
    /// </summary>
    private ulong Priority;

    private DateTime IssueTime;

    private DateTime ExpireTime;

    /// <summary>
    /// Zone or county numbers covered by the warning, depending on UsesZones.
    /// </summary>
    private List<int> Areas;

    /// <summary>
    /// Runs the full parse; when any step fails, IsValid stays false and IsRelevant rejects the
    /// warning.
    /// </summary>
    private WeatherWarning(string product)
    {
        ParseProduct(product);
    }

    /// <summary>
    /// Used only by FromDataString, which fills the fields from a stored string.
    /// </summary>
    private WeatherWarning()
    {
    }

    public string Serialize()
    {
        // bool.ToString writes "True" or "False", which bool.Parse reads back in FromDataString.
        string result = "1=" + ProductKey + "\u2122" + "2=" + Text + "\u2122" + "3=" + UsesZones.ToString() + "\u2122" + "4=" + IsValid.ToString() + "\u2122" + "5=" + IsActive.ToString() + "\u2122" + "6=" + Priority.ToString(DrawHelper.Culture) + "\u2122" + "7=" + DrawHelper.FormatDateTime(IssueTime) + "\u2122" + "8=" + DrawHelper.FormatDateTime(ExpireTime) + "\u2122" + "9=";
        Areas.ForEach(delegate(int area)
        {
            result = result + area.ToString(DrawHelper.Culture) + ",";
        });
        // Removes the trailing comma left by the loop; an empty Areas list gives just "9=".
        result = result.TrimEnd(new char[]
        {
            ','
        });
        return result;
    }

    /// <summary>
    /// Returns null for an empty string. Unknown keys are ignored, and a missing key leaves its
    /// field at the default value, so Areas stays null when key 9 is absent.
    /// </summary>
    public static WeatherWarning FromDataString(string data)
    {
        if (data.Equals(string.Empty))
        {
            return null;
        }
        WeatherWarning warning = new WeatherWarning();
        string[] entries = DrawHelper.Split(data, "\u2122");
        for (int i = 0; i < entries.Length; i++)
        {
            string[] pair = DrawHelper.SplitLimited(entries[i], "=", 2);
            string key = pair[0];
            if (key != null)
            {
                if (!(key == "1"))
                {
                    if (!(key == "2"))
                    {
                        if (!(key == "3"))
                        {
                            if (!(key == "4"))
                            {
                                if (!(key == "5"))
                                {
                                    if (!(key == "6"))
                                    {
                                        if (!(key == "7"))
                                        {
                                            if (!(key == "8"))
                                            {
                                                if (key == "9")
                                                {
                                                    // Entries that fail TryParse are dropped, so "9="
                                                    // yields an empty list instead of an error.
                                                    string[] areas = DrawHelper.Split(pair[1], ",");
                                                    warning.Areas = new List<int>();
                                                    int area = -1;
                                                    foreach (string s in areas)
                                                    {
                                                        if (int.TryParse(s, NumberStyles.Integer, DrawHelper.Culture, out area))
                                                        {
                                                            warning.Areas.Add(area);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                warning.ExpireTime = DrawHelper.ParseDateTime(pair[1]);
                                            }
                                        }
                                        else
                                        {
                                            warning.IssueTime = DrawHelper.ParseDateTime(pair[1]);
                                        }
                                    }
                                    else
                                    {
                                        // ulong.Parse throws on a malformed number, and so do the
                                        // bool.Parse calls for keys 3 to 5.
                                        warning.Priority = ulong.Parse(pair[1], DrawHelper.Culture);
                                    }
                                }
                                else
                                {
                                    warning.IsActive = bool.Parse(pair[1]);
                                }
                            }
                            else
                            {
                                warning.IsValid = bool.Parse(pair[1]);
                            }
                        }
                        else
                        {
                            warning.UsesZones = bool.Parse(pair[1]);
                        }
                    }
                    else
                    {
                        warning.Text = pair[1];
                    }
                }
                else
                {
                    warning.ProductKey = pair[1];
                }
            }
        }
        return warning;
    }

    public bool HasActiveStatus()
    {
        return IsActive;
    }

    /// <summary>
    /// Picks the zone or county number according to how the warning listed its areas. A warning
    /// counts only when it parsed fully, covers that number and has not expired, or when test mode
    /// is on.
    /// </summary>
    public bool IsRelevant()
    {
        int area = (UsesZones ? WeatherWarning.ZoneNumber : WeatherWarning.CountyNumber);
        return IsValid && (Areas.Contains(area)) && (WeatherWarning.TestMode || ExpireTime > DrawHelper.GetUtcNow());
    }

    /// <summary>
    /// Sets test data
    /// </summary>
    /// <param name="zoneNumber">WFO ZoneNumber</param>
    /// <param name="countyNumber">Fips ZoneNumber</param>
    /// <param name="stateCode">PIL</param>
    /// <param name="office">wfo</param>
    public static void Configure(int zoneNumber, int countyNumber, string stateCode, string office)
    {
        // Switches on test mode, which changes both Refresh and IsRelevant.
        WeatherWarning.TestMode = true;
        WeatherWarning.ZoneNumber = zoneNumber;
        WeatherWarning.CountyNumber = countyNumber;
        WeatherWarning.StateCode = stateCode;
        WeatherWarning.Office = office;
    }

    public static void ConfigureFrom(Location location)
    {
        // int.Parse throws if the location's zone or county code is not numeric.
        WeatherWarning.ZoneNumber = int.Parse(location.GetZoneId(), DrawHelper.Culture);
        WeatherWarning.CountyNumber = int.Parse(location.GetCountyCode(), DrawHelper.Culture);
        WeatherWarning.StateCode = location.GetStateCode();
        WeatherWarning.Office = location.GetTimeZone();
    }

    /// <summary>
    /// Returns whether one warning is less important than the other. Note that Severe warnings always have less importance than Flash Flood.
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator <(WeatherWarning left, WeatherWarning right)
    {
        // Compares only Priority, so the type shift from GetPriorityShift decides between warnings
        // issued close together.
        return left.Priority < right.Priority;
    }

    /// <summary>
    /// Returns whether one warning is more important than the other. Note that Severe warnings always have less importance than Flash Flood.
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    public static bool operator >(WeatherWarning left, WeatherWarning right)
    {
        return left.Priority > right.Priority;
    }

    public static bool operator <=(WeatherWarning left, WeatherWarning right)
    {
        return left.Priority <= right.Priority;
    }

    public static bool operator >=(WeatherWarning left, WeatherWarning right)
    {
        return left.Priority >= right.Priority;
    }

    /// <summary>
    /// Relevance is checked again at call time, so warnings that expired since the last Refresh
    /// drop out. Any relevant active warning is preferred over an inactive one, even one with
    /// higher Priority; because Refresh sorts in descending order, index 0 of each list is its
    /// highest priority.
    /// </summary>
    public static WeatherWarning GetCurrentWarning()
    {
        if (IsLoaded && Warnings != null && Warnings.Count > 0)
        {
            List<WeatherWarning> list = Warnings.FindAll(delegate(WeatherWarning warning)
            {
                if (warning.IsRelevant())
                {
                    return warning.HasActiveStatus();
                }
                return false;
            });
            List<WeatherWarning> list2 = Warnings.FindAll(delegate(WeatherWarning warning)
            {
                if (warning.IsRelevant())
                {
                    return !warning.HasActiveStatus();
                }
                return false;
            });
            if (list.Count > 0)
            {
                return list[0];
            }
            if (list2.Count > 0)
            {
                return list2[0];
            }
        }
        return null;
    }

    public string GetProductKey()
    {
        return ProductKey;
    }

    public string GetText()
    {
        return Text;
    }

    private bool ContainsArea(List<int> areas, bool isZone)
    {
        return areas.Contains((isZone ? WeatherWarning.ZoneNumber : WeatherWarning.CountyNumber));
    }

    /// <summary>
    /// Example: a match of "123-125&gt;127-\n130-" loses its newline and trailing dash, then splits
    /// into "123", "125&gt;127" and "130", giving 123, 125, 126, 127 and 130. With no match it
    /// returns an empty list and leaves isZone unchanged.
    /// </summary>
    private List<int> ParseAreas(Match match, ref bool isZone)
    {
        List<int> list = new List<int>();
        if (match.Success)
        {
            string[] parts = match.Value.Replace("\n", string.Empty).TrimEnd(new char[]
            {
                '-'
            }).Split(new char[]
            {
                '-'
            });
            // Group 1 is the Z or C inside the pattern's lookbehind: Z sets zones, C sets
            // counties.
            isZone = match.Groups[1].Value.Equals("Z");
            foreach (string part in parts)
            {
                string[] range = part.Split(new char[]
                {
                    '>'
                });
                if (range.Length > 1)
                {
                    // Ranges are inclusive at both ends; a range whose first number is larger than
                    // its second adds nothing.
                    for (int i = int.Parse(range[0], DrawHelper.Culture); i <= int.Parse(range[1], DrawHelper.Culture); i++)
                    {
                        list.Add(i);
                    }
                }
                else
                {
                    list.Add(int.Parse(range[0], DrawHelper.Culture));
                }
            }
        }
        return list;
    }

    private void ParseProduct(string product)
    {
        IsValid = false;
        bool isZone = false;
        // Built from StateCode on every call, so it matches area lists only for the configured
        // state.
        Regex regex = new Regex("(?<=" + StateCode + "(Z|C))(\\d{3}(-(?:\\n)?|>))+");
        // Each segment is parsed on its own; isZone is updated by ParseAreas before ContainsArea
        // reads it, because arguments are evaluated left to right.
        product = WeatherWarning.SegmentRegex.Replace(product, (Match segment) => (!ContainsArea(ParseAreas(regex.Match(segment.Value), ref isZone), isZone)) ? string.Empty : segment.Value);
        // Areas and UsesZones come from the first area list left after segment filtering.
        Areas = ParseAreas(regex.Match(product), ref UsesZones);

        Match header = WeatherWarning.WmoHeaderRegex.Match(product);
        if (!header.Success)
        {
            return;
        }

        DateTime now = DrawHelper.GetUtcNow();
        string issued = header.Groups[1].Value;
        string productType = header.Groups[2].Value;
        // Unknown product types leave the warning invalid; known ones also set IsActive here.
        if (!ClassifyProduct(productType))
        {
            return;
        }

        try
        {
            // The header gives only day, hour and minute, so the current year and month are added.
            // If that day does not exist in the current month, for example day 31 in a 30-day
            // month, ParseExact throws and the previous month is tried.
            IssueTime = DateTime.ParseExact(string.Concat(new string[]
            {
                now.Year.ToString(DrawHelper.Culture),
                now.Month.ToString(DrawHelper.Culture).PadLeft(2, '0'),
                issued.Substring(0, 2),
                issued.Substring(2, 4)
            }), "yyyyMMddHHmm", DrawHelper.Culture);
        }
        catch (FormatException)
        {
            now = now.AddMonths(-1);
            if (!DrawHelper.TryParseExactLogged(string.Concat(new string[]
            {
                now.Year.ToString(DrawHelper.Culture),
                now.Month.ToString(DrawHelper.Culture).PadLeft(2, '0'),
                issued.Substring(0, 2),
                issued.Substring(2, 4)
            }), "yyyyMMddHHmm", DrawHelper.Culture, WeatherWarning.ParseStyles, out IssueTime, string.Concat(new string[]
            {
                "Warning WFOST: ",
                Office,
                StateCode,
                " Header: ",
                WeatherWarning.SegmentRegex.Match(product).Value
            })))
            {
                return;
            }
        }
        // A stamp later than now, for example day 28 when today is day 2, belongs to an earlier
        // month, so it moves back one month at a time.
        while (IssueTime > DrawHelper.GetUtcNow())
        {
            IssueTime = IssueTime.AddMonths(-1);
        }
        Priority = (ulong)IssueTime.Subtract(DateTime.MinValue).TotalSeconds;
        Priority <<= GetPriorityShift(productType);
        // Without an expiration stamp the warning stays invalid, even though IssueTime and
        // Priority are already set.
        Match expiration = WeatherWarning.ExpirationRegex.Match(product);
        if (!expiration.Success)
        {
            return;
        }
        string expires = expiration.Groups[1].Value;
        try
        {
            ExpireTime = DateTime.ParseExact(string.Concat(new string[]
            {
                now.Year.ToString(DrawHelper.Culture),
                now.Month.ToString(DrawHelper.Culture).PadLeft(2, '0'),
                expires.Substring(0, 2),
                expires.Substring(2, 4)
            }), "yyyyMMddHHmm", DrawHelper.Culture);
        }
        catch (FormatException)
        {
            // On a parse failure the expiration retries with the following month instead of the
            // previous one.
            now = now.AddMonths(1);
            if (!DrawHelper.TryParseExactLogged(string.Concat(new string[]
            {
                now.Year.ToString(DrawHelper.Culture),
                now.Month.ToString(DrawHelper.Culture).PadLeft(2, '0'),
                expires.Substring(0, 2),
                expires.Substring(2, 4)
            }), "yyyyMMddHHmm", DrawHelper.Culture, WeatherWarning.ParseStyles, out ExpireTime, string.Concat(new string[]
            {
                "Warning WFOST: ",
                Office,
                StateCode,
                " Header: ",
                WeatherWarning.SegmentRegex.Match(product).Value
            })))
            {
                return;
            }
        }
        // Moves the expiration forward a month at a time until it is not before the issue time.
        while (ExpireTime < IssueTime)
        {
            ExpireTime = ExpireTime.AddMonths(1);
        }
        // Type plus issue minute; ParseBulletins uses this key to replace an earlier warning with
        // the same key.
        ProductKey = header.Groups[2].Value + IssueTime.ToString("yyyyMMddHHmm", DrawHelper.Culture);
        product = WeatherWarning.WmoHeaderRegex.Replace(product, (Match m) => string.Empty);
        product = WeatherWarning.HeaderBlockRegex.Replace(product, (Match m) => (!WeatherWarning.AgencyRegex.Match(m.Value).Success) ? string.Empty : m.Value);
        product = WeatherWarning.LatLonRegex.Replace(product, (Match m) => string.Empty);
        // Headlines must be reduced before EllipsisRegex runs; otherwise the leading three dots of
        // a headline line would turn into ", " first.
        product = WeatherWarning.HeadlineRegex.Replace(product, (Match m) => m.Groups[1].Value);
        product = WeatherWarning.EllipsisRegex.Replace(product, (Match m) => ", ");
        Text = product.Trim();
        // Reached only when the header, type, issue time and expiration all parsed.
        IsValid = true;
    }

    /// <summary>
    /// TOR shifts by 3, FRW and EWW by 2, FFW by 1, and every other type, or null, by 0.
    /// </summary>
    private int GetPriorityShift(string productType)
    {
        if (productType == null)
        {
            return 0;
        }
        else switch (productType.Length)
        {
            case 3:
                switch (productType[0])
                {
                    case 'F':
                        if (productType == "FFW")
                        {
                            return 1;
                        }
                        if (productType == "FRW")
                        {
                            return 2;
                        }
                        break;

                    case 'E':
                        if (productType == "EWW")
                        {
                            return 2;
                        }
                        break;

                    case 'T':
                        if (productType == "TOR")
                        {
                            return 3;
                        }
                        break;
                }
                break;
        }

        return 0;
    }

    /// <summary>
    /// The first group is stored as inactive and the second as active; GetCurrentWarning prefers
    /// active ones.
    /// </summary>
    private bool ClassifyProduct(string productType)
    {
        switch (productType)
        {
            case "FFS":
            case "FFA":
            case "FLS":
            case "CFW":
            case "NPW":
            case "SPS":
            case "WSW":
            case "RFW":
            case "SVS":
            case "FSS":
            case "HLS":
                IsActive = false;
                return true;
            case "EWW":
            case "FFW":
            case "FLW":
            case "FRW":
            case "SMW":
            case "SVR":
            case "TOR":
                IsActive = true;
                return true;
        }

        return false;
    }

    private static void ParseBulletins(string bulletins)
    {
        // Carriage returns are removed and the text is upper-cased before matching, so the
        // patterns only need to handle uppercase text and bare line feeds.
        foreach (Match item in WeatherWarning.BulletinRegex.Matches(bulletins.Replace("\r", string.Empty).ToUpperInvariant()))
        {
            if (!WeatherWarning.InvalidCharRegex.Match(item.Value).Success)
            {
                WeatherWarning warning = new WeatherWarning(item.Value);
                if (warning.IsRelevant())
                {
                    // Removes any earlier warning with the same product key, so a repeated product
                    // appears only once.
                    WeatherWarning.Warnings.RemoveAll((WeatherWarning existing) => existing.GetProductKey().Equals(warning.GetProductKey()));
                    WeatherWarning.Warnings.Add(warning);
                }
            }
        }
    }

    public static void Refresh()
    {
        // The list is emptied before fetching, so a failed refresh leaves it empty or only partly
        // filled.
        Warnings.Clear();
        WeatherWarning.IsLoaded = false;
        if (!WeatherWarning.TestMode)
        {
            string url = "https://bulletins.example/v3/bulletins/" + Office.ToUpper();

            WebFetcher load = new WebFetcher(url, false);
            load.Execute(false);
            if (load.HasError())
            {
                return;
            }

            List<KeyedTimestamp> recent = new List<KeyedTimestamp>();

            foreach (Match file in WeatherWarning.FileNameRegex.Matches(load.GetText()))
            {
                DateTime result;
                if (DrawHelper.TryParseExactLogged(file.Groups[1].Value + file.Groups[2].Value + file.Groups[3].Value + file.Groups[4].Value + "00", "yyMMddHHmm", DrawHelper.Culture, WeatherWarning.ParseStyles, out result, "URL: " + url + ". URL list element: " + file.Value))
                {
                    KeyedTimestamp entry = new KeyedTimestamp(result, file.Value);
                    // Keeps only files whose name time is less than eight hours before now.
                    if (DrawHelper.GetUtcNow().Subtract(entry.Timestamp).TotalHours < 8.0)
                    {
                        recent.Add(entry);
                    }
                }
            }
            url = url + "/";
            foreach (KeyedTimestamp entry in recent)
            {
                load = new WebFetcher(url + entry.Key, false);
                load.Execute(false);
                if (!load.HasError())
                {
                    ParseBulletins(load.GetText());
                    continue;
                }
                // A failed file fetch stops the loop and skips the final steps, so IsLoaded stays
                // false and the list is left unsorted.
                return;
            }
        }
        else
        {
            // Test mode reads every warningtest_*.txt file in the working directory and joins them
            // into one text before parsing.
            DirectoryInfo directoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
            FileInfo[] files = directoryInfo.GetFiles("warningtest_*.txt", SearchOption.TopDirectoryOnly);
            string text = string.Empty;
            foreach (FileInfo fileInfo in files)
            {
                StreamReader streamReader = new StreamReader(fileInfo.FullName);
                text += streamReader.ReadToEnd();
                streamReader.Close();
            }
            ParseBulletins(text);
        }
        WeatherWarning.IsLoaded = true;
        // Sort uses CompareTo, which orders by ascending Priority; Reverse then puts the highest
        // Priority first for GetCurrentWarning.
        Warnings.Sort();
        Warnings.Reverse();
    }

    #region IComparable<WeatherWarning> Members

    /// <summary>
    /// Orders by Priority alone, the same rule the comparison operators use.
    /// </summary>
    public int CompareTo(WeatherWarning other)
    {
        return this.Priority.CompareTo(other.Priority);
    }

    #endregion
}
