/*
 * Drives the bottom screen line, which alternates between a crawl message that scrolls from right
 * to left and a series of current-observation lines, each revealed character by character. The
 * constructor builds an ordered list of line providers. NextLines wraps providerIndex and invokes
 * one provider; a provider with nothing to show increments providerIndex and calls NextLines
 * again, so empty categories are skipped. LoadContent must run before Advance and Draw. Each
 * frame, Advance switches the crawl and the text on or off at the scenario's cue times, then
 * either moves the crawl or turns the text page every four seconds and updates visibleChars. Draw
 * renders whichever of the two Advance prepared.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed partial class ConditionsTicker {
    /// <summary>
    /// Milliseconds to reveal a full 32-character line. Advance divides it by 32, so at 200 one
    /// character appears every 6.25 ms.
    /// </summary>
    private static double revealDuration;

    /// <summary>
    /// Added to crawlPosition per second of Advance, so the crawl moves 104 px left each second.
    /// </summary>
    private static Vector2 crawlVelocity;

    /// <summary>
    /// Shared by every instance and by the static text builders. OneThirty upper-cases the output
    /// and uses cardinal wind directions; ACIS keeps mixed case.
    /// </summary>
    private static ConditionsTicker.CaseMode caseMode;

    /// <summary>
    /// Ordered line sources. providerIndex selects one, and the order fixes the display sequence
    /// from header to precipitation.
    /// </summary>
    private List<ConditionsTicker.LineProvider> providers;

    /// <summary>
    /// Seconds accumulated by Advance and compared directly against the values in crawlCues and
    /// textCues.
    /// </summary>
    private double elapsed;

    /// <summary>
    /// Milliseconds since the current line began revealing. It is reset to 0 on each page turn, set
    /// to revealDuration (line fully shown) when a text cue restarts the sequence, and set to 5000
    /// at construction and on pause.
    /// </summary>
    private double revealTime;

    /// <summary>
    /// Seconds the current line has been on screen. Every 4 seconds Advance moves to the next line
    /// and keeps the remainder.
    /// </summary>
    private double pageTime;

    /// <summary>
    /// Count of leading characters of currentLine that Draw shows, clamped to 0..32.
    /// </summary>
    private int visibleChars;

    private int sectionIndex;

    private int lineIndex;

    /// <summary>
    /// Can exceed the provider count while providers skip ahead. NextLines brings it back into
    /// range with a modulo.
    /// </summary>
    private int providerIndex;

    /// <summary>
    /// Next unconsumed text cue. Even-numbered cues turn the text on, odd-numbered ones turn it
    /// off.
    /// </summary>
    private int textCueIndex;

    /// <summary>
    /// Next unconsumed crawl cue. It uses the same even-on, odd-off rule as textCueIndex.
    /// </summary>
    private int crawlCueIndex;

    /// <summary>
    /// Pixel width of crawlText. Advance uses it to tell when the crawl has scrolled fully past the
    /// left edge.
    /// </summary>
    private float crawlWidth;

    private bool crawlVisible;

    private bool textVisible;

    /// <summary>
    /// When set, Advance ignores the crawl, text cues stop restarting the line sequence, and Draw
    /// shows the text whatever textVisible holds.
    /// </summary>
    private bool animating;

    private bool paused;

    private string currentLine;

    private List<double> crawlCues;

    private List<double> textCues;

    private List<string> lines;

    private WeatherScenario scenario;

    private Vector2 textPosition;

    private Vector2 crawlPosition;

    private SpriteFont font;

    private Location location;

    private ScreenHost host;

    private string crawlText;

    /// <summary>
    /// True only during the Advance call that consumed a crawl cue. A text cue firing in the same
    /// call uses it to decide which one wins.
    /// </summary>
    private bool crawlCueReached;

    static ConditionsTicker() {
        crawlVelocity = new Vector2(-104f, 0f);
        revealDuration = 200d;
        caseMode = ConditionsTicker.CaseMode.ACIS;
    }

    /// <summary>
    /// Takes this section's crawl cues from GetRanges and its text cues from GetBands, registers
    /// the providers in display order, and loads the first lines. The starting revealTime of 5000
    /// is above revealDuration, so the first line is fully revealed.
    /// </summary>
    public ConditionsTicker(Location station, WeatherScenario source, int section, ScreenHost screenHost) {
        elapsed = 0d;
        revealTime = 5000d;
        crawlCueIndex = 0;
        textCueIndex = 0;
        providerIndex = 0;
        crawlText = string.Empty;
        scenario = source;
        sectionIndex = section;
        location = station;
        crawlCues = source.GetRanges()[section];
        textCues = source.GetBands()[section];
        host = screenHost;
        textPosition = new Vector2(70f, 398f);
        crawlPosition = new Vector2(800f, 398f);
        textVisible = false;
        crawlVisible = false;
        providers = new List<ConditionsTicker.LineProvider>();
        providers.Add(new ConditionsTicker.LineProvider(GetHeaderLines));
        providers.Add(new ConditionsTicker.LineProvider(GetConditionLines));
        providers.Add(new ConditionsTicker.LineProvider(GetTemperatureLines));
        providers.Add(new ConditionsTicker.LineProvider(GetHumidityLines));
        providers.Add(new ConditionsTicker.LineProvider(GetPressureLines));
        providers.Add(new ConditionsTicker.LineProvider(GetWindLines));
        providers.Add(new ConditionsTicker.LineProvider(GetVisibilityLines));
        providers.Add(new ConditionsTicker.LineProvider(GetPrecipitationLines));
        lines = NextLines();
    }

    public bool IsPaused() {
        return paused;
    }

    /// <summary>
    /// Passes the inverse of the pause flag to the panel's sky layering. On pause it also rewinds
    /// to the header provider with its first line fully revealed, so resuming starts from the top.
    /// </summary>
    public void SetPaused(bool value) {
        paused = value;
        SetPanelSkyOnTop(!paused);
        if (paused) {
            revealTime = 5000d;
            lineIndex = 0;
            providerIndex = 0;
            lines = NextLines();
        }
    }

    public bool IsAnimating() {
        return animating;
    }

    public void SetAnimating(bool value) {
        animating = value;
    }

    /// <summary>
    /// Does nothing unless the host's active screen is a ScreenPanel.
    /// </summary>
    private void SetPanelSkyOnTop(bool value) {
        if (GetPanel() != null) {
            GetPanel().SetSkyOnTop(value);
        }
    }

    public static ConditionsTicker.CaseMode GetCaseMode() {
        return caseMode;
    }

    public static void SetCaseMode(ConditionsTicker.CaseMode mode) {
        caseMode = mode;
    }

    private ScreenPanel GetPanel() {
        if (!(host.GetActiveScreen() is ScreenPanel)) {
            return null;
        }
        return (ScreenPanel)host.GetActiveScreen();
    }

    public void LoadContent(ContentManager content) {
        font = content.Load<SpriteFont>("Star4000A");
        // Minutes since midnight, divided by the rotation interval and taken mod 10, selects one
        // of ten crawl messages. For example, 14:30 with a 15-minute rotation gives 870 / 15 = 58,
        // and 58 mod 10 = 8.
        int messageIndex = (DateTime.Now.Hour * 60 + DateTime.Now.Minute) / DrawHelper.Settings.CrawlRotationMinutes % 10;
        crawlText = DrawHelper.Settings.CrawlMessages[messageIndex][1];
        // When the chosen message text is null, the text cues come from this section's scenario
        // steps instead of its bands. crawlText then becomes empty, which turns off every crawl
        // branch in Advance and Draw.
        textCues = crawlText == null ? scenario.GetSteps()[sectionIndex] : textCues;
        crawlText = crawlText ?? string.Empty;
        // The spacing is set before measuring so the width matches the drawn text. Advance and
        // Draw set the same spacing again before they use the font.
        font.Spacing = -1f;
        crawlWidth = font.MeasureString(crawlText).X;
    }

    public void Advance(double seconds) {
        elapsed += seconds;
        font.Spacing = -1f;
        // A crawl cue fires once elapsed passes it. Each cue that fires restarts the crawl at the
        // right edge (X = 800). With an empty crawlText no crawl cue is ever consumed.
        if (!crawlText.Equals(string.Empty) && crawlCueIndex < crawlCues.Count && elapsed > crawlCues[crawlCueIndex]) {
            crawlCueReached = true;
            crawlVisible = crawlCueIndex % 2 == 0;
            crawlCueIndex++;
            crawlPosition.X = 800f;
        } else {
            crawlCueReached = false;
        }
        // Text cues alternate visibility in the same way. When not animating, each text cue also
        // restarts the providers from the header with the first line fully shown.
        if (textCueIndex < textCues.Count && elapsed > textCues[textCueIndex]) {
            if (!animating) {
                lineIndex = 0;
                providerIndex = 0;
                revealTime = revealDuration;
                pageTime = 0d;
                lines = NextLines();
            }
            // Text visibility changes only when the crawl is hidden, or when a crawl cue fired in
            // this same call with a time later than this text cue. Otherwise the text cue is
            // consumed and textVisible is left unchanged.
            if (!crawlVisible || crawlVisible && crawlCueReached && crawlCues[crawlCueIndex - 1] > textCues[textCueIndex]) {
                textVisible = textCueIndex % 2 == 0;
            }
            textCueIndex++;
        }
        SetPanelSkyOnTop(IsActive());
        if (!IsActive()) {
            return;
        }
        // While the crawl shows, it holds the whole line and the text sequence is frozen. The
        // crawl wraps back to X = 800 once its right end passes 10 px beyond the left edge; with a
        // width of 500, that happens when X drops below -510.
        if (!animating && crawlVisible && !crawlText.Equals(string.Empty)) {
            crawlPosition += crawlVelocity * (float)seconds;
            crawlPosition.X = crawlPosition.X + crawlWidth < -10f ? 800f : crawlPosition.X;
            return;
        }
        revealTime += seconds * 1000d;
        pageTime += seconds;
        // After 4 seconds the next line starts revealing from zero. After the last line, the next
        // provider's lines are loaded. pageTime keeps its remainder, so the page timing does not
        // drift.
        if (pageTime > 4d) {
            revealTime = 0d;
            pageTime -= 4d;
            lineIndex++;
            if (lineIndex >= lines.Count) {
                providerIndex++;
                lines = NextLines();
                lineIndex = 0;
            }
        }
        // For example, revealTime 100 ms with revealDuration 200 gives 100 / 6.25 = 16 characters.
        // Anything past 200 ms is capped at 32.
        visibleChars = (int)(revealTime / (revealDuration / 32d));
        visibleChars = Math.Min(32, visibleChars);
        visibleChars = Math.Max(visibleChars, 0);
        // If a provider returns an empty list, lineIndex 0 is out of range and the exception below
        // is thrown.
        if (lineIndex >= 0 && lineIndex < lines.Count) {
            currentLine = lines[lineIndex];
            return;
        }
        throw new IndexOutOfRangeException("line index=" + lineIndex.ToString() + ", line count=" + lines.Count.ToString());
    }

    /// <summary>
    /// Follows the same precedence as Advance. A visible crawl wins when not animating; otherwise
    /// the text is drawn when visible or animating, cut to visibleChars or to the whole line if it
    /// is shorter.
    /// </summary>
    public void Draw(SpriteBatch spriteBatch) {
        font.Spacing = -1f;
        if (IsActive()) {
            if (!animating && crawlVisible && !crawlText.Equals(string.Empty)) {
                DrawHelper.DrawText(spriteBatch, crawlText, font, DrawHelper.RoundPosition(crawlPosition), DrawHelper.TextColor, false);
                return;
            }
            if (textVisible || animating) {
                DrawHelper.DrawSpacedText(spriteBatch, currentLine.Substring(0, visibleChars > currentLine.Length ? currentLine.Length : visibleChars), font, textPosition, font.Spacing + 0.41379312f, DrawHelper.TextColor, false);
            }
        }
    }

    /// <summary>
    /// Wrapping before the call lets providers push the index past the last one and land back on
    /// the header. Because skipping providers call this method again, the chain recurses until one
    /// of them returns lines.
    /// </summary>
    private List<string> NextLines() {
        providerIndex %= providers.Count;
        return providers[providerIndex].Invoke();
    }

    private List<string> GetHeaderLines() {
        string header = "Conditions at " + location.GetZoneName();
        // Only OneThirty upper-cases the header.
        if (caseMode == ConditionsTicker.CaseMode.OneThirty) {
            header = header.ToUpperInvariant();
        }
        return DrawHelper.WrapText(header, 32);
    }

    private MetarReport GetObservation() {
        return location.GetObservation();
    }

    /// <summary>
    /// Returns empty when there is no cloud layer, and also for any case mode not matched below.
    /// </summary>
    public static string GetConditionText(MetarReport report) {
        if (report.HasCloudLayer()) {
            switch (caseMode) {
            case ConditionsTicker.CaseMode.OneThirty:
                return report.GetCloudCoverType().ToUpperInvariant();
            case ConditionsTicker.CaseMode.ACIS:
                return report.GetCloudCoverType();
            }
        }
        return string.Empty;
    }

    public static string GetTemperatureText(MetarReport report) {
        if (report.HasTemperature()) {
            string text = "Temp:" + report.GetTemperatureRounded().ToString(DrawHelper.Culture).PadLeft(4) + "°F";
            // Wind chill is checked first, so at most one of wind chill or heat index is appended.
            // For example, 72 becomes "Temp:  72°F" because the value is padded to width 4.
            text += report.IsWindChillCondition() ? "    Wind Chill:" + report.GetFeelsLike().ToString(DrawHelper.Culture).PadLeft(3) + "°F" : report.IsHeatIndexCondition() ? "    Heat Index:" + report.GetHeatIndex().ToString(DrawHelper.Culture).PadLeft(3) + "°F" : string.Empty;
            switch (caseMode) {
            case ConditionsTicker.CaseMode.OneThirty:
                return text.ToUpperInvariant();
            case ConditionsTicker.CaseMode.ACIS:
                return text;
            }
        }
        return string.Empty;
    }

    public static string GetHumidityText(MetarReport report) {
        // The humidity part needs both temperature and dew point. Dew point alone yields only the
        // Dewpoint part.
        if (report.HasTemperatureAndDewPoint() || report.HasDewPoint()) {
            string text = report.HasTemperatureAndDewPoint() ? "Humidity:" + report.GetHumidityPercent().ToString(DrawHelper.Culture).PadLeft(4) + "%   " : string.Empty;
            text += report.HasDewPoint() ? "Dewpoint:" + report.GetDewPointRounded().ToString(DrawHelper.Culture).PadLeft(3) + "°F" : string.Empty;
            switch (caseMode) {
            case ConditionsTicker.CaseMode.OneThirty:
                return text.ToUpperInvariant();
            case ConditionsTicker.CaseMode.ACIS:
                return text;
            }
        }
        return string.Empty;
    }

    public static string GetPressureText(MetarReport report) {
        if (report.HasAltimeter()) {
            string text = "Barometric Pressure: " + report.GetAltimeter();
            // OneThirty always ends with "IN.". ACIS appends the report's pressure trend instead,
            // falling back to "in." when the trend is null or empty.
            switch (caseMode) {
            case ConditionsTicker.CaseMode.OneThirty:
                text += " IN.";
                return text.ToUpperInvariant();
            case ConditionsTicker.CaseMode.ACIS:
                string trend = report.GetPressureTrend();
                trend = trend == null || trend.Equals(string.Empty) ? "in." : trend;
                return text + " " + trend;
            }
        }
        return string.Empty;
    }

    public static string GetWindText(MetarReport report) {
        string text = string.Empty;
        // A variable wind, or the direction "VRB", reads as calm. Without calm and without a wind
        // speed the text stays empty, which makes GetWindLines skip.
        bool calm = report.IsWindVariable() || report.GetWindDirection().Equals("VRB");
        bool upperCase = false;
        bool useCardinal = false;
        int padWidth = 0;
        if (calm) {
            text = "Wind: Calm";
        }
        switch (caseMode) {
        case ConditionsTicker.CaseMode.OneThirty:
            upperCase = true;
            useCardinal = true;
            padWidth = 2;
            break;
        case ConditionsTicker.CaseMode.ACIS:
            upperCase = false;
            useCardinal = false;
            padWidth = 3;
            break;
        }
        if (!calm && report.HasWindSpeed()) {
            string direction = useCardinal ? report.GetWindDirectionCardinal() : report.GetWindDirection();
            // In ACIS, direction "270" and speed 12 give "Wind: 270 12 MPH". In OneThirty,
            // cardinal "W" padded to width 2 gives "WIND: W  12 MPH".
            text = "Wind: " + direction.PadRight(padWidth) + report.GetWindSpeedRounded().ToString(DrawHelper.Culture).PadLeft(3) + " MPH";
            if (report.HasWindGust()) {
                text = text + "  Gusts to" + report.GetWindGustRounded().ToString(DrawHelper.Culture).PadLeft(4);
            }
        }
        if (upperCase) {
            return text.ToUpperInvariant();
        }
        return text;
    }

    public static string GetVisibilityText(MetarReport report) {
        if (!report.HasCeilingData() && !report.HasVisibility()) {
            return string.Empty;
        }
        bool upperCase = false;
        string ceiling;
        switch (caseMode) {
        case ConditionsTicker.CaseMode.OneThirty:
            upperCase = true;
            // A ceiling of -1 means Unlimited. OneThirty zero-pads to five digits, so 800 becomes
            // ":00800 ft.".
            ceiling = report.GetCeiling() == -1 ? ":Unlimited" : ":" + report.GetCeiling().ToString("D5", DrawHelper.Culture).PadLeft(5) + " ft.";
            break;
        case ConditionsTicker.CaseMode.ACIS:
            // ACIS writes Unlimited after a space instead of a colon. A ceiling of 800 pads to ":
            // 800 ft.".
            ceiling = report.GetCeiling() == -1 ? " Unlimited" : ":" + report.GetCeiling().ToString("D3", DrawHelper.Culture).PadLeft(5) + " ft.";
            break;
        default:
            ceiling = string.Empty;
            break;
        }
        string text = report.HasVisibility() ? "Visib:" + report.GetVisibilityText().PadLeft(4) + " mi. " : string.Empty;
        text += report.HasCeilingData() ? "Ceiling" + ceiling : string.Empty;
        if (upperCase) {
            return text.ToUpperInvariant();
        }
        return text;
    }

    public static string GetPrecipitationText(Location station) {
        // Stale precipitation data gives empty text. Otherwise, 1.5 inches renders as " 1.50"
        // after the colon.
        if (station.GetPrecipData().IsStale()) {
            return string.Empty;
        }
        string text = station.GetPrecipData().GetMonthName() + " Precipitation:" + station.GetPrecipData().GetInches().ToString("0.00", DrawHelper.Culture).PadLeft(5) + " in";
        switch (caseMode) {
        case ConditionsTicker.CaseMode.OneThirty:
            return text.ToUpperInvariant();
        case ConditionsTicker.CaseMode.ACIS:
            return text;
        }
        return string.Empty;
    }

    private List<string> GetConditionLines() {
        // With no observation data the line reads "No Current Report". With data but no cloud
        // layer, this provider skips to the next one.
        if (GetObservation().IsDataAvailable()) {
            if (GetObservation().HasCloudLayer()) {
                return DrawHelper.WrapText(ConditionsTicker.GetConditionText(GetObservation()), 32);
            }
            providerIndex++;
            return NextLines();
        }
        return DrawHelper.WrapText("No Current Report", 32);
    }

    private List<string> GetTemperatureLines() {
        // With no observation data, the sequence jumps back to the header. The providers from
        // humidity through precipitation are then not reached in this cycle.
        if (!GetObservation().IsDataAvailable()) {
            providerIndex = 0;
            return NextLines();
        }
        if (GetObservation().HasTemperature()) {
            return DrawHelper.WrapText(ConditionsTicker.GetTemperatureText(GetObservation()), 32);
        }
        providerIndex++;
        return NextLines();
    }

    private List<string> GetHumidityLines() {
        // This and the providers that follow skip themselves by incrementing providerIndex
        // whenever their text would be empty.
        if (!GetObservation().HasTemperatureAndDewPoint() && !GetObservation().HasDewPoint()) {
            providerIndex++;
            return NextLines();
        }
        return DrawHelper.WrapText(ConditionsTicker.GetHumidityText(GetObservation()), 32);
    }

    private List<string> GetPressureLines() {
        if (GetObservation().HasAltimeter()) {
            return DrawHelper.WrapText(ConditionsTicker.GetPressureText(GetObservation()), 32);
        }
        providerIndex++;
        return NextLines();
    }

    private List<string> GetWindLines() {
        string text = ConditionsTicker.GetWindText(GetObservation());
        if (text.Equals(string.Empty)) {
            providerIndex++;
            return NextLines();
        }
        return DrawHelper.WrapText(text, 32);
    }

    private List<string> GetVisibilityLines() {
        string text = ConditionsTicker.GetVisibilityText(GetObservation());
        if (text.Equals(string.Empty)) {
            providerIndex++;
            return NextLines();
        }
        return DrawHelper.WrapText(text, 32);
    }

    private List<string> GetPrecipitationLines() {
        if (!location.GetPrecipData().IsStale()) {
            return DrawHelper.WrapText(ConditionsTicker.GetPrecipitationText(location), 32);
        }
        providerIndex++;
        return NextLines();
    }

    /// <summary>
    /// Nothing moves or draws while paused, or while the crawl, the text and animation are all off.
    /// </summary>
    private bool IsActive() {
        return !paused && (crawlVisible || textVisible || animating);
    }

    /// <summary>
    /// Returns the wrapped lines for one category and may change providerIndex to skip ahead.
    /// </summary>
    private delegate List<string> LineProvider();
}
