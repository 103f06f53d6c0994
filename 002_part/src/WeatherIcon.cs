/*
 * Draws a regional weather icon with a text label centered on its position and a value string
 * placed below and to the left of the label's center. The fonts and the table of per-icon offsets
 * are static: the first LoadContent loads them and every instance shares them, while Reset clears
 * the fonts so the next LoadContent loads them again. Layout happens in the ApplyPosition
 * override, which runs from SetPosition and at the end of LoadContent; until the fonts and table
 * exist, it only stores the position. The label and value setters do not run layout again, so
 * SetPosition must follow a text change for the positions to match.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class WeatherIcon : AnimatedIcon, ICloneable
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
    /// <summary>
    /// Extra character spacing used both when measuring and when drawing the label, so the measured
    /// width matches what is drawn.
    /// </summary>
    private static float labelSpacing = -1.048f;
    public WeatherIcon()
    {
        labelText = string.Empty;
        valueText = string.Empty;
    }

    public WeatherIcon(bool isAnimated) : base(isAnimated)
    {
        labelText = string.Empty;
        valueText = string.Empty;
    }

    /// <summary>
    /// The texture name gets a RegionalIcons/ prefix, while iconKey keeps the plain name for the
    /// offset lookup.
    /// </summary>
    public WeatherIcon(string iconName, Vector2 location, bool isAnimated) : base(iconName == null ? null : "RegionalIcons/" + iconName, location, isAnimated)
    {
        labelText = valueText = string.Empty;
        if (iconName != null)
        {
            // Names containing Config are looked up under Clear1 instead.
            iconKey = iconName.Replace("Config", "Clear1");
        }
        frameRate = 7.5f;
    }

    public WeatherIcon(string iconName, Vector2 location, bool isAnimated, byte alpha) : this(iconName, location, isAnimated)
    {
        // The alpha byte goes through SetOpacity, so the icon tint and the text alpha both use it.
        SetOpacity(alpha);
    }

    public override void LoadContent(ContentManager content)
    {
        base.LoadContent(content);
        EnsureIconOffsets();
        if ((labelFont == null) || (valueFont == null))
        {
            // Loaded only when either shared font is missing, so later instances reuse the loaded
            // fonts.
            labelFont = content.Load<SpriteFont>("Star4000P");
            valueFont = content.Load<SpriteFont>("Star4000LargeCompressedNumbersA");
        }

        // Runs layout again with the stored position now that the fonts are available.
        ApplyPosition(position);
    }

    public override void Reset()
    {
        base.Reset();
        // Clearing the shared fonts affects every instance until one of them loads the fonts
        // again.
        valueFont = null;
        labelFont = null;
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
        base.Draw(spriteBatch);
        // The value text uses the highlight color and the label uses the text color, both with
        // opacity truncated to a byte.
        DrawHelper.DrawWithAlpha(spriteBatch, valueText, valueFont, valuePosition, DrawHelper.HighlightColor, (byte)opacity, false);
        DrawHelper.DrawWithSpacingAndAlpha(spriteBatch, labelText, labelFont, labelPosition, labelSpacing, DrawHelper.TextColor, (byte)opacity, false);
    }

    private static void EnsureIconOffsets()
    {
        if (iconOffsets == null)
        {
            iconOffsets = new Dictionary<string, Vector2>();
            // Every key gets (-5, 6) except Windy at (-3, 12) and Fog at (-5, 7); Vector2 is a
            // struct, so each variable holds its own copy.
            Vector2 standardOffset = new Vector2(-5f, 6f);
            Vector2 sharedOffset = standardOffset;
            Vector2 showersOffset = sharedOffset;
            Vector2 sleetOffset = sharedOffset;
            Vector2 secondaryOffset = sharedOffset;
            Vector2 windyOffset = new Vector2(-3f, 12f);
            Vector2 fogOffset = new Vector2(-5f, 7f);
            iconOffsets.Add("BlowSnow", standardOffset);
            iconOffsets.Add("Clear1", standardOffset);
            iconOffsets.Add("Haze1", standardOffset);
            iconOffsets.Add("MostlyCloudy1", standardOffset);
            iconOffsets.Add("PartlyCloudy1", standardOffset);
            iconOffsets.Add("ScatShowers", standardOffset);
            iconOffsets.Add("ScatSnowShowers", standardOffset);
            iconOffsets.Add("ScatTStorms", standardOffset);
            iconOffsets.Add("IsolatedTStorms", standardOffset);
            iconOffsets.Add("WindySnow", standardOffset);
            iconOffsets.Add("WindySunny", standardOffset);
            iconOffsets.Add("Clear0", secondaryOffset);
            iconOffsets.Add("Cloudy", secondaryOffset);
            iconOffsets.Add("FreezingRain", secondaryOffset);
            iconOffsets.Add("Haze0", secondaryOffset);
            iconOffsets.Add("MostlyCloudy0", secondaryOffset);
            iconOffsets.Add("PartlyCloudy0", secondaryOffset);
            iconOffsets.Add("Mix", secondaryOffset);
            iconOffsets.Add("Rain", secondaryOffset);
            iconOffsets.Add("SleetRain", secondaryOffset);
            iconOffsets.Add("RainSnow", secondaryOffset);
            iconOffsets.Add("SleetIce", secondaryOffset);
            iconOffsets.Add("Snow", secondaryOffset);
            iconOffsets.Add("SnowIce", secondaryOffset);
            iconOffsets.Add("SnowShowers", secondaryOffset);
            iconOffsets.Add("SleetSnow", secondaryOffset);
            iconOffsets.Add("Thunder", secondaryOffset);
            iconOffsets.Add("ThunderSnow", secondaryOffset);
            iconOffsets.Add("TStorm", secondaryOffset);
            iconOffsets.Add("Showers", showersOffset);
            iconOffsets.Add("Windy", windyOffset);
            iconOffsets.Add("Fog", fogOffset);
            iconOffsets.Add("Sleet", sleetOffset);
        }
    }

    protected override void ApplyPosition(Vector2 location)
    {
        base.ApplyPosition(location);
        // Until the fonts and the offset table exist, only the base position is stored.
        if ((labelFont != null) && (valueFont != null) && (iconOffsets != null))
        {
            Vector2 labelSize = labelFont.MeasureString(labelText);
            // The width from MeasureString is replaced with one that takes labelSpacing into
            // account; the height is kept.
            labelSize.X = DrawHelper.MeasureWidth(labelText, labelFont, labelSpacing);
            Vector2 valueSize = valueFont.MeasureString(valueText);
            // Centers the label on location, truncating the half sizes: location (100, 50) with a
            // 40 by 20 label gives (80, 40).
            labelPosition.X = location.X - (int)(labelSize.X / 2f);
            labelPosition.Y = location.Y - (int)(labelSize.Y / 2f);
            // The value's right edge sits 7 pixels left of the label's center and its top sits 9
            // pixels below it, so a value 30 wide gives (63, 59) in that example.
            valuePosition.X = labelPosition.X + (int)(labelSize.X / 2f) - 7f - valueSize.X;
            valuePosition.Y = labelPosition.Y + (int)(labelSize.Y / 2f) + 9f;
            // The bounds start at whichever of label and value is further left: 63 in the example,
            // with Y 50, width 44 and a fixed height of 75.
            labelBounds.X = (int)((labelPosition.X > valuePosition.X) ? valuePosition.X : labelPosition.X);
            labelBounds.Y = (int)labelPosition.Y + 10;
            labelBounds.Width = (int)labelSize.X + 4;
            labelBounds.Height = 75;
            if (iconKey != null)
            {
                // The indexer throws KeyNotFoundException for a key that is not in the table.
                offset = iconOffsets[iconKey];
            }
        }
    }

    public Rectangle GetLabelBounds()
    {
        return labelBounds;
    }

    public string GetLabel()
    {
        return labelText;
    }

    public void SetLabel(string text)
    {
        labelText = text;
    }

    public string GetValue()
    {
        return valueText;
    }

    public void SetValue(string text)
    {
        valueText = text;
    }

    public WeatherIcon CloneWeatherIcon()
    {
        // Copies frame, texture, text and layout fields into an instance made with the
        // parameterless constructor; the copy uses the same static fonts and offsets.
        return new WeatherIcon()
        {
            animated = this.animated,
            frameProgress = this.frameProgress,
            frameRate = this.frameRate,
            frameSource = this.frameSource,
            frameCount = this.frameCount,
            position = this.position,
            texture = this.texture,
            textureName = this.textureName,
            labelText = this.labelText,
            labelPosition = this.labelPosition,
            valueText = this.valueText,
            valuePosition = this.valuePosition,
            iconKey = this.iconKey
        };
    }

    object ICloneable.Clone()
    {
        return CloneWeatherIcon();
    }
}
