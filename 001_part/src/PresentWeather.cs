/*
 * Turns either a sky-cover code or a space-separated present-weather string into four display
 * strings (long, medium, short and icon name) plus a numeric rank that CompareTo uses. The
 * constructor picks the path. Sky codes go through a fixed switch. Weather strings are first
 * checked token by token against PresentWxRegex, then parsed. Parsing walks the tokens once and
 * folds each regex group into local flag sets and a list of distinct phrases. The long text is
 * joined from that list, and a fixed-priority chain over the flags then sets the remaining strings
 * and the rank.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed partial class PresentWeather : IComparable<PresentWeather>
{
	/// <summary>
	/// Group numbers used by ParsePresentWx: 1 is an intensity sign or VC prefix, with 2 its kind
	/// and 3 the kind after VCBL. 4 is the descriptor, with 5 MI/PR/BC before FG, 6 after DR, 7
	/// after BL, 8 after SH, 9 after TS and 10 after FZ. 11 is precipitation, 12 obscuration and 13
	/// the trailing code. Because every part is optional, an empty token, such as the one between
	/// two adjacent spaces, also matches.
	/// </summary>
	private static readonly Regex PresentWxRegex = new Regex("^(\\-|\\+|VC(TS|FG|SH|P0|BL(DU|SA|SN)|SS|DS)){0,2}((MI|PR|BC)FG|DR(DU|SA|SN)|BL(DU|SA|SN)|SH(RA|SN|PL|GS|GR){1,3}|TS(RA|SN|PL|GS|GR){0,3}|FZ(FG|DZ|RA)){0,1}(DZ|RA|SN|SG|IC|PL|GR|GS|UP){0,3}(BR|FG|FU|VA|DU|SA|HZ){0,3}(P0|SQ|SS|DS|FC){0,1}$");

	private string longDescription;

	private string iconName;

	private string mediumDescription;

	private string shortDescription;

	/// <summary>
	/// Rank runs 0 to 4 for sky cover, 5 for obscurations, 6 to 10 for precipitation kinds and 11
	/// for mixes and thunderstorms. It stays -1 when parsing ends without reaching a branch that
	/// sets it, as for the lone token VCSH.
	/// </summary>
	private int sortOrder = -1;

	public PresentWeather(string code, bool isPresentWx)
	{
		longDescription = iconName = mediumDescription = shortDescription = string.Empty;
		if (isPresentWx)
		{
			if (!IsValidPresentWx(code))
			{
				throw new FormatException("Invalid present wx string: \"" + code + "\"");
			}
			ParsePresentWx(code);
			return;
		}
		ApplySkyCode(code);
	}

	public int CompareTo(PresentWeather other)
	{
		return sortOrder.CompareTo(other.sortOrder);
	}

	/// <summary>
	/// Only the whole empty string is rejected up front; after that, each space-separated token
	/// must match the anchored pattern in full. For example, "-RA BR" passes and "RA XX" fails on
	/// XX.
	/// </summary>
	public static bool IsValidPresentWx(string presentWx)
	{
		if (presentWx.Equals(string.Empty))
		{
			return false;
		}
		string[] tokens = presentWx.Split(new char[]
		{
			' '
		});
		for (int i = 0; i < tokens.Length; i = checked(i + 1))
		{
			if (PresentWxRegex.Match(tokens[i]).Success)
			{
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// SCT and FEW share one result. Any other code, including a lower-case one, throws because the
	/// switch compares exactly.
	/// </summary>
	private void ApplySkyCode(string skyCode)
	{
		switch (skyCode)
		{
		case "SKC":
			SetClear();
			return;
		case "CLR":
			sortOrder = 1;
			longDescription = "Fair";
			shortDescription = "Fair";
			mediumDescription = "Fair";
			iconName = "PartlyCloudy1";
			return;
		case "SCT":
		case "FEW":
			sortOrder = 2;
			longDescription = "Partly Cloudy";
			mediumDescription = "Partly Cloudy";
			shortDescription = "P Cloudy";
			iconName = "PartlyCloudy1";
			return;
		case "BKN":
			sortOrder = 3;
			mediumDescription = "Mostly Cloudy";
			longDescription = "Mostly Cloudy";
			shortDescription = "M Cloudy";
			iconName = "MostlyCloudy1";
			return;
		case "OVC":
			sortOrder = 4;
			mediumDescription = "Cloudy";
			longDescription = "Cloudy";
			shortDescription = "Cloudy";
			iconName = "Cloudy";
			return;
		}
		throw new FormatException("Invalid sky code - \"" + skyCode + "\"");
	}

	private void SetClear()
	{
		sortOrder = 0;
		longDescription = "Clear";
		mediumDescription = "Clear";
		iconName = "Clear1";
		shortDescription = "Clear";
	}

	/// <summary>
	/// Example: "-RA BR" collects the phrases Rain and Fog, giving the long text "Light Rain and
	/// Fog". It then reaches the plain-rain branch: rank 8, icon Showers, short "Lgt Rain" and
	/// medium "Light Rain".
	/// </summary>
	private void ParsePresentWx(string presentWx)
	{
		List<string> descriptions = new List<string>();
		List<string> fromCodes = new List<string>();
		// Counts tokens that carry a VC kind, an MI/PR/BC fog modifier or a trailing group-13
		// code; the final throw compares this against the token count.
		int recognizedCount = 0;
		bool hasThunder = false;
		bool isBlowing = false;
		bool isHeavy = false;
		bool thunderOnly = false;
		bool isLight = false;
		PrecipFlags thunderPrecip = 0;
		PrecipFlags freezingPrecip = 0;
		PrecipFlags precip = 0;
		PrecipFlags showerPrecip = 0;
		ObscurationFlags movingObscuration = 0;
		ObscurationFlags obscuration = 0;
		IntensityFlags intensity = 0;
		string movingCode;
		string prefix = movingCode = string.Empty;
		string[] tokens = presentWx.Split(new char[]
		{
			' '
		});
		for (int i = 0; i < tokens.Length; i = checked(i + 1))
		{
			Match match = PresentWxRegex.Match(tokens[i]);
			// Intensity accumulates across tokens, so a "-" or "+" seen once still applies to
			// later tokens. Heavy wins over light in prefix, and prefix keeps its last value for
			// tokens that carry neither.
			intensity |= ToIntensityFlags(match.Groups[1].Captures);
			obscuration |= ToObscurationFlags(match.Groups[12].Captures);
			isLight = ((intensity & IntensityFlags.Light) == IntensityFlags.Light);
			isHeavy = ((intensity & IntensityFlags.Heavy) == IntensityFlags.Heavy);
			prefix = isHeavy ? "Hvy " : (isLight ? "Lgt " : prefix);
			bool isRecognized = match.Groups[2].Success || match.Groups[5].Success || match.Groups[13].Success;
			recognizedCount = checked(recognizedCount + (isRecognized ? 1 : 0));
			// FZFG is named "Freezing Fog", which the duplicate check never equates with "Fog",
			// and which is shortened to "Fog" only in the long text.
			if (match.Groups[10].Success)
			{
				fromCodes = GetNewCodes(descriptions, match.Groups[10].Captures);
				freezingPrecip |= ToPrecipFlags(fromCodes);
				foreach (string code in fromCodes)
				{
					descriptions.Add("Freezing " + DescribeCode(code)[0]);
				}
			}
			if (match.Groups[11].Success)
			{
				fromCodes = GetNewCodes(descriptions, match.Groups[11].Captures);
				AddDescriptions(descriptions, fromCodes);
				precip |= ToPrecipFlags(fromCodes);
			}
			if (match.Groups[8].Success)
			{
				// Duplicate filtering uses plain names, so in "RA SHRA" the shower's RA is dropped
				// as "Rain" and showerPrecip gets no rain.
				fromCodes = GetNewCodes(descriptions, match.Groups[8].Captures);
				showerPrecip |= ToPrecipFlags(fromCodes);
				for (int j = 0; j < fromCodes.Count; j = checked(j + 1))
				{
					string code = fromCodes[j];
					// Snow showers read "Flurries" unless the intensity so far is heavy: SHSN
					// gives Flurries, +SHSN gives Snow Showers and SHRA gives Rain Showers.
					code = (isHeavy || !code.Equals("SN")) ? (DescribeCode(code)[0] + " Showers") : "Flurries";
					descriptions.Add(code);
				}
			}
			// Thunder with precipitation adds the plain precipitation names, so TSRA gives the
			// long text "Rain with Thunder".
			if (match.Groups[9].Success)
			{
				fromCodes = GetNewCodes(descriptions, match.Groups[9].Captures);
				AddDescriptions(descriptions, fromCodes);
				hasThunder = true;
				thunderPrecip |= ToPrecipFlags(fromCodes);
			}
			else if (match.Groups[4].Value.Equals("TS") || HasVicinityThunder(match))
			{
				// Set only by bare TS or a token that is nothing but VCTS. It further needs a
				// single token with no precipitation, obscuration or trailing code, so "TS" alone
				// yields the long text "Thunder".
				thunderOnly = (tokens.Length == 1) && !match.Groups[11].Success && !match.Groups[12].Success && !match.Groups[13].Success;
				hasThunder = true;
			}
			// Drifting and blowing share movingObscuration, and the first such token fixes
			// movingCode and the drifting/blowing choice. So "DRSN BLSA" gives the short text "Drf
			// Snow". These phrases skip the duplicate check.
			if (match.Groups[6].Success)
			{
				string description = string.Empty;
				movingCode = ((movingObscuration == 0) ? match.Groups[6].Captures[0].Value : movingCode);
				movingObscuration |= ToObscurationFlags(match.Groups[6].Captures);
				switch (match.Groups[6].Value)
				{
				case "SA":
					description = "Drifting Sand";
					break;
				case "DU":
					description = "Drifting Dust";
					break;
				case "SN":
					description = "Drifting Snow";
					break;
				}
				descriptions.Add(description);
			}
			else if (match.Groups[7].Success)
			{
				string description = string.Empty;
				isBlowing = ((movingObscuration == 0) || isBlowing);
				movingCode = ((movingObscuration == 0) ? match.Groups[7].Captures[0].Value : movingCode);
				movingObscuration |= ToObscurationFlags(match.Groups[7].Captures);
				switch (match.Groups[7].Value)
				{
				case "SA":
					description = "Blowing Sand";
					break;
				case "DU":
					description = "Blowing Dust";
					break;
				case "SN":
					description = "Blowing Snow";
					break;
				}
				descriptions.Add(description);
			}
			else if (match.Groups[5].Success)
			{
				// Group 4 holds, for example, "BCFG"; matching FG inside it yields one FG capture.
				// That capture sets the fog obscuration flag even when "Fog" was already listed.
				CaptureCollection captures = Regex.Match(match.Groups[4].Value, "FG").Captures;
				fromCodes = GetNewCodes(descriptions, captures);
				AddDescriptions(descriptions, fromCodes);
				obscuration |= ToObscurationFlags(captures);
			}
			// Clears the intensity bits this token carries, including any an earlier token also
			// set; the prefix and isHeavy values already taken for this token stay.
			if (match.Groups[13].Success)
			{
				intensity &= ~ToIntensityFlags(match.Groups[1].Captures);
			}
			if (!match.Groups[12].Success)
			{
				continue;
			}
			fromCodes = GetNewCodes(descriptions, match.Groups[12].Captures);
			AddDescriptions(descriptions, fromCodes);
		}
		longDescription = JoinList(descriptions);
		string intensityPrefix = GetIntensityPrefix(intensity);
		// Thunder is appended once, however many tokens carried it.
		if (thunderOnly)
		{
			longDescription = "Thunder";
		}
		else
		{
			longDescription = intensityPrefix + longDescription;
			longDescription += (hasThunder ? " with Thunder" : string.Empty);
		}
		PrecipFlags allPrecip = precip | freezingPrecip | thunderPrecip | showerPrecip;
		bool isWintryMix = IsWintryMix(allPrecip);
		longDescription = longDescription.Replace("Freezing Fog", "Fog");
		// Any UP code qualifies, as do ice pellets together with both rain-like and snow-like
		// flags drawn from any kind (plain, freezing, shower or thunder).
		if (isWintryMix)
		{
			sortOrder = 11;
			iconName = "Mix";
			shortDescription = "Mix";
			mediumDescription = "Wintry Mix";
			return;
		}
		// A value of exactly Fog means only FZFG was present, so it is handled like no freezing
		// precipitation. Any FZDZ or FZRA goes to the freezing branches after the switch.
		switch (freezingPrecip)
		{
		case 0:
		case PrecipFlags.Fog:
			if (IsRainAndSnow(allPrecip))
			{
				// Order follows the phrase list: "RA SN" gives "Rain/Snow" and "Rain & Snow",
				// while "SN RA" gives "Snow/Rain". Drizzle stands in for rain when no Rain phrase
				// exists.
				int rainIndex = descriptions.IndexOf("Rain");
				rainIndex = ((rainIndex < 0) ? descriptions.IndexOf("Drizzle") : rainIndex);
				sortOrder = 11;
				iconName = "RainSnow";
				shortDescription = ((rainIndex < descriptions.IndexOf("Snow")) ? "Rain/Snow" : "Snow/Rain");
				mediumDescription = shortDescription.Replace("/", " & ");
				return;
			}
			// Starts the medium text with the intensity word; only the plain snow and rain
			// branches keep it. For example, +SN gives "Heavy Snow" and the short text "Hvy Snow".
			mediumDescription = intensityPrefix;
			// The first matching check wins: thunder, sleet mixes, sleet, plain snow, drizzle,
			// rain, showers, ice crystals, bare thunder, moving obscurations, freezing fog, then
			// other obscurations.
			if (HasSnow(thunderPrecip))
			{
				sortOrder = 11;
				iconName = "ThunderSnow";
				shortDescription = "T Snow";
				mediumDescription = "Snow & Thunder";
				return;
			}
			if (HasRain(thunderPrecip))
			{
				sortOrder = 11;
				iconName = "TStorm";
				// -TSRA gives "T Shower" because it is light, while TSRA gives "T Storm".
				bool isShower = isLight || (HasRain(showerPrecip) && !HasRain(precip));
				shortDescription = (isShower ? "T Shower" : "T Storm");
				mediumDescription = "T'Storm";
				return;
			}
			if (IsSleetAndSnow(precip))
			{
				sortOrder = 11;
				iconName = "SleetSnow";
				shortDescription = "Snow/Ice";
				mediumDescription = "Snow & Sleet";
				return;
			}
			if (IsSleetAndRain(precip))
			{
				sortOrder = 11;
				iconName = "SleetRain";
				shortDescription = "Rain/Ice";
				mediumDescription = "Rain & Sleet";
				return;
			}
			if ((allPrecip & PrecipFlags.IcePellets) == PrecipFlags.IcePellets)
			{
				sortOrder = 8;
				iconName = "Sleet";
				shortDescription = "Sleet";
				mediumDescription = "Sleet";
				return;
			}
			if (HasSnow(precip))
			{
				sortOrder = 8;
				iconName = (isLight ? "SnowShowers" : "Snow");
				shortDescription = prefix + "Snow";
				mediumDescription += "Snow";
				return;
			}
			// Applies only when drizzle is the sole plain precipitation; "DZ RA" falls through to
			// rain. -DZ gives the short text "Lgt Drzl" and plain DZ gives "Drizzle".
			if (precip == PrecipFlags.Drizzle)
			{
				sortOrder = 6;
				iconName = "Showers";
				shortDescription = (prefix.Equals(string.Empty) ? "Drizzle" : (prefix + "Drzl"));
				mediumDescription = "Drizzle";
				return;
			}
			if (HasRain(precip))
			{
				sortOrder = 8;
				iconName = (isLight ? "Showers" : "Rain");
				shortDescription = prefix + "Rain";
				mediumDescription += "Rain";
				return;
			}
			if (HasSnow(showerPrecip))
			{
				sortOrder = 7;
				iconName = (isHeavy ? "Snow" : "SnowShowers");
				shortDescription = (isHeavy ? "Snow" : "Flurries");
				mediumDescription = (isHeavy ? "Snow" : "Snow Flurries");
				return;
			}
			if (HasRain(showerPrecip))
			{
				sortOrder = 7;
				iconName = (isHeavy ? "Rain" : "Showers");
				shortDescription = (isHeavy ? "Rain" : "Lgt Rain");
				mediumDescription = (isHeavy ? "Rain" : "Light Rain");
				return;
			}
			if ((precip & PrecipFlags.IceCrystals) == PrecipFlags.IceCrystals)
			{
				sortOrder = 7;
				iconName = "SnowShowers";
				shortDescription = "Ice Crys";
				mediumDescription = "Ice Crystals";
				return;
			}
			// Outranks obscurations, so "TS BR" gets rank 6 and icon Thunder.
			if (thunderOnly || hasThunder)
			{
				sortOrder = 6;
				iconName = "Thunder";
				shortDescription = iconName;
				mediumDescription = iconName;
				return;
			}
			if (movingObscuration != 0)
			{
				sortOrder = 6;
				shortDescription = (isBlowing ? "Blo " : "Drf ");
				mediumDescription = (isBlowing ? "Blowing " : "Drifting ");
				switch (movingCode)
				{
				case "DU":
					iconName = "Cloudy";
					mediumDescription += "Dust";
					shortDescription += "Dust";
					break;
				case "SA":
					iconName = "Cloudy";
					mediumDescription += "Sand";
					shortDescription += "Sand";
					break;
				case "SN":
					iconName = "BlowSnow";
					mediumDescription += "Snow";
					shortDescription += "Snow";
					break;
				}
				return;
			}
			if (freezingPrecip != 0 && (freezingPrecip & PrecipFlags.Fog) == PrecipFlags.Fog)
			{
				sortOrder = 5;
				shortDescription = "Fog";
				mediumDescription = "Fog";
				iconName = "Fog";
				return;
			}
			// Checked in the order smoke (FU or VA), sand, dust, fog (BR or FG), then haze, so "BR
			// HZ" shows Fog.
			if (obscuration != 0)
			{
				sortOrder = 5;
				if ((obscuration & ObscurationFlags.Smoke) == ObscurationFlags.Smoke)
				{
					iconName = "Cloudy";
					mediumDescription = "Smoke";
					shortDescription = "Smoke";
					return;
				}
				if ((obscuration & ObscurationFlags.Sand) == ObscurationFlags.Sand)
				{
					iconName = "Cloudy";
					mediumDescription = "Sand";
					shortDescription = "Sand";
					return;
				}
				if ((obscuration & ObscurationFlags.Dust) == ObscurationFlags.Dust)
				{
					iconName = "Cloudy";
					mediumDescription = "Dust";
					shortDescription = "Dust";
					return;
				}
				if ((obscuration & ObscurationFlags.Fog) == ObscurationFlags.Fog)
				{
					iconName = "Fog";
					mediumDescription = iconName;
					shortDescription = iconName;
					return;
				}
				if ((obscuration & ObscurationFlags.Haze) == ObscurationFlags.Haze)
				{
					iconName = "Haze1";
					mediumDescription = "Hazy";
					shortDescription = "Haze";
					return;
				}
			}
			else if (tokens.Length != recognizedCount && (allPrecip & (PrecipFlags.Hail | PrecipFlags.SmallHail)) == 0)
			{
				// Thrown only when no obscuration was seen, some token lacked a VC kind, fog
				// modifier or trailing code, and there was no hail. Hail alone, as GR, returns
				// with rank -1.
				throw new FormatException("Unable to parse present wx string: " + presentWx);
			}
			return;
		}
		// Here freezingPrecip always holds drizzle or rain, so this test means any snow at all and
		// the next one means any ice pellets.
		if (IsRainAndSnow(allPrecip))
		{
			sortOrder = 11;
			iconName = "SnowIce";
			shortDescription = "Snow/Ice";
			mediumDescription = "Snow & Ice";
			return;
		}
		if (IsSleetWithLiquid(allPrecip))
		{
			sortOrder = 11;
			iconName = "SleetIce";
			shortDescription = "Ice";
			mediumDescription = "Ice";
			return;
		}
		iconName = "FreezingRain";
		// Freezing drizzle takes precedence when both FZDZ and FZRA appear, ranking 7 against 10
		// for freezing rain.
		if ((freezingPrecip & PrecipFlags.Drizzle) == PrecipFlags.Drizzle)
		{
			sortOrder = 7;
			shortDescription = "Frz Drzl";
			mediumDescription = "Freezing Drizzle";
			return;
		}
		sortOrder = 10;
		shortDescription = "Frz Rain";
		mediumDescription = "Freezing Rain";
	}

	/// <summary>
	/// One item is returned as is, two become "A and B", and three become "A, B and C", with no
	/// comma before "and".
	/// </summary>
	private string JoinList(List<string> items)
	{
		string text = string.Empty;
		if (items.Count == 0)
		{
			return string.Empty;
		}
		if (items.Count == 1)
		{
			return items[0];
		}
		if (items.Count == 2)
		{
			return items[0] + " and " + items[1];
		}
		checked
		{
			for (int i = 0; i < items.Count - 1; i++)
			{
				text = text + items[i] + ((i < items.Count - 2) ? ", " : " and ");
			}
			return text + items[items.Count - 1];
		}
	}

	private bool IsWintryMix(PrecipFlags flags)
	{
		return ((flags & PrecipFlags.IcePellets) == PrecipFlags.IcePellets && HasRain(flags) && HasSnow(flags)) || (flags & PrecipFlags.Unknown) == PrecipFlags.Unknown;
	}

	private bool IsSleetAndSnow(PrecipFlags flags)
	{
		return (flags & PrecipFlags.IcePellets) == PrecipFlags.IcePellets && HasSnow(flags);
	}

	private bool IsSleetAndRain(PrecipFlags flags)
	{
		return (flags & PrecipFlags.IcePellets) == PrecipFlags.IcePellets && HasRain(flags);
	}

	private bool IsSleetWithLiquid(PrecipFlags flags)
	{
		return (flags & PrecipFlags.IcePellets) == PrecipFlags.IcePellets && HasRain(flags);
	}

	private bool IsRainAndSnow(PrecipFlags flags)
	{
		return HasSnow(flags) && HasRain(flags);
	}

	private bool HasSnow(PrecipFlags flags)
	{
		return (flags & PrecipFlags.Snow) == PrecipFlags.Snow || (flags & PrecipFlags.SnowGrains) == PrecipFlags.SnowGrains;
	}

	private bool HasRain(PrecipFlags flags)
	{
		return (flags & PrecipFlags.Rain) == PrecipFlags.Rain || (flags & PrecipFlags.Drizzle) == PrecipFlags.Drizzle;
	}

	private void AddDescriptions(List<string> descriptions, List<string> codes)
	{
		foreach (string code in codes)
		{
			descriptions.Add(DescribeCode(code)[0]);
		}
	}

	/// <summary>
	/// Compares display names only against phrases already in the list, so SN and SG (both "Snow")
	/// collapse across tokens. Within one call the list is unchanged, so "SNSG" keeps both.
	/// </summary>
	private List<string> GetNewCodes(List<string> descriptions, CaptureCollection captures)
	{
		List<string> list = new List<string>();
		foreach (Capture capture in captures)
		{
			if (!descriptions.Contains(DescribeCode(capture.Value)[0]))
			{
				list.Add(capture.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Unlisted codes throw. FG reaches here only from FZFG.
	/// </summary>
	private PrecipFlags ToPrecipFlags(List<string> codes)
	{
		PrecipFlags flags = 0;
		foreach (string code in codes)
		{
			switch (code)
			{
			case "DZ":
				flags |= PrecipFlags.Drizzle;
				continue;
			case "RA":
				flags |= PrecipFlags.Rain;
				continue;
			case "SN":
				flags |= PrecipFlags.Snow;
				continue;
			case "SG":
				flags |= PrecipFlags.SnowGrains;
				continue;
			case "PL":
				flags |= PrecipFlags.IcePellets;
				continue;
			case "IC":
				flags |= PrecipFlags.IceCrystals;
				continue;
			case "GR":
				flags |= PrecipFlags.Hail;
				continue;
			case "GS":
				flags |= PrecipFlags.SmallHail;
				continue;
			case "UP":
				flags |= PrecipFlags.Unknown;
				continue;
			case "FG":
				flags |= PrecipFlags.Fog;
				continue;
			}
			throw new FormatException("Invalid precip string - \"" + code + "\"");
		}
		return flags;
	}

	/// <summary>
	/// Codes outside the list add nothing; SN arrives only through the drifting and blowing groups.
	/// </summary>
	private ObscurationFlags ToObscurationFlags(CaptureCollection captures)
	{
		ObscurationFlags flags = 0;
		if (captures == null)
		{
			return flags;
		}
		foreach (Capture capture in captures)
		{
			switch (capture.Value)
			{
			case "BR":
			case "FG":
				flags |= ObscurationFlags.Fog;
				break;
			case "FU":
			case "VA":
				flags |= ObscurationFlags.Smoke;
				break;
			case "DU":
				flags |= ObscurationFlags.Dust;
				break;
			case "SA":
				flags |= ObscurationFlags.Sand;
				break;
			case "HZ":
				flags |= ObscurationFlags.Haze;
				break;
			case "SN":
				flags |= ObscurationFlags.Snow;
				break;
			}
		}
		return flags;
	}

	/// <summary>
	/// True only when nothing past the prefixes matched (no group from 3 on) and a prefix is VCTS.
	/// VCTS alone counts, while VCTSRA does not.
	/// </summary>
	private bool HasVicinityThunder(Match match)
	{
		CaptureCollection captures = match.Groups[1].Captures;
		if (captures == null)
		{
			return false;
		}
		for (int i = 3; i < match.Groups.Count; i = checked(i + 1))
		{
			if (match.Groups[i].Success)
			{
				return false;
			}
		}
		foreach (Capture capture in captures)
		{
			if (capture.Value.Equals("VCTS"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the first "-" or "+" counts, and VC captures are skipped.
	/// </summary>
	private IntensityFlags ToIntensityFlags(CaptureCollection captures)
	{
		if (captures == null)
		{
			return 0;
		}
		IntensityFlags flags = 0;
		foreach (Capture capture in captures)
		{
			if (capture.Value.Equals("-"))
			{
				return flags | IntensityFlags.Light;
			}
			if (capture.Value.Equals("+"))
			{
				return flags | IntensityFlags.Heavy;
			}
		}
		return flags;
	}

	private string GetIntensityPrefix(IntensityFlags flags)
	{
		if ((flags & IntensityFlags.Heavy) == IntensityFlags.Heavy)
		{
			return "Heavy ";
		}
		if ((flags & IntensityFlags.Light) == IntensityFlags.Light)
		{
			return "Light ";
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns a long and a short name, of which only the long one is read here. Shared names
	/// (SN/SG, GR/GS, FG/BR, FU/VA) are what duplicate detection compares.
	/// </summary>
	private string[] DescribeCode(string code)
	{
		switch (code)
		{
		case "DZ":
			return new string[]
			{
				"Drizzle",
				"Drz"
			};
		case "RA":
			return new string[]
			{
				"Rain",
				"Rain"
			};
		case "SN":
		case "SG":
			return new string[]
			{
				"Snow",
				"Snow"
			};
		case "IC":
			return new string[]
			{
				"Ice Crystals",
				"ICrystals"
			};
		case "PL":
			return new string[]
			{
				"Sleet",
				"Sleet"
			};
		case "UP":
			return new string[]
			{
				"Wintry Mix",
				"Mix"
			};
		case "GR":
		case "GS":
			return new string[]
			{
				"Hail",
				"Hail"
			};
		case "FG":
		case "BR":
			return new string[]
			{
				"Fog",
				"Fog"
			};
		case "FU":
		case "VA":
			return new string[]
			{
				"Smoke",
				"Smoke"
			};
		case "DU":
			return new string[]
			{
				"Dust",
				"Dust"
			};
		case "SA":
			return new string[]
			{
				"Sand",
				"Sand"
			};
		case "HZ":
			return new string[]
			{
				"Haze",
				"Haze"
			};
		case "DR":
			return new string[]
			{
				"Drifting",
				"Drf "
			};
		case "BL":
			return new string[]
			{
				"Blowing",
				"Blo "
			};
		case "SS":
			return new string[]
			{
				"Sand Storm",
				"SandStorm"
			};
		case "DS":
			return new string[]
			{
				"Dust Storm",
				"DustStorm"
			};
		case "SQ":
			return new string[]
			{
				"Squall",
				"Sql"
			};
		}
		throw new FormatException("Invalid code - \"" + code + "\"");
	}

	public string GetLongDescription()
	{
		return longDescription;
	}

	public string GetMediumDescription()
	{
		return mediumDescription;
	}

	public string GetShortDescription()
	{
		return shortDescription;
	}

	public string GetIconName()
	{
		return iconName;
	}

	public int GetSortOrder()
	{
		return sortOrder;
	}
}
