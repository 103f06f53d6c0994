/*
 * Holds one page's display setup: city lists, the almanac and current-conditions cities, a title,
 * the outlook, radar, banners, map settings and flags. Serialize writes it as nineteen numbered
 * key=value fields. Parse reads such text back into an instance from the private constructor, so
 * nothing is filled in before the parsed values. FromConfig builds an instance from ConfigData's
 * city collections instead, and CreateDefault flags an otherwise default instance. Validate
 * collects a message line for each required part that is still missing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WS4000;

internal sealed class PageConfig : IComparable<PageConfig>
{
	public string Name;
	public CloneableList<LocationInfo> ObservationCities;
	public CloneableList<LocationInfo> RegionalCities;
	public CloneableList<LocationInfo> TravelCities;
	public bool IsDefault;
	public LocationInfo AlmanacCity;
	public LocationInfo CurrentCity;
	public LocationInfo CurrentBackupCity;
	public string Title;
	public MoonPhases Extra;
	public ShortTermForecast WidgetSettings;
	public Warning PrimaryBanner;
	public Warning SecondaryBanner;
	public ThirtyDayOutlook Outlook;
	public RadarLayer PrimaryRadar;
	public RadarLayer SecondaryRadar;
	public Bitmap RegionalMap;
	public Point RegionalMapOrigin;
	public Dictionary<string, Bitmap> BitmapCache;
	public Rectangle MapViewport;
	public bool IsExtended;
	/// <summary>
	/// Starts from the empty-name private constructor, then adds empty almanac, current and backup
	/// cities and the 24 built-in travel cities. Parse bypasses these steps, so its lists start
	/// empty.
	/// </summary>
	public PageConfig() : this(string.Empty)
	{
		this.AlmanacCity = LocationInfo.CreateEmpty();
		this.CurrentCity = LocationInfo.CreateEmpty();
		this.CurrentBackupCity = LocationInfo.CreateEmpty();
		this.AddDefaultTravelCities();
	}
	/// <summary>
	/// Creates the three empty lists, the Extra value and an empty title. The single cities,
	/// Outlook, radars, banners and map stay null or default.
	/// </summary>
	private PageConfig(string name)
	{
		this.Name = name;
		this.ObservationCities = new CloneableList<LocationInfo>();
		this.RegionalCities = new CloneableList<LocationInfo>();
		this.TravelCities = new CloneableList<LocationInfo>();
		this.Extra = new MoonPhases();
		this.Title = string.Empty;
	}
	public string Serialize()
	{
		// Each field is its number, '=', and its value, with the literal separator between fields.
		// Parse matches fields by number, so their order does not matter to it.
		string str = "1=" + this.Name + "⁄ⁿ₣2=";
		foreach (LocationInfo Item in this.ObservationCities)
		{
			str = str + Item.Serialize() + "‰";
		}
		// Every list item is followed by '‰' and the trailing one is trimmed. An empty list writes
		// an empty value, and three cities write two marks.
		str = str.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣3=";
		foreach (LocationInfo Item2 in this.RegionalCities)
		{
			str = str + Item2.Serialize() + "‰";
		}
		str = str.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣4=";
		foreach (LocationInfo Item3 in this.TravelCities)
		{
			str = str + Item3.Serialize() + "‰";
		}
		str = str.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣5=";
		str = str + this.AlmanacCity.Serialize() + "⁄ⁿ₣6=";
		str = str + this.CurrentCity.Serialize() + "⁄ⁿ₣7=";
		str = str + this.CurrentBackupCity.Serialize() + "⁄ⁿ₣8=";
		str = str + this.Title + "⁄ⁿ₣9=";
		// Null optional parts, such as the outlook, radars, widget settings and banners, are
		// written as empty values, so all nineteen fields are always present.
		str = str + ((this.Outlook == null) ? string.Empty : this.Outlook.Serialize()) + "⁄ⁿ₣10=";
		string str2 = str;
		// The origin is written as X,Y in TextUtil.Culture. For example, the origin (120, 45)
		// becomes "10=120,45", which Parse reads back with the same culture.
		str = str2 + this.RegionalMapOrigin.X.ToString(TextUtil.Culture) + "," + this.RegionalMapOrigin.Y.ToString(TextUtil.Culture) + "⁄ⁿ₣11=";
		str = str + ((this.PrimaryRadar == null) ? string.Empty : this.PrimaryRadar.Serialize()) + "⁄ⁿ₣12=";
		str += ((this.SecondaryRadar == null) ? string.Empty : this.SecondaryRadar.Serialize());
		str = str + "⁄ⁿ₣13=" + this.Extra.Serialize();
		str = str + "⁄ⁿ₣14=" + ((this.WidgetSettings == null) ? string.Empty : this.WidgetSettings.ToSerialString());
		str = str + "⁄ⁿ₣15=" + ((this.PrimaryBanner == null) ? string.Empty : this.PrimaryBanner.Serialize());
		str = str + "⁄ⁿ₣16=" + ((this.SecondaryBanner == null) ? string.Empty : this.SecondaryBanner.Serialize());
		// bool.ToString writes True or False, which bool.Parse accepts when it reads fields 17 and
		// 18.
		str = str + "⁄ⁿ₣17=" + this.IsDefault.ToString();
		str = str + "⁄ⁿ₣18=" + this.IsExtended.ToString();
		string str3 = str;
		// The viewport is written as X,Y,Width,Height, and Parse expects exactly this order for
		// field 19.
		return str3 + "⁄ⁿ₣19=" + this.MapViewport.X.ToString(TextUtil.Culture) + "," + this.MapViewport.Y.ToString(TextUtil.Culture) + "," + this.MapViewport.Width.ToString(TextUtil.Culture) + "," + this.MapViewport.Height.ToString(TextUtil.Culture);
	}
	public static PageConfig Parse(string text)
	{
		// The field separator comes from LookupTables.smethod_0(1621). Text must split into 17 to
		// 19 fields or a FormatException is thrown, so up to two fields may be absent.
		string[] array = TextUtil.Split(text, LookupTables.smethod_0(1621));
		bool flag = array.Length >= 17 && array.Length <= 19;
		PageConfig result;
		if (!flag)
		{
			throw new FormatException("Invalid string.");
		}
		// The private constructor keeps the built-in travel cities out of the parsed list. If
		// field 5, 6 or 7 is absent, that city stays null.
		PageConfig config = new PageConfig(string.Empty);
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string entry = array2[i];
			// Splits at the first '=' only, so a value that contains '=' is kept whole.
			string[] array3 = TextUtil.Split(entry, "=", 2);
			string a = array3[0];
			bool flag2 = a == null;
			if (!flag2)
			{
				// The key-to-case table is built once in the shared LookupTables.Lookup15 and
				// reused on later calls. Key "1" maps to case 0, so each case number is the key
				// minus one.
				if (LookupTables.Lookup15 == null)
				{
					LookupTables.Lookup15 = new Dictionary<string, int>(19)
					{
						{
							"1",
							0
						},
						{
							"2",
							1
						},
						{
							"3",
							2
						},
						{
							"4",
							3
						},
						{
							"5",
							4
						},
						{
							"6",
							5
						},
						{
							"7",
							6
						},
						{
							"8",
							7
						},
						{
							"9",
							8
						},
						{
							"10",
							9
						},
						{
							"11",
							10
						},
						{
							"12",
							11
						},
						{
							"13",
							12
						},
						{
							"14",
							13
						},
						{
							"15",
							14
						},
						{
							"16",
							15
						},
						{
							"17",
							16
						},
						{
							"18",
							17
						},
						{
							"19",
							18
						}
					};
				}
				int num;
				// Keys that are not in the table are skipped, and so is the default case.
				if (LookupTables.Lookup15.TryGetValue(a, out num))
				{
					switch (num)
					{
					case 0:
						config.Name = array3[1];
						continue;
					case 1:
					{
						// Each piece is parsed into a LocationInfo and appended, so the list keeps
						// the order in which it was written.
						string[] array4 = TextUtil.SplitList(array3[1], "‰", true);
						for (int j = 0; j < array4.Length; j++)
						{
							string cityText = array4[j];
							config.ObservationCities.Add(LocationInfo.Parse(cityText));
						}
						continue;
					}
					case 2:
					{
						string[] array5 = TextUtil.SplitList(array3[1], "‰", true);
						for (int k = 0; k < array5.Length; k++)
						{
							string cityText2 = array5[k];
							config.RegionalCities.Add(LocationInfo.Parse(cityText2));
						}
						continue;
					}
					case 3:
					{
						string[] array6 = TextUtil.SplitList(array3[1], "‰", true);
						for (int l = 0; l < array6.Length; l++)
						{
							string cityText3 = array6[l];
							config.TravelCities.Add(LocationInfo.Parse(cityText3));
						}
						continue;
					}
					case 4:
						config.AlmanacCity = LocationInfo.Parse(array3[1]);
						continue;
					case 5:
						config.CurrentCity = LocationInfo.Parse(array3[1]);
						continue;
					case 6:
						config.CurrentBackupCity = LocationInfo.Parse(array3[1]);
						continue;
					case 7:
						config.Title = array3[1];
						continue;
					case 8:
						config.Outlook = ThirtyDayOutlook.Deserialize(array3[1]);
						continue;
					case 9:
					{
						string[] array7 = TextUtil.Split(array3[1], ",");
						// Rebuilds the origin from "X,Y"; for example, "120,45" gives Point(120,
						// 45).
						config.RegionalMapOrigin = new Point(int.Parse(array7[0], TextUtil.Culture), int.Parse(array7[1], TextUtil.Culture));
						continue;
					}
					case 10:
						config.PrimaryRadar = RadarLayer.Deserialize(array3[1]);
						continue;
					case 11:
						config.SecondaryRadar = RadarLayer.Deserialize(array3[1]);
						continue;
					case 12:
						config.Extra = MoonPhases.Deserialize(array3[1]);
						continue;
					case 13:
						config.WidgetSettings = ShortTermForecast.Deserialize(array3[1]);
						continue;
					case 14:
						config.PrimaryBanner = Warning.Deserialize(array3[1]);
						continue;
					case 15:
						config.SecondaryBanner = Warning.Deserialize(array3[1]);
						continue;
					case 16:
						config.IsDefault = bool.Parse(array3[1]);
						continue;
					case 17:
						config.IsExtended = bool.Parse(array3[1]);
						continue;
					case 18:
					{
						string[] array8 = TextUtil.Split(array3[1], ",");
						config.MapViewport = new Rectangle(int.Parse(array8[0], TextUtil.Culture), int.Parse(array8[1], TextUtil.Culture), int.Parse(array8[2], TextUtil.Culture), int.Parse(array8[3], TextUtil.Culture));
						continue;
					}
					default:
						continue;
					}
				}
			}
		}
		// The map bitmap itself is not in the text; it is rebuilt from the named resource using
		// the origin and a 640 by 309 size. Point.IsEmpty is true only for (0,0), so a zero or
		// absent origin leaves RegionalMap null, and Validate then reports it.
		bool flag3 = !config.RegionalMapOrigin.IsEmpty;
		if (flag3)
		{
			config.RegionalMap = TextUtil.GenerateBitmapFromResource("Regional.Regional Map Super copy.png", config.RegionalMapOrigin.X, config.RegionalMapOrigin.Y, 640, 309);
		}
		result = config;
		return result;
	}
	public static PageConfig CreateDefault()
	{
		// Built by the public constructor, so it has the built-in travel cities and empty single
		// cities, plus the IsDefault flag and the name Default.
		return new PageConfig
		{
			IsDefault = true,
			Name = "Default"
		};
	}
	public static PageConfig FromConfig(ConfigData configData)
	{
		PageConfig config = new PageConfig();
		// The public constructor added the built-in travel cities, and Clear removes them so only
		// configData's travel cities remain.
		config.TravelCities.Clear();
		config.Title = configData.extTitle;
		new CityCollection();
		// Removes the first regional city while last() is 10 or more. AddCities treats last() as
		// the final index, so at most ten cities remain, taken from the end. This changes
		// configData's own collection.
		while (configData.regionalCities.last() >= 10)
		{
			configData.regionalCities.removeCity(0);
		}
		PageConfig.AddCities(configData.regionalCities, config.RegionalCities);
		PageConfig.AddCities(configData.obsCities, config.ObservationCities);
		PageConfig.AddCities(configData.travelCities, config.TravelCities);
		// Only observation and travel cities get the city name as a fallback display name;
		// regional cities keep the copied DisplayName.
		PageConfig.ApplyDisplayNames(config.ObservationCities);
		PageConfig.ApplyDisplayNames(config.TravelCities);
		config.AlmanacCity = new LocationInfo(configData.homeCity.Name);
		PageConfig.CopyCityFields(configData.homeCity, config.AlmanacCity);
		// Must run after CopyCityFields on the almanac city, because WidgetSettings is built from
		// that city's region and zone id.
		config.WidgetSettings = new ShortTermForecast(config.AlmanacCity.GetRegion(), config.AlmanacCity.GetZoneId());
		config.CurrentCity = new LocationInfo(configData.ccCity.Name);
		PageConfig.CopyCityFields(configData.ccCity, config.CurrentCity);
		// Without a backup city, the empty LocationInfo from the public constructor is kept.
		bool flag = configData.ccBackupCity != null;
		if (flag)
		{
			config.CurrentBackupCity = new LocationInfo(configData.ccBackupCity.Name);
			PageConfig.CopyCityFields(configData.ccBackupCity, config.CurrentBackupCity);
		}
		return config;
	}
	private static void ApplyDisplayNames(List<LocationInfo> cities)
	{
		cities.ForEach(new Action<LocationInfo>(PageConfig.UseCityNameWhenNoAlternate));
	}
	public void NormalizeTravelCities()
	{
		// Fallback names are filled in before truncation, so a city without an alternate name is
		// also cut. For example, "San Francisco Bay" becomes "San Francisco ", its first 14
		// characters.
		PageConfig.ApplyDisplayNames(this.TravelCities);
		CloneableList<LocationInfo> travelCities = this.TravelCities;
		travelCities.ForEach(new Action<LocationInfo>(PageConfig.TruncateAlternateName));
	}
	private static void AddCities(CityCollection cityCollection, CloneableList<LocationInfo> target)
	{
		// Runs from index 0 through last() inclusive. Each CityClass becomes a new LocationInfo
		// with its fields copied, appended in collection order.
		for (int i = 0; i <= cityCollection.last(); i++)
		{
			CityClass city = cityCollection.getCity(i);
			LocationInfo location = new LocationInfo(city.Name);
			PageConfig.CopyCityFields(city, location);
			target.Add(location);
		}
	}
	/// <summary>
	/// Returns false if any check fails, and each failure adds one line ending in a newline. The
	/// first check assigns message rather than appending to it, so incoming text is replaced only
	/// when the observation count is wrong. Later checks append.
	/// </summary>
	public bool Validate(ref string message)
	{
		bool result = true;
		// Exactly seven observation cities are required; six or eight both fail.
		bool flag = this.ObservationCities.Count != 7;
		if (flag)
		{
			result = false;
			message = "Latest Observations cities not configured\n";
		}
		bool flag2 = this.RegionalCities.Count < 1;
		if (flag2)
		{
			result = false;
			string str = message;
			message = str + "Regional cities not configured\n";
		}
		bool flag3 = this.AlmanacCity.IsEmpty();
		if (flag3)
		{
			result = false;
			string str2 = message;
			message = str2 + "Almanac/36hr forecast information not configured\n";
		}
		bool flag4 = this.CurrentCity.IsEmpty();
		if (flag4)
		{
			result = false;
			string str3 = message;
			message = str3 + "Current Conditions city not configured\n";
		}
		bool flag5 = this.RegionalMap == null;
		if (flag5)
		{
			result = false;
			string str4 = message;
			message = str4 + "Regional map not set\n";
		}
		bool flag6 = this.Outlook == null;
		if (flag6)
		{
			result = false;
			string str5 = message;
			message = str5 + "Outlook map not configured\n";
		}
		// This check calls the static RadarLayer.HasBounds and does not look at this page's own
		// radar layers.
		bool flag7 = !RadarLayer.HasBounds();
		if (flag7)
		{
			result = false;
			string str6 = message;
			message = str6 + "Radar not configured\n";
		}
		return result;
	}
	/// <summary>
	/// Called only from the public constructor, and FromConfig clears these cities again.
	/// </summary>
	private void AddDefaultTravelCities()
	{
		this.TravelCities.Add(new LocationInfo("Atlanta", "GA", "033"));
		this.TravelCities.Add(new LocationInfo("Boston", "MA", "015"));
		this.TravelCities.Add(new LocationInfo("Chicago", "IL", "014"));
		this.TravelCities.Add(new LocationInfo("Cleveland", "OH", "011"));
		this.TravelCities.Add(new LocationInfo("Dallas", "TX", "119"));
		this.TravelCities.Add(new LocationInfo("Denver", "CO", "040"));
		this.TravelCities.Add(new LocationInfo("Detroit", "MI", "076"));
		this.TravelCities.Add(new LocationInfo("Houston", "TX", "213"));
		this.TravelCities.Add(new LocationInfo("Indianapolis", "IN", "047"));
		this.TravelCities.Add(new LocationInfo("Los Angeles", "CA", "041"));
		this.TravelCities.Add(new LocationInfo("Miami", "FL", "074"));
		this.TravelCities.Add(new LocationInfo("Minneapolis", "MN", "060"));
		this.TravelCities.Add(new LocationInfo("New York", "NY", "072"));
		this.TravelCities.Add(new LocationInfo("Norfolk", "VA", "095"));
		this.TravelCities.Add(new LocationInfo("Orlando", "FL", "045"));
		this.TravelCities.Add(new LocationInfo("Philadelphia", "PA", "071"));
		this.TravelCities.Add(new LocationInfo("Phoenix", "AZ", "023"));
		this.TravelCities.Add(new LocationInfo("Pittsburgh", "PA", "021"));
		this.TravelCities.Add(new LocationInfo("St. Louis", "MO", "064"));
		this.TravelCities.Add(new LocationInfo("San Francisco", "CA", "006"));
		this.TravelCities.Add(new LocationInfo("Seattle", "WA", "558"));
		this.TravelCities.Add(new LocationInfo("Syracuse", "NY", "018"));
		this.TravelCities.Add(new LocationInfo("Tampa", "FL", "151"));
		this.TravelCities.Add(new LocationInfo("Washington DC", "DC", "001"));
	}
	private static void CopyCityFields(CityClass city, LocationInfo location)
	{
		// Maps ASOS_ID to station id, State to region, DisplayName to alternate name and Zone to
		// zone id.
		location.SetStationId(city.ASOS_ID);
		location.SetRegion(city.State);
		location.SetAlternateName(city.DisplayName);
		location.SetZoneId(city.Zone);
	}
	public int CompareTo(PageConfig other)
	{
		// Orders pages by Name with string.CompareTo, which compares by culture.
		return this.Name.CompareTo(other.Name);
	}
	private static void UseCityNameWhenNoAlternate(LocationInfo location)
	{
		// An empty alternate name is replaced by the city name; otherwise the same name is set
		// back.
		location.SetAlternateName(location.GetAlternateName().Equals(string.Empty) ? location.GetCityName() : location.GetAlternateName());
	}
	private static void TruncateAlternateName(LocationInfo location)
	{
		// Keeps at most the first 14 characters; shorter names are unchanged.
		location.SetAlternateName(location.GetAlternateName().Substring(0, Math.Min(14, location.GetAlternateName().Length)));
	}
}
