/*
 * Downloads a nowcast text product for one office and zone and keeps its upper-cased .NOW section
 * as a single trimmed line. An EXPIRES stamp, when present, becomes EndTime. Run counts two
 * progress steps and stops early if Advance returns false after the download or if no section
 * matches; download failures throw. State round-trips through ToSerialString and Deserialize.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class ShortTermForecast : EllipsisTextValue
{
	private string forecastText;

	private string office;

	private string zone;

	private static readonly Regex ExpiresRegex = new Regex("^EXPIRES:(\\d{4})(\\d{2})(\\d{2})(\\d{2})(\\d{2});", RegexOptions.Multiline);

	/// <summary>
	/// Starts at a line beginning .NOW..., and Singleline lets the lazy capture run across lines.
	/// It stops before a line starting with &amp;&amp; or before newlines followed by an optional
	/// space and $$.
	/// </summary>
	private static readonly Regex NowcastRegex = new Regex("^\\.NOW\\.{3}(?:[^A-Z]+?)?(.+?)(?:(?=^^&&)|(?=\\n+? ?\\$\\$))", RegexOptions.Singleline | RegexOptions.Multiline);

	public ShortTermForecast(string office, string zone) : this()
	{
		this.zone = zone;
		this.office = office.ToLower();
	}

	private ShortTermForecast()
	{
		TotalSteps = 2;
	}

	public string ToSerialString()
	{
		// Fields are keyed 1 to 4 and separated by №; key 1 holds the base state built with ‗.
		return string.Concat(new string[]
		{
			"1=",
			BuildString("‗"),
			"№2=",
			forecastText,
			"№3=",
			office,
			"№4=",
			zone
		});
	}

	public static ShortTermForecast Deserialize(string serialized)
	{
		// Keys may come in any order, and unknown keys are ignored.
		if (serialized.Equals(string.Empty))
		{
			return null;
		}
		ShortTermForecast forecast = new ShortTermForecast();
		foreach (string entry in TextUtil.SplitBy(serialized, "№"))
		{
			string[] parts = TextUtil.SplitByLimited(entry, "=", 2);
			switch (parts[0])
			{
			case "4":
				forecast.zone = parts[1];
				break;
			case "3":
				forecast.office = parts[1];
				break;
			case "2":
				forecast.forecastText = parts[1];
				break;
			case "1":
				forecast.ParseString(parts[1], "‗");
				break;
			}
		}
		return forecast;
	}

	public override string GetPayload()
	{
		return "Short term forecast";
	}

	public override void SetPayload(string value)
	{
		base.SetPayload(value);
	}

	public override void Run()
	{
		// Resets first, so EndTime stays MinValue when no expiry line is found.
		EndTime = DateTime.MinValue;
		CompletedSteps = 0;
		string str = "https://nowcast.example/v3/nowcast/";
		// The office, lower-cased at construction, appears twice: office ABC and zone 012 give
		// .../abc/abcz012.txt.
		WebTextFetcher fetcher = new WebTextFetcher(string.Concat(new string[]
		{
			str,
			office,
			"/",
			office,
			"z",
			zone,
			".txt"
		}), true);
		fetcher.Fetch(false);
		if (!Advance())
		{
			return;
		}
		string input = fetcher.GetResponseText().ToUpperInvariant();
		Match match = NowcastRegex.Match(input);
		if (!match.Groups[1].Success)
		{
			return;
		}
		forecastText = match.Groups[1].Value;
		forecastText = ExtractEllipsisSegments(forecastText);
		forecastText = forecastText.Replace('\n', ' ');
		forecastText = forecastText.Replace("\r", string.Empty).Trim();
		Match expiresMatch = ExpiresRegex.Match(input);
		if (expiresMatch.Success)
		{
			int year = int.Parse(expiresMatch.Groups[1].Value, TextUtil.Culture);
			int month = int.Parse(expiresMatch.Groups[2].Value, TextUtil.Culture);
			int day = int.Parse(expiresMatch.Groups[3].Value, TextUtil.Culture);
			int hour = int.Parse(expiresMatch.Groups[4].Value, TextUtil.Culture);
			int minute = int.Parse(expiresMatch.Groups[5].Value, TextUtil.Culture);
			EndTime = new DateTime(year, month, day, hour, minute, 0);
			StartTime = DateTime.UtcNow;
		}
		Advance();
	}

	public string GetForecastText()
	{
		return forecastText;
	}
}
