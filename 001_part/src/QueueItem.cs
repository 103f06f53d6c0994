/*
 * Models a chain of media files linked through next, in which one node can hand playback to the
 * following node at a matching point and later take it back. Each node opens its own
 * MciOpenCommand player in Start and releases it in Stop, and both calls walk the whole chain.
 * Serialize writes a node's settings as "?"-separated key=value pairs and nests the next node's
 * text as the value of the last key. Deserialize reads this back recursively and finds the flavor
 * by title in a supplied list. UpdateFraction turns a call counter into a progress fraction.
 */
using System;
using System.Collections.Generic;
using WS4000.Org.Mentalis.Multimedia;

internal sealed class QueueItem : IComparable<QueueItem>
{
    private string path;

    private ForecastSet flavor;

    private int startPosition;

    private int volume;

    /// <summary>
    /// Counts UpdateFraction calls since PlayFromStart reset it to zero. Its starting value, near
    /// int.MaxValue, makes the fraction read 1.0 until playback is started from the beginning.
    /// </summary>
    private uint counter;

    private double fraction;

    private QueueItem next;

    private bool enabled;

    private float rate;

    private MciOpenCommand player;

    private bool initializing;

    /// <summary>
    /// Position of this player when SyncWithNext handed over to next; it is used to work out where
    /// to resume when switching back.
    /// </summary>
    private int resumePosition;

    private QueueItem()
    {
    }

    public QueueItem(string path, ForecastSet flavor, int startPosition)
    {
        this.path = path;
        this.flavor = flavor;
        this.startPosition = startPosition;
        this.counter = 2147483646u;
        this.volume = 1000;
        this.rate = 1f;
    }

    public string Serialize()
    {
        // A node with no next ends in "?9=". A chained node's text continues right after that, so
        // the whole chain sits in one string with eight "?" per node.
        string text = "1=" + this.path + "?2=" + ((this.flavor == null) ? string.Empty : this.flavor.GetTitle()) + "?3=" + this.startPosition.ToString(TextUtil.Culture) + "?4=" + this.volume.ToString(TextUtil.Culture) + "?5=" + this.counter.ToString(TextUtil.Culture) + "?6=" + this.fraction.ToString(TextUtil.Culture) + "?7=" + this.enabled.ToString() + "?8=" + this.rate.ToString(TextUtil.Culture) + "?9=";
        if (this.next != null)
        {
            text += this.next.Serialize();
        }
        return text;
    }

    public static QueueItem Deserialize(string value, List<ForecastSet> flavors)
    {
        if (value.Equals(string.Empty))
        {
            return null;
        }
        QueueItem @class = new QueueItem();
        // Counting every "?" piece tells the two layouts apart. Nine-field chains split into 9,
        // 17, 25 and so on pieces, while 7 or 13 pieces mean one or two nodes written with seven
        // fields, where key "7" holds the next node.
        int num = TextUtil.Split(value, "?").Length;
        bool flag = num == 13 || num == 7;
        // Splitting into at most 7 or 9 pieces leaves the last piece holding the whole nested
        // next-node text, "?" included.
        string[] array = TextUtil.SplitLimit(value, "?", (flag ? 7 : 9));
        for (int i = 0; i < array.Length; i++)
        {
            QueueItem.FlavorTitleMatcher matcher = new QueueItem.FlavorTitleMatcher();
            // The limit of 2 keeps nested text whole: "9=1=a.wav?2=..." splits into "9" and
            // "1=a.wav?2=...".
            matcher.nameParts = TextUtil.SplitLimit(array[i], "=", 2);
            string key;
            if ((key = matcher.nameParts[0]) != null)
            {
                // The key table is built on first use and kept in the shared LookupTables.Lookup4
                // field; keys not in it are skipped.
                if (LookupTables.Lookup4 == null)
                {
                    LookupTables.Lookup4 = new Dictionary<string, int>(9)
            {
                { "1", 0 },
                { "2", 1 },
                { "3", 2 },
                { "4", 3 },
                { "5", 4 },
                { "6", 5 },
                { "7", 6 },
                { "8", 7 },
                { "9", 8 }
            };
                }
                int num2;
                if (LookupTables.Lookup4.TryGetValue(key, out num2))
                {
                    switch (num2)
                    {
                        case 0:
                            @class.path = matcher.nameParts[1];
                            continue;
                        case 1:
                            // The flavor is matched by title, and it stays null if no title
                            // matches.
                            @class.flavor = flavors.Find(new Predicate<ForecastSet>(matcher.MatchesFlavorTitle));
                            continue;
                        case 2:
                            @class.startPosition = int.Parse(matcher.nameParts[1], TextUtil.Culture);
                            continue;
                        case 3:
                            @class.volume = int.Parse(matcher.nameParts[1], TextUtil.Culture);
                            continue;
                        case 4:
                            @class.counter = uint.Parse(matcher.nameParts[1], TextUtil.Culture);
                            continue;
                        case 5:
                            @class.fraction = double.Parse(matcher.nameParts[1], TextUtil.Culture);
                            continue;
                        case 6:
                            // In the seven-field layout, key "7" carries the next node; otherwise
                            // it is the enabled flag.
                            if (flag)
                            {
                                @class.next = QueueItem.Deserialize(matcher.nameParts[1], flavors);
                            }
                            else
                            {
                                @class.enabled = bool.Parse(matcher.nameParts[1]);
                            }
                            continue;
                        case 7:
                            @class.rate = float.Parse(matcher.nameParts[1], TextUtil.Culture);
                            continue;
                        case 8:
                            @class.next = QueueItem.Deserialize(matcher.nameParts[1], flavors);
                            continue;
                        default:
                            continue;
                    }
                }
            }
        }
        return @class;
    }

