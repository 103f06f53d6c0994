/*
 * Holds one downloaded text forecast for a state and zone, with issue and expiry times, bulletin
 * lines and per-day forecast text. badData decides whether the forecast may still be shown,
 * isRightZone checks that it belongs to a given city, and unPopulated checks whether any forecast
 * text is present. Clone hands out a copy with fresh arrays through a private MemberwiseClone, so
 * callers can keep a snapshot apart from the original.
 */
using System;
using Microsoft.VisualBasic;

namespace WS4000
{
    //---------data structures-------------//
    [Serializable()]
    public class WeatherForecastData : ICloneable
    {
        private DateTime downloadedTime;
        private DateTime issueTime;
        private DateTime issueTimeUTC;
        private DateTime expireTime;
        private string[] warnings;
        private string[] forecasts;
        private string[] forecastsDays;
        private string today;
        private string state;
        private string zone;
        private bool failed;

        public DateTime LocalIssueTime
        {
            get { return (issueTime); }
        }

        public string[] Bulletins
        {
            get { return (warnings); }
        }

        /// <summary>
        /// Starts as a failed placeholder with one empty slot per array, so badData reports true
        /// until real data replaces it.
        /// </summary>
        public WeatherForecastData()
        {
            warnings = new string[1];
            forecasts = new string[1];
            forecastsDays = new string[1];
            this.failed = true;
        }

        public WeatherForecastData(string state, string zone)
        {
            state = state.ToLower();
            this.state = state;
            this.zone = zone;
        }

        /// <summary>
        /// A forecast is usable only when it has not failed, has more than one forecast entry, the
        /// current local time is not past the expiry time converted from UTC, and the Hours part of
        /// the time since the UTC issue time is at most 12.
        /// </summary>
        public Boolean badData()
        {
            if (failed == true)
                return (true);

            TimeSpan issueExpired;
            DateTime utcTime = DateAndTime.Now;
            utcTime = utcTime.ToUniversalTime();
            issueExpired = utcTime.Subtract(issueTimeUTC);
            // GetUpperBound of 0 means exactly one entry, as the default constructor makes, so
            // such a forecast always counts as bad, even in debug mode.
            if (forecasts.GetUpperBound(0) != 0)
            {
                // The && binds tighter than ||, so Startup.debug skips both time checks but not
                // the entry-count check above.
                if ((DateTime.Compare(DateAndTime.Now, Startup.localTimeFromUTC(expireTime)) <= 0) && (issueExpired.Hours <= 12) || Startup.debug)
                    return (false);
            }

            return (true);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        Object ICloneable.Clone()
        {
            return this.Clone();
        }
        
        /// <summary>
        /// Looks only at the first forecast slot: null or empty there means nothing was filled in.
        /// </summary>
        public bool unPopulated()
        {
            if (string.IsNullOrEmpty(forecasts[0]))
                return (true);
            return (false);
        }

        /// <summary>
        /// State is compared without regard to case and zone with case; both must match for a true
        /// result.
        /// </summary>
        public bool isRightZone(CityClass city)
        {
            if ((string.Compare(city.State.ToLower(), state.ToLower()) != 0) || (string.Compare(city.Zone, zone) != 0))
                return (false);
            return (true);
        }

        /// <summary>
        /// Within this class, calls to MemberwiseClone resolve to this method rather than the
        /// inherited one, so Clone returns a copy built field by field.
        /// </summary>
        private object MemberwiseClone()
        {
            WeatherForecastData copy = new WeatherForecastData();
            copy.expireTime = expireTime;
            copy.issueTime = issueTime;
            copy.issueTimeUTC = issueTimeUTC;
            copy.downloadedTime = downloadedTime;

            // Each array is rebuilt at the same length and filled slot by slot, so the copy never
            // shares an array with the original.
            copy.warnings = new string[warnings.GetUpperBound(0) + 1];
            for (int y = 0, loopTo = warnings.GetUpperBound(0); y <= loopTo; y++)
                copy.warnings[y] = warnings[y];

            copy.forecasts = new string[forecasts.GetUpperBound(0) + 1];
            for (int y = 0, loopTo1 = forecasts.GetUpperBound(0); y <= loopTo1; y++)
                copy.forecasts[y] = forecasts[y];

            copy.forecastsDays = new string[forecastsDays.GetUpperBound(0) + 1];
            for (int y = 0, loopTo2 = forecastsDays.GetUpperBound(0); y <= loopTo2; y++)
                copy.forecastsDays[y] = forecastsDays[y];

            copy.state = state;
            copy.zone = zone;
            copy.today = today;
            copy.failed = failed;
            return (copy);
        }
    }
}
