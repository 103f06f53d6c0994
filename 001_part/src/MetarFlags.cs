using System;

/// <summary>
/// Precipitation kinds found in a present-weather group, one bit each.
/// </summary>
[Flags]
internal enum PrecipFlags
{
	Drizzle = 0x1,
	Rain = 0x2,
	Snow = 0x4,
	SnowGrains = 0x8,
	IceCrystals = 0x10,
	IcePellets = 0x20,
	Hail = 0x40,
	SmallHail = 0x80,
	Unknown = 0x100,
	Fog = 0x200
}

/// <summary>
/// Obscurations found in a present-weather group, one bit each.
/// </summary>
[Flags]
internal enum ObscurationFlags
{
	Fog = 0x1,
	Smoke = 0x2,
	Dust = 0x4,
	Sand = 0x8,
	Haze = 0x10,
	Snow = 0x20
}

/// <summary>
/// Intensity prefix of a present-weather group.
/// </summary>
[Flags]
internal enum IntensityFlags
{
	Light = 0x1,
	Heavy = 0x2
}

/// <summary>
/// Marks which report groups are still being looked for while a report is parsed.
/// </summary>
[Flags]
internal enum ReportFlags
{
	Time = 1,
	Wind = 2,
	Visibility = 4,
	Temperature = 8,
	Altimeter = 16
}