    /// <summary>
    /// Stops the whole chain first, then opens a player for every node. The initializing flag keeps
    /// PlayFromStart from starting playback during setup.
    /// </summary>
    public void Start()
    {
        this.Stop();
        this.initializing = true;
        this.player = new MciOpenCommand(this.path);
        if (this.next != null)
        {
            this.next.Start();
        }
        this.initializing = false;
    }

    public float GetRate()
    {
        return this.rate;
    }

    public void SetRate(float rate)
    {
        this.rate = rate;
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
    }

    public int GetVolume()
    {
        return this.volume;
    }

    public void SetVolume(int value)
    {
        this.volume = value;
    }

    public bool HasActiveNext()
    {
        // True only when there is a next node and its player is playing; a paused next does not
        // count.
        return this.next != null && this.next.IsPlaying();
    }

    /// <summary>
    /// With switchToNext true, hands playback to next at the same distance past each node's start
    /// position; with false, hands it back. Example: this start 1000, position 5000 and next start
    /// 2000 make next play from 2000 + (5000 − 1000) = 6000, and 5000 is saved as resumePosition.
    /// </summary>
    public void SyncWithNext(bool switchToNext)
    {
        if (this.next == null)
        {
            return;
        }
        if (switchToNext && !this.HasActiveNext() && this.player != null)
        {
            // next.Start also runs next.Stop, so any later nodes in the chain are closed and
            // reopened as well.
            if (this.next.player == null)
            {
                this.next.Start();
            }
            this.next.player.SetVolume(this.next.volume);
            int num = this.next.startPosition + (this.player.GetPosition() - this.startPosition);
            // A negative result, when this node is still before its start position, is clamped to
            // 0.
            num = ((num >= 0) ? num : 0);
            // If the target is at or past next's length, nothing changes and this node keeps
            // playing.
            if (num < this.next.player.GetLength())
            {
                this.next.player.PlayFrom(num);
                this.resumePosition = this.player.GetPosition();
                this.player.Stop();
                // Seeking to the length leaves this node at its end rather than at the hand-over
                // point.
                this.player.Seek(this.player.GetLength());
                return;
            }
        }
        else if (!switchToNext && this.HasActiveNext() && this.player != null)
        {
            // Adds the time next has played since the hand-over to resumePosition. Continuing the
            // example, resume 5000, a hand-over target of 6000 and next now at 9000 give 5000 +
            // (9000 − 6000) = 8000.
            int num2 = this.resumePosition + (this.next.player.GetPosition() - (this.next.startPosition + (this.resumePosition - this.startPosition)));
            if (num2 < this.player.GetLength())
            {
                this.player.PlayFrom(num2);
                this.next.Stop();
                return;
            }
        }
    }

    public void StopAtEnd()
    {
        if (this.player != null)
        {
            this.player.Stop();
            this.player.Seek(this.player.GetLength());
        }
    }

    /// <summary>
    /// Needs an open player, so Start or PlayFromStart must have run since the last Stop; the same
    /// holds for SetPlayerVolume.
    /// </summary>
    public int GetPlayerVolume()
    {
        return this.player.GetVolume();
    }

