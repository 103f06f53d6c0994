/*
 * Holds the program's configuration and shared runtime data. This covers the home,
 * current-conditions and backup cities, the observation, regional and travel city lists, moon
 * data, radar settings, images and timer settings. The constructor creates empty home and
 * current-conditions cities and capacity-limited city lists, and it fills the travel list with 24
 * default cities. enoughData decides whether the required parts have been supplied.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class ConfigData
    {
        public CityCollection obsCities;
        public CityClass homeCity;
        public string extTitle;
        public MoonData moon;
        public CityClass ccCity;
        public CityClass ccBackupCity;
        public CityCollection regionalCities;
        public CityCollection travelCities;
        public NowCastData localUpdate;
        public RadarData currentRadar;
        public RadarData localRadar;
        /// <summary>
        /// Defaults to -1, which lies outside any index range; ConfigD.toConfig overwrites it with
        /// the saved value.
        /// </summary>
        public int regionalIndex = -1;
        public System.Drawing.Image regionalMap;
        public Song playSong;
        public string radarStation;
        public int radarX;
        public int radarY;

        public bool extraHelp = true;

        public bool loopLF;
        public int travelTimerInterval = 15;
        /// <summary>
        /// MyTimer reads this once when it is constructed. It sleeps this many milliseconds between
        /// stopwatch polls and lowers its thread priority when the value is below 1.
        /// </summary>
        public int travelTimerSleepInterval = 1;
        public bool runOnStartup;
        public System.Drawing.Image logo;

        public ConfigData()
        {
            homeCity = new CityClass();
            ccCity = new CityClass();

            // Capacities are 7 observation, 20 regional and 24 travel cities; the default travel
            // list below fills its limit exactly.
            obsCities = new CityCollection(7);
            regionalCities = new CityCollection(20);
            travelCities = new CityCollection(24);
            // The three-argument constructor stores the third argument as the zone, so these
            // cities have no station id and no PrecipInfo.
            travelCities.addCity(new CityClass("Atlanta", "GA", "033"));
            travelCities.addCity(new CityClass("Boston", "MA", "015"));
            travelCities.addCity(new CityClass("Chicago", "IL", "014"));
            travelCities.addCity(new CityClass("Cleveland", "OH", "011"));
            travelCities.addCity(new CityClass("Dallas", "TX", "119"));
            travelCities.addCity(new CityClass("Denver", "CO", "040"));
            travelCities.addCity(new CityClass("Detroit", "MI", "076"));
            travelCities.addCity(new CityClass("Houston", "TX", "213"));
            travelCities.addCity(new CityClass("Indianapolis", "IN", "047"));
            travelCities.addCity(new CityClass("Los Angeles", "CA", "041"));
            travelCities.addCity(new CityClass("Miami", "FL", "074"));
            travelCities.addCity(new CityClass("Minneapolis", "MN", "060"));
            travelCities.addCity(new CityClass("New York", "NY", "075"));
            travelCities.addCity(new CityClass("Norfolk", "VA", "095"));
            travelCities.addCity(new CityClass("Orlando", "FL", "045"));
            travelCities.addCity(new CityClass("Philadelphia", "PA", "071"));
            travelCities.addCity(new CityClass("Phoenix", "AZ", "023"));
            travelCities.addCity(new CityClass("Pittsburgh", "PA", "021"));
            travelCities.addCity(new CityClass("St. Louis", "MO", "063"));
            travelCities.addCity(new CityClass("San Francisco", "CA", "006"));
            travelCities.addCity(new CityClass("Seattle", "WA", "508"));
            travelCities.addCity(new CityClass("Syracuse", "NY", "018"));
            travelCities.addCity(new CityClass("Tampa", "FL", "051"));
            travelCities.addCity(new CityClass("Washington DC", "DC", "001"));
        }

        public bool enoughData()
        {
            // ccBackupCity, travelCities, radar position and logo are not checked, and moon is
            // only checked for null. The home city needs no station id, while the
            // current-conditions city needs no zone.
            if (obsCities.isEmpty() || String.IsNullOrEmpty(homeCity.Name) || String.IsNullOrEmpty(homeCity.State)
                    || String.IsNullOrEmpty(homeCity.Zone) || String.IsNullOrEmpty(extTitle) || moon == null ||
                    String.IsNullOrEmpty(ccCity.Name) || String.IsNullOrEmpty(ccCity.ASOS_ID) ||
                    String.IsNullOrEmpty(ccCity.State) || regionalCities.isEmpty() || String.IsNullOrEmpty(radarStation)
                    || (regionalMap == null))
                return false;
            else
                return true;
        }
    }
}
