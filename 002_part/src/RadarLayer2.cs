/*
 * Banner scene that shows either one current radar image or a looping animation of overlay frames
 * paced by a list of time stops. Update moves a play clock through the stops, switching between
 * animating across the frames and holding the last frame. A background thread rebuilds the frames
 * when the overlay data expires. Both sides share frames and currentFrame under frameLock.
 * SetTimeStops must run before LoadContent in loop mode, and Dispose signals the thread to stop.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

sealed class RadarLayer2 : BannerScene, IDisposable
{
    private TiledSprite banner;
    private TiledSprite currentImage;
    private bool showCurrent;
    /// <summary>
    /// Holding shows the last frame; it is true whenever stopIndex is even.
    /// </summary>
    private bool holding = true;
    private List<Texture2D> frames;
    private Texture2D currentFrame;
    private int frameIndex;
    /// <summary>
    /// Count of time stops the play clock has passed.
    /// </summary>
    private int stopIndex;
    /// <summary>
    /// Guards frames and currentFrame between Update and the updater thread.
    /// </summary>
    private object frameLock = new object();
    private bool enabled;
    private bool stopping;
    TiledSprite logo, unavailableNotice;
    System.Threading.Thread updaterThread;
    Vector2 imagePosition = new Vector2(0, 108);
    SpriteFont smallFont;

    List<double> timeStops;
    double segmentTime, segmentLength, segmentProgress, segmentEnd;
    /// <summary>
    /// Seconds the loop holds before the first stop after a restart; LoadContent sets it.
    /// </summary>
    double loopGap = int.MaxValue;
    double playTime;

    /// <summary>
    /// Hides the base banner layers and starts marked finished; isCurrent picks the single-image
    /// mode.
    /// </summary>
    public RadarLayer2(bool isCurrent) : base(string.Empty, string.Empty)
    {
        bannerLayer.SetVisible(false);
        backgroundLayer.SetVisible(false);
        bannerBar.SetVisible(false);
        finished = true;
        unavailableNotice = null;
        showCurrent = isCurrent;
    }

    public override void Update(double elapsedSeconds)
    {
        base.Update(elapsedSeconds);
        // Neither the single image nor the unavailable notice has frames to step through.
        if (showCurrent || unavailableNotice != null) return;
        segmentTime += elapsedSeconds;
        playTime += elapsedSeconds;

        // TryEnter lets a frame keep showing while the updater holds the lock, instead of blocking
        // the draw loop.
        if (Monitor.TryEnter(frameLock))
        {
            // Steps stopIndex back if the play clock has moved behind passed stops.
            while (stopIndex > 0 && playTime < timeStops[stopIndex - 1]) { stopIndex--; holding = (stopIndex % 2 == 0); }
            // With stops [1, 5, 7] and playTime 1.2, stopIndex becomes 1 and holding false. The
            // segment runs to 5 and lasts 3.8 seconds.
            if (stopIndex < timeStops.Count && playTime > timeStops[stopIndex]) {
                stopIndex++;
                holding = (stopIndex % 2 == 0);
                segmentTime = 0;
                segmentEnd = stopIndex < timeStops.Count ? timeStops[stopIndex] : duration;
                segmentLength = segmentEnd - playTime;
            }
            frameIndex = holding ? frames.Count - 1 : 0;
            if (holding) currentFrame = frames[frameIndex];
            else
            {
                segmentProgress = segmentTime / segmentLength;
                // Progress picks the frame: with 6 frames and progress 0.5, the index is (int)(0.5
                // × 5) = 2. The loop below wraps negative indices.
                frameIndex = (int)(segmentProgress * (frames.Count - 1));
                while (frameIndex < 0) frameIndex += frames.Count;
                currentFrame = frames[frameIndex];
            }
            // When enabled and every stop has passed, the clock restarts loopGap before the first
            // stop, holding the last frame. For stops [1, 5, 7] the restart is at 1 − 2 = −1.
            if (stopIndex == timeStops.Count && enabled && timeStops.Count > 0)
            {
                segmentTime = 0;
                playTime = timeStops[0] - loopGap;
                stopIndex = 0;
                holding = true;
            }
            Monitor.Exit(frameLock);
        }
        // Starts the updater once; the thread field stays set after it has run.
        if (updaterThread == null && enabled) StartUpdater();
    }
    public bool IsEnabled() { return enabled; }
    /// <summary>
    /// Enabling also sets the base muted flag.
    /// </summary>
    public void SetEnabled(bool value) { enabled = value; if (enabled) muted = true; }
    public bool IsUpdateIdle() { return updaterThread == null || !updaterThread.IsAlive; }
    public override void Draw(SpriteBatch spriteBatch)
    {
        // Drawn before base.Draw, so the banner and logo layers cover it.
        if (!showCurrent && unavailableNotice == null) spriteBatch.Draw(currentFrame, imagePosition, Color.White);
        base.Draw(spriteBatch);
    }
    /// <summary>
    /// Unavailable data forces single-image mode and adds a notice. The single image goes before
    /// the banner in the layer list, so the banner draws over it. Loop mode reads timeStops here.
    /// </summary>
    public override void LoadContent(ContentManager contentManager)
    {
        bool unavailable = showCurrent ? DrawHelper.Data.RadarPrimary.NeedsRefresh2() : DrawHelper.Data.RadarOverlay.NeedsRefresh2();
        showCurrent |= unavailable;
        banner = new TiledSprite(showCurrent ? "Layers/RadarBannerCurrent" : "Layers/RadarBannerLocal", Vector2.Zero);
        smallFont = contentManager.Load<SpriteFont>("Star4000SmallA");
        layers.AddLast(banner);
        if (DrawHelper.Settings.Caption != null)
        {
            System.Drawing.Image image = DrawHelper.LoadScaledImage(DrawHelper.Settings.Caption, 115, 85);
            if (image != null)
            {
                logo = new TiledSprite(Texture2D.FromStream(GraphicsDevice, DrawHelper.ImageToStream(image, image.RawFormat)), showCurrent ? new Vector2(34, 20) : new Vector2(57, 25));
                layers.AddLast(logo);
            }
        }
        if (showCurrent)
        {
            var bitmap = unavailable ? DrawHelper.Data.RadarPrimary.CreateBlankImage() : DrawHelper.Data.RadarPrimary.GetCurrentImage();
            currentImage = new TiledSprite(Texture2D.FromStream(GraphicsDevice, DrawHelper.ImageToStream(bitmap, System.Drawing.Imaging.ImageFormat.Png)), imagePosition);
            layers.AddBefore(layers.Find(banner), currentImage);
        }
        else
        {
            // With more than two stops, the gap is stop 2 minus stop 1, so [1, 5, 7] gives 2.
            // Otherwise it is the first stop, so [3] gives 3.
            if (timeStops.Count > 0) loopGap = timeStops.Count > 2 ? timeStops[2] - timeStops[1] : timeStops[0];
            frames = DrawHelper.Data.RadarOverlay.CreateTextures(GraphicsDevice);
        }
        if (unavailable)
        {
            muted = true;
            unavailableNotice = new TiledSprite("Layers/RadarUnavailable", new Vector2(136, 138));
            layers.AddLast(unavailableNotice);
        }
        base.LoadContent(contentManager);
    }
    void StartUpdater()
    {
        updaterThread = new System.Threading.Thread(RunUpdater);
        // Background status means this thread does not keep the process alive.
        updaterThread.IsBackground = true;
        updaterThread.Priority = System.Threading.ThreadPriority.BelowNormal;
        updaterThread.Name = "Radar updater";
        updaterThread.Start();
    }
    /// <summary>
    /// Waits for the next update time, polling every 400 ms so stopping is seen quickly. It then
    /// refreshes the overlay under the DrawHelper.Data lock. A failed or still-stale refresh
    /// retries in 20 seconds. Otherwise new frames are swapped in, and old textures are disposed
    /// except currentFrame, which may still be drawn. previousFrame keeps that one texture so a
    /// later swap can dispose it.
    /// </summary>
    void RunUpdater()
    {
        List<Texture2D> oldFrames = null;
        Texture2D previousFrame = null;
        RadarLayer overlay = DrawHelper.Data.RadarOverlay;
        DateTime nextUpdate = (overlay.GetExpiryTime() < DateTime.UtcNow) ? DateTime.UtcNow.AddSeconds(20) : overlay.GetExpiryTime();
        while (!stopping && !DrawHelper.HandlingFatalError)
        {
            while (DateTime.UtcNow < nextUpdate && !stopping && !DrawHelper.HandlingFatalError) System.Threading.Thread.Sleep(400);
            if (DrawHelper.HandlingFatalError || stopping) break;

            lock (DrawHelper.Data)
            {
                try
                {
                    overlay.Execute();
                }
                catch
                {
                    nextUpdate = DateTime.UtcNow.AddSeconds(20);
                    continue;
                }
            }
            if (overlay.NeedsRefresh2())
            {
                nextUpdate = DateTime.UtcNow.AddSeconds(20);
                continue;
            }
            lock (frameLock)
            {
                if (DrawHelper.HandlingFatalError || stopping) break;

                oldFrames = frames;
                frames = overlay.CreateTextures(GraphicsDevice);
                if (previousFrame != null && previousFrame != currentFrame) previousFrame.Dispose();
                previousFrame = currentFrame;
                foreach (Texture2D frame in oldFrames)
                {
                    if (frame != currentFrame) frame.Dispose();
                }
            }
            // Waits until the expiry time, or 3 minutes when that time has already passed.
            nextUpdate = (overlay.GetExpiryTime() < DateTime.UtcNow) ? DateTime.UtcNow.AddMinutes(3) : overlay.GetExpiryTime();
        }
        // On exit, disposes the last replaced set apart from the frame still shown.
        if (oldFrames == null) return;
        foreach (Texture2D frame in oldFrames)
        {
            if (frame != currentFrame) frame.Dispose();
        }
    }
    public bool IsCurrent() { return showCurrent; }
    public List<double> GetTimeStops() { return timeStops; }
    public void SetTimeStops(List<double> stops) { timeStops = stops; }
    /// <summary>
    /// Sets stopping so the updater leaves its wait within about 400 ms, and disposes the current
    /// frames under the lock.
    /// </summary>
    public new void Dispose()
    {
        lock (frameLock)
        {
            stopping = true;
            if (frames != null)
                foreach (Texture2D frame in frames) frame.Dispose();
        }
        if (currentImage != null) currentImage.Dispose();
    }
}
