/*
 * Extends the city/state editor with an LDL name box at the top. Its text is validated by
 * LdlNamePattern, so it may be left blank, and it is copied to and from CurrentCity after the
 * inherited fields. The inherited controls are shifted down, renumbered in tab order and
 * re-stacked to make room. The control grows to a fixed 262 by 116, the size CCCitiesManager
 * reserves for it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class LdlCityControl : CCCityControl
{
	private IContainer components;

	private Label label1;

	private TextBox tbLDL;

	public LdlCityControl()
	{
		InitializeComponent_4();
		// The key must equal tbLDL.Name so that ValidateInputs finds this regex. Because the
		// pattern allows empty text, a blank LDL name does not disable Save.
		Validators.Add(tbLDL.Name, CityControl.LdlNamePattern);
		tbLDL.TextChanged += new System.EventHandler(OnInputChanged);
	}

	protected override void LoadDisplayName()
	{
		base.LoadDisplayName();
		// Runs after the base fields are loaded. It reads GetStoredForecastName, while saving
		// writes through SetForecastName.
		tbLDL.Text = CurrentCity.GetStoredForecastName();
	}

	protected override void SaveDisplayName()
	{
		base.SaveDisplayName();
		// The LDL box is written last, after the display, city and state values.
		CurrentCity.SetForecastName(tbLDL.Text);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent_4()
	{
		label1 = new System.Windows.Forms.Label();
		tbLDL = new System.Windows.Forms.TextBox();
		SuspendLayout();
		// The inherited boxes move down about 21 pixels to make space for tbLDL at y=3. Tab order
		// becomes tbLDL 0, display name 1, tbASOS 2, city 3, state 4.
		tbCity.Location = new System.Drawing.Point(80, 70);
		tbCity.TabIndex = 3;
		tbState.Location = new System.Drawing.Point(80, 93);
		tbState.TabIndex = 4;
		lblCity.Location = new System.Drawing.Point(47, 73);
		lblState.Location = new System.Drawing.Point(39, 96);
		tbASOS.Location = new System.Drawing.Point(80, 47);
		tbASOS.TabIndex = 2;
		label3.Location = new System.Drawing.Point(21, 50);
		label2.Location = new System.Drawing.Point(1, 28);
		tbDisplayName.Location = new System.Drawing.Point(80, 25);
		tbDisplayName.MaxLength = 18;
		tbDisplayName.TabIndex = 1;
		btnSave.Location = new System.Drawing.Point(202, 2);
		label1.Location = new System.Drawing.Point(-3, 6);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(77, 23);
		label1.TabIndex = 10;
		label1.Text = "LDL name:";
		label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
		tbLDL.Location = new System.Drawing.Point(80, 3);
		// This uses the same 18-character limit as the display name box.
		tbLDL.MaxLength = 18;
		tbLDL.Name = "tbLDL";
		tbLDL.Size = new System.Drawing.Size(100, 20);
		tbLDL.TabIndex = 0;
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(tbLDL);
		Controls.Add(label1);
		// The height goes from 96 to 116 to fit the extra row, and the minimum and maximum sizes
		// lock it there.
		MaximumSize = new System.Drawing.Size(262, 116);
		MinimumSize = new System.Drawing.Size(262, 116);
		Name = "CCCityControl";
		Size = new System.Drawing.Size(262, 116);
		// Each call moves a control to index 0, so the final order runs from tbCity first down to
		// label1 last, the reverse of these calls.
		base.Controls.SetChildIndex(label1, 0);
		base.Controls.SetChildIndex(tbLDL, 0);
		base.Controls.SetChildIndex(btnSave, 0);
		base.Controls.SetChildIndex(tbDisplayName, 0);
		base.Controls.SetChildIndex(label2, 0);
		base.Controls.SetChildIndex(tbASOS, 0);
		base.Controls.SetChildIndex(label3, 0);
		base.Controls.SetChildIndex(lblState, 0);
		base.Controls.SetChildIndex(tbState, 0);
		base.Controls.SetChildIndex(lblCity, 0);
		base.Controls.SetChildIndex(tbCity, 0);
		ResumeLayout(false);
		PerformLayout();
	}
}
