/*
 * Adds a city-name box and a two-letter state box to the inherited city editor. It registers a
 * regex for each box under the box's Name and copies both values to and from CurrentCity around
 * the inherited load and save steps. Typing in either box goes through OnInputChanged, which
 * revalidates every enabled box and enables or disables Save.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal class CCCityControl : LOCityControl
{
	private IContainer components;

	protected TextBox tbCity;

	protected TextBox tbState;

	protected Label lblCity;

	protected Label lblState;

	public CCCityControl()
	{
		InitializeComponent_3();
		// ValidateInputs looks up each enabled TextBox by its Name in Validators, so every text
		// box needs an entry here. Renaming a box without updating this key breaks validation.
		Validators.Add(tbCity.Name, CityControl.CityNamePattern);
		Validators.Add(tbState.Name, CityControl.StatePattern);
		tbCity.TextChanged += new System.EventHandler(OnInputChanged);
		// Both boxes raise OnInputChanged on every edit, so Save is only enabled while the city
		// name and the state both match their patterns.
		tbState.TextChanged += new System.EventHandler(OnInputChanged);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent_3()
	{
		lblCity = new Label();
		tbCity = new TextBox();
		lblState = new Label();
		tbState = new TextBox();
		SuspendLayout();
		lblCity.AutoSize = true;
		lblCity.Location = new System.Drawing.Point(47, 52);
		lblCity.Name = "lblCity";
		lblCity.Size = new System.Drawing.Size(27, 13);
		lblCity.TabIndex = 4;
		lblCity.Text = "City:";
		tbCity.Location = new System.Drawing.Point(80, 49);
		tbCity.MaxLength = 32;
		tbCity.Name = "tbCity";
		tbCity.Size = new System.Drawing.Size(100, 20);
		tbCity.TabIndex = 2;
		lblState.AutoSize = true;
		lblState.Location = new System.Drawing.Point(39, 75);
		lblState.Name = "lblState";
		lblState.Size = new System.Drawing.Size(35, 13);
		lblState.TabIndex = 4;
		lblState.Text = "State:";
		// Typed letters are upper-cased and the length is capped at two. StatePattern ignores
		// case, so "tx" would also pass, but the box stores "TX".
		tbState.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
		tbState.Location = new System.Drawing.Point(80, 72);
		tbState.MaxLength = 2;
		tbState.Name = "tbState";
		tbState.Size = new System.Drawing.Size(100, 20);
		tbState.TabIndex = 3;
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(tbCity);
		Controls.Add(lblCity);
		Controls.Add(tbState);
		Controls.Add(lblState);
		MaximumSize = new System.Drawing.Size(262, 96);
		MinimumSize = new System.Drawing.Size(262, 96);
		Name = "CCCityControl";
		Size = new System.Drawing.Size(262, 96);
		// Each call moves a control to index 0, so the last one moved ends up first. The final
		// order is tbCity, lblCity, tbState, lblState, followed by the inherited controls.
		base.Controls.SetChildIndex(lblState, 0);
		base.Controls.SetChildIndex(tbState, 0);
		base.Controls.SetChildIndex(lblCity, 0);
		base.Controls.SetChildIndex(tbCity, 0);
		ResumeLayout(false);
		PerformLayout();
	}

	protected override void SaveDisplayName()
	{
		// The base class's fields are saved first. Then the city name and region are copied from
		// the boxes, overwriting whatever CurrentCity held.
		base.SaveDisplayName();
		CurrentCity.SetCityName(tbCity.Text);
		CurrentCity.SetRegion(tbState.Text);
	}

	protected override void LoadDisplayName()
	{
		base.LoadDisplayName();
		// CurrentCity is dereferenced without a null check, so this must only run while a city is
		// set.
		tbCity.Text = CurrentCity.GetCityName();
		tbState.Text = CurrentCity.GetRegion();
	}
}
