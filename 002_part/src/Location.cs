/*
 * Holds one place's codes, display names and coordinates, plus the weather data attached to it:
 * astronomical times, a zone forecast, an observation report and precipitation data. Several
 * setters rebuild dependent objects. Setting the state code or zone ID replaces the zone forecast,
 * and setting the station code replaces the observation and precipitation data. City, state and
 * sun/moon text changes refresh the astronomical data. Serialize writes seventeen numbered
 * key=value pairs, and Parse feeds them back through the same setters in string order. The getters
 * for astro data, the observation and the zone forecast stamp a note naming the display location
 * before returning the object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class Location : IComparable<Location>, ICloneable
{
	private Vector2 coordinates;

	private string city;

	private string alias;

	private string zoneName;

	private string stationCode;

	private string stateCode;

	private string zoneId;

	private string countyCode;

	private string timeZone;

	private string sunTimesText;

	private string moonTimesText;

	/// <summary>
	/// Sun and moon times; rebuilt by UpdateAstroData, or assigned by Parse and Copy.
	/// </summary>
	private SunTimes astroData;

	private ZoneForecast zoneForecast;

	private MetarReport observation;

	private PrecipitationSummary precipData;

	/// <summary>
	/// The Twilight or Sun mode passed to each new SunTimes.
	/// </summary>
	private SunTimes.Type astroType;

	private bool astroEnabled;

	/// <summary>
	/// Copied by Copy but not written by Serialize, so a parsed location keeps the bool default of
	/// false.
	/// </summary>
	private bool active;

	public Location(string name)
	{
		// Assigns the city directly rather than through SetCity, so no astro data is built here;
		// astroData stays null until a setter that calls UpdateAstroData runs.
		city = (name ?? string.Empty);
		stationCode = (stateCode = (zoneId = (zoneName = string.Empty)));
		alias = city;
		countyCode = (timeZone = (sunTimesText = (moonTimesText = string.Empty)));
		astroEnabled = false;
		active = true;
		SetTwilight(true);
	}

	public Location(string name, string state, string zone)
		: this(name)
	{
		// SetStateCode builds the zone forecast and, with astro disabled, the astro data from the
		// city and state; SetZoneId then rebuilds the forecast with the zone included.
		SetStateCode(state);
		SetZoneId(zone);
	}

	/// <summary>
	/// Used by Parse and Copy; every string field stays null until it is assigned.
	/// </summary>
	private Location()
	{
	}

	public string Serialize()
	{
		// Each nested object is written through its own Serialize, or as an empty string when
		// null. Booleans appear as True or False, and coordinates as X,Y formatted with
		// DrawHelper.Culture, which is also what Parse reads with.
		return "1=" + city + "₧2=" + alias + "₧3=" + zoneName + "₧4=" + stationCode + "₧5=" + stateCode + "₧6=" + zoneId + "₧7=" + countyCode + "₧8=" + timeZone + "₧9=" + sunTimesText + "₧10=" + moonTimesText + "₧11=" + ((astroData == null) ? string.Empty : astroData.Serialize()) + "₧12=" + astroEnabled + "₧13=" + coordinates.X.ToString(DrawHelper.Culture) + "," + coordinates.Y.ToString(DrawHelper.Culture) + "₧14=" + IsTwilight() + "₧15=" + ((zoneForecast == null) ? string.Empty : zoneForecast.Serialize()) + "₧16=" + ((observation == null) ? string.Empty : observation.Serialize()) + "₧17=" + ((precipData == null) ? string.Empty : precipData.Serialize());
	}

	public static Location Parse(string data)
	{
		Location result = new Location();
		string[] array = DrawHelper.Split(data, "₧");
		// A string with more or fewer than seventeen segments is rejected before any field is set.
		if (array.Length != 17)
		{
			throw new FormatException("Invalid string.");
		}
		string[] array2 = array;
		foreach (string items in array2)
		{
			// Splits only at the first "=", so a value that contains "=" stays whole.
			string[] array3 = DrawHelper.SplitLimited(items, "=", 2);
			string text = array3[0];
			int num;
			if (text != null)
			{
				// The key-to-case table is built on first use and shared through KeywordTables.
				if (KeywordTables.Table1 == null)
				{
					KeywordTables.Table1 = new Dictionary<string, int>(17)
					{
						{ "1", 0 },
						{ "2", 1 },
						{ "3", 2 },
						{ "4", 3 },
						{ "5", 4 },
						{ "6", 5 },
						{ "7", 6 },
						{ "8", 7 },
						{ "9", 8 },
						{ "10", 9 },
						{ "11", 10 },
						{ "12", 11 },
						{ "13", 12 },
						{ "14", 13 },
						{ "15", 14 },
						{ "16", 15 },
						{ "17", 16 }
					};
				}
				// Keys outside 1 to 17 are skipped without error. Entries apply in string order,
				// so later ones win: keys 15 to 17 replace the forecast, observation and
				// precipitation objects that the state, zone and station setters rebuilt earlier,
				// and key 11 replaces any astro data that earlier setters built.
				if (KeywordTables.Table1.TryGetValue(text, out num))
				{
					switch (num)
					{
						case 0:
							result.SetCity(array3[1]);
							break;
						case 1:
							result.SetAlias(array3[1]);
							break;
						case 2:
							result.SetZoneName(array3[1]);
							break;
						case 3:
							result.SetStationCode(array3[1]);
							break;
						case 4:
							result.SetStateCode(array3[1]);
							break;
						case 5:
							result.SetZoneId(array3[1]);
							break;
						case 6:
							result.SetCountyCode(array3[1]);
							break;
						case 7:
							result.SetTimeZone(array3[1]);
							break;
						case 8:
							result.SetSunTimes(array3[1]);
							break;
						case 9:
							result.SetMoonTimes(array3[1]);
							break;
						case 10:
							// Assigned straight to the field, so nothing else is rebuilt.
							result.astroData = SunTimes.Parse(array3[1]);
							break;
						case 11:
							result.SetAstroEnabled(bool.Parse(array3[1]));
							break;
						case 12:
						{
							string[] array4 = DrawHelper.Split(array3[1], ",");
							result.SetCoordinates(new Vector2(float.Parse(array4[0], DrawHelper.Culture), float.Parse(array4[1], DrawHelper.Culture)));
							break;
						}
						case 13:
							result.SetTwilight(bool.Parse(array3[1]));
							break;
						case 14:
							result.zoneForecast = ZoneForecast.Deserialize(array3[1]);
							break;
						case 15:
							result.observation = MetarReport.Deserialize(array3[1]);
							break;
						case 16:
							result.precipData = PrecipitationSummary.Deserialize(array3[1]);
							break;
					}
				}
			}
		}
		return result;
	}

	public static Location CreateEmpty()
	{
		return new Location(string.Empty);
	}

	public int CompareTo(Location other)
	{
		// Orders by the lowercased city followed by the state code, so "Boston" in "MA" sorts as
		// "bostonMA".
		return GetSortKey().CompareTo(other.GetSortKey());
	}

	public bool IsEmpty()
	{
		// Zone name, time zone, coordinates and the attached data are not checked, so a location
		// with only those set still counts as empty.
		return stationCode.Equals(string.Empty) && city.Equals(string.Empty) && zoneId.Equals(string.Empty) && stateCode.Equals(string.Empty) && countyCode.Equals(string.Empty) && alias.Equals(string.Empty);
	}

	public string ComputeKey()
	{
		// Hashes the bytes of the coordinates, the UTF-8 string fields and the astro flag, laid
		// end to end; twilight mode and the attached forecast, observation and precipitation data
		// do not affect the key.
		List<byte[]> list = new List<byte[]>();
		list.Add(BitConverter.GetBytes(coordinates.X));
		list.Add(BitConverter.GetBytes(coordinates.Y));
		list.Add(System.Text.Encoding.UTF8.GetBytes(city));
		list.Add(System.Text.Encoding.UTF8.GetBytes(alias));
		list.Add(System.Text.Encoding.UTF8.GetBytes(zoneName));
		list.Add(System.Text.Encoding.UTF8.GetBytes(stationCode));
		list.Add(System.Text.Encoding.UTF8.GetBytes(stateCode));
		list.Add(System.Text.Encoding.UTF8.GetBytes(zoneId));
		list.Add(System.Text.Encoding.UTF8.GetBytes(countyCode));
		list.Add(System.Text.Encoding.UTF8.GetBytes(timeZone));
		list.Add(System.Text.Encoding.UTF8.GetBytes(sunTimesText));
		list.Add(System.Text.Encoding.UTF8.GetBytes(moonTimesText));
		list.Add(BitConverter.GetBytes(astroEnabled));
		List<byte> list2 = new List<byte>();
		foreach (byte[] array in list)
		{
			byte[] array2 = array;
			foreach (byte item in array2)
			{
				list2.Add(item);
			}
		}
		return DrawHelper.ToHexString(DrawHelper.ComputeHash(list2.ToArray()));
	}

	public bool GetAstroEnabled()
	{
		return astroEnabled;
	}

	/// <summary>
	/// Changing the flag alone does not rebuild astro data; the change takes effect at the next
	/// setter that runs UpdateAstroData.
	/// </summary>
	public void SetAstroEnabled(bool value)
	{
		astroEnabled = value;
	}

	public bool IsNewCity()
	{
		return city.Equals("<New City>");
	}

	public string GetSortKey()
	{
		return city.ToLower() + stateCode;
	}

	public string GetDisplayLocation()
	{
		// The placeholder city is never shown; GetName returns the alias, or the city when the
		// alias is empty.
		if (city.Equals("<New City>"))
		{
			return GetName();
		}
		if (stateCode.Equals(string.Empty) && city.Equals(string.Empty))
		{
			return GetName();
		}
		if (stateCode.Equals(string.Empty))
		{
			return city;
		}
		// City "Austin" with state "TX" gives "Austin, TX"; with no state, just the city is
		// returned.
		return city + ", " + stateCode;
	}

	public string GetZoneName()
	{
		// Falls back to the alias or the city when no zone name is set; GetRawZoneName returns the
		// stored value unchanged.
		if (zoneName != null && !zoneName.Equals(string.Empty))
		{
			return zoneName;
		}
		return GetName();
	}

	public void SetZoneName(string value)
	{
		zoneName = value;
	}

	public string GetRawZoneName()
	{
		return zoneName;
	}

	public SunTimes GetAstroData()
	{
		// Needs astroData to be set; the note is rewritten on every call so that it follows the
		// current display location.
		astroData.SetNote("Astronomical data for " + GetDisplayLocation());
		return astroData;
	}

	public PrecipitationSummary GetPrecipData()
	{
		// Created on demand for the current station when none exists yet.
		if (precipData == null)
		{
			precipData = new PrecipitationSummary(stationCode);
		}

		precipData.SetNote("Monthly precip data for " + GetDisplayLocation());
		return precipData;
	}

	public Location Copy()
	{
		// Fields are assigned directly so the setters do not replace the forecast, observation or
		// precipitation data, or rebuild astro data, before the copies below are attached.
		Location obj = new Location
		{
			city = city,
			alias = alias,
			zoneName = zoneName,
			stationCode = stationCode,
			stateCode = stateCode,
			zoneId = zoneId,
			astroEnabled = astroEnabled,
			timeZone = timeZone,
			countyCode = countyCode
		};
		obj.SetTwilight(IsTwilight());
		obj.SetCoordinates(GetCoordinates());
		// Nested objects are copied through their own copy methods, and null stays null.
		obj.astroData = ((astroData == null) ? null : astroData.Copy());
		obj.zoneForecast = ((zoneForecast == null) ? null : zoneForecast.DeepCopy());
		obj.observation = ((observation == null) ? null : observation.CloneReport());
		obj.precipData = ((precipData == null) ? null : precipData.Copy());
		obj.moonTimesText = moonTimesText;
		obj.sunTimesText = sunTimesText;
		obj.active = active;
		return obj;
	}

	object ICloneable.Clone()
	{
		return Copy();
	}

	public string GetCity()
	{
		return city;
	}

	public void SetCity(string value)
	{
		city = (value ?? string.Empty);
		UpdateAstroData();
	}

	public bool IsTwilight()
	{
		return astroType == SunTimes.Type.Twilight;
	}

	public void SetTwilight(bool value)
	{
		astroType = value ? SunTimes.Type.Twilight : SunTimes.Type.Sun;
	}

	public MetarReport GetLatestReport() { return GetObservation(); }

	public MetarReport GetObservation()
	{
		// The observation exists only after SetStationCode or Parse has assigned it.
		observation.SetNote("Observation data for " + GetDisplayLocation());
		return observation;
	}

	public string AdjustCodeSuffix(string code)
	{
		// Codes ending in "1" become "0" at night, for example "Clear1" becomes "Clear0" by
		// night.
		if (code.EndsWith("1"))
		{
			// GetAstroData also refreshes the astro note as a side effect.
			if (!GetAstroData().IsNight())
			{
				return code;
			}
			return code.Substring(0, code.Length - 1) + "0";
		}
		return code;
	}

	public string GetSunTimes()
	{
		return sunTimesText;
	}

	public void SetSunTimes(string value)
	{
		sunTimesText = value;
		UpdateAstroData();
	}

	private void UpdateAstroData()
	{
		// Astro enabled with both texts present: each text is split at "." and its first two parts
		// build the times, so "a.b" gives a and b. A text with no "." makes array[1] throw.
		if (astroEnabled && moonTimesText != null && sunTimesText != null && !sunTimesText.Equals(string.Empty) && !moonTimesText.Equals(string.Empty))
		{
			string[] array = sunTimesText.Split('.');
			string[] array2 = moonTimesText.Split('.');
			astroData = new SunTimes(array[0], array[1], array2[0], array2[1], astroType);
		}
		else if (!astroEnabled)
		{
			// Astro disabled: the times are derived from the city and state code, so changing
			// either one rebuilds them.
			astroData = new SunTimes(city, stateCode, astroType);
		}
	}

	public string GetMoonTimes()
	{
		return moonTimesText;
	}

	public void SetMoonTimes(string value)
	{
		moonTimesText = value;
		UpdateAstroData();
	}

	public string GetName()
	{
		// An empty alias falls back to the city.
		if (!(alias == string.Empty))
		{
			return alias;
		}
		return city;
	}

	public void SetAlias(string value)
	{
		alias = (value ?? string.Empty);
	}
	public string GetAlias()
	{
		return alias;
	}

	public string GetStateCode()
	{
		return stateCode;
	}

	public void SetStateCode(string value)
	{
		// Uppercased, so "tx" is stored as "TX". The zone forecast is rebuilt for the new state
		// and the astro data is refreshed.
		stateCode = (value ?? string.Empty).ToUpper();
		zoneForecast = new ZoneForecast(stateCode, zoneId);
		UpdateAstroData();
	}

	public string GetTimeZone()
	{
		return timeZone;
	}

	public void SetTimeZone(string value)
	{
		// Uppercased, like the state and station codes.
		timeZone = (value ?? string.Empty).ToUpper();
	}

	public string GetStationCode()
	{
		return stationCode;
	}

	public void SetStationCode(string value)
	{
		stationCode = (value ?? string.Empty).ToUpper();
		// Replaces the observation and precipitation objects with new ones for the new station,
		// dropping any data they held.
		observation = new MetarReport(stationCode);
		precipData = new PrecipitationSummary(stationCode);
	}

	public ZoneForecast GetZoneForecast()
	{
		zoneForecast.SetNote("Zone forecast for " + GetDisplayLocation());

		return zoneForecast;
	}

	public string GetZoneId()
	{
		return zoneId;
	}

	public void SetZoneId(string value)
	{
		zoneId = (value ?? string.Empty);
		// The zone ID is kept as given, not uppercased, and the forecast is rebuilt for the
		// current state and the new zone.
		zoneForecast = new ZoneForecast(stateCode, zoneId);
	}

	public string GetCountyCode()
	{
		return countyCode;
	}

	public void SetCountyCode(string value)
	{
		countyCode = (value ?? string.Empty);
	}

	public Vector2 GetCoordinates()
	{
		return coordinates;
	}

	public void SetCoordinates(Vector2 value)
	{
		coordinates = value;
	}
}
