/*
 * Fetches a short-term forecast text product for one state and zone and pulls out the section
 * under the '.NOW...' heading. It keeps that section as one line of text, along with an expiry
 * time read from the product. Execute counts two steps: one after the download and one after the
 * text is extracted. Serialize and Deserialize store the base entry plus the text, state and zone
 * as '№'-separated key=value pairs.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class NowcastForecast : EllipsisTextEntry
{
	private string forecastText;

	private string stateCode;

	private string zoneCode;

	public NowcastForecast(string state, string zone) : this()
	{
		this.zoneCode = zone;
		// The state is lower-cased because Execute uses it twice in the URL, in the folder and in
		// the file name.
		this.stateCode = state.ToLower();
	}

	private NowcastForecast()
	{
		this.TotalSteps = 2;
	}

	public string Serialize()
	{
		// The output has the form '1=<base data>№2=<text>№3=ny№4=072'.
		return "1=" + this.Serialize("‗") + "№2=" + this.forecastText + "№3=" + this.stateCode + "№4=" + this.zoneCode;
	}

	public static NowcastForecast Deserialize(string data)
	{
		if (data.Equals(string.Empty))
		{
			return null;
		}
		NowcastForecast forecast = new NowcastForecast();
		foreach (string text in DrawHelper.SplitString(data, "№"))
		{
			// Each piece splits into at most two parts, so an '=' inside the forecast text stays
			// in the value. Unknown keys are skipped, and key order does not matter.
			string[] array = DrawHelper.SplitLimited(text, "=", 2);
			switch (array[0])
			{
			case "4":
				forecast.zoneCode = array[1];
				break;
			case "3":
				forecast.stateCode = array[1];
				break;
			case "2":
				forecast.forecastText = array[1];
				break;
			case "1":
				forecast.Deserialize(array[1], "‗");
				break;
			}
		}
		return forecast;
	}

	public override void Execute()
	{
		// Resetting first means a run that finds no section or no expiry leaves ExpireTime at
		// MinValue and CompletedSteps below TotalSteps.
		base.ExpireTime = DateTime.MinValue;
		base.CompletedSteps = 0;
		string text = "https://weather-data.example/v3/nowcast/";
		// For example, state 'ny' and zone '072' give .../nowcast/ny/nyz072.txt.
		WebFetcher fetcher = new WebFetcher(string.Concat(new string[]
		{
			text,
			this.stateCode,
			"/",
			this.stateCode,
			"z",
			this.zoneCode,
			".txt"
		}), true);
		fetcher.Execute(false);
		if (!this.Advance())
		{
			return;
		}
		// The text is upper-cased so the upper-case literals in both regexes match whatever case
		// the product uses.
		string text2 = fetcher.GetText().ToUpperInvariant();
		Match match = NowcastForecast.NowcastRegex.Match(text2);
		if (match.Groups[1].Success)
		{
			this.forecastText = match.Groups[1].Value;
			this.forecastText = this.ExtractLines(this.forecastText);
			this.forecastText = this.forecastText.Replace('\n', ' ');
			this.forecastText = this.forecastText.Replace("\r", string.Empty).Trim();
			Match match2 = NowcastForecast.ExpiresRegex.Match(text2);
			if (match2.Success)
			{
				// The regex groups hold only digits, so int.Parse succeeds, but an out-of-range
				// month, day, hour or minute makes the DateTime constructor throw.
				int year = int.Parse(match2.Groups[1].Value, DrawHelper.Culture);
				int month = int.Parse(match2.Groups[2].Value, DrawHelper.Culture);
				int day = int.Parse(match2.Groups[3].Value, DrawHelper.Culture);
				int hour = int.Parse(match2.Groups[4].Value, DrawHelper.Culture);
				int minute = int.Parse(match2.Groups[5].Value, DrawHelper.Culture);
				base.ExpireTime = new DateTime(year, month, day, hour, minute, 0);
				base.StartTime = DateTime.UtcNow;
			}
			this.Advance();
		}
	}

	public string GetForecastText()
	{
		return this.forecastText;
	}

	public override string GetNote()
	{
		return "Short term forecast";
	}

	public override void SetNote(string note)
	{
		base.SetNote(note);
	}

	private static readonly Regex ExpiresRegex = new Regex("^EXPIRES:(\\d{4})(\\d{2})(\\d{2})(\\d{2})(\\d{2});", RegexOptions.Multiline);

	/// <summary>
	/// Captures lazily from the '.NOW...' line, skipping an optional run of non-letters, up to
	/// either a line starting with '&amp;&amp;' or newlines followed by an optional space and '$$'.
	/// Singleline lets the capture span lines.
	/// </summary>
	private static readonly Regex NowcastRegex = new Regex("^\\.NOW\\.{3}(?:[^A-Z]+?)?(.+?)(?:(?=^^&&)|(?=\\n+? ?\\$\\$))", RegexOptions.Multiline | RegexOptions.Singleline);
}
