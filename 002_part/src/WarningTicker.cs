/*
 * Crawls the warning text leftward along a bar at the bottom of the screen. The text is flattened
 * to one line and cut into 40-character segments, each with a precomputed x offset, so at most
 * three are drawn at a time. Each cycle starts by playing the warning sound and lowering music
 * volume to a fifth, then restoring it after the sound. LoadAssets must run before construction,
 * because the constructor measures with the static font.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

internal sealed class WarningTicker : Scene
{
    static Color alertTextColor = new Color(125, 128, 111),
        alertShadowColor = new Color(62, 66, 20),
        normalBarColor = new Color(145, 30, 0),
        alertBarColor = new Color(112, 28, 6);
    static FadingBox bar = new FadingBox(new Rectangle(0, 403, 640, 477), normalBarColor);
    private static SpriteFont font;
    private static SoundEffect warnSound;
    private static SoundEffectInstance warnSoundInstance;
    /// <summary>
    /// 104 pixels per second to the left.
    /// </summary>
    private static Vector2 scrollVelocity = new Vector2(-104, 0);
    private static readonly Regex multiSpace = new Regex(@"  +");
    /// <summary>
    /// Sound duration plus 0.25 s; music volume is restored after this much time.
    /// </summary>
    private static double soundLength;
    private WeatherWarning warning;
    private Vector2 position;
    /// <summary>
    /// Volume read at construction, and the level Update restores.
    /// </summary>
    private int savedLevel;
    private int segmentIndex;
    private float textWidth;
    private int[] segmentOffsets;
    private string[] segments;
    private String text;
    /// <summary>
    /// True at the start of each cycle, so the first Update plays the sound.
    /// </summary>
    private bool restart = true;
    private bool alert;
    private PlaybackItem music;

    public WarningTicker(WeatherWarning warning, PlaybackItem music)
    {
        this.music = music;
        if (music != null)
        {
            savedLevel = music.GetPlayerVolume();
        }
        this.warning = warning;
        position = new Vector2(0, 398); segmentIndex = 0;
        // Newlines become spaces and runs of spaces collapse, so "A  \n B" becomes "A B".
        text = warning.GetText().Replace('\n', ' '); text = multiSpace.Replace(text, match => " ");
        // Rounds up: 85 characters give 3 segments, covering 0–39, 40–79 and 80–84. Text must be
        // non-empty, or the write to segmentOffsets[0] below throws IndexOutOfRangeException.
        int count = text.Length / 40; if (text.Length % 40 != 0) count++;
        segmentOffsets = new int[count]; segments = new string[count];
        for (int i = 0, j = 0; i < text.Length; i += 40, j++) {
            if (i + 40 > text.Length) segments[j] = text.Substring(i);
            else segments[j] = text.Substring(i, 40);
        }
        // The first segment starts 650 pixels right of position, beyond the 640-pixel bar. Each
        // later offset adds the measured width of the previous segment at Spacing -1, the same
        // spacing Update and Draw set.
        segmentOffsets[0] = 650; font.Spacing = -1;
        for (int i = 1; i < segmentOffsets.Length; i++)
            segmentOffsets[i] = segmentOffsets[i - 1] + (int)(font.MeasureString(segments[i - 1]).X);
        textWidth = font.MeasureString(text).X;
    }


    public bool IsMessageActive()
    {
        return warning.IsRelevant();
    }

    public WeatherWarning GetMessageSource()
    {
        return warning;
    }

    public static void LoadAssets(ContentManager contentManager)
    {
        font = contentManager.Load<SpriteFont>("Star4000A");
        warnSound = contentManager.Load<SoundEffect>("warn");
        warnSoundInstance = warnSound.CreateInstance();
        soundLength = warnSound.Duration.TotalSeconds + 0.25;
        bar.LoadContent(contentManager);
    }

    /// <summary>
    /// ElapsedTime is reset at each cycle start so the volume restore is timed from the sound. For
    /// example, a volume of 50 drops to 10.
    /// </summary>
    public override void Update(double elapsedSeconds)
    {
        base.Update(elapsedSeconds); font.Spacing = -1;
        position += scrollVelocity * ((float)elapsedSeconds);
        if (restart)
        {
            ElapsedTime = 0;
            if (music != null && music.IsPlaying())
            {
                music.SetPlayerVolume((int)(music.GetPlayerVolume() * 0.2f));
            }
            warnSoundInstance.Play();
            restart = false;
        }
        else
        {
            // After the last segment leaves, position and index reset, and restart stays true so
            // the next Update plays the sound again.
            restart = segmentIndex == segmentOffsets.Length;
            if (restart)
            {
                position.X = 0; segmentIndex = 0;
            }
        }
        // Advances at most one segment per update. The first segment, at offset 650, is passed
        // when position.X drops below -1300, about 12.5 seconds in.
        if ((int)position.X + segmentOffsets[segmentIndex] < -650) segmentIndex++;
        if (music != null && music.IsPlaying())
        {
            // Restores volume only while it is still below the saved level.
            if (music.GetPlayerVolume() < savedLevel && ElapsedTime > soundLength)
                music.SetPlayerVolume(savedLevel);
        }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        font.Spacing = -1;
        bar.Draw(spriteBatch);
        for (int i = segmentIndex; i < segments.Length && i < segmentIndex + 3; i++)
        {
            if (alert)
            {
                DrawHelper.DrawWithShadow(spriteBatch, segments[i], font, DrawHelper.RoundPosition(position + new Vector2(segmentOffsets[i], 0)), alertTextColor, alertShadowColor, false);
            }
            else DrawHelper.DrawText(spriteBatch, segments[i], font, DrawHelper.RoundPosition(position + new Vector2(segmentOffsets[i], 0)), DrawHelper.TextColor, false);
        }
    }

    public bool IsAlert()
    {
        return alert;
    }

    /// <summary>
    /// Also switches the bar colour.
    /// </summary>
    public void SetAlert(bool value)
    {
        alert = value;
        bar.SetColor(alert ? alertBarColor : normalBarColor);
    }

    public PlaybackItem GetVolumeControl()
    {
        return music;
    }

    /// <summary>
    /// Replaces the music item but keeps the volume saved at construction.
    /// </summary>
    public void SetVolumeControl(PlaybackItem value)
    {
        music = value;
    }
}
