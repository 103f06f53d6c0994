/*
 * Keeps a schedule's weather scenarios, dated seasons, per-season playback entries, text records
 * and window settings, and converts them to one delimited string and back. Serialize writes
 * numbered "N=" sections joined by "∂∏∆". Small helper classes have methods handed to ForEach, and
 * these append each item. Parse splits the string and rebuilds each section in order. Order
 * matters because entries find their season by label and their scenario among Members, and
 * selected records are indices into Records. Normalize repairs a parsed instance.
 * PickWeightedEntry hands out PendingEntry first, then draws from the entries of the season whose
 * date passed most recently.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Holds the seasons, scenarios and <see cref = "PlaybackItem"/>s of a schedule together with its window settings.
/// </summary>
internal sealed class SeasonSettings
{
    /// <summary>
    /// Parse hands this list to PlaybackItem.Deserialize, so it must be filled before the entry
    /// groups and the pending entry are read.
    /// </summary>
    public List<WeatherScenario> Members;
    public List<ReminderDates> Seasons;
    /// <summary>
    /// Keyed by ReminderDates instance; serialized under the season's label and reattached on Parse
    /// by matching that label against Seasons. Keys whose season has left Seasons are dropped by
    /// RemoveOrphanedEntries.
    /// </summary>
    private Dictionary<ReminderDates, List<PlaybackItem>> entriesBySeason;
    public List<string[]> Records;
    /// <summary>
    /// Items are meant to be the same array instances held in Records; Serialize writes each as its
    /// position found by reference, so an array not in Records is written as -1.
    /// </summary>
    public List<string[]> SelectedRecords;
    /// <summary>
    /// The public constructor sets this to true; an instance built by Parse stays false unless
    /// section 6 is present.
    /// </summary>
    public bool IsEnabled;
    public bool AllowEdits;
    public bool ShowHints;
    /// <summary>
    /// Field initializers also run for the private parsing constructor, so IsVisible, WindowSize
    /// and RefreshMinutes keep these values when their sections are missing.
    /// </summary>
    public bool IsVisible = true;
    public Point WindowLocation;
    public Point WindowSize = new Point(640, 480);
    public int Mode;
    /// <summary>
    /// Zero counts as unset and Normalize turns it back into 15.
    /// </summary>
    public int RefreshMinutes = 15;
    /// <summary>
    /// Returned once by PickWeightedEntry ahead of any random choice, then cleared.
    /// </summary>
    public PlaybackItem PendingEntry;
    public string Title;
    public string Caption;

    // Other names of the members above. Mode is the lowest radar level shown; Caption is the
    // logo path.
    public string LogoPath { get { return Caption; } }
    public int CrawlRotationMinutes { get { return RefreshMinutes; } }
    public List<string[]> CrawlMessages { get { return SelectedRecords; } }

    /// <summary>
    /// Initializes a new <see cref = "SeasonSettings"/>.
    /// </summary>
    public SeasonSettings()
    {
        Members = new List<WeatherScenario>();
        Seasons = new List<ReminderDates>();
        Records = new List<string[]>();
        SelectedRecords = new List<string[]>();
        entriesBySeason = new Dictionary<ReminderDates, List<PlaybackItem>>();
        IsEnabled = true;
        // Runs after the lists exist because it adds to Seasons and replaces Members.
        SetDefaults();
    }

    /// <summary>
    /// Initializes an empty <see cref = "SeasonSettings"/> to be filled by parsing.
    /// </summary>
    private SeasonSettings(bool empty) {}

    /// <summary>
    /// Returns the string descriptor of this <see cref = "SeasonSettings"/>.
    /// </summary>
    public string Serialize()
    {
        var loc = new Serializer();
        loc.Settings = this;
        // Layout: 1 members and 2 seasons joined by '⅓'; 3 one group per season, label then '⅛'
        // then entries joined by '⅓', groups joined by '⅔'; 4 records with fields joined by '⅜'
        // and records by '⅝'; 5 selected-record indices joined by '⅝'; 6 and 8 to 17 single
        // values. No section 7 is written.
        loc.Output = "1=";
        Members.ForEach(loc.AppendMember);
        // Each append adds a trailing '⅓', so the last one is trimmed before the next section
        // marker.
        loc.Output = loc.Output.TrimEnd('⅓') + "∂∏∆2=";
        Seasons.ForEach(loc.AppendSeason);
        loc.Output = loc.Output.TrimEnd('⅓') + "∂∏∆3=";
        foreach (ReminderDates key in new List<ReminderDates>(entriesBySeason.Keys))
        {
            // Each group starts with the season's label so Parse can find the season again by
            // name.
            loc.Output = loc.Output + key.GetLabel() + '⅛';
            entriesBySeason[key].ForEach(loc.AppendEntry);
            // The group's trailing '⅓' is trimmed and replaced by the group separator '⅔'; the
            // final '⅔' is trimmed once all groups are written.
            loc.Output = loc.Output.TrimEnd('⅓') + '⅔';
        }
        loc.Output = loc.Output.TrimEnd('⅔') + "∂∏∆4=";
        foreach (string[] record in Records)
        {
            foreach (string text in record)
            {
                loc.Output = loc.Output + text + '⅜';
            }
            // RemoveLast is given a count of 1, the length of the single '⅜' appended after the
            // final field, and '⅝' then closes the record.
            loc.Output = DrawHelper.RemoveLast(loc.Output, 1) + '⅝';
        }
        loc.Output = loc.Output.TrimEnd('⅝') + "∂∏∆5=";
        // Selected records are stored only as their positions in Records, not as text.
        SelectedRecords.ForEach(loc.AppendRecordIndex);
        // Integers use DrawHelper.Culture and booleans are written as bool.ToString gives them,
        // which bool.Parse reads back. A null PendingEntry leaves section 13 empty.
        loc.Output =
            string.Concat(loc.Output.TrimEnd('⅝'), "∂∏∆6=", IsEnabled.ToString(), "∂∏∆8=", AllowEdits.ToString(), "∂∏∆9=", ShowHints.ToString(), "∂∏∆10=", WindowLocation.X.ToString(DrawHelper.Culture), ',', WindowLocation.Y.ToString(DrawHelper.Culture), "∂∏∆11=", Mode.ToString(DrawHelper.Culture), "∂∏∆12=", RefreshMinutes.ToString(DrawHelper.Culture), "∂∏∆13=", PendingEntry == null ? string.Empty : PendingEntry.Serialize());
        // A null Title or Caption concatenates as an empty string, which Parse turns back into
        // null.
        loc.Output = loc.Output + "∂∏∆14=" + Title + "∂∏∆15=" + Caption;
        loc.Output = loc.Output + "∂∏∆16=" + WindowSize.X.ToString(DrawHelper.Culture) + "," + WindowSize.Y.ToString(DrawHelper.Culture);
        loc.Output += "∂∏∆17=" + IsVisible.ToString();
        return loc.Output;
    }

    /// <summary>
    /// Generates and returns a new <see cref = "SeasonSettings"/> from the specified string descriptor.
    /// </summary>
    public static SeasonSettings Parse(string descriptor)
    {
        // One NameMatcher is reused; its NameFilter holds the split pieces of the current entry
        // group, and later of the current record.
        var loc = new NameMatcher();
        // The private constructor leaves every list null, so a section absent from the descriptor
        // leaves its list null; Normalize restores only Records and SelectedRecords.
        var result = new SeasonSettings(true);
        foreach (string text in DrawHelper.SplitBy(descriptor, "∂∏∆"))
        {
            string[] array = DrawHelper.SplitLimit(text, "=", 2);
            string text2;
            if ((text2 = array[0]) != null)
            {
                // The key-to-case lookup is static, built on first use and shared by later calls.
                // Key "7" is absent, so keys 8 to 17 map to cases 6 to 15, and an unknown key is
                // skipped.
                if (KeywordTables.Table13 == null)
                {
                    KeywordTables.Table13 = new Dictionary<string, int>(16){{"1",0},{"2",1},{"3",2},{"4",3},{"5",4},{"6",5},{"8",6},{"9",7},{"10",8},{"11",9},{"12",10},{"13",11},{"14",12},{"15",13},{"16",14},{"17",15}};
                }
                int num;
                if (KeywordTables.Table13.TryGetValue(text2, out num))
                {
                    switch (num)
                    {
                        // Each list section replaces its list outright, so a repeated section
                        // keeps only its last occurrence.
                        case 0:
                            result.Members = new List<WeatherScenario>();
                            using (var enumerator2 = ((IEnumerable<string>)DrawHelper.SplitByOption(array[1], "⅓", true)).GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    string member = enumerator2.Current;
                                    result.Members.Add(WeatherScenario.Parse(member));
                                }
                            }
                            continue;
                        // Seasons must be read before section 3, whose groups look seasons up here
                        // by label.
                        case 1:
                            result.Seasons = new List<ReminderDates>();
                            using (var enumerator3 = ((IEnumerable<string>)DrawHelper.SplitBy(array[1], "⅓")).GetEnumerator())
                            {
                                while (enumerator3.MoveNext())
                                {
                                    string season = enumerator3.Current;
                                    result.Seasons.Add(ReminderDates.Parse(season));
                                }
                            }
                            continue;
                        case 2:
                            result.entriesBySeason = new Dictionary<ReminderDates, List<PlaybackItem>>();
                            using (var enumerator4 = ((IEnumerable<string>)DrawHelper.SplitByOption(array[1], "⅔", true)).GetEnumerator())
                            {
                                while (enumerator4.MoveNext())
                                {
                                    string text3 = enumerator4.Current;
                                    // NameFilter[0] is the season label and NameFilter[1] the
                                    // '⅓'-joined entries.
                                    loc.NameFilter = DrawHelper.SplitBy(text3, "⅛");
                                    // The first season with that label is used. If none matches,
                                    // the key is null, which Dictionary.Add rejects; a label
                                    // appearing in two groups is rejected the same way.
                                    var loc2 = result.Seasons.Find(loc.MatchesName);
                                    var array2 = DrawHelper.SplitByOption(loc.NameFilter[1], "⅓", true);
                                    var list = new List<PlaybackItem>();
                                    foreach (string entry in array2)
                                        list.Add(PlaybackItem.Deserialize(entry, result.Members));
                                    result.entriesBySeason.Add(loc2, list);
                                }
                            }
                            continue;
                        case 3:
                            result.Records = new List<string[]>();
                            using (var enumerator5 = ((IEnumerable<string>)DrawHelper.SplitByOption(array[1], "⅝", true)).GetEnumerator())
                            {
                                while (enumerator5.MoveNext())
                                {
                                    string str2 = enumerator5.Current;
                                    loc.NameFilter = DrawHelper.SplitBy(str2, "⅜");
                                    // Only the first two fields are kept; a record with a single
                                    // field throws IndexOutOfRangeException here.
                                    string[] item = {loc.NameFilter[0], loc.NameFilter[1]};
                                    result.Records.Add(item);
                                }
                            }
                            continue;
                        case 4:
                            result.SelectedRecords = new List<string[]>();
                            // Indices point into the Records list parsed just before, so each
                            // selected entry is the same array instance. Serialize's -1 for an
                            // unmatched record, or any non-number, becomes a blank two-element
                            // record; an index past the end throws.
                            foreach (string str3 in DrawHelper.SplitByOption(array[1], "⅝", true))
                            {
                                int num2;
                                if (int.TryParse(str3, out num2) && num2 > -1)
                                {
                                    result.SelectedRecords.Add(result.Records[num2]);
                                }
                                else
                                {
                                    result.SelectedRecords.Add(new string[2]);
                                }
                            }
                            continue;
                        case 5:
                            result.IsEnabled = bool.Parse(array[1]);
                            continue;
                        case 6:
                            result.AllowEdits = bool.Parse(array[1]);
                            continue;
                        case 7:
                            result.ShowHints = bool.Parse(array[1]);
                            continue;
                        case 8:
                        {
                            // The value is "X,Y" read with DrawHelper.Culture, matching how
                            // Serialize wrote it.
                            var array3 = DrawHelper.SplitBy(array[1], ",");
                            result.WindowLocation = new Point(int.Parse(array3[0], DrawHelper.Culture),
                                int.Parse(array3[1], DrawHelper.Culture));
                            continue;
                        }
                        case 9:
                            result.Mode = int.Parse(array[1], DrawHelper.Culture);
                            continue;
                        case 10:
                            result.RefreshMinutes = int.Parse(array[1], DrawHelper.Culture);
                            continue;
                        case 11:
                            result.PendingEntry = PlaybackItem.Deserialize(array[1], result.Members);
                            continue;
                        case 12:
                            // An empty value becomes null, undoing how Serialize writes a null
                            // Title.
                            result.Title = (array[1].Equals(string.Empty))
                                ? null
                                : array[1];
                            continue;
                        case 13:
                            result.Caption = (array[1].Equals(string.Empty))
                                ? null
                                : array[1];
                            continue;
                        case 14:
                        {
                            var array4 = DrawHelper.SplitBy(array[1], ",");
                            result.WindowSize = new Point(int.Parse(array4[0], DrawHelper.Culture),
                                int.Parse(array4[1], DrawHelper.Culture));
                            continue;
                        }
                        case 15:
                            // Unlike the other cases this one breaks out of the switch, so it is
                            // handled by the statement after it.
                            break;
                        default:
                            continue;
                    }
                    result.IsVisible = bool.Parse(array[1]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Restores missing defaults and makes sure the Winter season starts on January 1.
    /// </summary>
    public void Normalize()
    {
        // Runs first and needs Seasons to be non-null.
        EnsureNewYear();
        if (RefreshMinutes == 0)
        {
            RefreshMinutes = 15;
        }
        if (Records == null)
        {
            Records = new List<string[]>();
        }
        if (SelectedRecords == null)
        {
            SelectedRecords = new List<string[]>();
        }
    }

    /// <summary>
    /// Returns the <see cref = "PlaybackItem"/>s of the specified <see cref = "ReminderDates"/>, adding an empty list if there is none.
    /// </summary>
    public List<PlaybackItem> GetOrAddEntries(ReminderDates season)
    {
        // Pruning first means a season removed from Seasons loses its stored entries on the next
        // lookup. Membership uses Seasons.Contains and so ReminderDates' own equality.
        RemoveOrphanedEntries();
        if (!entriesBySeason.ContainsKey(season))
        {
            // The empty list is stored in the map, so items the caller adds to it are kept and
            // serialized.
            entriesBySeason.Add(season, new List<PlaybackItem>());
        }
        return entriesBySeason[season];
    }

    /// <summary>
    /// Returns all of the stored <see cref = "PlaybackItem"/>s.
    /// </summary>
    public List<PlaybackItem> GetAllEntries()
    {
        // A new list in dictionary enumeration order; the items themselves are shared with the
        // map.
        var list = new List<PlaybackItem>();
        foreach (List<PlaybackItem> collection in entriesBySeason.Values)
        {
            list.AddRange(collection);
        }
        return list;
    }

    /// <summary>
    /// Returns the <see cref = "ReminderDates"/> with the most recent date that has already passed.
    /// </summary>
    public ReminderDates GetLatestSeason()
    {
        // Example: with the default seasons on 1 May, the dates are Jan 1, Mar 30, Jun 21, Sep 21,
        // Dec 1 and Dec 26. If entries sort by date, the last passed one is Mar 30, so Spring is
        // returned.
        var loc = new DateCollector();
        loc.Dates = new List<ReminderDates.DateEntry>();
        Seasons.ForEach(loc.CollectDates);
        loc.Dates.Sort();
        // IsPastDate compares against DateTime.Now, time of day included.
        return loc.Dates.FindLast(IsPastDate).GetOwner();
    }

    /// <summary>
    /// Clears the source of every <see cref = "PlaybackItem"/> that uses the specified <see cref = "WeatherScenario"/>.
    /// </summary>
    public void DetachMember(WeatherScenario scenario)
    {
        var loc = new ItemDetacher();
        loc.Owner = scenario;
        var list = new List<List<PlaybackItem>>(entriesBySeason.Values);
        // Each stored list is passed to DetachAll, which visits every item.
        list.ForEach(loc.DetachAll);
    }

    /// <summary>
    /// Returns the pending <see cref = "PlaybackItem"/> or any entry of the current season.
    /// </summary>
    public PlaybackItem PickAnyEntry()
    {
        // AcceptAny lets every entry of the latest season through.
        return PickWeightedEntry(AcceptAny);
    }

    /// <summary>
    /// Makes sure a Winter <see cref = "ReminderDates"/> with a January 1 date exists.
    /// </summary>
    private void EnsureNewYear()
    {
        // With no Winter season, Jan 1 dates are first removed from every season, so the new
        // Winter is the only one holding that date.
        if (!Seasons.Exists(IsWinter))
        {
            Seasons.ForEach(RemoveNewYearDates);
            Seasons.Add(new ReminderDates("Winter", new DateTime(DateTime.Now.Year, 1, 1)));
            return;
        }
        // Otherwise the date is added to the first Winter season only when no season has Jan 1. If
        // another season already holds it, nothing changes.
        if (!Seasons.Exists(HasNewYearDate))
        {
            Seasons.Find(IsWinterSeason).AddDate(new DateTime(DateTime.Now.Year, 1, 1));
        }
    }

    /// <summary>
    /// Returns another <see cref = "PlaybackItem"/> that meets the specified conditions.
    /// </summary>
    public PlaybackItem PickWeightedEntry(Predicate<PlaybackItem> filter)
    {
        var loc = new WeightedPicker();
        if (PendingEntry != null)
        {
            var result = PendingEntry;
            PendingEntry = null;
            return result;
        }
        List<PlaybackItem> list = null;
        var random = new Random();
        int num = 0;
        // GetOrAddEntries prunes orphaned seasons and may store an empty list for the latest
        // season as a side effect.
        loc.Candidates = GetOrAddEntries(GetLatestSeason()).FindAll(filter);
        // Every candidate's Advance is given the candidate count before any draw.
        loc.Candidates.ForEach(loc.SetCount);
        if (loc.Candidates.Count == 0)
        {
            return null;
        }
        // Runs at least once because list starts null, and at most 10 times. Each roll keeps the
        // candidates whose progress exceeds a random value in [0, 1).
        while (list == null || (list.Count == 0 && num < 10))
        {
            loc.Roll = random.NextDouble();
            list = loc.Candidates.FindAll(loc.IsAboveRoll);
            num++;
        }
        // If all 10 rolls kept nothing, every candidate stays eligible.
        list = ((list.Count == 0) ? loc.Candidates : list);
        list.Sort(CompareByProgressDescending);
        // Example: with 5 items, random.Next(3) picks one of the three with highest progress; with
        // 2 items it uses Next(2).
        return list[random.Next(Math.Min(3, list.Count))];
    }

    /// <summary>
    /// Removes the stored <see cref = "PlaybackItem"/>s of any <see cref = "ReminderDates"/> that no longer exists.
    /// </summary>
    private void RemoveOrphanedEntries()
    {
        // Orphans are gathered first and removed afterwards, because removing from a Dictionary
        // while enumerating its Keys throws InvalidOperationException.
        var list = new List<ReminderDates>();
        foreach (ReminderDates item in entriesBySeason.Keys)
        {
            if (!Seasons.Contains(item))
            {
                list.Add(item);
            }
        }
        list.ForEach(RemoveSeason);
    }

    /// <summary>
    /// Does the initial setup of the <see cref = "SeasonSettings"/>.
    /// </summary>
    private void SetDefaults()
    {
        // Dates use the current year. Winter holds both Jan 1 and Dec 26, so the new-year rule in
        // EnsureNewYear already holds.
        int year = DateTime.Now.Year;
        Seasons.Add(new ReminderDates("Winter",
            new List<DateTime>(new[] {new DateTime(year, 1, 1), new DateTime(year, 12, 26)})));
        Seasons.Add(new ReminderDates("Spring", new DateTime(year, 3, 30)));
        Seasons.Add(new ReminderDates("Summer", new DateTime(year, 6, 21)));
        Seasons.Add(new ReminderDates("Fall", new DateTime(year, 9, 21)));
        Seasons.Add(new ReminderDates("Christmas", new DateTime(year, 12, 1)));
        // Members is replaced by the catalog rather than added to.
        Members = WeatherScenario.CreateCatalog();
    }

    private static bool IsPastDate(ReminderDates.DateEntry entry)
    {
        return entry.GetDate() < DateTime.Now;
    }

    private static bool AcceptAny(PlaybackItem item)
    {
        return true;
    }

    private static bool IsWinter(ReminderDates season)
    {
        return season.GetLabel().Equals("Winter");
    }

    private static void RemoveNewYearDates(ReminderDates season)
    {
        // FindAll yields a separate list, so RemoveDate can change the season while that list is
        // walked.
        season.GetEntries().FindAll(IsNewYearEntry).ForEach(entry => season.RemoveDate(entry.GetDate()));
    }

    private static bool HasNewYearDate(ReminderDates season)
    {
        return season.GetEntries().Exists(IsNewYearDate);
    }

    private static bool IsWinterSeason(ReminderDates season)
    {
        return season.GetLabel().Equals("Winter");
    }

    private static bool IsNewYearEntry(ReminderDates.DateEntry entry)
    {
        if (entry.GetDate().Month == 1)
        {
            return entry.GetDate().Day == 1;
        }
        return false;
    }

    private static bool IsNewYearDate(ReminderDates.DateEntry entry)
    {
        if (entry.GetDate().Month == 1)
        {
            return entry.GetDate().Day == 1;
        }
        return false;
    }

    private static int CompareByProgressDescending(PlaybackItem first, PlaybackItem second)
    {
        // Arguments are reversed so the higher progress sorts first.
        return second.GetProgress().CompareTo(first.GetProgress());
    }

    private void RemoveSeason(ReminderDates season)
    {
        entriesBySeason.Remove(season);
    }

    /// <summary>
    /// Holds the scenario to match so DetachAll and DetachOwner can be passed to ForEach as plain
    /// methods.
    /// </summary>
    private sealed class ItemDetacher
    {
        public WeatherScenario Owner;

        public void DetachAll(List<PlaybackItem> items)
        {
            items.ForEach(DetachOwner);
        }

        public void DetachOwner(PlaybackItem item)
        {
            // Items whose source equals Owner by == get null; every other item is given back its
            // current source.
            item.SetSource(item.GetSource() == Owner ? null : item.GetSource());
        }
    }

    /// <summary>
    /// Shares the candidates and the current roll with the methods handed to ForEach and FindAll in
    /// PickWeightedEntry.
    /// </summary>
    private sealed class WeightedPicker
    {
        public List<PlaybackItem> Candidates;
        public double Roll;

        public void SetCount(PlaybackItem item)
        {
            item.Advance(Candidates.Count);
        }

        public bool IsAboveRoll(PlaybackItem item)
        {
            return item.GetProgress() > Roll;
        }
    }

    /// <summary>
    /// Accumulates the descriptor in Output; Settings is needed only to look up record positions.
    /// </summary>
    private sealed class Serializer
    {
        public string Output;
        public SeasonSettings Settings;

        public void AppendMember(WeatherScenario scenario)
        {
            Output = Output + scenario.Serialize() + '⅓';
        }

        public void AppendSeason(ReminderDates season)
        {
            Output = Output + season.Serialize() + '⅓';
        }

        public void AppendEntry(PlaybackItem item)
        {
            Output = Output + item.Serialize() + '⅓';
        }

        public void AppendRecordIndex(string[] record)
        {
            // IndexOf on string arrays compares references, so a record with equal text but a
            // different array is written as -1.
            Output = Output + Settings.Records.IndexOf(record).ToString(DrawHelper.Culture) + '⅝';
        }
    }

    private sealed class DateCollector
    {
        public List<ReminderDates.DateEntry> Dates;

        public void CollectDates(ReminderDates season)
        {
            Dates.AddRange(season.GetEntries());
        }
    }

    private sealed class NameMatcher
    {
        public string[] NameFilter;

        public bool MatchesName(ReminderDates season)
        {
            // Equals compares the label exactly and case-sensitively with the parsed group label.
            return season.GetLabel().Equals(NameFilter[0]);
        }
    }
}
