/*
 * Holds one location's identifying strings, its map coordinates and the weather data objects built
 * from them. Setters keep these objects in step: region and zone rebuild the ZoneForecast, the
 * station id rebuilds the MetarReport and MonthlyPrecipitation, and the city, region and astro
 * strings rebuild SunTimes through UpdateSunTimes. Serialize writes 17 numbered ₧-separated
 * fields, and Parse replays them through the same setters. The data getters create any missing
 * object and stamp it with the current display name, and ComputeHash digests the identifying
 * fields only.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class LocationInfo : IComparable<LocationInfo>, ICloneable
{
    public LocationInfo(string cityName)
    {
        this.cityName = (cityName ?? string.Empty);
        this.stationId = string.Empty;
        this.region = string.Empty;
        this.zoneId = string.Empty;
        this.forecastName = string.Empty;
        this.alternateName = this.cityName;
        this.countyId = string.Empty;
        this.districtCode = string.Empty;
        this.astroLatitude = string.Empty;
        this.astroLongitude = string.Empty;
        this.hasAstroCoordinates = false;
        this.isActive = true;
        // sunType must be set before UpdateSunTimes, which passes it to the new SunTimes; because
        // hasAstroCoordinates is false, that SunTimes is built from the city and an empty region.
        this.SetTwilight(true);
        this.UpdateSunTimes();
    }

    public LocationInfo(string cityName, string region, string zoneId) : this(cityName)
    {
        // SetRegion builds a ZoneForecast with the still-empty zone id, and SetZoneId then
        // replaces it; SetRegion also rebuilds SunTimes with the region.
        this.SetRegion(region);
        this.SetZoneId(zoneId);
    }

    /// <summary>
    /// Leaves every field null; only Parse and CreateCopy use it, and both fill the fields
    /// themselves.
    /// </summary>
    private LocationInfo()
    {
    }

    public string Serialize()
    {
        // Fields are written in key order 1 to 17, and Parse relies on that order: the stored
        // objects in keys 11, 15, 16 and 17 come after the city, region, station and astro
        // setters, which would otherwise replace them. A missing data object is written as an
        // empty value, and booleans are written as True or False.
        return "1=" + this.cityName + "₧2=" + this.alternateName + "₧3=" + this.forecastName + "₧4=" + this.stationId + "₧5=" + this.region + "₧6=" + this.zoneId + "₧7=" + this.countyId + "₧8=" + this.districtCode + "₧9=" + this.astroLatitude + "₧10=" + this.astroLongitude + "₧11=" + ((this.sunTimes == null) ? string.Empty : this.sunTimes.Serialize()) + "₧12=" + this.hasAstroCoordinates.ToString() + "₧13=" + this.coordinates.X.ToString(TextUtil.Culture) + "," + this.coordinates.Y.ToString(TextUtil.Culture) + "₧14=" + this.IsTwilight().ToString() + "₧15=" + ((this.zoneForecast == null) ? string.Empty : this.zoneForecast.Serialize()) + "₧16=" + ((this.metarReport == null) ? string.Empty : this.metarReport.Serialize()) + "₧17=" + ((this.monthlyPrecipitation == null) ? string.Empty : this.monthlyPrecipitation.ToSerializedString());
    }

    public static LocationInfo Parse(string text)
    {
        LocationInfo result = new LocationInfo();
        string[] entries = TextUtil.Split(text, "₧");
        // Only the entry count is checked, so a field whose key is absent keeps the null from the
        // private constructor.
        if (entries.Length != 17)
        {
            throw new FormatException("Invalid string.");
        }
        foreach (string entry in entries)
        {
            string[] pair = TextUtil.SplitLimited(entry, "=", 2);
            switch (pair[0])
            {
                case "1":
                    result.SetCityName(pair[1]);
                    break;
                case "2":
                    result.SetAlternateName(pair[1]);
                    break;
                case "3":
                    result.SetForecastName(pair[1]);
                    break;
                case "4":
                    result.SetStationId(pair[1]);
                    break;
                case "5":
                    result.SetRegion(pair[1]);
                    break;
                case "6":
                    result.SetZoneId(pair[1]);
                    break;
                case "7":
                    result.SetCountyId(pair[1]);
                    break;
                case "8":
                    result.SetDistrictCode(pair[1]);
                    break;
                case "9":
                    result.SetAstroLatitude(pair[1]);
                    break;
                case "10":
                    result.SetAstroLongitude(pair[1]);
                    break;
                case "11":
                    // Overwrites the SunTimes that SetCityName, SetRegion and the astro setters
                    // rebuilt from keys 1, 5, 9 and 10.
                    result.sunTimes = SunTimes.Deserialize(pair[1]);
                    break;
                case "12":
                    // Only records the flag; nothing rebuilds SunTimes afterwards, so the object
                    // from key 11 stays in place.
                    result.SetHasAstroCoordinates(bool.Parse(pair[1]));
                    break;
                case "13":
                    {
                        string[] values = TextUtil.Split(pair[1], ",");
                        // Coordinates are stored as x,y using TextUtil.Culture, matching
                        // Serialize.
                        result.SetCoordinates(new Vector2(float.Parse(values[0], TextUtil.Culture), float.Parse(values[1], TextUtil.Culture)));
                        break;
                    }
                case "14":
                    result.SetTwilight(bool.Parse(pair[1]));
                    break;
                case "15":
                    result.zoneForecast = ZoneForecast.Deserialize(pair[1]);
                    break;
                case "16":
                    result.metarReport = MetarReport.Deserialize(pair[1]);
                    break;
                case "17":
                    result.monthlyPrecipitation = MonthlyPrecipitation.Parse(pair[1]);
                    break;
            }
        }
        return result;
    }

    public static LocationInfo CreateEmpty()
    {
        return new LocationInfo(string.Empty);
    }

    public int CompareTo(LocationInfo other)
    {
        // Orders by the lowercased city followed by the region, so Austin in TX sorts as austinTX.
        return this.GetSortKey().CompareTo(other.GetSortKey());
    }

    public bool IsEmpty()
    {
        // Only these six fields count, and CreateEmpty leaves both the city and the alternate name
        // empty, so it passes this test.
        return this.stationId.Equals(string.Empty) && this.cityName.Equals(string.Empty) && this.zoneId.Equals(string.Empty) && this.region.Equals(string.Empty) && this.countyId.Equals(string.Empty) && this.alternateName.Equals(string.Empty);
    }

    public string ComputeHash()
    {
        List<byte[]> list = new List<byte[]>();
        list.Add(BitConverter.GetBytes(this.coordinates.X));
        list.Add(BitConverter.GetBytes(this.coordinates.Y));
        list.Add(Encoding.UTF8.GetBytes(this.cityName));
        list.Add(Encoding.UTF8.GetBytes(this.alternateName));
        list.Add(Encoding.UTF8.GetBytes(this.forecastName));
        list.Add(Encoding.UTF8.GetBytes(this.stationId));
        list.Add(Encoding.UTF8.GetBytes(this.region));
        list.Add(Encoding.UTF8.GetBytes(this.zoneId));
        list.Add(Encoding.UTF8.GetBytes(this.countyId));
        list.Add(Encoding.UTF8.GetBytes(this.districtCode));
        list.Add(Encoding.UTF8.GetBytes(this.astroLatitude));
        list.Add(Encoding.UTF8.GetBytes(this.astroLongitude));
        list.Add(BitConverter.GetBytes(this.hasAstroCoordinates));
        List<byte> list2 = new List<byte>();
        foreach (byte[] array in list)
        {
            foreach (byte b in array)
            {
                list2.Add(b);
            }
        }
        // Concatenates the two 4-byte float coordinates, the UTF-8 bytes of each string in the
        // order above and a 1-byte flag, then hashes and hex-encodes the result; the twilight
        // kind, isActive and the data objects are left out.
        return TextUtil.ToHexString(TextUtil.HashBytes(list2.ToArray()));
    }

    public bool GetHasAstroCoordinates()
    {
        return this.hasAstroCoordinates;
    }

    public void SetHasAstroCoordinates(bool value)
    {
        this.hasAstroCoordinates = value;
    }

    public bool IsNewCity()
    {
        return this.cityName.Equals("<New City>");
    }

    public string GetSortKey()
    {
        return this.cityName.ToLower() + this.region;
    }

    public string GetDisplayName()
    {
        // Fallback order: the placeholder city, or an empty city and region, shows the alternate
        // name; an empty region shows the city alone; otherwise the result looks like "Austin,
        // TX".
        if (this.cityName.Equals("<New City>"))
        {
            return this.GetAlternateName();
        }
        if (this.region.Equals(string.Empty) && this.cityName.Equals(string.Empty))
        {
            return this.GetAlternateName();
        }
        if (this.region.Equals(string.Empty))
        {
            return this.cityName;
        }
        return this.cityName + ", " + this.region;
    }

    public string GetForecastName()
    {
        // The null check covers SetForecastName(null), which stores null as given, and objects
        // built by Parse without key 3.
        if (this.forecastName == null || this.forecastName.Equals(string.Empty))
        {
            return this.GetAlternateName();
        }
        return this.forecastName;
    }

    public void SetForecastName(string value)
    {
        this.forecastName = value;
    }

    public string GetStoredForecastName()
    {
        return this.forecastName;
    }

    public SunTimes GetAstronomyData()
    {
        // Unlike the other data getters, this one does not create a missing SunTimes; the public
        // constructors always build one.
        this.sunTimes.SetPayload("Astronomical data for " + this.GetDisplayName());
        return this.sunTimes;
    }

    public MonthlyPrecipitation GetPrecipitationData()
    {
        if (this.monthlyPrecipitation == null)
        {
            // Created lazily from the current station id, and the payload is restamped on every
            // call, so a renamed location shows its new display name.
            this.monthlyPrecipitation = new MonthlyPrecipitation(this.stationId);
        }
        this.monthlyPrecipitation.SetPayload("Monthly precip data for " + this.GetDisplayName());
        return this.monthlyPrecipitation;
    }

    public LocationInfo CreateCopy()
    {
        // Fields are assigned directly rather than through setters, so no SunTimes, ZoneForecast
        // or report is rebuilt before the copies below are attached.
        LocationInfo result = new LocationInfo
        {
            cityName = this.cityName,
            alternateName = this.alternateName,
            forecastName = this.forecastName,
            stationId = this.stationId,
            region = this.region,
            zoneId = this.zoneId,
            hasAstroCoordinates = this.hasAstroCoordinates,
            districtCode = this.districtCode,
            countyId = this.countyId
        };
        result.SetTwilight(this.IsTwilight());
        result.SetCoordinates(this.GetCoordinates());
        // Each data object is replaced by the result of its own copy method rather than assigned
        // by reference here.
        result.sunTimes = ((this.sunTimes == null) ? null : this.sunTimes.Copy());
        result.zoneForecast = ((this.zoneForecast == null) ? null : this.zoneForecast.Copy());
        result.metarReport = ((this.metarReport == null) ? null : this.metarReport.CreateCopy());
        result.monthlyPrecipitation = ((this.monthlyPrecipitation == null) ? null : this.monthlyPrecipitation.Duplicate());
        result.astroLongitude = this.astroLongitude;
        result.astroLatitude = this.astroLatitude;
        result.isActive = this.isActive;
        return result;
    }

    object ICloneable.Clone()
    {
        return this.CreateCopy();
    }

    public string GetCityName()
    {
        return this.cityName;
    }

    public void SetCityName(string value)
    {
        this.cityName = (value ?? string.Empty);
        // Rebuilds SunTimes, which uses the city name only when hasAstroCoordinates is false.
        this.UpdateSunTimes();
    }

    public bool IsTwilight()
    {
        return this.sunType == SunTimes.Type.Twilight;
    }

    public void SetTwilight(bool value)
    {
        // Only records the kind; the current SunTimes keeps its old kind until a city, region or
        // astro setter rebuilds it.
        this.sunType = (value ? SunTimes.Type.Twilight : SunTimes.Type.Sun);
    }

    public MetarReport GetObservationData()
    {
        if (this.metarReport == null)
        {
            this.metarReport = new MetarReport(this.stationId);
        }
        this.metarReport.SetPayload("Observation data for " + this.GetDisplayName());
        return this.metarReport;
    }

    public string ResolveIconCode(string iconCode)
    {
        if (iconCode.EndsWith("1"))
        {
            // At night, a code ending in 1 has that trailing 1 swapped for 0, so Clear1 becomes
            // Clear0, while a code such as Cloudy passes through unchanged.
            if (!this.GetAstronomyData().IsNight())
            {
                return iconCode;
            }
            return iconCode.Substring(0, iconCode.Length - 1) + "0";
        }
        return iconCode;
    }

    public string GetAstroLatitude()
    {
        return this.astroLatitude;
    }

    public void SetAstroLatitude(string value)
    {
        this.astroLatitude = value;
        this.UpdateSunTimes();
    }

    private void UpdateSunTimes()
    {
        // With the astro flag set, both strings must contain a '.', because the piece after it is
        // read; for example, 71.05 splits into 71 and 05. If either string is empty, the current
        // SunTimes is kept.
        if (this.hasAstroCoordinates && this.astroLongitude != null && this.astroLatitude != null && !this.astroLatitude.Equals(string.Empty) && !this.astroLongitude.Equals(string.Empty))
        {
            string[] array = this.astroLatitude.Split(new char[]
            {
                '.'
            });
            string[] array2 = this.astroLongitude.Split(new char[]
            {
                '.'
            });
            this.sunTimes = new SunTimes(array[0], array[1], array2[0], array2[1], this.sunType);
            return;
        }
        if (!this.hasAstroCoordinates)
        {
            // Without the astro flag, sun times come from the city and region instead.
            this.sunTimes = new SunTimes(this.cityName, this.region, this.sunType);
        }
    }

    public string GetAstroLongitude()
    {
        return this.astroLongitude;
    }

    public void SetAstroLongitude(string value)
    {
        this.astroLongitude = value;
        this.UpdateSunTimes();
    }

    public string GetAlternateName()
    {
        if (!(this.alternateName == string.Empty))
        {
            return this.alternateName;
        }
        return this.cityName;
    }

    public void SetAlternateName(string value)
    {
        this.alternateName = (value ?? string.Empty);
    }

    public string GetStoredAlternateName()
    {
        return this.alternateName;
    }

    public string GetRegion()
    {
        return this.region;
    }

    public void SetRegion(string value)
    {
        // Region is uppercased, so tx is stored as TX, and the ZoneForecast is rebuilt with the
        // current zone id.
        this.region = (value ?? string.Empty).ToUpper();
        this.zoneForecast = new ZoneForecast(this.region, this.zoneId);
        this.UpdateSunTimes();
    }

    public string GetDistrictCode()
    {
        return this.districtCode;
    }

    public void SetDistrictCode(string value)
    {
        this.districtCode = (value ?? string.Empty).ToUpper();
    }

    public string GetStationId()
    {
        return this.stationId;
    }

    public void SetStationId(string value)
    {
        // Replacing the station id discards both reports and creates fresh ones for the new id.
        this.stationId = (value ?? string.Empty).ToUpper();
        this.metarReport = new MetarReport(this.stationId);
        this.monthlyPrecipitation = new MonthlyPrecipitation(this.stationId);
    }

    public ZoneForecast GetZoneForecast()
    {
        if (this.zoneForecast == null)
        {
            this.zoneForecast = new ZoneForecast(this.region, this.zoneId);
        }
        this.zoneForecast.SetPayload("Zone forecast for " + this.GetDisplayName());
        return this.zoneForecast;
    }

    public string GetZoneId()
    {
        return this.zoneId;
    }

    public void SetZoneId(string value)
    {
        this.zoneId = (value ?? string.Empty);
        // Unlike the region and station id, the zone id keeps its case.
        this.zoneForecast = new ZoneForecast(this.region, this.zoneId);
    }

    // Names used by the regional city editor. Field 9 ("astroLatitude") is the longitude that
    // UpdateSunTimes hands to SunTimes, and field 10 the latitude.
    public string GetZone() { return this.GetZoneId(); }
    public void SetZone(string value) { this.SetZoneId(value); }
    /// <summary>
    /// This flag is what makes UpdateSunTimes use the astro strings instead of the city and region.
    /// </summary>
    public bool IsInternational() { return this.GetHasAstroCoordinates(); }
    public void SetInternational(bool value) { this.SetHasAstroCoordinates(value); }
    public string GetLongitude() { return this.GetAstroLatitude(); }
    public void SetLongitude(string value) { this.SetAstroLatitude(value); }
    public string GetLatitude() { return this.GetAstroLongitude(); }
    public void SetLatitude(string value) { this.SetAstroLongitude(value); }

    public string GetCountyId()
    {
        return this.countyId;
    }

    public void SetCountyId(string value)
    {
        this.countyId = (value ?? string.Empty);
    }

    public Vector2 GetCoordinates()
    {
        return this.coordinates;
    }

    public void SetCoordinates(Vector2 value)
    {
        this.coordinates = value;
    }

    /// <summary>
    /// Map position, kept separate from the astro strings; it is serialized and hashed but not used
    /// for sun times.
    /// </summary>
    private Vector2 coordinates;

    private string cityName;

    private string alternateName;

    private string forecastName;

    private string stationId;

    private string region;

    private string zoneId;

    private string countyId;

    private string districtCode;

    private string astroLatitude;

    private string astroLongitude;

    private SunTimes sunTimes;

    private ZoneForecast zoneForecast;

    private MetarReport metarReport;

    private MonthlyPrecipitation monthlyPrecipitation;

    /// <summary>
    /// Kind handed to each new SunTimes; SetTwilight sets it and IsTwilight reads it back.
    /// </summary>
    private SunTimes.Type sunType;

    private bool hasAstroCoordinates;

    private bool isActive;
}
