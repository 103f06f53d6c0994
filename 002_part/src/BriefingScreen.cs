/*
 * Runs the full-screen warning sequence: it plays a timed list of named layout cues, then scrolls
 * the warning text upward inside a box until the text has gone by twice. Which cues run depends on
 * the scene shown before it, which is drawn underneath until one cue drops it. The four boxes and
 * the font are static and shared by every instance, and LoadAssets must run before any instance is
 * built because splitting the text sets the font's spacing. FinishSequence undoes the layout,
 * clock and sound changes once the sequence is finished or ended early.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

internal sealed class BriefingScreen : Scene
{
    /// <summary>
    /// Shared by all instances; the static constructor hides them, the cues show and place them,
    /// and FinishSequence hides them again.
    /// </summary>
    private static FadingBox background;
    private static FadingBox topRule;
    private static FadingBox bottomRule;
    private static FadingBox skyBand;
    /// <summary>
    /// Pixels per second; negative Y moves the text upward.
    /// </summary>
    private static Vector2 scrollVelocity;
    /// <summary>
    /// Gap between drawn lines, and the amount added back when the top line scrolls off.
    /// </summary>
    private static Vector2 lineStep;
    /// <summary>
    /// Wrap width for SplitLines; the height is unbounded.
    /// </summary>
    private static Vector2 wrapSize;
    /// <summary>
    /// Scroll position for the first pass; later passes restart 60 pixels lower.
    /// </summary>
    private static Vector2 textStart;
    private static SpriteFont font;
    private static float spacing;
    /// <summary>
    /// Captured by the Divider2OnFill cue and written back by FinishSequence.
    /// </summary>
    private static bool soundWasEnabled;

    /// <summary>
    /// Display lines from SplitLines; empty strings are blank spacer lines.
    /// </summary>
    private List<String> lines;
    private WeatherWarning warning;
    /// <summary>
    /// Cues in ascending time order; nextCue points at the first one not yet fired.
    /// </summary>
    private LinkedList<TimedCue> cues;
    private LinkedListNode<TimedCue> nextCue;
    private TimedCue currentCue;
    private Vector2 drawPosition;
    private Vector2 scrollPosition;
    /// <summary>
    /// Index of the line drawn at scrollPosition; lines above it have scrolled away.
    /// </summary>
    private int firstLine;
    /// <summary>
    /// Full passes through all lines; two passes finish the sequence.
    /// </summary>
    private int passes;

    /// <summary>
    /// Stays false until the StartWarnScroll cue, and Draw shows no text while it is false.
    /// </summary>
    private bool scrolling;
    /// <summary>
    /// Drawn under this screen until Divider2OnFill sets it to null.
    /// </summary>
    private BannerScene previousScene;
    private TravelForecastPanel travelPanel;
    private ConditionsTicker ticker;
    private PlaybackItem music;

    static BriefingScreen()
    {
        scrollVelocity = new Vector2(0, -40.5f);
        lineStep = new Vector2(0, 40);
        textStart = new Vector2(70, 385);
        wrapSize = new Vector2(508, float.MaxValue);
        spacing = -0.6f;
        background = new FadingBox(new Rectangle(0, 0, 640, 399), new Color(51, 9, 18));
        topRule = ScreenPanel.CreateTopRule();
        bottomRule = ScreenPanel.CreateBottomRule();
        skyBand = ScreenPanel.CreateSkyBand();
        skyBand.SetVisible(false);
        topRule.SetVisible(false);
        bottomRule.SetVisible(false);
        background.SetVisible(false);
    }

    /// <summary>
    /// Throws on a null warning or ticker; previousScene and music may be null, since every use
    /// checks them.
    /// </summary>
    public BriefingScreen(WeatherWarning warning, BannerScene previousScene, ConditionsTicker ticker, PlaybackItem music)
    {
        if (warning == null)
        {
            throw new ArgumentNullException("warning");
        }

        if (ticker == null)
        {
            throw new ArgumentNullException("ldl");
        }
        scrollPosition = textStart; passes = 0; firstLine = 0;
        this.previousScene = previousScene;
        this.ticker = ticker;
        this.music = music;
        this.warning = warning;
        lines = new List<string>();
        cues = new LinkedList<TimedCue>();
        BuildCues();
        SplitLines(warning.GetText());
    }

    /// <summary>
    /// Times are seconds compared with ElapsedTime, and each branch adds them in rising order
    /// because AdvanceCues only looks at the head of the list. Cues with equal times fire on
    /// consecutive updates.
    /// </summary>
    private void BuildCues() {
        cues.AddLast(new TimedCue("CondsOff", 0.0));
        // Only a travel panel whose travel data is available gets the longer sequence; it is kept
        // so StopTCF can pause its scroll.
        if (previousScene != null && previousScene is TravelForecastPanel && !((TravelForecastPanel)previousScene).IsTravelUnavailable()) {
            travelPanel = (TravelForecastPanel)previousScene; cues.AddLast(new TimedCue("StopTCF", 2)); cues.AddLast(new TimedCue("CondsDividerOn", 4.4)); cues.AddLast(new TimedCue("ClockOffFill", 4.666666666666667)); cues.AddLast(new TimedCue("Divider2OnFill", 4.766666666666667)); cues.AddLast(new TimedCue("StartWarnScroll", 4.833333333333333)); cues.AddLast(new TimedCue("ClockOn", 5.533333333333333));
        } else if (previousScene != null && previousScene is RadarLayer2) {
            // After radar the clock is switched off at once, before any cue fires.
            ClockOverlay.SetEnabled(false);
            cues.AddLast(new TimedCue("ClockOff", 0.5)); cues.AddLast(new TimedCue("CondsOn", 4.133333333333334)); cues.AddLast(new TimedCue("Divider2OnFill", 4.6)); cues.AddLast(new TimedCue("ClockOn", 4.766666666666667)); cues.AddLast(new TimedCue("StartWarnScroll", 4.766666666666667));
        } else {
            cues.AddLast(new TimedCue("CondsOn", 4.133333333333334)); cues.AddLast(new TimedCue("ClockOff", 4.5)); cues.AddLast(new TimedCue("Divider2OnFill", 4.6)); cues.AddLast(new TimedCue("ClockOn", 4.766666666666667)); cues.AddLast(new TimedCue("StartWarnScroll", 4.766666666666667));
        }
        nextCue = cues.First;
    }

    /// <summary>
    /// Activate(true) applies the same final layout as Divider2OnFill and sets ElapsedTime to 10,
    /// beyond every cue time, so any cues left fire one per update. Activate(false) does nothing.
    /// </summary>
    public void Activate(bool show)
    {
        if (show)
        {
            skyBand.SetVisible(true);
            bottomRule.SetVisible(true);
            ClockOverlay.ApplyAlternateLayout(true);
            ticker.SetAnimating(true);
            bottomRule.SetY(377);
            skyBand.SetY(379);
            skyBand.SetHeight(111);
            background.SetY(0);
            background.SetX(0);
            background.SetHeight(377);
            ElapsedTime = 10;
        }
    }

    /// <summary>
    /// Fires at most one cue per call, and only once ElapsedTime is strictly greater than its time,
    /// so even the cue at 0.0 waits for the first update. currentCue is set to the head even when
    /// it is not due yet. An unknown name throws a GameException.
    /// </summary>
    private void AdvanceCues() {
        if (nextCue == null) return;
        currentCue = nextCue.Value;
        if (!(ElapsedTime > currentCue.Time)) return;
        nextCue = nextCue.Next;
        switch (currentCue.Name) {
            case "CondsOff": ticker.SetPaused(true); break;
            case "CondsOn": ticker.SetPaused(false); ticker.SetAnimating(true); skyBand.SetY(403); skyBand.SetHeight(277); skyBand.SetVisible(true); break;
            case "StopTCF": travelPanel.SetScrollPaused(true); break;
            case "CondsDividerOn": ticker.SetPaused(false); ticker.SetAnimating(true); topRule.SetY(293); bottomRule.SetY(295); skyBand.SetHeight(20); skyBand.SetY(297); skyBand.SetVisible(true); bottomRule.SetVisible(true); topRule.SetVisible(true); break;
            case "ClockOffFill": ClockOverlay.SetEnabled(false); background.SetY(111); background.SetHeight(184); background.SetVisible(true); break;
            // Final layout: it saves and mutes the banner sound, stops the previous scene's sound
            // and drops that scene, so Draw stops drawing it.
            case "Divider2OnFill": topRule.SetVisible(false); bottomRule.SetVisible(true); bottomRule.SetY(377); skyBand.SetVisible(true); skyBand.SetY(379); skyBand.SetHeight(111); background.SetY(0); background.SetX(0); background.SetHeight(377); background.SetVisible(true); soundWasEnabled = BannerScene.IsSoundEnabled(); BannerScene.SetSoundEnabled(false); if (previousScene != null) previousScene.StopSound(); previousScene = null; break;
            case "StartWarnScroll": scrolling = true; if (music != null) music.SyncWithNext(true); break;
            case "ClockOn": ClockOverlay.ApplyAlternateLayout(true); ClockOverlay.SetEnabled(true); break;
            case "ClockOff": ClockOverlay.ApplyAlternateLayout(true); ClockOverlay.SetEnabled(false); break;
            default: throw new GameException("Unexpected string in linked list - " + currentCue.Name);
        }
    }

    /// <summary>
    /// True once passes reaches 2.
    /// </summary>
    public bool IsFinished()
    {
        return passes > 1;
    }

    /// <summary>
    /// Forces passes to 2 so IsFinished turns true, and restores the layout at once; later updates
    /// call FinishSequence again.
    /// </summary>
    public void EndSequence(bool end)
    {
        if (end)
        {
            passes = 2;
            FinishSequence();
        }
    }

    public bool IsScrolling()
    {
        return scrolling;
    }

    public WeatherWarning GetMessageSource()
    {
        return warning;
    }

    public override void Update(double elapsedSeconds)
    {
        base.Update(elapsedSeconds);
        AdvanceCues();
        if (scrolling) {
            // At 60 updates per second each step moves about 40.5 × 0.0167 ≈ 0.675 pixels up.
            scrollPosition += (float)elapsedSeconds * scrollVelocity;
            // When the top line passes Y -50 it is dropped. The position moves down one lineStep
            // (for example -50.3 becomes -10.3) and firstLine advances, so the remaining lines
            // stay where they were on screen.
            if (scrollPosition.Y < -50) {
                scrollPosition += lineStep; firstLine++;
                // After the last line is dropped, scrolling restarts at the first line at Y 445
                // and one pass is counted.
                if (firstLine == lines.Count) { firstLine = 0; scrollPosition = textStart + new Vector2(0, 60); passes++; } } }
        // Runs on every update once finished, not just once.
        if (IsFinished()) FinishSequence();
    }

    /// <summary>
    /// Hides all four boxes, restores the clock layout and the saved sound flag, and leaves the
    /// ticker unpaused after pausing it.
    /// </summary>
    private void FinishSequence() {
        ClockOverlay.ApplyAlternateLayout(false);
        ticker.SetAnimating(false);
        BannerScene.SetSoundEnabled(soundWasEnabled);
        skyBand.SetVisible(false);
        topRule.SetVisible(false);
        bottomRule.SetVisible(false);
        background.SetVisible(false);
        ticker.SetPaused(true);
        ticker.SetPaused(false);
    }

    /// <summary>
    /// Drawing order: previous scene, fill box, text, rules and sky band, clock, then ticker last.
    /// </summary>
    public override void Draw(SpriteBatch spriteBatch)
    {
        if (previousScene != null) previousScene.Draw(spriteBatch);
        drawPosition = scrollPosition;
        background.Draw(spriteBatch);
        for (int i = firstLine; i < lines.Count; i++) {
            // Stops at the first line whose Y reaches the bottom rule's Y (377 in the final
            // layout), and draws nothing before scrolling starts.
            if (!scrolling || drawPosition.Y >= bottomRule.GetY()) break;
            DrawHelper.DrawText(spriteBatch, lines[i], font, DrawHelper.RoundPosition(drawPosition), spacing, DrawHelper.TextColor, false);
            drawPosition += lineStep;
        }
        topRule.Draw(spriteBatch);
        bottomRule.Draw(spriteBatch);
        skyBand.Draw(spriteBatch);
        if (previousScene == null || !previousScene.IsFinished())
            ClockOverlay.Draw(spriteBatch);
        ticker.Draw(spriteBatch);
    }

    /// <summary>
    /// Must run before any BriefingScreen is constructed, because SplitLines uses the static font.
    /// </summary>
    public static void LoadAssets(ContentManager contentManager) {
        background.LoadContent(contentManager);
        topRule.LoadContent(contentManager);
        bottomRule.LoadContent(contentManager);
        skyBand.LoadContent(contentManager);
        font = contentManager.Load<SpriteFont>("Star4000A");
        font.Spacing = -0.6f;
    }

    /// <summary>
    /// Blank source lines flush any pending text and add an empty spacer line. Short lines, where
    /// pending plus line is under 33 characters, are added as one line. Longer lines are wrapped,
    /// and lines starting with "*" always begin a new display line.
    /// </summary>
    private void SplitLines(string text) {
        String[] rawLines = text.Split('\n');
        string pending = string.Empty;
        font.Spacing = -0.6f;
        for (int i = 0; i < rawLines.Length; i++) {
            string line = rawLines[i].Trim();
            if (line.Equals(string.Empty)) {
                if (!pending.Equals(string.Empty)) {
                    lines.Add(pending);
                    pending = string.Empty;
                }
                lines.Add(line);
            } else if (pending.Length + line.Length < 33 && !line.StartsWith("*")) {
                lines.Add(pending + line);
                pending = string.Empty;
            } else {
                if (line.StartsWith("*") && !pending.Equals(string.Empty)) {
                    lines.Add(pending);
                    pending = string.Empty;
                }
                // Pending text and the line are wrapped together to the wrapSize width, and only
                // the first page of the result is used.
                List<string> wrapped = DrawHelper.WrapToPages(pending + line, font, spacing, wrapSize, int.MaxValue)[0];
                string last = wrapped[wrapped.Count - 1];
                // A last wrapped line longer than 60% of 32 characters is kept. For example 20
                // characters gives 0.625 and is kept, while 15 gives 0.47 and is carried with a
                // trailing space into the next source line.
                if (last.Length / 32f > 0.6f) {
                    pending = string.Empty;
                    lines.AddRange(wrapped);
                } else {
                    pending = last + " ";
                    if (wrapped.Count - 1 > 0)
                        lines.AddRange(wrapped.GetRange(0, wrapped.Count - 1));
                }
            }
        }
        // Flushes any carried text left after the last source line.
        if (!pending.Equals(string.Empty)) lines.Add(pending);
    }

    /// <summary>
    /// A cue name with its trigger time in seconds, compared against ElapsedTime.
    /// </summary>
    private sealed class TimedCue
    {
        public double Time;
        public string Name;

        public TimedCue(string name, double time)
        {
            Name = name;
            Time = time;
        }
    }
}
