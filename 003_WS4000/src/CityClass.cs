/*
 * Describes one city: name, state, station id, zone and map position, plus the astronomical,
 * forecast, observation and precipitation data attached to it. Constructors differ in which parts
 * they create. The listbox constructor creates no data objects, and only the two taking a station
 * id create a PrecipInfo. Clone and setEqual deep-copy the astronomical, forecast and observation
 * data but share the PrecipInfo reference. Cities sort by name alone, while isMatch compares five
 * identity fields, and toCityD produces the serializable form without any attached data.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class CityClass : IComparable, ICloneable
    {
        private string _name;
        private string _displayName;
        private string _ASOSID;
        private string _state;
        private int _x;
        private int _y;
        private string _zone;
        private AstronomicalData _astData;
        private WeatherForecastData _forecastData;
        private WeatherReport _obsData;
        private PrecipInfo _precip;

        public WeatherReport Obs
        {
            get { return _obsData; }
        }
        public PrecipInfo PrecipInfo
        {
            get { return _precip; }
        }
        public WeatherForecastData Forecast
        {
            get { return _forecastData; }
        }
        public string Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        public string ASOS_ID
        {
            get { return _ASOSID; }
            set { _ASOSID = value; }
        }
        public AstronomicalData AstInfo
        {
            get { return _astData; }
        }

        public CityClass()
        {
            _astData = new AstronomicalData();
            _forecastData = new WeatherForecastData();
            _obsData = new WeatherReport();
        }

        /// <summary>
        /// State and zone stay null; the station id is used both as ASOS_ID and to build the
        /// PrecipInfo.
        /// </summary>
        public CityClass(string cityName, string cityID)
        {
            _name = cityName;
            _ASOSID = cityID;
            _astData = new AstronomicalData();
            _forecastData = new WeatherForecastData();
            _obsData = new WeatherReport();
            _precip = new PrecipInfo(cityID);
        }

        /// <summary>
        /// Parses text in the listBoxText form: the part before the first comma is the name, and
        /// all spaces are removed from the second part. Any further parts are ignored, and text
        /// without a comma throws IndexOutOfRangeException. No data objects are created, so Clone
        /// or setEqual on such a city throws NullReferenceException when it calls Clone on the null
        /// fields.
        /// </summary>
        public CityClass(object listboxItem)
        {
            string[] tmpStrAry = Convert.ToString(listboxItem).Split(',');
            _name = tmpStrAry[0];
            _state = (tmpStrAry[1]).Replace(" ", "");
        }

        /// <summary>
        /// No station id is given, so no PrecipInfo exists until updatePrecipInfo creates one from
        /// the null ASOS_ID.
        /// </summary>
        public CityClass(string cityName, string state, string zoneCode)
        {
            _name = cityName;
            _state = state;
            _zone = zoneCode;
            _astData = new AstronomicalData();
            _forecastData = new WeatherForecastData();
            _obsData = new WeatherReport();
        }

        public CityClass(string cityName, string state, string cityID, string zoneCode)
        {
            _name = cityName;
            _ASOSID = cityID;
            _zone = zoneCode;
            _state = state;
            _astData = new AstronomicalData();
            _forecastData = new WeatherForecastData();
            _obsData = new WeatherReport();
            _precip = new PrecipInfo(cityID);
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
        /// Carries only identity and position. CityD.toCity later rebuilds a city with fresh, empty
        /// data objects and no PrecipInfo.
        /// </summary>
        public CityD toCityD()
        {
            return new CityD()
            {
                name = _name,
                ASOS = _ASOSID,
                displayname = _displayName,
                state = _state,
                xLoc = _x,
                yLoc = _y,
                zone = _zone
            };
        }

        /// <summary>
        /// Starts from the parameterless constructor, then replaces its fresh data objects with
        /// clones of this city's. _precip is copied by reference, so both cities share one
        /// PrecipInfo, and update calls through either city affect the same object.
        /// </summary>
        private new object MemberwiseClone()
        {
            CityClass c = new CityClass();

            c._name = _name;
            c._displayName = _displayName;
            c._ASOSID = _ASOSID;
            c._state = _state;
            c._x = _x;
            c._y = _y;
            c._zone = _zone;
            c._astData = (AstronomicalData)_astData.Clone();
            c._forecastData = (WeatherForecastData)_forecastData.Clone();
            c._obsData = (WeatherReport)_obsData.Clone();
            c._precip = _precip;

            return c;
        }

        /// <summary>
        /// Performs the same copy as Clone, but into this existing instance, so anything already
        /// holding a reference to this city sees the new values.
        /// </summary>
        public void setEqual(CityClass otherCity)
        {
            _name = otherCity.Name;
            _displayName = otherCity.DisplayName;
            _ASOSID = otherCity._ASOSID;
            _state = otherCity._state;
            _x = otherCity._x;
            _y = otherCity._y;
            _zone = otherCity._zone;
            _astData = (AstronomicalData)otherCity._astData.Clone();
            _forecastData = (WeatherForecastData)otherCity._forecastData.Clone();
            _obsData = (WeatherReport)otherCity._obsData.Clone();
            _precip = otherCity._precip;
        }

        /// <summary>
        /// Compares with nulls treated as empty strings; position and all attached data are
        /// ignored.
        /// </summary>
        public bool isMatch(CityClass otherCity)
        {
            if (((otherCity.Name ?? "") == (_name ?? "")) && ((otherCity.State ?? "") == (_state ?? ""))
                   && ((otherCity.ASOS_ID ?? "") == (_ASOSID ?? "")) && ((otherCity.Zone ?? "") == (_zone ?? ""))
                   && ((otherCity.DisplayName ?? "") == (_displayName ?? "")))

                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses an ordinal comparison on the name only, with null names treated as empty. A null
        /// argument returns -1, and an argument that is not a CityClass throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return -1;
            }
            if (String.CompareOrdinal(_name ?? "", ((CityClass)obj)._name ?? "") < 0)
            {
                return -1;
            }
            if (String.CompareOrdinal(_name ?? "", ((CityClass)obj)._name ?? "") > 0)
            {
                return 1;
            }
            return 0;
        }
        int IComparable.CompareTo(object obj)
        {
            return this.CompareTo(obj);
        }

        /// <summary>
        /// Creates a PrecipInfo for cities built without one; otherwise it refreshes the existing
        /// instance, which may be shared with clones.
        /// </summary>
        public void updatePrecipInfo()
        {
            if (_precip == null)
                _precip = new PrecipInfo(_ASOSID);
            else
                _precip.update();
        }

        /// <summary>
        /// Returns the display name when it is non-empty; for example, a city with an empty display
        /// name returns its Name.
        /// </summary>
        public string getName()
        {
            if (!String.IsNullOrEmpty(_displayName))
                return _displayName;
            return _name;
        }

        public string listBoxText()
        {
            return _name + ", " + _state;
        }
    }
}
