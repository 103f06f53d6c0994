/*
 * Holds one location's month-to-date precipitation total as a progress job. Execute fetches the
 * number from a web service. A value counts as fresh for twelve hours and only within the current
 * local month. The class can also round-trip through a delimited text form and be copied.
 */
using System;
using System.Globalization;

internal sealed class PrecipitationSummary : ProgressJob, ICloneable {
    private float inches;

    private string locationCode;

    public PrecipitationSummary(string code) : this() {
        locationCode = code;
        // -1 means no value yet. IsStale treats any negative total as stale.
        inches = -1f;
    }

    private PrecipitationSummary() {
        TotalSteps = 2;
    }

    public string Serialize() {
        // Writes three numbered fields separated by "ℓ". Field 1 holds the base job state,
        // serialized with its own separator.
        return "1=" + Serialize("‗") + "ℓ2=" + inches.ToString(DrawHelper.Culture) + "ℓ3=" + locationCode;
    }

    public static PrecipitationSummary Deserialize(string text) {
        // Returns null for empty text. Unknown field numbers are ignored, and field 1 is passed to
        // the base deserializer.
        if (text == string.Empty) {
            return null;
        }
        PrecipitationSummary summary = new PrecipitationSummary();
        foreach (string field in DrawHelper.SplitFields(text, "ℓ")) {
            string[] pair = DrawHelper.SplitPair(field, "=", 2);
            switch (pair[0]) {
            case "3":
                summary.locationCode = pair[1];
                continue;
            case "2":
                summary.inches = float.Parse(pair[1], DrawHelper.Culture);
                continue;
            case "1":
                break;
            default:
                continue;
            }
            summary.Deserialize(pair[1], "‗");
        }
        return summary;
    }

    object ICloneable.Clone() {
        return Copy();
    }

    public PrecipitationSummary Copy() {
        return new PrecipitationSummary(){StartTime = StartTime, ExpireTime = ExpireTime, locationCode = locationCode, inches = inches};
    }

    private void FetchMonthlyPrecipitation() {
        CompletedSteps = 0;
        inches = -1f;
        WebFetcher fetcher = new WebFetcher("https://data.weather.example/v3/monthlyPrecip/" + locationCode.ToUpper());
        fetcher.Execute(false);
        // Returns with inches still at -1 when the job cannot advance or the fetch reported an
        // error.
        if (!Advance() || fetcher.HasError()) {
            return;
        }
        MaxAge = new TimeSpan(12, 0, 0);
        DateTime now = DateTime.UtcNow;
        ExpireTime = now.AddHours(12d);
        StartTime = DateTime.UtcNow;
        // If the response body does not parse as a number, both times are reset to MinValue so
        // IsStale reports the data as stale.
        if (!float.TryParse(fetcher.GetText(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out inches)) {
            inches = -1f;
            ExpireTime = DateTime.MinValue;
            StartTime = DateTime.MinValue;
        }
    }

    public float GetInches() {
        return inches;
    }

    public string GetMonthName() {
        return StartTime.ToLocalTime().ToString("MMMM", DrawHelper.Culture);
    }

    public override void Execute() {
        FetchMonthlyPrecipitation();
    }

    /// <summary>
    /// Stale when never fetched, when fetched in a different local month than the current one, or
    /// when the stored total is negative.
    /// </summary>
    public bool IsStale() {
        if (!(StartTime == DateTime.MinValue)) {
            if (DateTime.Now.Month == StartTime.ToLocalTime().Month) {
                return inches < 0f;
            }
        }
        return true;
    }
}
