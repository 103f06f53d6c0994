/*
 * Worker task that downloads one precipitation figure for a location code, marks it valid for 12
 * hours, and turns it into a single string and back. Run does the download as a two-step task; a
 * value of -1 means no reading. Parse reads the layout that ToSerializedString writes: numbered
 * key=value entries joined by a separator, with key 1 holding the base-class data.
 */
using WS4000;
using System;
using System.Globalization;

internal sealed class MonthlyPrecipitation : WorkerTask, ICloneable
{
	#region Constructors

	/// <summary>
	/// Starts at -1, so IsDataMissing reports true until a successful fetch.
	/// </summary>
	public MonthlyPrecipitation(string locationCode) : this()
	{
		this.locationCode = locationCode;
		this.precipitation = -1f;
	}

	private MonthlyPrecipitation()
	{
		// Two progress steps; UpdatePrecipitation resets CompletedSteps to 0 and moves on with
		// Advance.
		this.TotalSteps = 2;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Key 1 holds the base data under its own separator, key 2 the value formatted with
	/// TextUtil.Culture, and key 3 the location code.
	/// </summary>
	public string ToSerializedString()
	{
		return string.Concat(new string[]
		{
			"1=",
			this.BuildString("‗"),
			"ℓ2=",
			this.precipitation.ToString(TextUtil.Culture),
			"ℓ3=",
			this.locationCode
		});
	}

	/// <summary>
	/// Empty input gives null. Keys may come in any order and unknown keys are skipped. Because the
	/// private constructor does not set -1, a missing key 2 leaves the value at 0.
	/// </summary>
	public static MonthlyPrecipitation Parse(string text)
	{
		if (text == string.Empty)
		{
			return null;
		}
		var result = new MonthlyPrecipitation();
		foreach (string entry in TextUtil.Split(text, "ℓ"))
		{
			var array = TextUtil.Split(entry, "=", 2);
			string a;
			if ((a = array[0]) != null)
			{
				if (!(a == "3"))
				{
					if (!(a == "2"))
					{
						if (!(a == "1"))
						{
							continue;
						}
						result.ParseString(array[1], "‗");
						continue;
					}
					else
					{
						result.precipitation = float.Parse(array[1], TextUtil.Culture);
					}
				}
				else
				{
					result.locationCode = array[1];
				}
			}
		}
		return result;
	}

	object ICloneable.Clone()
	{
		return this.Duplicate();
	}

	/// <summary>
	/// Copies the times, the code and the value; TotalSteps comes from the private constructor.
	/// </summary>
	public MonthlyPrecipitation Duplicate()
	{
		return new MonthlyPrecipitation
		{
			StartTime = this.StartTime,
			EndTime = this.EndTime,
			locationCode = this.locationCode,
			precipitation = this.precipitation
		};
	}

	private void UpdatePrecipitation()
	{
		// Resets before fetching, so a failed fetch leaves the value at -1.
		this.CompletedSteps = 0;
		this.precipitation = -1f;
		var fetcher = new WebTextFetcher("https://tg.precip-feed.example/v3/monthlyPrecip/" + this.locationCode.ToUpper());
		fetcher.Fetch(false);
		// Returns early when Advance returns false or the fetch failed, so the start and end times
		// keep their earlier values.
		if (!this.Advance() || fetcher.HasFailed())
		{
			return;
		}
		this.Window = new TimeSpan(12, 0, 0);
		this.EndTime = DateTime.UtcNow.AddHours(12.0);
		this.StartTime = DateTime.UtcNow;
		// The feed uses a dot as the decimal separator, so this parse uses the invariant culture. On
		// failure both times become MinValue, so IsDataMissing reports true.
		if (!float.TryParse(fetcher.GetResponseText(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.precipitation))
		{
			this.precipitation = -1f;
			this.EndTime = (this.StartTime = DateTime.MinValue);
		}
	}

	public float GetPrecipitation()
	{
		return this.precipitation;
	}

	public string GetMonthName()
	{
		return this.StartTime.ToLocalTime().ToString("MMMM", TextUtil.Culture);
	}

	public override void Run()
	{
		this.UpdatePrecipitation();
	}

	/// <summary>
	/// Missing when there is no start time, when the data's local month differs from the current
	/// month, or when the value is negative.
	/// </summary>
	public bool IsDataMissing()
	{
		return this.StartTime == DateTime.MinValue || DateTime.Now.Month != this.StartTime.ToLocalTime().Month || this.precipitation < 0f;
	}

	#endregion

	#region Fields

	private float precipitation;

	private string locationCode;

	#endregion
}
