/*
 * Holds begin and end times for each day at one place, and answers whether the current moment
 * falls outside that day's window. The parameterless constructor leaves a 1×1×1 table flagged
 * empty, so dataIsCurrent reports false for a freshly constructed object. nightTime first checks
 * that the table covers today. It then shifts the stored times by the difference between the
 * program's time zone and this place's zone before comparing. Clone builds a copy with its own
 * table.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class AstronomicalData : ICloneable
    {
        public enum AstronomicalType { Sun = 0, Twilight = 2 }

        /// <summary>
        /// Values are hour offsets from UTC at standard time, used as plain integers in nightTime's
        /// shift.
        /// </summary>
        public enum PlaceTimeZone { Atlantic = -4, Eastern = -5, Central = -6, Mountain = -7, 
            Pacific = -8, Hawaii = -10 };

        [Serializable] private struct DayInfo
        {
            public DateTime _begin;
            public DateTime _end;
        }

        private int startYear;
        /// <summary>
        /// Indexed as [year minus startYear, month minus one, day minus one]; the first dimension's
        /// upper bound sets how many years are covered.
        /// </summary>
        private DayInfo[ , , ] data;
        private string place;
        private string state;
        private bool empty;
        private AstronomicalType whichType;
        private PlaceTimeZone _timeZone;

        public PlaceTimeZone TimeZone
        {
            get { return _timeZone; }
        }

        public AstronomicalData()
        {
            data = new DayInfo[1, 1, 1];
            empty = true;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Hides Object.MemberwiseClone and is reached through the public Clone. It copies the
        /// table element by element into a new array of the same shape, so the clone's table is
        /// separate from this one.
        /// </summary>
        private new object MemberwiseClone()
        {
            AstronomicalData tmp = new AstronomicalData();
            int i, j, k;

            tmp.startYear = startYear;

            tmp.data = new DayInfo[data.GetUpperBound(0) + 1,
                data.GetUpperBound(1) + 1, data.GetUpperBound(2) + 1];
            for (i = 0; i <= data.GetUpperBound(0); i++)
            {
                for (j = 0; j <= data.GetUpperBound(1); j++)
                {
                    for (k = 0; k <= data.GetUpperBound(2); k++)
                    {
                        tmp.data[i, j, k] = data[i, j, k];
                    }
                }
            }

            tmp.place = place;
            tmp.state = state;
            tmp.whichType = whichType;
            tmp.empty = empty;
            tmp._timeZone = _timeZone;

            return tmp;
        }

        public bool dataIsCurrent(DateTime time)
        {
            // Tomorrow's date is tested, so with one year of data (upper bound 0) this returns
            // false on the last day of that year, because tomorrow's year offset is 1.
            time = time.AddDays(1.0);
            if (empty || ((time.Year - startYear) > data.GetUpperBound(0)))
                return false;
            else
                return true;
        }

        public bool nightTime()
        {
            DateTime begin, end;

            if (!dataIsCurrent(DateTime.Now))
                throw new AstException("Data is out of date");
            // dataIsCurrent only rejects years past the end, so a year before startYear is caught
            // here before its negative offset is used as an index.
            if ((DateTime.Now.Year - startYear) < 0)
                throw new AstException("Invalid date");

            begin = data[DateTime.Now.Year - startYear,
                        DateTime.Now.Month - 1, DateTime.Now.Day - 1]._begin;
            end = data[DateTime.Now.Year - startYear,
                       DateTime.Now.Month - 1, DateTime.Now.Day - 1]._end;

            // Example: program zone Eastern (-5) and place zone Central (-6) give a difference of
            // +1, moving both stored times one hour later.
            int difference = ((int)Startup.getTimeZone() - ((int)_timeZone));
            begin = begin.AddHours(difference);
            end = end.AddHours(difference);

            // A moment inside the inclusive begin-to-end window returns false; any moment before
            // begin or after end returns true.
            if ((DateTime.Compare(DateTime.Now, begin) >= 0) 
                && (DateTime.Compare(DateTime.Now, end) <= 0))
                return false;
            else
                return true;
        }

        public bool rightAstData(CityClass city)
        {
            // Null and empty strings compare equal, so a city with no name or state matches data
            // with no place or state.
            if (((city.Name ?? "") != (place ?? "")) || ((city.State ?? "") != (state ?? "")))
                return false;
            else
                return true;
        }
    }
}
