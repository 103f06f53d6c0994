/*
 * Holds a slideshow's configuration (forecast sources, named date seasons, a song queue per
 * season, crawl messages, selections and display options), picks the next song, and converts
 * everything to and from one delimited text string. Serialize writes numbered sections 1 to 17,
 * skipping 7, joined by a marker string. Deserialize reads them back in the order they appear, so
 * sources and seasons must come before the schedules, and crawl messages before selections,
 * because the later sections refer to the earlier ones. PickSong finds the current season through
 * GetCurrentSeason, reads that season's queue through GetSeasonSongs, and chooses a song at
 * random, favouring high fractions. The private nested classes carry state into the delegates
 * passed to ForEach and Find, and the static delegate fields are created on first use and then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed class Slideshow
{
    public List<ForecastSet> Sources;
    public List<DateSeries> Seasons;
    /// <summary>
    /// Maps a season instance to its song queue; GetSeasonSongs removes keys no longer in Seasons
    /// before each lookup, so entries can outlive their season until then.
    /// </summary>
    private Dictionary<DateSeries, List<QueueItem>> schedules;
    /// <summary>
    /// Serialize writes every element of each array, but Deserialize rebuilds each message from
    /// exactly its first two pieces, so an array saved with fewer than two elements cannot be read
    /// back.
    /// </summary>
    public List<string[]> CrawlMessages;
    /// <summary>
    /// Holds references to arrays in CrawlMessages and is saved by index; after Deserialize the
    /// entries are the same array instances as the matching CrawlMessages items.
    /// </summary>
    public List<string[]> Selections;
    public bool Enabled;
    public bool Randomize;
    public bool ShowTitles;
    public Point WindowPosition;
    public int CurrentIndex;
    /// <summary>
    /// Field initializers run in both constructors, so a deserialized object starts at 15 seconds,
    /// ShowDate true and a 640x480 WindowSize unless those keys are read.
    /// </summary>
    public int IntervalSeconds = 15;
    /// <summary>
    /// PickSong returns this first, once, and clears it before any random choice.
    /// </summary>
    public QueueItem PendingSong;
    public string ImagePath;
    public string ImageCaption;
    public bool ShowDate = true;
    public Point WindowSize = new Point(640, 480);

    /// <summary>
    /// Captures the source so Detach can be passed to ForEach; a flavor that is the same object as
    /// Source becomes null, and any other flavor is written back unchanged.
    /// </summary>
    private sealed class SourceDetacher
    {
        public ForecastSet Source;
        public void DetachAll(List<QueueItem> items)
        {
            items.ForEach(new Action<QueueItem>(this.Detach));
        }
        public void Detach(QueueItem item)
        {
            item.SetFlavor(object.ReferenceEquals(item.GetFlavor(), this.Source) ? null : item.GetFlavor());
        }
    }
    /// <summary>
    /// Carries the candidate list and the current random threshold into the ForEach and FindAll
    /// callbacks used by PickSong.
    /// </summary>
    private sealed class SongPicker
    {
        public List<QueueItem> Candidates;
        public double Threshold;
        /// <summary>
        /// Gives every candidate the size of the whole candidate list, so each item's fraction is
        /// computed against the same count.
        /// </summary>
        public void SetCount(QueueItem item)
        {
            item.UpdateFraction(this.Candidates.Count);
        }
        public bool IsAboveThreshold(QueueItem item)
        {
            // Strictly greater, so an item whose fraction equals the threshold is not kept.
            return item.GetFraction() > this.Threshold;
        }
    }
    /// <summary>
    /// Builds the text in Output; each Append method adds a trailing separator, and Serialize trims
    /// it off before writing the next section marker.
    /// </summary>
    private sealed class Serializer
    {
        public string Output;
        public Slideshow Owner;
        public void AppendSource(ForecastSet source)
        {
            this.Output = this.Output + source.Serialize() + "⅓";
        }
        public void AppendSeason(DateSeries season)
        {
            this.Output = this.Output + season.Serialize() + "⅓";
        }
        public void AppendSong(QueueItem obj)
        {
            this.Output = this.Output + obj.Serialize() + "⅓";
        }
        public void AppendMessageIndex(string[] array)
        {
            // List.IndexOf compares string arrays by reference, so an array with the same text but
            // not held in CrawlMessages is written as -1.
            this.Output = this.Output + this.Owner.CrawlMessages.IndexOf(array).ToString(TextUtil.Culture) + "⅝";
        }
    }
    private sealed class SeasonEventCollector
    {
        public List<DateSeries.DateEntry> Events;
        public void CollectEvents(DateSeries season)
        {
            this.Events.AddRange(season.GetEntries());
        }
    }

    /// <summary>
    /// Names is reused by Deserialize for both the schedule split and the crawl-message split;
    /// MatchesName compares a season's name ordinally and case-sensitively with the first piece.
    /// </summary>
    private sealed class SeasonNameFilter
    {
        public string[] Names;
        public bool MatchesName(DateSeries season)
        {
            return season.GetName().Equals(this.Names[0]);
        }
    }
    /// <summary>
    /// These cached delegates wrap the private static methods below; each is set the first time it
    /// is needed and reused afterwards.
    /// </summary>
    private static Predicate<DateSeries.DateEntry> pastEntryPredicate;
    private static Predicate<QueueItem> anySongPredicate;
    private static Predicate<DateSeries> winterExistsPredicate;
    private static Action<DateSeries> removeNewYearAction;
    private static Predicate<DateSeries> hasNewYearPredicate;
    private static Predicate<DateSeries> findWinterPredicate;
    private static Predicate<DateSeries.DateEntry> removeNewYearPredicate;
    private static Predicate<DateSeries.DateEntry> newYearExistsPredicate;
    private static Comparison<QueueItem> fractionComparison;

    /// <summary>
    /// Starts with empty collections, Enabled set, and the default seasons, which also replace
    /// Sources with the catalog.
    /// </summary>
    public Slideshow()
    {
        this.Sources = new List<ForecastSet>();
        this.Seasons = new List<DateSeries>();
        this.CrawlMessages = new List<string[]>();
        this.Selections = new List<string[]>();
        this.schedules = new Dictionary<DateSeries, List<QueueItem>>();
        this.Enabled = true;
        this.AddDefaultSeasons();
    }

    /// <summary>
    /// Leaves Sources, Seasons, schedules, CrawlMessages and Selections null and Enabled false;
    /// Deserialize creates each collection only when its section is present, and EnsureDefaults
    /// fills in the two message lists.
    /// </summary>
    private Slideshow(bool empty)
    {
    }

    /// <summary>
    /// Produces "1=" then each later section as the marker, its number and "=", for example two
    /// sources A and B give "1=A⅓B∂∏∆2=…". TrimEnd removes every trailing separator character, not
    /// only the one just appended.
    /// </summary>
    public string Serialize()
    {
        Slideshow.Serializer @class = new Slideshow.Serializer();
        @class.Owner = this;
        @class.Output = "1=";
        this.Sources.ForEach(new Action<ForecastSet>(@class.AppendSource));
        @class.Output = @class.Output.TrimEnd(new char[]
        {
            '⅓'
        }) + "∂∏∆2=";
        this.Seasons.ForEach(new Action<DateSeries>(@class.AppendSeason));
        @class.Output = @class.Output.TrimEnd(new char[]
        {
            '⅓'
        }) + "∂∏∆3=";
        // Each schedule is written as "SeasonName⅛song⅓song⅔"; the final ⅔ is trimmed after the
        // loop.
        foreach (DateSeries current in new List<DateSeries>(this.schedules.Keys))
        {
            @class.Output = @class.Output + current.GetName() + "⅛";
            this.schedules[current].ForEach(new Action<QueueItem>(@class.AppendSong));
            @class.Output = @class.Output.TrimEnd(new char[]
            {
                '⅓'
            }) + "⅔";
        }
        @class.Output = @class.Output.TrimEnd(new char[]
        {
            '⅔'
        }) + "∂∏∆4=";
        foreach (string[] current2 in this.CrawlMessages)
        {
            string[] array = current2;
            for (int i = 0; i < array.Length; i++)
            {
                string str = array[i];
                @class.Output = @class.Output + str + "⅜";
            }
            // Drops the last ⅜ of the message just written, then separates messages with ⅝.
            @class.Output = TextUtil.DropLastChars(@class.Output, 1) + "⅝";
        }
        @class.Output = @class.Output.TrimEnd(new char[]
        {
            '⅝'
        }) + "∂∏∆5=";
        // Selections are saved as indexes into CrawlMessages, so CrawlMessages must be written
        // first; an array not found there is written as -1.
        this.Selections.ForEach(new Action<string[]>(@class.AppendMessageIndex));
        // Booleans are written with bool.ToString as "True" or "False", which bool.Parse accepts;
        // numbers use TextUtil.Culture. Key 13 is left empty when there is no pending song.
        @class.Output = string.Concat(new string[]
        {
            @class.Output.TrimEnd(new char[]
            {
                '⅝'
            }),
            "∂∏∆6=",
            this.Enabled.ToString(),
            "∂∏∆8=",
            this.Randomize.ToString(),
            "∂∏∆9=",
            this.ShowTitles.ToString(),
            "∂∏∆10=",
            this.WindowPosition.X.ToString(TextUtil.Culture),
            ",",
            this.WindowPosition.Y.ToString(TextUtil.Culture),
            "∂∏∆11=",
            this.CurrentIndex.ToString(TextUtil.Culture),
            "∂∏∆12=",
            this.IntervalSeconds.ToString(TextUtil.Culture),
            "∂∏∆13=",
            (this.PendingSong == null) ? string.Empty : this.PendingSong.Serialize()
        });
        string str2 = @class.Output;
        // A null ImagePath or ImageCaption concatenates as empty text, which Deserialize turns
        // back into null.
        @class.Output = str2 + "∂∏∆14=" + this.ImagePath + "∂∏∆15=" + this.ImageCaption;
        string str3 = @class.Output;
        @class.Output = string.Concat(new string[]
        {
            str3,
            "∂∏∆16=",
            this.WindowSize.X.ToString(TextUtil.Culture),
            ",",
            this.WindowSize.Y.ToString(TextUtil.Culture)
        });
        @class.Output = @class.Output + "∂∏∆17=" + this.ShowDate.ToString();
        return @class.Output;
    }

    /// <summary>
    /// Splits the text on the marker, then each section at its first "=" into a key and a value;
    /// keys not in the table are ignored, and a key that appears twice overwrites the earlier
    /// value.
    /// </summary>
    public static Slideshow Deserialize(string data)
    {
        Slideshow.SeasonNameFilter @class = new Slideshow.SeasonNameFilter();
        Slideshow result = new Slideshow(true);
        foreach (string current in TextUtil.Split(data, "∂∏∆"))
        {
            string[] array = TextUtil.Split(current, "=", 2);
            string text;
            if ((text = array[0]) != null)
            {
                // Shared table built on first use, mapping the 16 section keys ("1" to "17"
                // without "7") to the switch cases below.
                if (LookupTables.Lookup13 == null)
                {
                    LookupTables.Lookup13 = new Dictionary<string, int>(16)
                    {
                        {
                            "1",
                            0
                        },
                        {
                            "2",
                            1
                        },
                        {
                            "3",
                            2
                        },
                        {
                            "4",
                            3
                        },
                        {
                            "5",
                            4
                        },
                        {
                            "6",
                            5
                        },
                        {
                            "8",
                            6
                        },
                        {
                            "9",
                            7
                        },
                        {
                            "10",
                            8
                        },
                        {
                            "11",
                            9
                        },
                        {
                            "12",
                            10
                        },
                        {
                            "13",
                            11
                        },
                        {
                            "14",
                            12
                        },
                        {
                            "15",
                            13
                        },
                        {
                            "16",
                            14
                        },
                        {
                            "17",
                            15
                        }
                    };
                }
                int num;
                if (LookupTables.Lookup13.TryGetValue(text, out num))
                {
                    switch (num)
                    {
                        case 0:
                            {
                                result.Sources = new List<ForecastSet>();
                                foreach (string current2 in TextUtil.SplitList(array[1], "⅓", true))
                                {
                                    result.Sources.Add(ForecastSet.Parse(current2));
                                }
                                break;
                            }
                        case 1:
                            {
                                result.Seasons = new List<DateSeries>();
                                foreach (string current3 in TextUtil.Split(array[1], "⅓"))
                                {
                                    result.Seasons.Add(DateSeries.Deserialize(current3));
                                }
                                break;
                            }
                        case 2:
                            {
                                // Each chunk splits into a season name and its songs; the season
                                // is looked up in result.Seasons, so section 2 must already be
                                // read. A name with no matching season gives a null key, which
                                // Dictionary.Add rejects with an exception, as it does a repeated
                                // season.
                                result.schedules = new Dictionary<DateSeries, List<QueueItem>>();
                                string[] array2 = TextUtil.SplitList(array[1], "⅔", true);
                                int i = 0;
                                while (i < array2.Length)
                                {
                                    string text2 = array2[i];
                                    @class.Names = TextUtil.Split(text2, "⅛");
                                    DateSeries key = result.Seasons.Find(new Predicate<DateSeries>(@class.MatchesName));
                                    string[] array3 = TextUtil.SplitList(@class.Names[1], "⅓", true);
                                    List<QueueItem> list = new List<QueueItem>();
                                    string[] array4 = array3;
                                    for (int j = 0; j < array4.Length; j++)
                                    {
                                        string exr = array4[j];
                                        // Songs are resolved against result.Sources, so section 1
                                        // must already be read.
                                        list.Add(QueueItem.Deserialize(exr, result.Sources));
                                    }
                                    result.schedules.Add(key, list);
                                    i++;
                                }
                                break;
                            }
                        case 3:
                            {
                                result.CrawlMessages = new List<string[]>();
                                string[] array5 = TextUtil.SplitList(array[1], "⅝", true);
                                for (int k = 0; k < array5.Length; k++)
                                {
                                    string text3 = array5[k];
                                    // Only the first two pieces are kept; a message with fewer
                                    // pieces throws IndexOutOfRangeException.
                                    @class.Names = TextUtil.Split(text3, "⅜");
                                    string[] item = new string[]
                                    {
                                        @class.Names[0],
                                        @class.Names[1]
                                    };
                                    result.CrawlMessages.Add(item);
                                }
                                break;
                            }
                        case 4:
                            {
                                result.Selections = new List<string[]>();
                                int num2;
                                foreach (string current4 in TextUtil.SplitList(array[1], "⅝", true))
                                {
                                    // Negative or unparsable indexes become an empty two-slot
                                    // entry so list positions stay aligned; an index past the end
                                    // of CrawlMessages throws.
                                    if (int.TryParse(current4, out num2) && num2 > -1)
                                    {
                                        result.Selections.Add(result.CrawlMessages[num2]);
                                    }
                                    else
                                    {
                                        result.Selections.Add(new string[2]);
                                    }
                                }
                                break;
                            }
                        case 5:
                            {
                                // bool.Parse accepts "True" or "False" in any case and throws on
                                // other text.
                                result.Enabled = bool.Parse(array[1]);
                                break;
                            }
                        case 6:
                            {
                                result.Randomize = bool.Parse(array[1]);
                                break;
                            }
                        case 7:
                            {
                                result.ShowTitles = bool.Parse(array[1]);
                                break;
                            }
                        case 8:
                            {
                                string[] array6 = TextUtil.Split(array[1], ",");
                                // Reads the "X,Y" pair written by Serialize; both parts must be
                                // integers in TextUtil.Culture.
                                result.WindowPosition = new Point(int.Parse(array6[0], TextUtil.Culture), int.Parse(array6[1], TextUtil.Culture));
                                break;
                            }
                        case 9:
                            {
                                result.CurrentIndex = int.Parse(array[1], TextUtil.Culture);
                                break;
                            }
                        case 10:
                            {
                                result.IntervalSeconds = int.Parse(array[1], TextUtil.Culture);
                                break;
                            }
                        case 11:
                            {
                                // Resolved against result.Sources, like the scheduled songs.
                                result.PendingSong = QueueItem.Deserialize(array[1], result.Sources);
                                break;
                            }
                        case 12:
                            {
                                // Empty text maps back to null, matching how Serialize writes a
                                // null path.
                                result.ImagePath = (array[1].Equals(string.Empty) ? null : array[1]);
                                break;
                            }
                        case 13:
                            {
                                result.ImageCaption = (array[1].Equals(string.Empty) ? null : array[1]);
                                break;
                            }
                        case 14:
                            {
                                string[] array7 = TextUtil.Split(array[1], ",");
                                result.WindowSize = new Point(int.Parse(array7[0], TextUtil.Culture), int.Parse(array7[1], TextUtil.Culture));
                                break;
                            }
                        case 15:
                            {
                                result.ShowDate = bool.Parse(array[1]);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Intended after Deserialize; Seasons must be non-null because EnsureNewYearWinter reads it
    /// first. A zero interval is reset to 15 seconds.
    /// </summary>
    public void EnsureDefaults()
    {
        this.EnsureNewYearWinter();
        if (this.IntervalSeconds == 0)
        {
            this.IntervalSeconds = 15;
        }
        if (this.CrawlMessages == null)
        {
            this.CrawlMessages = new List<string[]>();
        }
        if (this.Selections == null)
        {
            this.Selections = new List<string[]>();
        }
    }
    /// <summary>
    /// Prunes stale entries first, then creates an empty queue for a season not seen before. The
    /// live list is returned, so changes the caller makes to it change the schedule.
    /// </summary>
    public List<QueueItem> GetSeasonSongs(DateSeries season)
    {
        this.RemoveStaleSchedules();
        if (!this.schedules.ContainsKey(season))
        {
            this.schedules.Add(season, new List<QueueItem>());
        }
        return this.schedules[season];
    }
    /// <summary>
    /// Copies the items of every queue into a new list in the dictionary's enumeration order; the
    /// items themselves are shared, not copied.
    /// </summary>
    public List<QueueItem> GetAllSongs()
    {
        List<QueueItem> list = new List<QueueItem>();
        using (Dictionary<DateSeries, List<QueueItem>>.ValueCollection.Enumerator enumerator = this.schedules.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                List<QueueItem> current = enumerator.Current;
                list.AddRange(current);
            }
        }
        return list;
    }
    /// <summary>
    /// Gathers the date entries of every season, sorts them with DateEntry's own ordering, and
    /// returns the owner of the last entry in that order whose date is before now.
    /// </summary>
    public DateSeries GetCurrentSeason()
    {
        Slideshow.SeasonEventCollector @class = new Slideshow.SeasonEventCollector();
        @class.Events = new List<DateSeries.DateEntry>();
        this.Seasons.ForEach(new Action<DateSeries>(@class.CollectEvents));
        @class.Events.Sort();
        List<DateSeries.DateEntry> events = @class.Events;
        if (Slideshow.pastEntryPredicate == null)
        {
            Slideshow.pastEntryPredicate = new Predicate<DateSeries.DateEntry>(Slideshow.IsPast);
        }
        return events.FindLast(Slideshow.pastEntryPredicate).GetOwner();
    }
    /// <summary>
    /// Clears the flavor of every queued item that refers to this exact source instance, by
    /// reference rather than by equality.
    /// </summary>
    public void DetachSource(ForecastSet source)
    {
        Slideshow.SourceDetacher @class = new Slideshow.SourceDetacher();
        @class.Source = source;
        // The values are copied into a new list before iterating, and each item is changed in
        // place.
        new List<List<QueueItem>>(this.schedules.Values).ForEach(new Action<List<QueueItem>>(@class.DetachAll));
    }
    /// <summary>
    /// PickSong with a filter that accepts every item, so it draws from the current season's whole
    /// queue.
    /// </summary>
    public QueueItem PickRandomSong()
    {
        if (Slideshow.anySongPredicate == null)
        {
            Slideshow.anySongPredicate = new Predicate<QueueItem>(Slideshow.AcceptAny);
        }
        return this.PickSong(Slideshow.anySongPredicate);
    }
    /// <summary>
    /// If no season is named "Winter", every January 1 entry is removed from all seasons and a new
    /// Winter season with January 1 of this year is added. Otherwise, if no season has a January 1
    /// entry at all, January 1 is added to the first Winter season found; a January 1 held by
    /// another season leaves everything unchanged.
    /// </summary>
    private void EnsureNewYearWinter()
    {
        List<DateSeries> seasons = this.Seasons;
        if (Slideshow.winterExistsPredicate == null)
        {
            Slideshow.winterExistsPredicate = new Predicate<DateSeries>(Slideshow.IsWinter);
        }
        if (!seasons.Exists(Slideshow.winterExistsPredicate))
        {
            if (Slideshow.removeNewYearAction == null)
            {
                Slideshow.removeNewYearAction = new Action<DateSeries>(Slideshow.RemoveNewYearEntries);
            }
            this.Seasons.ForEach(Slideshow.removeNewYearAction);
            this.Seasons.Add(new DateSeries("Winter", new DateTime(DateTime.Now.Year, 1, 1)));
            return;
        }
        if (Slideshow.hasNewYearPredicate == null)
        {
            Slideshow.hasNewYearPredicate = new Predicate<DateSeries>(Slideshow.HasNewYearEntry);
        }
        if (!this.Seasons.Exists(Slideshow.hasNewYearPredicate))
        {
            if (Slideshow.findWinterPredicate == null)
            {
                Slideshow.findWinterPredicate = new Predicate<DateSeries>(Slideshow.IsWinterSeason);
            }
            DateSeries winter = this.Seasons.Find(Slideshow.findWinterPredicate);
            winter.AddDate(new DateTime(DateTime.Now.Year, 1, 1));
        }
    }

    /// <summary>
    /// Filters the current season's queue into a new list, so sorting it does not reorder the
    /// schedule, and returns null when nothing matches. Example: fractions 0.9, 0.6, 0.4, 0.1 and a
    /// threshold of 0.5 keep 0.9 and 0.6, and Next(2) picks one of those two.
    /// </summary>
    public QueueItem PickSong(Predicate<QueueItem> filter)
    {
        Slideshow.SongPicker @class = new Slideshow.SongPicker();
        if (this.PendingSong != null)
        {
            QueueItem result = this.PendingSong;
            this.PendingSong = null;
            return result;
        }
        List<QueueItem> list = null;
        // A new Random is created on each call.
        Random random = new Random();
        int num = 0;
        @class.Candidates = this.GetSeasonSongs(this.GetCurrentSeason()).FindAll(filter);
        @class.Candidates.ForEach(new Action<QueueItem>(@class.SetCount));
        if (@class.Candidates.Count == 0)
        {
            return null;
        }
        // Tries up to 10 thresholds in [0,1) until at least one candidate is above the threshold;
        // FindAll never returns null, so the loop ends on a non-empty list or on the tenth try.
        do
        {
            @class.Threshold = random.NextDouble();
            list = @class.Candidates.FindAll(new Predicate<QueueItem>(@class.IsAboveThreshold));
            num++;
        }
        while ((list == null || (list.Count == 0 && num < 10)));
        // After 10 failed tries, every candidate is used instead.
        list = ((list.Count == 0) ? @class.Candidates : list);
        if (Slideshow.fractionComparison == null)
        {
            Slideshow.fractionComparison = new Comparison<QueueItem>(Slideshow.CompareByFractionDescending);
        }
        list.Sort(Slideshow.fractionComparison);
        // Chooses uniformly among the top three by fraction, or among all of them when there are
        // fewer than three.
        return list[random.Next(Math.Min(3, list.Count))];
    }
    /// <summary>
    /// Collects the keys to remove first, because removing from the dictionary while enumerating
    /// its keys would invalidate the enumerator; membership uses List.Contains and therefore
    /// DateSeries.Equals.
    /// </summary>
    private void RemoveStaleSchedules()
    {
        List<DateSeries> list = new List<DateSeries>();
        using (Dictionary<DateSeries, List<QueueItem>>.KeyCollection.Enumerator enumerator = this.schedules.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DateSeries current = enumerator.Current;
                if (!this.Seasons.Contains(current))
                {
                    list.Add(current);
                }
            }
        }
        list.ForEach(new Action<DateSeries>(this.RemoveSchedule));
    }

    /// <summary>
    /// Every date is in the current year; Winter holds both January 1 and December 26, so it covers
    /// the turn of the year. Sources is replaced with ForecastSet.CreateCatalog.
    /// </summary>
    private void AddDefaultSeasons()
    {
        int year = DateTime.Now.Year;
        this.Seasons.Add(new DateSeries("Winter", new List<DateTime>(new DateTime[]
        {
            new DateTime(year, 1, 1),
            new DateTime(year, 12, 26)
        })));
        this.Seasons.Add(new DateSeries("Spring", new DateTime(year, 3, 30)));
        this.Seasons.Add(new DateSeries("Summer", new DateTime(year, 6, 21)));
        this.Seasons.Add(new DateSeries("Fall", new DateTime(year, 9, 21)));
        this.Seasons.Add(new DateSeries("Christmas", new DateTime(year, 12, 1)));
        this.Sources = ForecastSet.CreateCatalog();
    }

    /// <summary>
    /// Strictly earlier than the current local time, so an entry at exactly now is not past.
    /// </summary>
    private static bool IsPast(DateSeries.DateEntry entry)
    {
        return entry.GetDate() < DateTime.Now;
    }
    private static bool AcceptAny(QueueItem obj)
    {
        return true;
    }
    private static bool IsWinter(DateSeries season)
    {
        return season.GetName().Equals("Winter");
    }
    private static void RemoveNewYearEntries(DateSeries season)
    {
        List<DateSeries.DateEntry> entries = season.GetEntries();
        if (Slideshow.removeNewYearPredicate == null)
        {
            Slideshow.removeNewYearPredicate = new Predicate<DateSeries.DateEntry>(Slideshow.IsNewYearEntry);
        }
        // FindAll returns a new list, so RemoveDate changes the season while the loop runs over
        // that separate copy.
        entries.FindAll(Slideshow.removeNewYearPredicate).ForEach(entry => season.RemoveDate(entry.GetDate()));
    }
    private static bool HasNewYearEntry(DateSeries season)
    {
        List<DateSeries.DateEntry> entries = season.GetEntries();
        if (Slideshow.newYearExistsPredicate == null)
        {
            Slideshow.newYearExistsPredicate = new Predicate<DateSeries.DateEntry>(Slideshow.IsNewYear);
        }
        return entries.Exists(Slideshow.newYearExistsPredicate);
    }
    private static bool IsWinterSeason(DateSeries season)
    {
        return season.GetName().Equals("Winter");
    }
    /// <summary>
    /// Matches January 1 of any year.
    /// </summary>
    private static bool IsNewYearEntry(DateSeries.DateEntry entry)
    {
        return entry.GetDate().Month == 1 && entry.GetDate().Day == 1;
    }
    private static bool IsNewYear(DateSeries.DateEntry entry)
    {
        return entry.GetDate().Month == 1 && entry.GetDate().Day == 1;
    }
    /// <summary>
    /// Compares the second argument to the first, so sorting orders items from highest fraction to
    /// lowest.
    /// </summary>
    private static int CompareByFractionDescending(QueueItem first, QueueItem x)
    {
        return x.GetFraction().CompareTo(first.GetFraction());
    }

    private void RemoveSchedule(DateSeries season)
    {
        this.schedules.Remove(season);
    }
}
