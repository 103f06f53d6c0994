using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// The simulator's game. Each broadcast plays one track of the profile: the track's flavor and the
/// number of Local Update pages pick the slot whose scenes are shown in order, each for its
/// duration, under the conditions ticker, the clock and any current warning. Data jobs are
/// refreshed on a background thread before the scenes that read them are loaded.
/// </summary>
internal sealed class ScreenHost : Game, IKeyStateReceiver
{
    private GraphicsDeviceManager graphics;

    private SpriteBatch spriteBatch;

    private KeyRepeatTracker keyTracker;

    private PlaybackItem track;

    private PlaybackItem music;

    private WeatherScenario scenario;

    private int slot;

    private List<BannerScene> scenes;

    private int sceneIndex;

    private BannerScene activeScreen;

    private double sceneTime;

    private ConditionsTicker ticker;

    private WarningTicker warningTicker;

    private BriefingScreen briefing;

    private string briefedWarning;

    private bool preparing;

    /// <summary>
    /// Set by the updater thread: the track's own jobs are done, then one more for each scene
    /// whose jobs are done.
    /// </summary>
    private volatile bool trackJobsDone;

    private volatile int scenesRefreshed;

    private bool stopping;

    public ScreenHost(string[] args)
    {
        graphics = new GraphicsDeviceManager(this);
        graphics.PreferredBackBufferWidth = DrawHelper.Settings.WindowSize.X;
        graphics.PreferredBackBufferHeight = DrawHelper.Settings.WindowSize.Y;
        Content.RootDirectory = "Content";
        System.Windows.Forms.Form form = (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(Window.Handle);
        form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        form.Location = DrawHelper.Settings.WindowLocation;
        keyTracker = new KeyRepeatTracker(this);
    }

    public BannerScene GetActiveScreen()
    {
        return activeScreen;
    }

    /// <summary>
    /// The code names no key, so no key is bound.
    /// </summary>
    public void SetKeyStates(List<Tuple<Keys, bool>> keyStates)
    {
    }

    protected override void LoadContent()
    {
        spriteBatch = new SpriteBatch(GraphicsDevice);
        PackedTextures.GraphicsDevice = GraphicsDevice;
        FadingBox.SetGraphicsDevice(GraphicsDevice);
        BannerScene.GraphicsDevice = GraphicsDevice;
        BriefingScreen.LoadAssets(Content);
        WarningTicker.LoadAssets(Content);
        ClockOverlay.Initialize(Content);
        ClockOverlay.SetLayout(ClockOverlay.ClockLayout.Standard);
        RadarLayer.LoadLayers();
        WeatherWarning.ConfigureFrom(DrawHelper.Data.HomeCity);
    }

    protected override void Update(GameTime gameTime)
    {
        double seconds = gameTime.ElapsedGameTime.TotalSeconds;
        keyTracker.Update(seconds, Keyboard.GetState());
        ClockOverlay.Update(seconds);
        if (scenes == null && !preparing)
        {
            BeginTrack();
        }
        else if (preparing && trackJobsDone)
        {
            BuildScenes();
        }
        else if (scenes != null && sceneIndex < scenes.Count && (activeScreen == null || sceneTime >= activeScreen.GetDuration()) && scenesRefreshed > sceneIndex)
        {
            ShowScene(scenes[sceneIndex]);
            sceneIndex++;
        }
        else if (scenes != null && sceneIndex == scenes.Count && (activeScreen == null || sceneTime >= activeScreen.GetDuration()))
        {
            EndTrack();
        }
        if (activeScreen != null)
        {
            sceneTime += seconds;
            activeScreen.Update(seconds);
        }
        // The briefing's cues pause and resume the ticker, so they run before it advances.
        if (briefing != null)
        {
            briefing.Update(seconds);
            if (briefing.IsFinished())
            {
                briefing = null;
                if (music != null)
                {
                    music.SyncWithNext(false);
                }
            }
        }
        if (ticker != null)
        {
            ticker.Advance(seconds);
        }
        if (warningTicker != null && !warningTicker.IsMessageActive())
        {
            warningTicker = null;
        }
        if (warningTicker != null)
        {
            warningTicker.Update(seconds);
        }
        base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
        GraphicsDevice.Clear(Color.Black);
        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
        if (briefing != null)
        {
            // The briefing draws the scene it covers, the clock and the ticker itself.
            briefing.Draw(spriteBatch);
        }
        else if (activeScreen != null)
        {
            activeScreen.Draw(spriteBatch);
            if (!activeScreen.IsFinished())
            {
                ClockOverlay.Draw(spriteBatch);
            }
            ticker.Draw(spriteBatch);
        }
        if (warningTicker != null)
        {
            warningTicker.Draw(spriteBatch);
        }
        spriteBatch.End();
        base.Draw(gameTime);
    }

    protected override void Dispose(bool disposing)
    {
        stopping = true;
        if (track != null)
        {
            track.Release();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Picks the next track and its flavor, and refreshes the data that decides the slot and
    /// feeds the ticker.
    /// </summary>
    private void BeginTrack()
    {
        track = DrawHelper.Settings.PickWeightedEntry(HasSource) ?? DrawHelper.Settings.PickAnyEntry();
        scenario = track.GetSource();
        preparing = true;
        trackJobsDone = false;
        Location station = DrawHelper.Data.CurrentConditionsCity;
        StartUpdater(new List<ProgressJob> { DrawHelper.Data.Overlay, station.GetObservation(), station.GetPrecipData() }, true);
    }

    private static bool HasSource(PlaybackItem item)
    {
        return item.GetSource() != null;
    }

    /// <summary>
    /// The slot is the number of Local Update pages; its scenes are built in order and their jobs
    /// refreshed one scene after another.
    /// </summary>
    private void BuildScenes()
    {
        LocalUpdateScreen localUpdate = new LocalUpdateScreen();
        localUpdate.LoadContent(Content);
        slot = localUpdate.GetPageCount();
        scenes = scenario.GetSectionItems(slot);
        sceneIndex = 0;
        scenesRefreshed = 0;
        preparing = false;
        List<ProgressJob> jobs = new List<ProgressJob>();
        foreach (BannerScene scene in scenes)
        {
            jobs.AddRange(scene.GetItems());
            // A null job marks the end of a scene's jobs.
            jobs.Add(null);
        }
        StartUpdater(jobs, false);
    }

    private void ShowScene(BannerScene scene)
    {
        if (activeScreen is ScreenPanel)
        {
            ((ScreenPanel)activeScreen).DisposeTarget();
        }
        if (activeScreen is RadarLayer2)
        {
            ((RadarLayer2)activeScreen).Dispose();
        }
        if (scene is RadarLayer2)
        {
            ((RadarLayer2)scene).SetTimeStops(scenario.GetSpans()[slot]);
            ((RadarLayer2)scene).SetEnabled(true);
        }
        scene.LoadContent(Content);
        activeScreen = scene;
        sceneTime = 0d;
        if (sceneIndex == 0)
        {
            ticker = new ConditionsTicker(DrawHelper.Data.CurrentConditionsCity, scenario, slot, this);
            ticker.LoadContent(Content);
            PlayTrack();
            ShowWarning();
        }
    }

    /// <summary>
    /// Plays the track from its start position; without a playable file or player the broadcast
    /// goes on silent.
    /// </summary>
    private void PlayTrack()
    {
        music = track;
        try
        {
            music.PlayFromStart();
        }
        catch (Exception)
        {
            music.Release();
            music = null;
        }
    }

    private void EndTrack()
    {
        track.Release();
        music = null;
        scenes = null;
    }

    /// <summary>
    /// Shows the warning crawl while a warning is current, and the full-screen briefing once for
    /// each new warning.
    /// </summary>
    private void ShowWarning()
    {
        WeatherWarning warning = WeatherWarning.GetCurrentWarning();
        if (warning == null)
        {
            warningTicker = null;
            return;
        }
        if (warningTicker == null || !warningTicker.GetMessageSource().GetProductKey().Equals(warning.GetProductKey()))
        {
            warningTicker = new WarningTicker(warning, music);
        }
        if (briefing == null && !warning.GetProductKey().Equals(briefedWarning))
        {
            briefedWarning = warning.GetProductKey();
            briefing = new BriefingScreen(warning, activeScreen, ticker, music);
        }
    }

    private void StartUpdater(List<ProgressJob> jobs, bool trackJobs)
    {
        Thread thread = new Thread(delegate ()
        {
            RunUpdater(jobs, trackJobs);
        });
        thread.IsBackground = true;
        thread.Priority = ThreadPriority.BelowNormal;
        thread.Name = "Data updater";
        thread.Start();
    }

    /// <summary>
    /// Runs each job that needs it under the same lock as the radar updater; a failed job keeps
    /// its old data and is tried again on the next pass.
    /// </summary>
    private void RunUpdater(List<ProgressJob> jobs, bool trackJobs)
    {
        foreach (ProgressJob job in jobs)
        {
            if (stopping || DrawHelper.HandlingFatalError)
            {
                return;
            }
            if (job == null)
            {
                scenesRefreshed++;
                continue;
            }
            lock (DrawHelper.Data)
            {
                try
                {
                    if (job.NeedsRefresh())
                    {
                        job.Execute();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (trackJobs)
        {
            lock (DrawHelper.Data)
            {
                try
                {
                    WeatherWarning.Refresh();
                }
                catch (Exception)
                {
                }
            }
            trackJobsDone = true;
        }
    }
}
