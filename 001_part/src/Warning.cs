/*
 * Loads text weather bulletins, keeps the ones that apply to the configured zone or county and
 * have not expired, and picks one to display. Refresh is the entry point: it clears the shared
 * static list, then either fetches a listing of recent bulletin files over HTTP or reads local
 * test files. It passes the text to ParseBulletins, which builds one Warning per bulletin through
 * ParseBulletin, and finally sorts the list by descending priority. ConfigureFrom or
 * EnableTestMode must run before Refresh, because area matching, the area regex and the fetch path
 * all read the static location fields. GetCurrent then prefers an active severe warning over any
 * other active one. Serialize and Deserialize carry one warning as numbered key=value fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Instances order by priority alone, through CompareTo and the comparison operators.
/// </summary>
internal sealed class Warning : IComparable<Warning> {
    private string key;
    private string bodyText;
    private bool isZoneCoded;
    private bool isValid;
    private bool isSevere;
    /// <summary>
    /// Seconds from DateTime.MinValue to the issue time, shifted left by GetPriorityShift. A shift
    /// of 1 doubles the value, so any shifted product outranks an unshifted one issued in the same
    /// era.
    /// </summary>
    private ulong priority;
    private DateTime issued;
    private DateTime expires;
    /// <summary>
    /// Zone or county numbers parsed from the bulletin's area line. They are compared with
    /// currentZoneId when isZoneCoded is true, and with currentCountyId otherwise.
    /// </summary>
    private List<int> areaIds;

    private static readonly Regex bulletinRegex; // warning string grouping
    private static readonly Regex trailerRegex;
    private static readonly Regex fileNameRegex; // for finding local filenames in warning txt files
    private static readonly Regex localHeaderRegex; // for removing SOP header and stuff of local warnings
    /// <summary>
    /// One area segment: a blank line, then lines starting with two letters and Z or C, then a time
    /// line with an optional slash-delimited second time, then the body up to "$$".
    /// </summary>
    private static readonly Regex segmentRegex;
    private static readonly Regex productHeaderRegex;
    private static readonly Regex latLonRegex;
    private static readonly Regex serviceNameRegex;
    private static readonly Regex expirationRegex;
    private static readonly Regex ellipsisRegex; // for standardising ellipses
    private static readonly Regex headlineRegex;
    private static readonly Regex nonAsciiRegex; // for detecting non-ascii bytes that shouldn't exist in a warning

    private static List<Warning> warnings;
    private static string currentDistrictCode;
    private static string currentRegion;
    private static int currentZoneId;
    private static int currentCountyId;
    /// <summary>
    /// Refresh sets this to false before it starts loading, so GetCurrent returns null until a load
    /// completes.
    /// </summary>
    private static bool isLoaded;
    private static bool testMode;
    private static DateTimeStyles parseStyles;

    private Warning(string bulletin) {
        ParseBulletin(bulletin);
    }

    private Warning() {
    }

    /// <summary>
    /// Writes fields 1 to 8 separated by "™", then the ids after "9=" with the trailing comma
    /// trimmed, so ids [5, 6] become "9=5,6". Booleans are written as "True" or "False", which
    /// bool.Parse in Deserialize reads back.
    /// </summary>
    public string Serialize() {
        IdListWriter lambda = new IdListWriter();
        lambda.Text = "1=" + this.key + "™2=" + this.bodyText + "™3=" + this.isZoneCoded + "™4=" + this.isValid +
                   "™5=" + this.isSevere + "™6=" + this.priority.ToString(TextUtil.Culture) + "™7=" + TextUtil.FormatDate(this.issued) + "™8=" + TextUtil.FormatDate(this.expires) + "™9=";

        this.areaIds.ForEach(lambda.AppendId);

        lambda.Text = lambda.Text.TrimEnd(',');
        return lambda.Text;
    }

    /// <summary>
    /// An empty string yields null. Unknown keys are skipped, absent fields keep their defaults,
    /// and ids that fail to parse are dropped from field 9.
    /// </summary>
    public static Warning Deserialize(string data) {
        if (data.Equals(string.Empty)) {
            return null;
        }

        var warning = new Warning();
        var entries = TextUtil.Split(data, "™");
        foreach (var entry in entries) {
            var pair = TextUtil.Split(entry, "=", 2);
            switch (pair[0]) {
                case "1":
                    warning.key = pair[1];
                    break;
                case "2":
                    warning.bodyText = pair[1];
                    break;
                case "3":
                    warning.isZoneCoded = bool.Parse(pair[1]);
                    break;
                case "4":
                    warning.isValid = bool.Parse(pair[1]);
                    break;
                case "5":
                    warning.isSevere = bool.Parse(pair[1]);
                    break;
                case "6":
                    warning.priority = ulong.Parse(pair[1], TextUtil.Culture);
                    break;
                case "7":
                    warning.issued = TextUtil.ParseDate(pair[1]);
                    break;
                case "8":
                    warning.expires = TextUtil.ParseDate(pair[1]);
                    break;
                case "9": {
                    var ids = TextUtil.Split(pair[1], ",");
                    warning.areaIds = new List<int>();
                    var id = -1;
                    foreach (var idText in ids) {
                        if (int.TryParse(idText, NumberStyles.Integer, TextUtil.Culture, out id)) {
                            warning.areaIds.Add(id);
                        }
                    }

                    break;
                }
            }
        }

        return warning;
    }

    public bool IsSevere() {
        return isSevere;
    }

    /// <summary>
    /// The warning's own coding decides whether the zone id or the county id is looked up. Test
    /// mode skips the expiry check, so old sample files still count as active.
    /// </summary>
    public bool IsCurrentlyActive() {
        var areaId = isZoneCoded ? currentZoneId : currentCountyId;
        return isValid && areaIds.Contains(areaId) && (testMode || (expires > TextUtil.GetUtcNow()));
    }

    public static void EnableTestMode(int zoneId, int countyId, string region, string districtCode) {
        testMode = true;
        currentZoneId = zoneId;
        currentCountyId = countyId;
        currentRegion = region;
        currentDistrictCode = districtCode;
    }

    /// <summary>
    /// The zone and county ids must be numeric text; otherwise int.Parse throws a FormatException.
    /// </summary>
    public static void ConfigureFrom(LocationInfo location) {
        currentZoneId = int.Parse(location.GetZoneId(), TextUtil.Culture);
        currentCountyId = int.Parse(location.GetCountyId(), TextUtil.Culture);
        currentRegion = location.GetRegion();
        currentDistrictCode = location.GetDistrictCode();
    }

    /// <summary>
    /// These operators compare priority only, so two warnings with equal priority are neither less
    /// nor greater than each other.
    /// </summary>
    public static bool operator <(Warning left, Warning right) {
        return left.priority < right.priority;
    }

    public static bool operator >(Warning left, Warning right) {
        return left.priority > right.priority;
    }

    public static bool operator <=(Warning left, Warning right) {
        return left.priority <= right.priority;
    }

    public static bool operator >=(Warning left, Warning right) {
        return left.priority >= right.priority;
    }

    static Warning() {
        bulletinRegex = new Regex("(?<=\u0001)\\n{1,3}\\d{3} *?\\n(.+?)\\n(?=\u0003)", RegexOptions.Singleline);
        trailerRegex = new Regex("(.+)\\$\\$", RegexOptions.Singleline);
        fileNameRegex = new Regex("(?<=\")(\\d\\d)(\\d\\d)(\\d\\d)_(\\d\\d)\\.txt(?=\")");
        localHeaderRegex = new Regex("(?<=\\n)(?:.+\\n)+?" +
                                          "(?:(?:\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4})|(?:/.+?/\\n)+?)\\n");
        segmentRegex = new Regex("\\n ?\\n(?:[A-Z]{2}[ZC].+?\\n)+?" +
                                          "\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4}" +
                                          "(?: /\\d{3,4} [A-Z]{2} [A-Z]{3} [A-Z]{3} [A-Z]{3} \\d{1,2} \\d{4}/)?\\n" +
                                          ".+?\\$\\$", RegexOptions.Singleline);
        productHeaderRegex = new Regex("\\d{3} *?\\n[A-Z]{4}\\d\\d [A-Z]{4} (\\d{6})\\n([A-Z]{3})[A-Z]{3}.*?\\n", RegexOptions.Singleline);
        latLonRegex = new Regex("LAT\\.\\.\\.LON \\d{4} \\d{4}.+?\\$\\$", RegexOptions.Singleline);
        serviceNameRegex = new Regex("NATIONAL WEATHER SERVICE");
        // Matches an area line ending in a six-digit day/hour/minute stamp. From
        // "TXZ101>103-201500-" it captures "201500", meaning day 20 at 15:00.
        expirationRegex = new Regex("^(?:(?:[A-Z]{3})?\\d{3}(?:-|>))*?(\\d{6})-\\n", RegexOptions.Multiline);
        // Matches exactly three dots that have a non-dot character on each side; ParseBulletin
        // replaces each one with ", ".
        ellipsisRegex = new Regex("(?<=[^\\.])\\.{3}(?=[^\\.])");
        // Matches a line such as "...FLOOD WARNING IN EFFECT..." and captures "FLOOD WARNING IN
        // EFFECT." with a single period.
        headlineRegex = new Regex("(?<=\\n)\\.{3}(.+?\\.)\\.{2}(?=\\n)", RegexOptions.Singleline);
        nonAsciiRegex = new Regex("[^\\u0020-\\u007F\\u000A\\u000D]");

        testMode = false;
        parseStyles = DateTimeStyles.None;
        warnings = new List<Warning>();
    }

    /// <summary>
    /// Refresh leaves the list sorted by descending priority, so index 0 of each filtered list is
    /// its highest-priority entry. Any active severe warning wins over non-severe ones, whatever
    /// their priority.
    /// </summary>
    public static Warning GetCurrent() {
        if (isLoaded && warnings != null && warnings.Count > 0) {
            List<Warning> severe = warnings.FindAll(w => w.IsCurrentlyActive() && w.IsSevere());
            List<Warning> other = warnings.FindAll(w => w.IsCurrentlyActive() && !w.IsSevere());
            if (severe.Count > 0) {
                return severe[0];
            }

            if (other.Count > 0) {
                return other[0];
            }
        }

        return null;
    }

    public string GetKey() {
        return key;
    }

    public string GetText() {
        return bodyText;
    }

    private bool CoversLocation(List<int> ids, bool zoneCoded) {
        return ids.Contains(zoneCoded ? currentZoneId : currentCountyId);
    }

    /// <summary>
    /// The lookbehind keeps the region code out of the match value. For "101&gt;103-105-" the
    /// newlines and trailing dashes are removed and the text is split on '-', giving ranges and
    /// singles: [101, 102, 103, 105]. Group 1 sets zoneCoded to true for Z and false for C. A
    /// failed match returns an empty list and leaves zoneCoded unchanged.
    /// </summary>
    private List<int> ParseAreaIds(Match match, ref bool zoneCoded) {
        var ids = new List<int>();
        if (match.Success) {
            var groups = match.Value.Replace("\n", string.Empty).TrimEnd('-').Split('-');
            zoneCoded = match.Groups[1].Value.Equals("Z");
            foreach (var group in groups) {
                var bounds = group.Split('>');
                if (bounds.Length > 1) {
                    for (var i = int.Parse(bounds[0], TextUtil.Culture); i <= int.Parse(bounds[1], TextUtil.Culture); i++) {
                        ids.Add(i);
                    }
                } else {
                    ids.Add(int.Parse(bounds[0], TextUtil.Culture));
                }
            }
        }

        return ids;
    }

    /// <summary>
    /// Leaves isValid false at every early return: missing header, unlisted product type, an
    /// unparseable time, or a missing expiration line.
    /// </summary>
    private void ParseBulletin(string bulletin) {

        isValid = false;
        bool zoneCoded = false;
        // Built on each call from currentRegion, so it only finds area lists for the configured
        // region followed by Z or C.
        var areaRegex = new Regex("(?<=" + currentRegion + "(Z|C))(\\d{3}(-(?:\\n)?|>))+");

        // Removes every segment whose area list misses the current location, so the body text and
        // the area ids below reflect only the relevant segments. zoneCoded is read only after
        // ParseAreaIds has set it, because C# evaluates the arguments left to right.
        bulletin = segmentRegex.Replace(bulletin, delegate(Match segment) {
            return CoversLocation(ParseAreaIds(areaRegex.Match(segment.Value), ref zoneCoded), zoneCoded) ? segment.Value : string.Empty;
        });

        areaIds = ParseAreaIds(areaRegex.Match(bulletin), ref isZoneCoded);
        var header = productHeaderRegex.Match(bulletin);
        if (!header.Success) {
            return;
        }

        var now = TextUtil.GetUtcNow();
        var issueTime = header.Groups[1].Value;
        var productType = header.Groups[2].Value;
        if (!ClassifyType(productType)) {
            return;
        }

        // The header stamp holds day, hour and minute but no month or year, so the current year
        // and month are assumed. A day that the current month lacks, such as 31 in a 30-day month,
        // throws here and the previous month is tried.
        try {
            issued = DateTime.ParseExact(now.Year.ToString(TextUtil.Culture) +
                                                        now.Month.ToString(TextUtil.Culture).PadLeft(2, '0') +
                                                        issueTime.Substring(0, 2) + issueTime.Substring(2, 4), "yyyyMMddHHmm", TextUtil.Culture);
        } catch (FormatException) {
            now = now.AddMonths(-1);
            if (!TextUtil.TryParseExactLogged(now.Year.ToString(TextUtil.Culture) +
                                now.Month.ToString(TextUtil.Culture).PadLeft(2, '0') +
                                issueTime.Substring(0, 2) + issueTime.Substring(2, 4), "yyyyMMddHHmm", TextUtil.Culture, parseStyles, out issued, "Warning WFOST: "+ currentDistrictCode + currentRegion + " Header: " + segmentRegex.Match(bulletin).Value)) return;
        }

        // Moves a stamp that lands in the future back one month at a time. For example, day 28
        // read while today is day 2 becomes day 28 of the previous month.
        while (issued > TextUtil.GetUtcNow()) {
            issued = issued.AddMonths(-1);
        }

        priority = (ulong)issued.Subtract(DateTime.MinValue).TotalSeconds;
        priority <<= GetPriorityShift(productType);
        var expirationLine = expirationRegex.Match(bulletin);
        if (!expirationLine.Success) {
            return;
        }

        var expireTime = expirationLine.Groups[1].Value;
        // If the expiry day does not exist in the assumed month, the next month is tried instead.
        try {
            expires = DateTime.ParseExact(now.Year.ToString(TextUtil.Culture) +
                                                        now.Month.ToString(TextUtil.Culture).PadLeft(2, '0') +
                                                        expireTime.Substring(0, 2) + expireTime.Substring(2, 4), "yyyyMMddHHmm", TextUtil.Culture);
        } catch (FormatException) {
            now = now.AddMonths(1);
            if (!TextUtil.TryParseExactLogged(now.Year.ToString(TextUtil.Culture) +
                                now.Month.ToString(TextUtil.Culture).PadLeft(2, '0') +
                                expireTime.Substring(0, 2) + expireTime.Substring(2, 4), "yyyyMMddHHmm", TextUtil.Culture, parseStyles, out expires, "Warning WFOST: " + currentDistrictCode + currentRegion + " Header: " + segmentRegex.Match(bulletin).Value)) return;
        }

        // An expiry that falls before the issue time is moved forward, so day 1 after an issue on
        // day 30 becomes day 1 of the following month.
        while (expires < issued) {
            expires = expires.AddMonths(1);
        }

        // Product type plus issue time to the minute, for example "TOR" followed by 12 digits.
        // ParseBulletins uses it to replace repeated copies of the same product.
        key = header.Groups[2].Value + issued.ToString("yyyyMMddHHmm", TextUtil.Culture);
        // Strips the product header, drops local header blocks that lack the service name line,
        // removes the coordinate block, keeps only the inner text of headlines, and turns ellipses
        // into commas.
        string text = productHeaderRegex.Replace(bulletin, (Match m) => string.Empty);
        text = localHeaderRegex.Replace(text, (Match m) => !serviceNameRegex.Match(m.Value).Success ? string.Empty : m.Value);
        text = latLonRegex.Replace(text, (Match m) => string.Empty);
        text = headlineRegex.Replace(text, (Match m) => m.Groups[1].Value);
        text = ellipsisRegex.Replace(text, (Match m) => ", ");
        bodyText = text.Trim();
        isValid = true;
    }

    /// <summary>
    /// Returns a number of bits, so TOR multiplies the priority by 8 and FFW by 2.
    /// </summary>
    private int GetPriorityShift(string productType) {
        switch (productType) {
            case "FFW":
                return 1;
            case "EWW":
            case "FRW":
                return 2;
            case "TOR":
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Sets isSevere for the types it accepts. Any other type returns false, and ParseBulletin
    /// discards the bulletin.
    /// </summary>
    private bool ClassifyType(string productType) {
        switch (productType) {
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
            case "HLS": {
                isSevere = false;
                return true;
            }
            case "EWW":
            case "FFW":
            case "FLW":
            case "FRW":
            case "SMW":
            case "SVR":
            case "TOR": {
                isSevere = true;
                return true;
            }
            default:
                return false;
        }
    }

    /// <summary>
    /// Carriage returns are stripped and the text is uppercased so the patterns match. Bulletins
    /// containing non-ASCII characters or not currently active are skipped, and a later bulletin
    /// with the same key replaces an earlier one.
    /// </summary>
    private static void ParseBulletins(string data) {
        data = data.Replace("\r", string.Empty).ToUpperInvariant();

        foreach (Match match in bulletinRegex.Matches(data))
        {
            if (nonAsciiRegex.Match(match.Value).Success) continue;
            var warning = new Warning(match.Value);
            if (!warning.IsCurrentlyActive()) continue;
            warnings.RemoveAll(delegate(Warning other) {
                return other.GetKey().Equals(warning.GetKey());
            });
            warnings.Add(warning);
        }
    }

    /// <summary>
    /// The list is cleared first, so a failed fetch leaves it empty with isLoaded false, and
    /// GetCurrent returns null. A failure partway through the file fetches also returns before
    /// isLoaded is set.
    /// </summary>
    public static void Refresh() {
        warnings.Clear();
        isLoaded = false;
        if (!testMode) {
            string statesFips = currentDistrictCode.ToUpper();
            string url = "https://bulletins.example/v3/bulletins/" + statesFips;
            WebTextFetcher fetcher = new WebTextFetcher(url, false);
            fetcher.Fetch(false);
            if (fetcher.HasFailed()) {
                return;
            }

            List<DatedEntry> list = new List<DatedEntry>();
            // Each listed name such as "yyMMdd_HH.txt" becomes a timestamp; "00" is appended for
            // the minutes.
            foreach (Match match in fileNameRegex.Matches(fetcher.GetResponseText())) {
                DateTime timestamp;
                if (!TextUtil.TryParseExactLogged(match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value + match.Groups[4].Value + "00", "yyMMddHHmm", TextUtil.Culture, parseStyles, out timestamp, "URL: "+url+". URL list element: "+match.Value)) continue;
                DatedEntry entry = new DatedEntry(timestamp, match.Value);
                // Only files stamped less than 8 hours before the current UTC time are fetched.
                if (TextUtil.GetUtcNow().Subtract(entry.Timestamp).TotalHours < 8.0) {
                    list.Add(entry);
                }
            }

            url += "/";
            foreach (var entry in list)
            {
                fetcher = new WebTextFetcher(url + entry.Label, false);
                fetcher.Fetch(false);
                if (fetcher.HasFailed()) return;
                ParseBulletins(fetcher.GetResponseText());
            }
        } else {
            // Test mode concatenates every warningtest_*.txt file in the working directory and
            // parses the result as one text.
            var directoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
            var files = directoryInfo.GetFiles("warningtest_*.txt", SearchOption.TopDirectoryOnly);
            string text = string.Empty;
            foreach (FileInfo fileInfo in files) {
                StreamReader streamReader = new StreamReader(fileInfo.FullName);
                text += streamReader.ReadToEnd();
                streamReader.Close();
            }

            ParseBulletins(text);
        }

        isLoaded = true;
        // Sort is ascending by CompareTo, so Reverse leaves the highest priority first, which
        // GetCurrent relies on.
        warnings.Sort();
        warnings.Reverse();
    }

    public int CompareTo(Warning other) {
        return priority.CompareTo(other.priority);
    }

    /// <summary>
    /// Holds the growing id text so that List.ForEach can append each id, followed by a comma,
    /// through a method group.
    /// </summary>
    private sealed class IdListWriter {
        public string Text;

        public void AppendId(int id) {
            Text = Text + id.ToString(TextUtil.Culture) + ",";
        }
    }
}
