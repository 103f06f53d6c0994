/*
 * Serializable form of the saved settings, holding cities as CityD records instead of full
 * CityClass objects. toConfig rebuilds a ConfigData from it.
 */
using System;

namespace WS4000
{
    [Serializable()]
    class ConfigD
    {
        public CityD ccCity;
        public CityD homeCity;
        public CityD ccBackup;
        public ObjCollection regionalCities;
        public ObjCollection obsCities;
        public string extTitle;
        public int regionalIndex;
        public string radarStation;
        public int radarX;
        public int radarY;

        /// <summary>
        /// Fields not set here keep ConfigData's constructor defaults, including the built-in
        /// travel city list. A null homeCity or ccCity throws NullReferenceException.
        /// </summary>
        public ConfigData toConfig()
        {
            return new ConfigData()
            {
                homeCity = homeCity.toCity(),
                ccCity = ccCity.toCity(),
                regionalCities = cToCities(ref regionalCities),
                obsCities = cToCities(ref obsCities),
                extTitle = extTitle,
                regionalIndex = regionalIndex,
                radarStation = radarStation,
                radarX = radarX,
                radarY = radarY
            };
        }

        /// <summary>
        /// Copies indices 0 through c.last() into a collection with the same capacity, then sorts
        /// it by city name.
        /// </summary>
        private CityCollection cToCities(ref ObjCollection c)
        {
            CityCollection tmp = new CityCollection(c.capacity());
            int i;

            for (i = 0; i <= c.last(); i++)
                tmp.addCity(((CityD)c.getObj(i)).toCity());

            tmp.Sort();

            return tmp;
        }
    }
}
