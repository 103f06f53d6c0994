/*
 * Shows a vertically scrolling list of travel cities, with two forecast values per row whose
 * column order depends on whether the data is daytime. LoadContent first loads the icon set
 * through the base and then builds one row per city. Update scrolls the shared gradient and the
 * rows upward while ElapsedTime is between 2.7 and about 38.67. After 38.8 it snaps them to a
 * reset layout. When conditions cannot be loaded, the panel shows an unavailable message, and
 * after 12 it hands updating and drawing to a local forecast screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

internal sealed class TravelForecastPanel : TravelPanelBase
{
	public TravelForecastPanel() : base("Travel Forecast", "For")
	{
		this.linesVisible = false;
		// ScrollVelocity is static in TravelPanelBase, so this setting applies to every subclass.
		TravelPanelBase.ScrollVelocity = new Vector2(0f, -39.9723f);
		linePositions[0] = new Vector2(158f, 25f);
		linePositions[1] = new Vector2(159f, 53f);
		this.MaxMissing = 0;
		this.lineOpacity[0] = (this.lineOpacity[1] = 1.21f);
		// The header band takes the banner bar's colour and covers the top 111 px, and the bar
		// itself is hidden.
		this.HeaderBand = new FadingBox(new Rectangle(0, 0, 640, 111), bannerBar.GetColor());
		bannerBar.SetVisible(false);
		// The gradient is static and created only once, so all instances share it along with its
		// scroll position.
		if (TravelForecastPanel.gradient == null)
		{
			TravelForecastPanel.gradient = new TiledSprite("Layers/tcfgradient", new Vector2(0f, 111f), 1, 2);
		}
		Rectangle bounds = this.TopRule.GetBounds();
		// Moves the TopRule down by one pixel.
		bounds.Y++;
		this.TopRule.SetBounds(bounds);
		this.backgroundLayer.SetVisible(false);
		// The list order becomes gradient, HeaderBand, bannerBar, and the rows are later inserted
		// between the gradient and HeaderBand.
		this.layers.AddBefore(this.layers.Find(bannerBar), this.HeaderBand);
		this.layers.AddBefore(this.layers.Find(this.HeaderBand), TravelForecastPanel.gradient);
	}

	private void BuildRows(ContentManager content)
	{
		this.travelUnavailable = !this.LoadConditions(this.ForecastSlots, content);
		if (!this.travelUnavailable)
		{
			// This runs only when data loaded; ParseError stays empty unless LoadConditions filled
			// it.
			lines[1] = lines[1] + " " + this.ParseError;
		}
		// Night data swaps the LOW and HIGH columns, and the first and second values below swap to
		// match.
		if (this.IsDaytime)
		{
			TravelForecastPanel.lowLabelPosition = new Vector2(520f, 89f);
			TravelForecastPanel.highLabelPosition = new Vector2(448f, 89f);
		}
		else
		{
			TravelForecastPanel.lowLabelPosition = new Vector2(457f, 89f);
			TravelForecastPanel.highLabelPosition = new Vector2(514f, 89f);
		}
		for (int i = 0; i < this.ForecastSlots.Count; i++)
		{
			// travelUnavailable is tested first, so Conditions is not indexed after a failed load.
			string first = (this.travelUnavailable || this.Conditions[i] == null) ? string.Empty : (this.IsDaytime ? this.Conditions[i].GetKey() : this.Conditions[i].GetTitle());
			string second = (this.travelUnavailable || this.Conditions[i] == null) ? string.Empty : (this.IsDaytime ? this.Conditions[i].GetTitle() : this.Conditions[i].GetKey());
			// Rows start at y 125 and are 72 px apart. Each icon is cloned from the shared map,
			// and GetIcon throws ArgumentException for an unknown summary.
			StarBadgeLabel label = new StarBadgeLabel(new Vector2(82f, (float)(125 + i * 72)), this.ForecastSlots[i].GetName(), (this.travelUnavailable || this.Conditions[i] == null) ? new WeatherIcon() : WeatherIconPanel.GetIcon(this.Conditions[i].GetSummary()).CloneWeatherIcon(), first, second);
			this.Rows.Add(label);
			label.LoadContent(content);
			// Each row goes right after the gradient, so the rows end up in reverse order in the
			// list.
			this.layers.AddAfter(this.layers.Find(TravelForecastPanel.gradient), label);
		}
	}

	public bool IsTravelUnavailable()
	{
		return this.travelUnavailable;
	}

	public bool IsScrollPaused()
	{
		return this.scrollPaused;
	}

	public void SetScrollPaused(bool paused)
	{
		this.scrollPaused = paused;
	}

	public override void Update(double elapsed)
	{
		base.Update(elapsed);
		if (!this.travelUnavailable && !this.scrollPaused)
		{
			Vector2 vector = (float)elapsed * TravelPanelBase.ScrollVelocity;
			if (this.ElapsedTime > 2.7 && this.ElapsedTime < 38.666666666666664)
			{
				// On the frame that crosses 2.7, only the time past 2.7 counts. With elapsed 0.1
				// and ElapsedTime 2.75, the step is 0.05 × -39.97, or about -2 px.
				if (this.ElapsedTime - elapsed <= 2.7)
				{
					vector = (float)(this.ElapsedTime - 2.7) * TravelPanelBase.ScrollVelocity;
				}
				TiledSprite sprite = TravelForecastPanel.gradient;
				sprite.SetPosition(sprite.GetPosition() + vector);
				// Adding ScrollWrapOffset (289) whenever Y drops below -179 keeps the gradient
				// tiling without running out.
				while (TravelForecastPanel.gradient.GetPosition().Y < -179f)
				{
					TiledSprite wrapped = TravelForecastPanel.gradient;
					wrapped.SetPosition(wrapped.GetPosition() + TravelPanelBase.ScrollWrapOffset);
				}
				foreach (ThreeLineLabel row in this.Rows)
				{
					row.SetPosition(row.GetPosition() + vector);
				}
				return;
			}
			// Runs once: the gradient returns to y 111, and rows go to y -1315 + 72·i.
			if (this.needsReset && this.ElapsedTime > 38.8)
			{
				this.needsReset = false;
				TravelForecastPanel.gradient.SetPosition(new Vector2(0f, 111f));
				for (int i = 0; i < this.Rows.Count; i++)
				{
					this.Rows[i].SetPosition(new Vector2(82f, (float)(-1315 + i * 72)));
				}
				return;
			}
		}
		else if (this.travelUnavailable && this.ElapsedTime > 12.0)
		{
			// As with scrolling, the fallback gets only the time past 12 on the crossing frame;
			// with elapsed 0.05 and ElapsedTime 12.02, it gets 0.02.
			if (this.ElapsedTime - elapsed <= 12.0)
			{
				elapsed = this.ElapsedTime - 12.0;
			}
			this.fallbackScreen.Update(elapsed);
		}
	}

	public override void LoadContent(ContentManager content)
	{
		// This must run first, because BuildRows looks up icons in the dictionary that the base
		// LoadContent builds.
		base.LoadContent(content);
		this.smallFont = content.Load<SpriteFont>("Star4000SmallA");
		this.BuildRows(content);
		if (this.travelUnavailable)
		{
			this.fallbackScreen = new LocalForecastScreen();
			this.fallbackScreen.SetDuration(36.0);
			this.fallbackScreen.LoadContent(content);
			if (TravelForecastPanel.unavailableImage == null)
			{
				TravelForecastPanel.unavailableImage = new TiledSprite("Layers/tcfunavail");
				TravelForecastPanel.unavailableImage.SetPosition(new Vector2(317f, 111f));
				TravelForecastPanel.unavailableImage.LoadContent(content);
			}
		}
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		// After 12, the fallback screen replaces this panel's drawing entirely.
		if (this.travelUnavailable && this.ElapsedTime > 12.0)
		{
			this.fallbackScreen.Draw(spriteBatch);
			return;
		}
		base.Draw(spriteBatch);
		DrawHelper.DrawSmallText(spriteBatch, "LOW", this.smallFont, TravelForecastPanel.lowLabelPosition, DrawHelper.HighlightColor, false);
		DrawHelper.DrawSmallText(spriteBatch, "HIGH", this.smallFont, TravelForecastPanel.highLabelPosition, DrawHelper.HighlightColor, false);
		if (this.travelUnavailable)
		{
			TravelForecastPanel.unavailableImage.Draw(spriteBatch);
			DrawHelper.DrawText(spriteBatch, "Travel Data", font, new Vector2(365f, 169f), this.lineOpacity[0], DrawHelper.HighlightColor, false);
			DrawHelper.DrawText(spriteBatch, "Temporarily", font, new Vector2(365f, 233f), this.lineOpacity[0], DrawHelper.HighlightColor, false);
			DrawHelper.DrawText(spriteBatch, "Unavailable", font, new Vector2(365f, 297f), this.lineOpacity[0], DrawHelper.HighlightColor, false);
		}
	}

	public override void DisposeTarget()
	{
		if (this.fallbackScreen != null)
		{
			// Only the fallback screen's target is released, and only when a fallback exists.
			this.fallbackScreen.DisposeTarget();
		}
	}

	private static TiledSprite gradient;

	private static TiledSprite unavailableImage;

	private SpriteFont smallFont;

	private bool needsReset = true;

	private bool scrollPaused;

	private bool travelUnavailable;

	private LocalForecastScreen fallbackScreen;

	private static Vector2 lowLabelPosition;

	private static Vector2 highLabelPosition;
}
