/*
 * Builds a scrolling travel-cities table: a title row, a column header row, then one row per
 * forecast slot that has data. Rows stack 60 px apart, and each update moves them all by the
 * scroll velocity. By day the columns read HI then LOW, by night LOW then HI. Each row's values
 * are right-aligned under their headers by measuring text widths. Two fading bands go into the
 * layers behind the banner bar.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

internal sealed class TravelCitiesScreen : TravelPanelBase
{
	public TravelCitiesScreen() : base("Travel Cities", "Forecast")
	{
		this.ShowIcons = false;
		this.MaxMissing = ForecastSlots.Count;
		this.linesVisible = true;
		// ScrollVelocity is static, so this value is shared by every TravelPanelBase.
		TravelPanelBase.ScrollVelocity = new Vector2(0f, -40f);
		this.bannerBar.SetVisible(false);
		this.linePositions[0] = new Vector2(167f, 24f);
		this.linePositions[1] = new Vector2(168f, 52f);
		this.lineOpacity[0] = 1.5176923f;
		this.lineOpacity[1] = 0.96000004f;
		this.HeaderBand = new FadingBox(new Rectangle(0, 0, 640, 111), this.bannerBar.GetColor());
		this.FooterBand = new FadingBox(new Rectangle(0, 111, 640, 289), DrawHelper.BandBlue);
		this.layers.AddBefore(this.layers.Find(this.bannerBar), this.HeaderBand);
		// Resulting layer order is footer band, header band, then banner bar.
		this.layers.AddBefore(this.layers.Find(this.HeaderBand), this.FooterBand);
	}

	public override void LoadContent(ContentManager content)
	{
		base.LoadContent(content);
		base.LoadConditions(ForecastSlots, content);
		string text2;
		string text;
		int num;
		float scale;
		float scale2;
		int num2;
		if (base.IsDaytime)
		{
			text2 = "HI";
			scale = -1f;
			num = 170;
			text = "LOW";
			scale2 = -0.33333334f;
			num2 = 216;
		}
		else
		{
			scale = -0.6666667f;
			text2 = "LOW";
			num = 154;
			text = "HI";
			scale2 = 0f;
			num2 = 231;
		}
		LinkedListNode<ScreenElement> linkedListNode = this.layers.Find(this.FooterBand);
		ThreeLineLabel label = new ScoreRow(new Vector2(90f, 399f), "TRAVEL CITIES FORECAST", string.Empty, string.Empty, string.Empty, "Star4000LargeMonoA", -0.4090909f, 0f, 0f, 0f, 0, 0);
		label.LoadContent(content);
		base.Rows.Add(label);
		// Every row is added directly after the footer node, so each newer row sits before the
		// older ones in the layer list.
		this.layers.AddAfter(linkedListNode, label);
		label = new ScoreRow(new Vector2(70f, 538f), "CITY", "WEATHER", text2, text, scale, scale2, num, num2);
		label.LoadContent(content);
		base.Rows.Add(label);
		this.layers.AddAfter(linkedListNode, label);
		SpriteFont spriteFont = label.GetFont();
		// These are the right edges of the two headers; a day "HI" at x 170 measuring 20 px gives
		// 190, and a 30 px value then starts at 160.
		int num3 = num + (int)DrawHelper.MeasureWidth(text2, spriteFont, scale);
		int num4 = num2 + (int)DrawHelper.MeasureWidth(text, spriteFont, scale2);
		for (int i = 0; i < ForecastSlots.Count; i++)
		{
			if (this.Conditions[i] != null)
			{
				// By day the first column shows the key and the second the title; at night they
				// swap to match the headers.
				text2 = (base.IsDaytime ? this.Conditions[i].GetKey() : this.Conditions[i].GetTitle());
				text = (base.IsDaytime ? this.Conditions[i].GetTitle() : this.Conditions[i].GetKey());
				num = num3 - (int)DrawHelper.MeasureWidth(text2, spriteFont, scale);
				num2 = num4 - (int)DrawHelper.MeasureWidth(text, spriteFont, scale2);
				// Each row goes 60 px below the previous label, so the first data row lands at Y
				// 598; slots with null conditions leave no gap.
				label = new ScoreRow(new Vector2(70f, label.GetPosition().Y + 60f), ForecastSlots[i].GetName().ToUpperInvariant(), this.Conditions[i].GetNote(), text2, text, scale, scale2, num, num2);
				base.Rows.Add(label);
				label.LoadContent(content);
				this.layers.AddAfter(linkedListNode, label);
			}
		}
	}

	public override void Update(double elapsed)
	{
		base.Update(elapsed);
		// An elapsed of 0.5 with velocity (0, -40) moves every row up 20 px.
		Vector2 vector = (float)elapsed * TravelPanelBase.ScrollVelocity;
		foreach (ThreeLineLabel row in base.Rows)
		{
			row.SetPosition(row.GetPosition() + vector);
		}
	}
}
