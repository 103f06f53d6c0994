/*
 * Turns METAR-style weather codes into display wording, an image file name and a numeric rank. The
 * constructor either maps one sky-cover code (SKC, CLR, FEW, SCT, BKN, OVC) or, for present
 * weather, checks the space-separated string with canParsePW and then runs parsePresentWX.
 * parsePresentWX matches each token against the shared regex, folds the numbered groups into flag
 * sets for precipitation, obscuration and intensity, and builds an ordered list of phrases. A
 * priority chain then picks the rank, file and short wording. Instances expose these only through
 * getters and compare by rank, so higher ranks (up to 11) sort after lower ones (0 for clear).
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace WS4000
{
	internal class Weather : IComparable
	{
		/// <summary>
		/// Every part is optional and the match is anchored, so a token passes only if the whole
		/// token is a code sequence. Groups used below: 1 the sign or VC prefix (up to two), 2 the
		/// VC code, 4 the whole descriptor, 5 MI/PR/BC before FG, 6 the DR code, 7 the BL code, 8
		/// SH, 9 TS and 10 FZ precipitation, 11 plain precipitation (up to three), 12 obscurations,
		/// 13 a trailing P0/SQ/SS/DS/FC. An empty string also matches.
		/// </summary>
		private static readonly Regex regex = new Regex(@"^(\-|\+|VC(TS|FG|SH|P0|BL(DU|SA|SN)|SS|DS)){0,2}((MI|PR|BC)FG|DR(DU|SA|SN)|BL(DU|SA|SN)|SH(RA|SN|PL|GS|GR){1,3}|TS(RA|SN|PL|GS|GR){0,3}|FZ(FG|DZ|RA)){0,1}(DZ|RA|SN|SG|IC|PL|GR|GS|UP){0,3}(BR|FG|FU|VA|DU|SA|HZ){0,3}(P0|SQ|SS|DS|FC){0,1}$");
		private string conds;
		private string currentConds;
		private string abrevCond;
		/// <summary>
		/// Stays -1 when no branch assigns it; CompareTo orders instances by this value.
		/// </summary>
		private int rankValue;
		private string file;
		private struct CondInfo
		{
			public string conds;
			public string currentConds;
			public string abrevCond;
			public int rankValue;
			public string file;
		}
		private enum Descriptor
		{
			NONE = 0x0,
			PARTIAL = 0x1,
			PATCHES = 0x2,
			DRIFTING = 0x4,
			BLOWING = 0x8,
			SHOWER = 0x10,
			THUNDERSTORM = 0x20,
			FREEZING = 0x40
		}
		private enum Obscuration
		{
			NONE = 0x0,
			FOG = 0x1,
			SMOKE = 0x2,
			DUST = 0x4,
			SAND = 0x8,
			HAZE = 0x10,
			SNOW = 0x20
		}
		/// <summary>
		/// Bit flags, so several codes OR into one value; FG is included so FZFG can be carried in
		/// the freezing set.
		/// </summary>
		private enum Precip
		{
			NONE = 0x0,
			DZ = 0x1,
			RA = 0x2,
			SN = 0x4,
			SG = 0x8,
			IC = 0x10,
			PL = 0x20,
			GR = 0x40,
			GS = 0x80,
			UP = 0x100,
			FG = 0x200
		}
		/// <summary>
		/// Both bits can be set after several tokens; convertInten and the heavy checks let HV win.
		/// </summary>
		private enum Intensity
		{
			NONE = 0x0,
			LT = 0x1,
			HV = 0x2
		}
		public string Conditions
		{
			get { return conds; }
		}
		public string CurrentConditions
		{
			get { return currentConds; }
		}
		public string AbbreviatedConditions
		{
			get { return abrevCond; }
		}
		public int rank
		{
			get { return rankValue; }
		}
		public string Filename
		{
			get { return file; }
		}
		/// <summary>
		/// Fields start empty with rank -1, so a present-weather string that reaches no branch
		/// keeps them. Sky codes outside the six handled throw FormatException, and present weather
		/// throws before parsing if any token fails the pattern.
		/// </summary>
		public Weather(string str, bool presentWX)
		{
			conds = String.Empty;
			currentConds = String.Empty;
			abrevCond = String.Empty;
			rankValue = -1;
			file = String.Empty;
			if (presentWX)
			{
				if (!canParsePW(str)) throw new FormatException("Invalid Present Weather string - " + str);
				parsePresentWX(str);
				return;
			}
			getSky(str);
		}
		/// <summary>
		/// Casting a non-Weather argument throws InvalidCastException. Example: Clear (0) sorts
		/// before Cloudy (4).
		/// </summary>
		public int CompareTo(Object obj)
		{
			Weather that = (Weather)obj;
			return rankValue.CompareTo(that.rankValue);
		}

		private void getSky(string cond)
		{
			switch (cond)
			{
				case "SKC": // Sky Clear
					clearSky();
					break;
				case "CLR": // Clear
					rankValue = 1;
					conds = "Fair";
					abrevCond = "Fair";
					currentConds = "Fair";
					file = "PartlyCloudy1";
					break;
				case "SCT": // Scattered
				case "FEW": // Few
					rankValue = 2;
					conds = "Partly Cloudy";
					currentConds = "Partly Cloudy";
					abrevCond = "P Cloudy";
					file = "PartlyCloudy1";
					break;
				case "BKN": // Broken
					rankValue = 3;
					currentConds = "Mostly Cloudy";
					conds = "Mostly Cloudy";
					abrevCond = "M Cloudy";
					file = "MostlyCloudy1";
					break;
				case "OVC": // Overcast - Cloudy
					rankValue = 4;
					currentConds = "Cloudy";
					conds = "Cloudy";
					abrevCond = "Cloudy";
					file = "Cloudy";
					break;
				default:
					throw new FormatException("Invalid sky code - '" + cond + "'");
			}
		}

		private void clearSky()
		{
			rankValue = 0;
			conds = "Clear";
			currentConds = "Clear";
			file = "Clear1";
			abrevCond = "Clear";
		}

		/// <summary>
		/// Example "-SHRA BR": the first token sets LT and the "Lgt " prefix, group 8 adds "Rain
		/// Showers" and RA to snowshowers; the second adds "Fog" and FOG to visObscure. conds
		/// becomes "Light Rain Showers and Fog", and the isRA(snowshowers) branch gives rank 7,
		/// file Showers, "Lgt Rain" and "Light Rain".
		/// </summary>
		private void parsePresentWX(string str)
		{
			Precip rain = Precip.NONE;
			Precip snow = Precip.NONE;
			Precip thunder = Precip.NONE;
			Precip snowshowers = Precip.NONE;
			Obscuration obscuration = Obscuration.NONE;
			// list holds phrases in the order found; cList holds the current token's codes minus
			// those whose phrase is already in list.
			ArrayList list = new ArrayList(), cList = new ArrayList();
			string savedUnabbrev = String.Empty;
			bool ts = false, vcts = false;
			string[] split = str.Split(' ');
			Intensity inten = Intensity.NONE;
			Obscuration visObscure = Obscuration.NONE;
			bool light = false, heavy = false;
			// Counts tokens carrying a VC code, MI/PR/BC fog or a group-13 code; only the final
			// fallback compares it with the token count.
			int condCnt = 0;
			// dust keeps the bare DU/SA/SN code that names the drifting or blowing wording;
			// blowSand and blowDust hold each token's phrase.
			string dust = null;
			bool isBlowing = false;
			string blowSand = null;
			string blowDust = null;

			foreach (string str1 in split)
			{
				Match matches = regex.Match(str1);

				// Get the intensity of rain/snow, etc.
				inten |= getIntensity(matches.Groups[1].Captures);

				// Get the obscuration from fog, smoke, etc.
				visObscure |= getObscure(matches.Groups[12].Captures);

				// inten accumulates over tokens, so these reflect every token read so far.
				light = (inten & Intensity.LT) == Intensity.LT;
				heavy = (inten & Intensity.HV) == Intensity.HV;

				// Heavy beats light, and a token with neither keeps the earlier prefix.
				savedUnabbrev = (heavy ? "Hvy " : (light ? "Lgt " : savedUnabbrev));

				// Count each match of a weather condition individually
				condCnt += (matches.Groups[2].Success || matches.Groups[5].Success || matches.Groups[13].Success) ? 1 : 0;

				// Check the freezing conditions: FZRA, FZDZ, FZFG
				if (matches.Groups[10].Success)
				{
					// Freezing codes are OR-ed into snow, so a non-NONE snow later means freezing
					// precipitation. If the plain phrase is already listed, as in "RA FZRA", cList
					// is empty and the freezing token adds nothing.
					cList = getList(list, matches.Groups[10].Captures);
					snow |= getPrecip(cList);
					for (int j = 0; j <= cList.Count - 1; j++)
					{
						// Group 10 has at most one capture per token because its alternative
						// occurs at most once; FZDZ gives "Freezing Drizzle".
						list.Add("Freezing " + convert((string)cList[0])[0]);
					}
				}

				// Check for 'normal' precipitation: +RA, TSSN, +TSRA, etc.
				if (matches.Groups[11].Success)
				{
					cList = getList(list, matches.Groups[11].Captures);
					addCondsToList(list, cList);
					rain |= getPrecip(cList);
				}

				// Check for shower logic, e.g., SHSN, SHRA, etc.
				if (matches.Groups[8].Success)
				{
					cList = getList(list, matches.Groups[8].Captures);
					snowshowers |= getPrecip(cList);
					for (var i = 0; i <= cList.Count - 1; i++)
					{
						string c = (string)cList[i];

						// Non-heavy SHSN becomes "Flurries"; SHRA gives "Rain Showers" and +SHSN
						// "Snow Showers".
						c = heavy || !c.Equals("SN") ? convert(c)[0] + " Showers" : "Flurries";
						list.Add(c);
					}
				}

				// Check for thunder logic, e.g., TSRA, etc.
				if (matches.Groups[9].Success)
				{
					cList = getList(list, matches.Groups[9].Captures);
					addCondsToList(list, cList);
					// "Thunder" follows the precipitation phrases, so TSRA lists "Rain" then
					// "Thunder".
					list.Add("Thunder");
					thunder |= getPrecip(cList);
				}
				else if (matches.Groups[4].Value.Equals("TS") || vcTS(matches))
				{
					list.Add("Thunder");

					// If only "TS" and the only data in the WX string, then thunderstorm only
					ts = (split.Length == 1);
					// True only for bare TS; either flag drops the intensity word from conds.
					vcts = matches.Groups[4].Value.Equals("TS");
				}

				// Check for Drifting and Blowing obscurations (e.g., DRSN, BLDU, etc)
				if (matches.Groups[6].Success)
				{
					// The code is kept only when no drifting or blowing code came before it.
					dust = (obscuration == Obscuration.NONE ? matches.Groups[6].Captures[0].Value : dust);

					// obscuration collects only drifting and blowing codes, apart from visObscure.
					obscuration |= getObscure(matches.Groups[6].Captures);

					switch (matches.Groups[6].Value)
					{
						case "SN":
							blowSand = "Drifting Snow";
							break;
						case "DU":
							blowSand = "Drifting Dust";
							break;
						case "SA":
							blowSand = "Drifting Sand";
							break;
					}

					list.Add(blowSand);
				}
				else if (matches.Groups[7].Success)
				{
					// isBlowing is set only when the blowing code is the first drifting or blowing
					// code, so "DRSN BLDU" keeps it false while dust becomes "DU", giving
					// "Drifting Dust".
					isBlowing = (obscuration == Obscuration.NONE ? true : isBlowing);
					obscuration |= getObscure(matches.Groups[7].Captures);

					// DU, SA and SN each map to a bit, so obscuration is never NONE here and dust
					// takes this blowing code.
					dust = (obscuration == Obscuration.NONE ? dust : matches.Groups[7].Captures[0].Value);

					switch (matches.Groups[7].Value)
					{
						case "SN":
							blowDust = "Blowing Snow";
							break;
						case "DU":
							blowDust = "Blowing Dust";
							break;
						case "SA":
							blowDust = "Blowing Sand";
							break;
					}
					list.Add(blowDust);
				}
				else if (matches.Groups[5].Success)
				{
					// Handle fog as a weather condition
					CaptureCollection capC = Regex.Match(matches.Groups[4].Value, "FG").Captures;
					cList = getList(list, capC);
					addCondsToList(list, cList);
					visObscure |= getObscure(capC);
				}

				// A group-13 token such as "+SS" removes its sign's bit from inten, also clearing
				// a bit an earlier token set, so conds does not open with "Heavy"; heavy and
				// savedUnabbrev were already set above.
				if (matches.Groups[13].Success)
					inten &= ~getIntensity(matches.Groups[1].Captures);

				if (matches.Groups[12].Success)
				{
					// Check for types of visibility obscuring
					cList = getList(list, matches.Groups[12].Captures);
					addCondsToList(list, cList);
				}
			}
			conds = makeCondSentence(list);
			string intenWord = convertInten(inten);

			conds = (ts || vcts ? conds : intenWord + conds);

			// Combines all four sets, freezing included.
			Precip precipLevel0 = rain | snow | thunder | snowshowers;

			// Branches are checked in order and the first wins: mix, freezing, rain with snow,
			// then thunder, sleet, snow, drizzle, rain, showers, bare thunder, drifting or
			// blowing, visibility. If none applies, FormatException is thrown unless every token
			// was counted in condCnt; "VCSH" alone passes with rank -1 and empty wording.
			if (isMix(precipLevel0))
			{
				rankValue = 11;
				file = "Mix";
				abrevCond = "Mix";
				currentConds = "Mixed Precip";
			}
			else if (snow != Precip.NONE)
			{
				// "FZRA SN" gives snow = RA and rain = SN, so the combined set has both and reads
				// Snow & Ice.
				if (isSNRA(precipLevel0))
				{
					rankValue = 11;
					file = "Snow_and_Ice";
					abrevCond = "Snow/Ice";
					currentConds = "Snow & Ice";
				}
				else
				{
					file = "FreezingRain";

					if ((snow & Precip.DZ) == Precip.DZ)
					{
						rankValue = 7;
						abrevCond = "Frz Drzl";
						currentConds = "Frz Drizzle";
					}
					else if ((snow & Precip.FG) == Precip.FG)
					{
						rankValue = 5;
						abrevCond = "Fog";
						currentConds = "Fog";
						file = "Fog";
					}
					else
					{
						rankValue = 10;
						abrevCond = "Frz Rain";
						currentConds = "Freezing Rain";
					}
				}
			}
			else if (isSNRA(precipLevel0))
			{
				// The earlier phrase comes first: "-RA SN" lists "Rain" at 0 and "Snow" at 1,
				// giving "Rain/Snow" and "Rain & Snow".
				int tmp = list.IndexOf("Rain");
				tmp = (tmp < 0 ? list.IndexOf("Drizzle") : tmp);
				rankValue = 9;
				file = "RainSnow";
				abrevCond = (tmp < list.IndexOf("Snow") ? "Rain/Snow" : "Snow/Rain");
				currentConds = abrevCond.Replace("/", " & ");
			}
			else
			{
				// Starting from the intensity word lets the += branches prefix it, so "+TSRA"
				// gives "Heavy T'Storm".
				currentConds = intenWord;

				if (isSN(thunder))
				{
					rankValue = 11;
					file = "ThunderSnow";
					abrevCond = "T Snow";
					currentConds = "Snow & Thunder";
				}
				else if (isRA(thunder))
				{
					bool excludeInWrd = false; // Exclude (-) from abrev. wording

					rankValue = 11;
					file = "TStorm";
					// "T Shower" when light, or when rain appears only as showers.
					excludeInWrd = (light || (isRA(snowshowers) && !isRA(rain)));
					abrevCond = (excludeInWrd ? "T Shower" : "T Storm");
					currentConds += "T'Storm";
				}
				else if ((precipLevel0 & Precip.PL) == Precip.PL)
				{
					rankValue = 8;
					file = "Sleet";
					abrevCond = "Sleet";
					currentConds += "Sleet";
				}
				else if (isSN(rain))
				{
					rankValue = 8;
					// Light snow uses the SnowShowers image, other snow the Snow image.
					file = (light ? "SnowShowers" : "Snow");
					abrevCond = savedUnabbrev + "Snow";
					currentConds += "Snow";
				}
				else if (rain == Precip.DZ)
				{
					rankValue = 6;
					file = "Showers";
					abrevCond = ((savedUnabbrev.Equals(String.Empty)) ? savedUnabbrev + "Drzl" : "Drizzle");
					currentConds = "Drizzle";
				}
				else if (isRA(rain))
				{
					rankValue = 8;
					file = (light ? "Showers" : "Rain");
					abrevCond = savedUnabbrev + "Rain";
					currentConds += "Rain";
				}
				else if (isSN(snowshowers))
				{
					rankValue = 7;
					file = (heavy ? "Snow" : "SnowShowers");
					abrevCond = (heavy ? "Snow" : "Flurries");
					currentConds = abrevCond;
				}
				else if (isRA(snowshowers))
				{
					rankValue = 7;
					file = (heavy ? "Rain" : "Showers");
					abrevCond = (heavy ? "Rain" : "Lgt Rain");
					currentConds = (heavy ? "Rain" : "Light Rain");
				}
				else if (ts || vcts)
				{
					rankValue = 6;
					file = "Thunder";
					abrevCond = file;
					currentConds = file;
				}
				else if (obscuration != Obscuration.NONE)
				{
					rankValue = 6;
					abrevCond = (isBlowing ? "Blo " : "Drf ");
					currentConds = (isBlowing ? "Blowing " : "Drifting ");
					// Any other dust value leaves file empty and the words without a noun.
					switch (dust)
					{
						case "SN":
							file = "WindySnow";
							currentConds += "Snow";
							abrevCond += "Snow";
							break;
						case "SA":
							file = "Cloudy";
							currentConds += "Sand";
							abrevCond += "Sand";
							break;
						case "DU":
							file = "Cloudy";
							currentConds += "Dust";
							abrevCond += "Dust";
							break;
					}
				}
				else if (visObscure != Obscuration.NONE)
				{
					// Checked in the order smoke, sand, dust, fog, haze.
					rankValue = 5;
					if ((visObscure & Obscuration.SMOKE) == Obscuration.SMOKE)
					{
						file = "Cloudy";
						currentConds = "Smoke";
						abrevCond = "Smoke";
					}
					else if ((visObscure & Obscuration.SAND) == Obscuration.SAND)
					{
						file = "Cloudy";
						currentConds = "Sand";
						abrevCond = "Sand";
					}
					else if ((visObscure & Obscuration.DUST) == Obscuration.DUST)
					{
						file = "Cloudy";
						currentConds = "Dust";
						abrevCond = "Dust";
					}
					else if ((visObscure & Obscuration.FOG) == Obscuration.FOG)
					{
						file = "Fog";
						currentConds = file;
						abrevCond = file;
					}
					else if ((visObscure & Obscuration.HAZE) == Obscuration.HAZE)
					{
						file = "Haze1";
						currentConds = "Hazy";
						abrevCond = "Haze";
					}
				}
				else
				{
					// If everything could not be parsed successfully
					if (split.Length != condCnt)
						throw new FormatException("Unable to parse present wx string: " + str);
				}
			}
		}

		/// <summary>
		/// Joins with " and " except after the second item, which gets " with ": [A,B,C,D] gives "A
		/// and B with C and D", [A,B] gives "A and B", and an empty list gives an empty string.
		/// </summary>
		private string makeCondSentence(ArrayList l)
		{
			// Put string together and 
			// return the result in proper sentence form

			string str = String.Empty;
			for (var i = 0; i <= l.Count - 2; i++)
			{
				string use = (i == 1 ? " with " : " and ");
				str = str + l[i] + use;
			}

			if (l.Count > 0)
				str = (l.Count == 1 ? (string)l[0] : str + l[l.Count - 1]);

			return str;
		}

		/// <summary>
		/// True for sleet with both rain and snow, or for UP on its own.
		/// </summary>
		private bool isMix(Precip p)
		{
			// Checks for mixed precipitation types - Example: SNRAPL
			return ((p & Precip.PL) == Precip.PL && isRA(p) && isSN(p) ||
					(p & Precip.UP) == Precip.UP);
		}

		/// <summary>
		/// True for sleet together with snow or snow grains.
		/// </summary>
		private bool isSNPL(Precip p)
		{
			// Checks for snow and sleet
			return ((p & Precip.PL) == Precip.PL && isSN(p));
		}

		private bool isFZRAPL(Precip p)
		{
			// Checks for freezing rain and sleet
			bool pl = ((p & Precip.PL) == Precip.PL);
			return (pl && isRA(~Precip.NONE));
		}

		private bool isSNRA(Precip p)
		{
			// Checks for snow and rain
			return (isSN(p) && isRA(p));
		}

		/// <summary>
		/// SG counts as snow here.
		/// </summary>
		private bool isSN(Precip p)
		{
			// Checks for snow or ice
			return ((p & Precip.SN) == Precip.SN ||
					(p & Precip.SG) == Precip.SG);
		}

		/// <summary>
		/// DZ counts as rain here.
		/// </summary>
		private bool isRA(Precip p)
		{
			// Checks for rain or drizzle
			return ((p & Precip.RA) == Precip.RA ||
					(p & Precip.DZ) == Precip.DZ);
		}

		/// <summary>
		/// Appends index 0 of convert, the long phrase.
		/// </summary>
		private void addCondsToList(ArrayList existList, ArrayList condList)
		{
			for (var f = 0; f <= condList.Count - 1; f++)
			{
				existList.Add(convert((string)condList[f])[0]);
			}
		}

		/// <summary>
		/// Compares by long phrase, so "BR" is dropped once "Fog" is listed from FG.
		/// </summary>
		private ArrayList getList(ArrayList existList, CaptureCollection capC)
		{
			// Produce a list of actual captures that DO NOT already have a match
			ArrayList realCap = new ArrayList();

			foreach (Capture c in capC)
			{
				if (!existList.Contains(convert(c.Value)[0]))
					realCap.Add(c.Value);
			}
			return realCap;
		}

		/// <summary>
		/// Joins with ", " unless the first string is empty.
		/// </summary>
		private string addToEnd(string origStr, string str)
		{
			return (origStr.Equals(String.Empty) ? str : origStr + ", " + str);
		}

		/// <summary>
		/// Any other input gives an empty string.
		/// </summary>
		private string abrevIntensity(string intensity)
		{
			if (intensity.Equals("Light"))
				return "Lgt";
			if (intensity.Equals("Heavy"))
				return "Hvy";
			return String.Empty;
		}

		/// <summary>
		/// An empty list filters nothing, so this only turns the captures into strings before
		/// mapping.
		/// </summary>
		private Precip getPrecip(CaptureCollection capC)
		{
			ArrayList list = new ArrayList();
			return getPrecip(getList(list, capC));
		}

		/// <summary>
		/// Codes not in the chain, such as BR, add no bit.
		/// </summary>
		private Precip getPrecip(ArrayList list)
		{
			Precip p = Precip.NONE;
			for (var i = 0; i <= list.Count - 1; i++)
			{
				object obj = list[i];
				if (obj.Equals("DZ"))
					p |= Precip.DZ;
				else if (obj.Equals("RA"))
					p |= Precip.RA;
				else if (obj.Equals("SN"))
					p |= Precip.SN;
				else if (obj.Equals("SG"))
					p |= Precip.SG;
				else if (obj.Equals("PL"))
					p |= Precip.PL;
				else if (obj.Equals("IC"))
					p |= Precip.IC;
				else if (obj.Equals("GR"))
					p |= Precip.GR;
				else if (obj.Equals("GS"))
					p |= Precip.GS;
				else if (obj.Equals("UP"))
					p |= Precip.UP;
				else if (obj.Equals("FG"))
					p |= Precip.FG;
			}
			return p;
		}

		/// <summary>
		/// FG and BR map to FOG, FU and VA to SMOKE; the SN case only arises from drifting or
		/// blowing codes.
		/// </summary>
		private Obscuration getObscure(CaptureCollection cap)
		{
			Obscuration obscure = Obscuration.NONE;
			if (cap == null) return obscure;

			for (var j = 0; j <= cap.Count - 1; j++)
			{
				string a = cap[j].Value;

				if (a.Equals("BR") || a.Equals("FG"))
					obscure |= Obscuration.FOG;
				else if (a.Equals("FU") || a.Equals("VA"))
					obscure |= Obscuration.SMOKE;
				else switch (a)
					{
						case "DU":
							obscure |= Obscuration.DUST;
							break;
						case "SA":
							obscure |= Obscuration.SAND;
							break;
						case "HZ":
							obscure |= Obscuration.HAZE;
							break;
						case "SN":
							obscure |= Obscuration.SNOW;
							break;
					}
			}
			return obscure;
		}

		/// <summary>
		/// True only when no group from 3 onward matched in the token and a group-1 capture is
		/// "VCTS", so "VCTS" alone passes but "VCTSRA" does not.
		/// </summary>
		private bool vcTS(Match rgMatch)
		{
			CaptureCollection capC = rgMatch.Groups[1].Captures;
			if (capC == null) return false;

			int gCount = rgMatch.Groups.Count;
			for (var i = 3; i <= gCount; i++)
			{
				if (rgMatch.Groups[i].Success)
					return false;
			}

			for (var i = 0; i <= capC.Count - 1; i++)
			{
				if (capC[i].Value.Equals("VCTS"))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns at the first sign; VC captures are passed over.
		/// </summary>
		private Intensity getIntensity(CaptureCollection cap)
		{
			if (cap == null) return Intensity.NONE;
			Intensity i = Intensity.NONE;

			for (var j = 0; j <= cap.Count - 1; j++)
			{
				string a = cap[j].Value;
				if (a.Equals("-"))
					return (i |= Intensity.LT);
				else if (a.Equals("+"))
					return (i |= Intensity.HV);
			}
			return i;
		}

		/// <summary>
		/// Heavy wins when both bits are set.
		/// </summary>
		private string convertInten(Intensity inten)
		{
			return ((inten & Intensity.HV) == Intensity.HV) ? "Heavy " :
				   ((inten & Intensity.LT) == Intensity.LT) ? "Light " : String.Empty;
		}

		/// <summary>
		/// Index 0 is the long phrase, index 1 the short one; an unknown code returns null.
		/// </summary>
		private string[] convert(string code)
		{
			switch ((string)code)
			{
				case "DZ":
					return new string[] { "Drizzle", "Drz" };
				case "RA":
					return new string[] { "Rain", "Rain" };
				case "SN":
				case "SG":
					return new string[] { "Snow", "Snow" };
				case "IC":
					return new string[] { "Ice Crystals", "ICrystals" };
				case "PL":
				case "UP":
					return new string[] { "Sleet", "Sleet" };
			}

			if (code.Equals("GR") || code.Equals("GS")) return new string[] { "Hail", "Hail" };
			if (code.Equals("FG") || code.Equals("BR")) return new string[] { "Fog", "Fog" };
			if (code.Equals("FU") || code.Equals("VA")) return new string[] { "Smoke", "Smoke" };
			switch (code)
			{
				case "DU":
					return new string[] { "Dust", "Dust" };
				case "SA":
					return new string[] { "Sand", "Sand" };
				case "HZ":
					return new string[] { "Haze", "Haze" };
				case "DR":
					return new string[] { "Drifting", "Drf " };
				case "BL":
					return new string[] { "Blowing", "Blo " };
				case "SS":
					return new string[] { "Sand Storm", "SandStorm" };
				case "DS":
					return new string[] { "Dust Storm", "DustStorm" };
				case "SQ":
					return new string[] { "Squall", "Sql" };
			}
			return null;
		}

		// Static member - does not affect instantiation
		public static bool canParsePW(string str)
		{
			// Each space-separated token must match; an empty token from a double space passes
			// because every part of the pattern is optional.
			if (str.Equals(string.Empty)) return false;
			string[] split = str.Split(' ');
			for (var i = 0; i <= split.Length - 1; i++)
			{
				if (!regex.Match(split[i]).Success)
					return false;
			}
			return true;
		}
	}
}
