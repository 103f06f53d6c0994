/*
 * Pairs a phase label with its time. Instances order by time, which lets MoonData.getPhases sort
 * the four phases chronologically, and ToString shows the label with a short date.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class MoonPhase : IComparable, ICloneable
    {
        private string _phase;
        private DateTime _time;

        public string phase
        {
            get { return _phase; }
        }

        public DateTime time
        {
            get { return _time; }
        }

        public MoonPhase() { }

        public MoonPhase(string phase, DateTime time)
        {
            _phase = phase;
            _time = time;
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
        /// Creates a new instance with the same label and time; a string and a DateTime need no
        /// deeper copy.
        /// </summary>
        private new object MemberwiseClone()
        {
            return new MoonPhase(_phase, _time);
        }

        /// <summary>
        /// Compares times only. An argument that is not a MoonPhase throws InvalidCastException,
        /// and a null argument throws NullReferenceException when its time is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (DateTime.Compare(_time, ((MoonPhase)obj)._time) < 0)
            {
                return -1;
            }
            if (DateTime.Compare(_time, ((MoonPhase)obj)._time) > 0)
            {
                return 1;
            }
            return 0;
        }
        int IComparable.CompareTo(object obj)
        {
            return this.CompareTo(obj);
        }

        public override string ToString()
        {
            // Shows only the date, formatted by the current culture; the time of day is dropped.
            return _phase + ": " + _time.ToShortDateString();
        }
    }
}