    public void SetPlayerVolume(int value)
    {
        this.player.SetVolume(value);
    }

    public string GetPath()
    {
        return this.path;
    }

    public void SetPath(string path)
    {
        this.path = path;
    }

    public QueueItem GetNext()
    {
        return this.next;
    }

    public void SetNext(QueueItem next)
    {
        this.next = next;
    }

    /// <summary>
    /// Takes the text after the last backslash, or the whole path when it has none.
    /// </summary>
    public string GetFileName()
    {
        string[] array = this.path.Split(new char[]
        {
            '\\'
        });
        return array[array.Length - 1];
    }

    public ForecastSet GetFlavor()
    {
        return this.flavor;
    }

    public void SetFlavor(ForecastSet flavor)
    {
        this.flavor = flavor;
    }

    public int GetStartPosition()
    {
        return this.startPosition;
    }

    public void SetStartPosition(int value)
    {
        this.startPosition = value;
    }

    /// <summary>
    /// -1 means no player is open.
    /// </summary>
    public int GetLength()
    {
        if (this.player != null)
        {
            return this.player.GetLength();
        }
        return -1;
    }

    public void RestartAll()
    {
        // Start clears initializing before it returns, so the PlayFromStart calls here do start
        // playback.
        this.Start();
        this.PlayFromStart();
        // Also plays the next node from its start position, when there is one.
        if (this.next != null)
        {
            this.next.PlayFromStart();
        }
    }

    public double GetFraction()
    {
        return this.fraction;
    }

    /// <summary>
    /// True only while the player is actually playing.
    /// </summary>
    public bool IsPlaying()
    {
        return this.player != null && this.player.GetMode() == StatusInfo.Playing;
    }

    public bool IsPaused()
    {
        return this.player != null && this.player.GetMode() == StatusInfo.Paused;
    }

    public void SetPaused(bool paused)
    {
        if (this.player != null)
        {
            this.player.SetPaused(paused);
        }
    }

    /// <summary>
    /// Compares position with length exactly, the state that StopAtEnd and SyncWithNext aim for by
    /// seeking to the length.
    /// </summary>
    public bool IsAtEnd()
    {
        return this.player != null && this.player.GetPosition() == this.player.GetLength();
    }

    public void PlayFromStart()
    {
        // Resets the progress counter, so UpdateFraction counts up from 0 again.
        this.counter = 0u;
        if (this.player == null)
        {
            this.Start();
        }
        if (!this.initializing)
        {
            this.player.SetVolume(this.volume);
            this.player.PlayFrom(this.startPosition);
        }
    }

    public bool IsInitializing()
    {
        return this.initializing;
    }

    /// <summary>
    /// On every node down the chain, stops the player if it is playing, disposes it and clears the
    /// field, so a later Start opens fresh players.
    /// </summary>
    public void Stop()
    {
        if (this.player != null)
        {
            if (this.player.GetMode() == StatusInfo.Playing)
            {
                this.player.Stop();
            }
            this.player.Dispose();
            this.player = null;
        }
        if (this.next != null)
        {
            this.next.Stop();
        }
    }

    /// <summary>
    /// Clamps the counter to total before dividing, so for a positive total the fraction never
    /// exceeds 1; the call is counted afterwards. Example: with total 4 after PlayFromStart,
    /// successive calls give 0, 0.25, 0.5, 0.75 and 1.0, then stay at 1.0.
    /// </summary>
    public void UpdateFraction(int total)
    {
        this.counter = (((long)this.counter > (long)total) ? ((uint)total) : this.counter);
        this.fraction = (double)this.counter / (double)total;
        this.counter += 1u;
    }

    public int CompareTo(QueueItem other)
    {
        // Orders nodes by file name alone, folders ignored, using the culture-sensitive
        // string.CompareTo.
        return this.GetFileName().CompareTo(other.GetFileName());
    }

    /// <summary>
    /// Holds the key/value pair split from one field; List.Find calls MatchesFlavorTitle with each
    /// flavor in turn.
    /// </summary>
    private sealed class FlavorTitleMatcher
    {
        public string[] nameParts;

        public bool MatchesFlavorTitle(ForecastSet forecastSet)
        {
            return forecastSet.GetTitle().Equals(this.nameParts[1]);
        }
    }

}
