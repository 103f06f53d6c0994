/*
 * Holds one page's configuration: lists of observation, regional and travel locations, three
 * single locations, map, radar, outlook and warning data, and a few display options. Serialize
 * writes it as numbered key=value fields joined by a fixed separator, with list items joined by
 * '‰'. Deserialize reads that form back by key, so the key numbers in both methods must match.
 * FromConfig builds an instance from a ConfigData, copying each CityClass into a Location.
 * Validate reports which required parts are still missing, and NormalizeTravelCities fills and
 * shortens travel-city aliases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WS4000;

internal sealed class PageSettings : IComparable<PageSettings>
{
    public string Name;

    public CloneableList<Location> ObservationCities;

    public CloneableList<Location> RegionalCities;

    public CloneableList<Location> TravelCities;

    public bool IsActive;

    public Location HomeCity;

    public Location CurrentConditionsCity;

    public Location CurrentConditionsBackupCity;

    public string ExtendedTitle;

    public MoonPhaseSchedule Annotations;

    public NowcastForecast Overlay;

    public WeatherWarning WarningAreas;

    public WeatherWarning WatchAreas;

    public ThirtyDayOutlook OutlookMap;

    public RadarLayer RadarPrimary;

    public RadarLayer RadarOverlay;

    public Bitmap RegionalMap;

    /// <summary>
    /// Top-left corner of the 640 by 309 area cropped from the embedded regional map image; (0,0)
    /// means no crop, so RegionalMap stays null.
    /// </summary>
    public Point RegionalMapOrigin;

    public Dictionary<string, Bitmap> ImageCache;

    /// <summary>
    /// Written and read as four comma-separated integers X,Y,Width,Height under key 19.
    /// </summary>
    public Rectangle ViewBounds;

    public bool ShowLegend;

    // Other names of the fields above.
    public CloneableList<Location> ObservationLocations { get { return this.ObservationCities; } }
    public CloneableList<Location> RegionalLocations { get { return this.RegionalCities; } }
    public CloneableList<Location> TravelLocations { get { return this.TravelCities; } }
    public Location PrimaryLocation { get { return this.HomeCity; } }
    public Location ConditionsLocation { get { return this.CurrentConditionsCity; } }
    public Location NearbyLocation { get { return this.CurrentConditionsBackupCity; } }
    public MoonPhaseSchedule AlmanacData { get { return this.Annotations; } }
    public MoonPhaseSchedule MoonPhases { get { return this.Annotations; } }
    public NowcastForecast LocalUpdate { get { return this.Overlay; } }
    public ThirtyDayOutlook Outlook { get { return this.OutlookMap; } }
    public RadarLayer CurrentRadar { get { return this.RadarPrimary; } }
    public RadarLayer LocalRadar { get { return this.RadarOverlay; } }

    /// <summary>
    /// Delegates are cached on first use so every ForEach call reuses one instance;
    /// truncateAliasAction does the same for TruncateAlias.
    /// </summary>
    private static Action<Location> ensureAliasAction;

    private static Action<Location> truncateAliasAction;

    /// <summary>
    /// Runs the private constructor first, then replaces the null locations with empty ones and
    /// seeds the travel list, so Serialize never meets a null Location on a new instance.
    /// </summary>
    public PageSettings() : this(string.Empty)
	{
		this.HomeCity = Location.CreateEmpty();
		this.CurrentConditionsCity = Location.CreateEmpty();
		this.CurrentConditionsBackupCity = Location.CreateEmpty();
		this.AddDefaultTravelCities();
	}

	/// <summary>
	/// Creates the lists, an empty MoonPhaseSchedule and an empty title but leaves every Location
	/// field null; Deserialize uses it, so a string lacking key 5, 6 or 7 yields a null location.
	/// </summary>
	private PageSettings(string name)
	{
		this.Name = name;
		this.ObservationCities = new CloneableList<Location>();
		this.RegionalCities = new CloneableList<Location>();
		this.TravelCities = new CloneableList<Location>();
		this.Annotations = new MoonPhaseSchedule();
		this.ExtendedTitle = string.Empty;
	}

	public string Serialize()
	{
		// Keys 1 to 19 appear in a fixed order; each field is 'key=value' and fields are joined by
		// the separator string, with no separator after the last.
		string text = "1=" + this.Name + "⁄ⁿ₣2=";
		foreach (Location current in this.ObservationCities)
		{
			text = text + current.Serialize() + "‰";
		}
		// Trimming removes the '‰' left after the last list item; an empty list gives an empty
		// value, e.g. '2='.
		text = text.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣3=";
		foreach (Location current2 in this.RegionalCities)
		{
			text = text + current2.Serialize() + "‰";
		}
		text = text.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣4=";
		foreach (Location current3 in this.TravelCities)
		{
			text = text + current3.Serialize() + "‰";
		}
		text = text.TrimEnd(new char[]
		{
			'‰'
		}) + "⁄ⁿ₣5=";
		text = text + this.HomeCity.Serialize() + "⁄ⁿ₣6=";
		text = text + this.CurrentConditionsCity.Serialize() + "⁄ⁿ₣7=";
		text = text + this.CurrentConditionsBackupCity.Serialize() + "⁄ⁿ₣8=";
		text = text + this.ExtendedTitle + "⁄ⁿ₣9=";
		// Optional parts that are null are written as an empty value, keeping the key in place.
		text = text + ((this.OutlookMap == null) ? string.Empty : this.OutlookMap.Serialize()) + "⁄ⁿ₣10=";
		// The origin goes out as 'X,Y' using DrawHelper.Culture, matching the parse under key 10.
		text = text + this.RegionalMapOrigin.X.ToString(DrawHelper.Culture) + "," + this.RegionalMapOrigin.Y.ToString(DrawHelper.Culture) + "⁄ⁿ₣11=";
		text = text + ((this.RadarPrimary == null) ? string.Empty : this.RadarPrimary.ToSettingsString()) + "⁄ⁿ₣12=";
		text += ((this.RadarOverlay == null) ? string.Empty : this.RadarOverlay.ToSettingsString());
		// Annotations is written without a null test; both constructors assign it.
		text = text + "⁄ⁿ₣13=" + this.Annotations.Serialize();
		text = text + "⁄ⁿ₣14=" + ((this.Overlay == null) ? string.Empty : this.Overlay.Serialize());
		// Booleans use bool.ToString, giving 'True' or 'False', which bool.Parse reads back under
		// keys 17 and 18.
		text = string.Concat(new string[]
		{
			text,
			"⁄ⁿ₣15=",
			(this.WarningAreas == null) ? string.Empty : this.WarningAreas.Serialize(),
			"⁄ⁿ₣16=",
			(this.WatchAreas == null) ? string.Empty : this.WatchAreas.Serialize(),
			"⁄ⁿ₣17=",
			this.IsActive.ToString(),
			"⁄ⁿ₣18=",
			this.ShowLegend.ToString(),
			"⁄ⁿ₣19=",
			this.ViewBounds.X.ToString(DrawHelper.Culture),
			",",
			this.ViewBounds.Y.ToString(DrawHelper.Culture),
			",",
			this.ViewBounds.Width.ToString(DrawHelper.Culture),
			",",
			this.ViewBounds.Height.ToString(DrawHelper.Culture)
		});
		return text;
	}

	public static PageSettings Deserialize(string data)
	{
		// Splitting on the field separator yields one part per key, 19 for a string written by
		// Serialize.
		string[] parts = DrawHelper.Split(data, "⁄ⁿ₣");
		PageSettings result;
		// Only 17 to 19 parts are accepted, so up to two fields may be absent and then keep the
		// private constructor's defaults; any other count throws FormatException.
		if (parts.Length >= 17 && parts.Length <= 19)
		{
			PageSettings settings = new PageSettings(string.Empty);
			string[] entries = parts;
			for (int i = 0; i < entries.Length; i++)
			{
			    // Splits only at the first '=', so a value may itself contain '='.
			    string[] pair = DrawHelper.SplitLimited(entries[i], "=", 2);
				string key;
				if ((key = pair[0]) != null)
				{
					// The key-to-index table is built once, on the first call, and shared through
					// KeywordTables.
					if (KeywordTables.Table15 == null)
					{
					    KeywordTables.Table15 = new Dictionary<string, int>(19)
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
					int index;
					// Unknown keys are skipped. Scalar keys overwrite on repeat, while a repeated
					// list key appends more locations.
					if (KeywordTables.Table15.TryGetValue(key, out index))
					{
						switch (index)
						{
						case 0:
							settings.Name = pair[1];
							continue;
						case 1:
							// Each '‰'-separated entry becomes one Location via Location.Parse.
							foreach (string entry in DrawHelper.SplitByOption(pair[1], "‰", true))
							{
								settings.ObservationCities.Add(Location.Parse(entry));
							}
							continue;
						case 2:
							foreach (string entry in DrawHelper.SplitByOption(pair[1], "‰", true))
							{
								settings.RegionalCities.Add(Location.Parse(entry));
							}
							continue;
						case 3:
							foreach (string entry in DrawHelper.SplitByOption(pair[1], "‰", true))
							{
								settings.TravelCities.Add(Location.Parse(entry));
							}
							continue;
						case 4:
							settings.HomeCity = Location.Parse(pair[1]);
							continue;
						case 5:
							settings.CurrentConditionsCity = Location.Parse(pair[1]);
							continue;
						case 6:
							settings.CurrentConditionsBackupCity = Location.Parse(pair[1]);
							continue;
						case 7:
							settings.ExtendedTitle = pair[1];
							continue;
						case 8:
							settings.OutlookMap = ThirtyDayOutlook.Deserialize(pair[1]);
							continue;
						case 9:
						{
							// Expects 'X,Y'; int.Parse throws on a non-numeric coordinate.
							string[] coordinates = DrawHelper.Split(pair[1], ",");
							settings.RegionalMapOrigin = new Point(int.Parse(coordinates[0], DrawHelper.Culture), int.Parse(coordinates[1], DrawHelper.Culture));
							continue;
						}
						case 10:
							settings.RadarPrimary = RadarLayer.ParseSettings(pair[1]);
							continue;
						case 11:
							settings.RadarOverlay = RadarLayer.ParseSettings(pair[1]);
							continue;
						case 12:
							settings.Annotations = MoonPhaseSchedule.Deserialize(pair[1]);
							continue;
						case 13:
							settings.Overlay = NowcastForecast.Deserialize(pair[1]);
							continue;
						case 14:
							settings.WarningAreas = WeatherWarning.FromDataString(pair[1]);
							continue;
						case 15:
							settings.WatchAreas = WeatherWarning.FromDataString(pair[1]);
							continue;
						case 16:
							settings.IsActive = bool.Parse(pair[1]);
							continue;
						case 17:
							settings.ShowLegend = bool.Parse(pair[1]);
							continue;
						case 18:
						{
							string[] bounds = DrawHelper.Split(pair[1], ",");
							settings.ViewBounds = new Rectangle(int.Parse(bounds[0], DrawHelper.Culture), int.Parse(bounds[1], DrawHelper.Culture), int.Parse(bounds[2], DrawHelper.Culture), int.Parse(bounds[3], DrawHelper.Culture));
							continue;
						}
						}
						continue;
					}
				}
			}
			// With origin (0,0) no map is cropped, so Validate later reports the regional map as
			// not set; e.g. origin (120,45) crops the 640 by 309 block whose top-left is at
			// (120,45).
			if (!settings.RegionalMapOrigin.IsEmpty)
			{
				settings.RegionalMap = DrawHelper.CropResourceImage("Regional.Regional Map Super copy.png", settings.RegionalMapOrigin.X, settings.RegionalMapOrigin.Y, 640, 309);
			}
			result = settings;
		}
		else
		{
			throw new FormatException("Invalid string.");
		}
		return result;
	}

    /// <summary>
    /// Uses the public constructor, so the result carries empty locations and the 24 default travel
    /// cities, marked active and named Default.
    /// </summary>
    public static PageSettings CreateDefault()
	{
		return new PageSettings
		{
			IsActive = true,
			Name = "Default"
		};
	}

    /// <summary>
    /// Starts from the public constructor for empty locations, then clears the default travel
    /// cities so only the configured ones remain.
    /// </summary>
    public static PageSettings FromConfig(ConfigData config)
	{
		PageSettings settings = new PageSettings();
		settings.TravelCities.Clear();
		settings.ExtendedTitle = config.extTitle;
        new CityCollection();
		// Drops cities from the front until the last index is below 10, keeping the last ten; e.g.
		// 12 cities (last index 11) lose the first two. This changes config.regionalCities itself.
		while (config.regionalCities.last() >= 10)
		{
			config.regionalCities.removeCity(0);
		}
		PageSettings.CopyCities(config.regionalCities, settings.RegionalCities);
		PageSettings.CopyCities(config.obsCities, settings.ObservationCities);
		PageSettings.CopyCities(config.travelCities, settings.TravelCities);
		// Only observation and travel locations get a filled alias; regional ones keep the display
		// name as copied.
		PageSettings.EnsureAliases(settings.ObservationCities);
		PageSettings.EnsureAliases(settings.TravelCities);
		settings.HomeCity = new Location(config.homeCity.Name);
		PageSettings.CopyCityDetails(config.homeCity, settings.HomeCity);
		settings.CurrentConditionsCity = new Location(config.ccCity.Name);
		PageSettings.CopyCityDetails(config.ccCity, settings.CurrentConditionsCity);
		// Without a backup city the empty location set by the constructor stays.
		if (config.ccBackupCity != null)
		{
			settings.CurrentConditionsBackupCity = new Location(config.ccBackupCity.Name);
			PageSettings.CopyCityDetails(config.ccBackupCity, settings.CurrentConditionsBackupCity);
		}
		return settings;
	}

    /// <summary>
    /// Applies EnsureAlias to each location in place.
    /// </summary>
    private static void EnsureAliases(List<Location> cities)
	{
		if (PageSettings.ensureAliasAction == null)
		{
			PageSettings.ensureAliasAction = PageSettings.EnsureAlias;
		}
		cities.ForEach(PageSettings.ensureAliasAction);
	}

	/// <summary>
	/// Both passes change the travel locations in place; nothing is returned.
	/// </summary>
	public void NormalizeTravelCities()
	{
		PageSettings.EnsureAliases(this.TravelCities);
		CloneableList<Location> travelCities = this.TravelCities;
		if (PageSettings.truncateAliasAction == null)
		{
			PageSettings.truncateAliasAction = PageSettings.TruncateAlias;
		}
		travelCities.ForEach(PageSettings.truncateAliasAction);
	}

	private static void CopyCities(CityCollection source, CloneableList<Location> target)
	{
		// source.last() is treated as the last valid index, so the loop bound is inclusive; each
		// city yields one new Location.
		for (int i = 0; i <= source.last(); i++)
		{
			CityClass city = source.getCity(i);
			Location location = new Location(city.Name);
			PageSettings.CopyCityDetails(city, location);
			target.Add(location);
		}
	}

	/// <summary>
	/// Returns false if any check fails. The observation check assigns message, replacing what the
	/// caller passed, and each later failure appends its own line. Exactly seven observation cities
	/// are required; the radar check reads RadarLayer state, not this instance.
	/// </summary>
	public bool Validate(ref string message)
	{
		bool result = true;
		if (this.ObservationCities.Count != 7)
		{
			result = false;
			message = "Latest Observations cities not configured\n";
		}
		if (this.RegionalCities.Count < 1)
		{
			result = false;
			message += "Regional cities not configured\n";
		}
		if (this.HomeCity.IsEmpty())
		{
			result = false;
			message += "Almanac/36hr forecast information not configured\n";
		}
		if (this.CurrentConditionsCity.IsEmpty())
		{
			result = false;
			message += "Current Conditions city not configured\n";
		}
		if (this.RegionalMap == null)
		{
			result = false;
			message += "Regional map not set\n";
		}
		if (this.OutlookMap == null)
		{
			result = false;
			message += "Outlook map not configured\n";
		}
		if (!RadarLayer.HasViewportSize())
		{
			result = false;
			message += "Radar not configured\n";
		}
		return result;
	}

	/// <summary>
	/// Seeds 24 fixed travel entries, each a city, state and three-character code passed to
	/// Location.
	/// </summary>
	private void AddDefaultTravelCities()
	{
		this.TravelCities.Add(new Location("Atlanta", "GA", "033"));
		this.TravelCities.Add(new Location("Boston", "MA", "015"));
		this.TravelCities.Add(new Location("Chicago", "IL", "014"));
		this.TravelCities.Add(new Location("Cleveland", "OH", "011"));
		this.TravelCities.Add(new Location("Dallas", "TX", "119"));
		this.TravelCities.Add(new Location("Denver", "CO", "040"));
		this.TravelCities.Add(new Location("Detroit", "MI", "076"));
		this.TravelCities.Add(new Location("Houston", "TX", "213"));
		this.TravelCities.Add(new Location("Indianapolis", "IN", "047"));
		this.TravelCities.Add(new Location("Los Angeles", "CA", "041"));
		this.TravelCities.Add(new Location("Miami", "FL", "074"));
		this.TravelCities.Add(new Location("Minneapolis", "MN", "060"));
		this.TravelCities.Add(new Location("New York", "NY", "072"));
		this.TravelCities.Add(new Location("Norfolk", "VA", "095"));
		this.TravelCities.Add(new Location("Orlando", "FL", "045"));
		this.TravelCities.Add(new Location("Philadelphia", "PA", "071"));
		this.TravelCities.Add(new Location("Phoenix", "AZ", "023"));
		this.TravelCities.Add(new Location("Pittsburgh", "PA", "021"));
		this.TravelCities.Add(new Location("St. Louis", "MO", "064"));
		this.TravelCities.Add(new Location("San Francisco", "CA", "006"));
		this.TravelCities.Add(new Location("Seattle", "WA", "558"));
		this.TravelCities.Add(new Location("Syracuse", "NY", "018"));
		this.TravelCities.Add(new Location("Tampa", "FL", "151"));
		this.TravelCities.Add(new Location("Washington DC", "DC", "001"));
	}

    /// <summary>
    /// Copies station, state, display name and zone; the display name becomes the alias.
    /// </summary>
    private static void CopyCityDetails(CityClass city, Location location)
	{
		location.SetStationCode(city.ASOS_ID);
		location.SetStateCode(city.State);
		location.SetAlias(city.DisplayName);
		location.SetZoneId(city.Zone);
	}

	/// <summary>
	/// Orders pages by Name using string.CompareTo, which compares with the current culture.
	/// </summary>
	public int CompareTo(PageSettings other)
	{
		return this.Name.CompareTo(other.Name);
	}

    /// <summary>
    /// Sets the alias to GetName, or to GetCity when GetName is empty.
    /// </summary>
    private static void EnsureAlias(Location location)
	{
		location.SetAlias(location.GetName().Equals(string.Empty) ? location.GetCity() : location.GetName());
	}

    /// <summary>
    /// Sets the alias to the first 14 characters of GetName, or all of it if shorter; e.g. 'San
    /// Francisco Bay' gives 'San Francisco '.
    /// </summary>
    private static void TruncateAlias(Location location)
	{
		location.SetAlias(location.GetName().Substring(0, Math.Min(14, location.GetName().Length)));
	}
}
