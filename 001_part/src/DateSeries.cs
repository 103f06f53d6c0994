/*
 * Keeps a named list of dates and turns it into a one-line text record and back, using TextUtil to
 * split, format and parse. Serialize writes the dates under key "1" and the name under key "2",
 * joined by a backtick, and Deserialize accepts the two keys in either order. GetEntries first
 * moves every date into the current year. It then wraps each date in a DateEntry that points back
 * to this series and sorts the entries by date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DateSeries
{
    /// <summary>
    /// AddDate keeps this list sorted, but the list-taking constructor, Deserialize and
    /// AdjustToCurrentYear keep whatever order they are given.
    /// </summary>
    private List<DateTime> dates;

    private string name;

    public DateSeries(string name, DateTime date)
    {
        this.name = name;
        this.dates = new List<DateTime>();
        this.dates.Add(date);
    }

    /// <summary>
    /// The given list object becomes the series' list, so later AddDate or RemoveDate calls also
    /// change the caller's list.
    /// </summary>
    public DateSeries(string name, List<DateTime> dates)
    {
        this.name = name;
        this.dates = dates;
    }

    private DateSeries()
    {
    }

    /// <summary>
    /// Example: two dates and the name "Holidays" give "1=&lt;d1&gt;,&lt;d2&gt;`2=Holidays". The
    /// builder adds a comma after each date and TrimEnd drops the last one; an empty list gives
    /// "1=`2=Holidays".
    /// </summary>
    public string Serialize()
    {
        DateSeries.DateListBuilder @class = new DateSeries.DateListBuilder();
        @class.text = "1=";
        this.dates.ForEach(new Action<DateTime>(@class.AppendDate));
        @class.text = @class.text.TrimEnd(new char[]
        {
            ','
        }) + "`2=" + this.name;
        return @class.text;
    }

    public static DateSeries Deserialize(string value)
    {
        // An empty string gives null rather than an empty series.
        if (value.Equals(string.Empty))
        {
            return null;
        }
        DateSeries @class = new DateSeries();
        string[] array = TextUtil.Split(value, "`");
        for (int i = 0; i < array.Length; i++)
        {
            // The limit of 2 keeps any further "=" inside a name as part of the value.
            string[] array2 = TextUtil.SplitLimit(array[i], "=", 2);
            string key;
            if ((key = array2[0]) != null)
            {
                if (key == "2")
                {
                    @class.name = array2[1];
                }
                else if (key == "1")
                {
                    string[] array3 = TextUtil.SplitList(array2[1], ",", true);
                    @class.dates = new List<DateTime>();
                    string[] array4 = array3;
                    for (int j = 0; j < array4.Length; j++)
                    {
                        string text = array4[j];
                        @class.dates.Add(TextUtil.ParseDate(text));
                    }
                }
            }
        }
        return @class;
    }

    /// <summary>
    /// A date already in the list is ignored, so this path adds no duplicates, and the list is
    /// re-sorted after each insert.
    /// </summary>
    public void AddDate(DateTime date)
    {
        if (!this.dates.Contains(date))
        {
            this.dates.Add(date);
            this.dates.Sort();
        }
    }

    public void RemoveDate(DateTime date)
    {
        this.dates.Remove(date);
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string name)
    {
        this.name = (name ?? string.Empty);
    }

    /// <summary>
    /// Builds a new list with each date's month and day in the current year, then replaces the old
    /// list reference.
    /// </summary>
    public void AdjustToCurrentYear()
    {
        int year = DateTime.Now.Year;
        List<DateTime> list = new List<DateTime>();
        using (List<DateTime>.Enumerator enumerator = this.dates.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DateTime current = enumerator.Current;
                DateTime item;
                try
                {
                    item = new DateTime(year, current.Month, current.Day);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // 29 February fails in a non-leap year, so the day before is used instead: 29
                    // Feb 2024 becomes 28 Feb in 2025.
                    item = new DateTime(year, current.AddDays(-1.0).Month, current.AddDays(-1.0).Day);
                }
                list.Add(item);
            }
        }
        this.dates = list;
    }

    public List<DateSeries.DateEntry> GetEntries()
    {
        // Only the first date's year is checked, so the list must hold at least one date. When
        // that year differs, all dates are moved.
        if (this.dates[0].Year != DateTime.Now.Year)
        {
            this.AdjustToCurrentYear();
        }
        List<DateSeries.DateEntry> list = new List<DateSeries.DateEntry>();
        using (List<DateTime>.Enumerator enumerator = this.dates.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DateTime current = enumerator.Current;
                list.Add(new DateSeries.DateEntry(this, current));
            }
        }
        // Uses DateEntry.CompareTo, which orders by date only.
        list.Sort();
        return list;
    }

    /// <summary>
    /// Carries the growing text so that List.ForEach can append each formatted date followed by a
    /// comma.
    /// </summary>
    private sealed class DateListBuilder
    {
        public string text;

        public void AppendDate(DateTime date)
        {
            this.text = this.text + TextUtil.FormatDate(date) + ",";
        }
    }

    /// <summary>
    /// Pairs one date with the series it came from, so an entry can still show its series name.
    /// </summary>
    [Serializable]
    public sealed class DateEntry : IComparable<DateSeries.DateEntry>
    {
        private DateSeries owner;

        private DateTime date;

        public DateEntry(DateSeries owner, DateTime date)
        {
            this.owner = owner;
            this.date = date;
        }

        public DateSeries GetOwner()
        {
            return this.owner;
        }

        public DateTime GetDate()
        {
            return this.date;
        }

        public override string ToString()
        {
            // Shows the series name and the date as abbreviated month and day, for example "Name -
            // Dec 25" in an English culture.
            return this.owner.GetName() + " - " + this.date.ToString("MMM dd", TextUtil.Culture);
        }

        public int CompareTo(DateSeries.DateEntry other)
        {
            return this.date.CompareTo(other.date);
        }
    }

}
