/*
 * Plain serializable record of a city's identity and map position. toCity rebuilds a CityClass
 * whose data objects are freshly constructed and which has no PrecipInfo.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class CityD
    {
        public string name;
        public string displayname;
        public int xLoc;
        public int yLoc;
        public string ASOS;
        public string state;
        public string zone;

        public CityClass toCity()
        {
            return new CityClass()
            {
                State = state,
                Zone = zone,
                DisplayName = displayname,
                X = xLoc,
                Y = yLoc,
                ASOS_ID = ASOS,
                Name = name
            };
        }
    }
}
