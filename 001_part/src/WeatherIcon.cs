/*
 * Draws a weather icon from the RegionalIcons folder, with a label centred on its position and a
 * value text below and to the left of that centre. The fonts and the per-icon offset table are
 * static and shared by every instance. LoadContent loads them once and then calls ApplyPosition,
 * which lays out the texts and picks the icon's Offset; before that, ApplyPosition only moves the
 * icon. Changing the label or value text does not redo the layout, so texts should be set before
 * LoadContent or followed by SetPosition, and because Unload clears the shared fonts, the next
 * LoadContent reloads them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

internal sealed class WeatherIcon : AnimatedIcon, ICloneable
{
    private Vector2 labelPosition;

    private Vector2 valuePosition;

    private Rectangle labelBounds;

    private static SpriteFont labelFont;

    private static SpriteFont valueFont;

    private static Dictionary<string, Vector2> iconOffsets;

    private string labelText;

    private string valueText;

    private string iconKey;

    private static float labelSpacing = -1.048f;

    public WeatherIcon()
    {
        this.labelText = string.Empty;
        this.valueText = string.Empty;
    }

    public WeatherIcon(bool animate) : base(animate)
    {
        this.labelText = string.Empty;
        this.valueText = string.Empty;
    }

    public WeatherIcon(string iconName, Vector2 position, bool animate) : base((iconName == null) ? null : ("RegionalIcons/" + iconName), position, animate)
    {
        this.valueText = (this.labelText = string.Empty);
        if (iconName != null)
        {
            // The key picks the icon's draw offset in ApplyPosition and must exist in the offset
            // table, or the lookup throws; a name containing Config is looked up as Clear1.
            this.iconKey = iconName.Replace("Config", "Clear1");
        }
        // Overrides the base rate of 7.7 set by the parameterless base constructor.
        this.FrameRate = 7.5f;
    }

    public WeatherIcon(string iconName, Vector2 position, bool animate, byte opacity) : this(iconName, position, animate)
    {
        // The byte sets both Opacity and the tint alpha, so 128 draws the icon and both texts half
        // transparent.
        this.SetOpacity((double)opacity);
    }

    public override void LoadContent(ContentManager content)
    {
        base.LoadContent(content);
        WeatherIcon.InitializeIconOffsets();
        if (WeatherIcon.labelFont == null || WeatherIcon.valueFont == null)
        {
            // Loaded once for all instances; Unload nulls both, so a later LoadContent loads them
            // again.
            WeatherIcon.labelFont = content.Load<SpriteFont>("Star4000P");
            WeatherIcon.valueFont = content.Load<SpriteFont>("Star4000LargeCompressedNumbersA");
        }
        // The fonts and offsets exist only from this point, so the layout that earlier position
        // changes skipped is done here.
        this.ApplyPosition(this.Position);
    }

    public override void Unload()
    {
        base.Unload();
        WeatherIcon.valueFont = null;
        WeatherIcon.labelFont = null;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        base.Draw(spriteBatch);
        // Both texts fade with the icon because they use the same Opacity as alpha, and
        // labelSpacing is the same value ApplyPosition uses to measure the label.
        TextUtil.DrawText(spriteBatch, this.valueText, WeatherIcon.valueFont, this.valuePosition, TextUtil.SecondaryColor, (byte)this.Opacity, false);
        TextUtil.DrawSpacedText(spriteBatch, this.labelText, WeatherIcon.labelFont, this.labelPosition, WeatherIcon.labelSpacing, TextUtil.PrimaryColor, (byte)this.Opacity, false);
    }

    private static void InitializeIconOffsets()
    {
        if (WeatherIcon.iconOffsets == null)
        {
            WeatherIcon.iconOffsets = new Dictionary<string, Vector2>();
            Vector2 value = new Vector2(-5f, 6f);
            // Vector2 is a struct, so these are copies of (-5, 6), and every key except Windy and
            // Fog gets that offset.
            Vector2 value2 = value;
            Vector2 value3 = value;
            Vector2 value4 = value;
            Vector2 value5 = new Vector2(-3f, 12f);
            Vector2 value6 = new Vector2(-5f, 7f);
            // Add throws on a repeated key, so each name may appear only once.
            WeatherIcon.iconOffsets.Add("BlowSnow", value);
            WeatherIcon.iconOffsets.Add("Clear1", value);
            WeatherIcon.iconOffsets.Add("Haze1", value);
            WeatherIcon.iconOffsets.Add("MostlyCloudy1", value);
            WeatherIcon.iconOffsets.Add("PartlyCloudy1", value);
            WeatherIcon.iconOffsets.Add("ScatShowers", value);
            WeatherIcon.iconOffsets.Add("ScatSnowShowers", value);
            WeatherIcon.iconOffsets.Add("ScatTStorms", value);
            WeatherIcon.iconOffsets.Add("IsolatedTStorms", value);
            WeatherIcon.iconOffsets.Add("WindySnow", value);
            WeatherIcon.iconOffsets.Add("WindySunny", value);
            WeatherIcon.iconOffsets.Add("Clear0", value4);
            WeatherIcon.iconOffsets.Add("Cloudy", value4);
            WeatherIcon.iconOffsets.Add("FreezingRain", value4);
            WeatherIcon.iconOffsets.Add("Haze0", value4);
            WeatherIcon.iconOffsets.Add("MostlyCloudy0", value4);
            WeatherIcon.iconOffsets.Add("PartlyCloudy0", value4);
            WeatherIcon.iconOffsets.Add("Mix", value4);
            WeatherIcon.iconOffsets.Add("Rain", value4);
            WeatherIcon.iconOffsets.Add("SleetRain", value4);
            WeatherIcon.iconOffsets.Add("RainSnow", value4);
            WeatherIcon.iconOffsets.Add("SleetIce", value4);
            WeatherIcon.iconOffsets.Add("Snow", value4);
            WeatherIcon.iconOffsets.Add("SnowIce", value4);
            WeatherIcon.iconOffsets.Add("SnowShowers", value4);
            WeatherIcon.iconOffsets.Add("SleetSnow", value4);
            WeatherIcon.iconOffsets.Add("Thunder", value4);
            WeatherIcon.iconOffsets.Add("ThunderSnow", value4);
            WeatherIcon.iconOffsets.Add("TStorm", value4);
            WeatherIcon.iconOffsets.Add("Showers", value3);
            WeatherIcon.iconOffsets.Add("Windy", value5);
            WeatherIcon.iconOffsets.Add("Fog", value6);
            WeatherIcon.iconOffsets.Add("Sleet", value2);
        }
    }

    protected override void ApplyPosition(Vector2 position)
    {
        base.ApplyPosition(position);
        // Until LoadContent has filled the statics, only the base position is stored.
        if (WeatherIcon.labelFont != null && WeatherIcon.valueFont != null && WeatherIcon.iconOffsets != null)
        {
            Vector2 vector = WeatherIcon.labelFont.MeasureString(this.labelText);
            vector.X = (float)TextUtil.MeasureSpacedWidth(this.labelText, WeatherIcon.labelFont, WeatherIcon.labelSpacing);
            Vector2 vector2 = WeatherIcon.valueFont.MeasureString(this.valueText);
            // Halves are truncated to whole pixels. For example, at (100, 200) with a 60x20 label
            // and a 30-wide value, the label starts at (70, 190) and the value at (70 + 30 - 7 -
            // 30, 190 + 10 + 9) = (63, 209).
            this.labelPosition.X = position.X - (float)((int)(vector.X / 2f));
            this.labelPosition.Y = position.Y - (float)((int)(vector.Y / 2f));
            this.valuePosition.X = this.labelPosition.X + (float)((int)(vector.X / 2f)) - 7f - vector2.X;
            this.valuePosition.Y = this.labelPosition.Y + (float)((int)(vector.Y / 2f)) + 9f;
            // The bounds start at the leftmost of the label and value, 10 pixels below the label
            // top, 4 pixels wider than the label and 75 tall; in the example that gives (63, 200,
            // 64, 75).
            this.labelBounds.X = (int)((this.labelPosition.X > this.valuePosition.X) ? this.valuePosition.X : this.labelPosition.X);
            this.labelBounds.Y = (int)this.labelPosition.Y + 10;
            this.labelBounds.Width = (int)vector.X + 4;
            this.labelBounds.Height = 75;
            if (this.iconKey != null)
            {
                this.Offset = WeatherIcon.iconOffsets[this.iconKey];
            }
        }
    }

    public Rectangle GetLabelBounds()
    {
        return this.labelBounds;
    }

    public string GetLabelText()
    {
        return this.labelText;
    }

    public void SetLabelText(string text)
    {
        this.labelText = text;
    }

    public string GetValueText()
    {
        return this.valueText;
    }

    public void SetValueText(string text)
    {
        this.valueText = text;
    }

    public WeatherIcon CloneWeatherIcon()
    {
        // labelBounds, Offset, Opacity, Tint and Scale are not copied; the first two are
        // recomputed when ApplyPosition next runs, and the others keep the constructor defaults.
        return new WeatherIcon
        {
            IsAnimating = this.IsAnimating,
            FrameProgress = this.FrameProgress,
            FrameRate = this.FrameRate,
            FrameBounds = this.FrameBounds,
            FrameCount = this.FrameCount,
            Position = this.Position,
            Texture = this.Texture,
            TextureName = this.TextureName,
            labelText = this.labelText,
            labelPosition = this.labelPosition,
            valueText = this.valueText,
            valuePosition = this.valuePosition,
            iconKey = this.iconKey
        };
    }

    object ICloneable.Clone()
    {
        return this.CloneWeatherIcon();
    }
}
