using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Adds the display name row. The display name is the city's alternate name, so it may be left
/// blank, and then the city name is shown.
/// </summary>
internal class DNCityControl : CityControl
{
	private IContainer components;

	protected TextBox tbDisplayName;

	protected Label label2;

	public DNCityControl()
	{
		InitializeComponent_1();
		// Subclasses may replace this entry after the base constructor has run.
		Validators.Add(tbDisplayName.Name, CityControl.LdlNamePattern);
		tbDisplayName.TextChanged += new System.EventHandler(OnInputChanged);
	}

	protected override void LoadDisplayName()
	{
		base.LoadDisplayName();
		tbDisplayName.Text = CurrentCity.GetStoredAlternateName();
	}

	protected override void SaveDisplayName()
	{
		base.SaveDisplayName();
		CurrentCity.SetAlternateName(tbDisplayName.Text);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent_1()
	{
		label2 = new System.Windows.Forms.Label();
		tbDisplayName = new System.Windows.Forms.TextBox();
		SuspendLayout();
		label2.AutoSize = true;
		label2.Location = new System.Drawing.Point(1, 6);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(73, 13);
		label2.TabIndex = 5;
		label2.Text = "Display name:";
		tbDisplayName.Location = new System.Drawing.Point(80, 3);
		tbDisplayName.Name = "tbDisplayName";
		tbDisplayName.Size = new System.Drawing.Size(100, 20);
		tbDisplayName.TabIndex = 0;
		// No AutoScale settings at this level or in LOCityControl: setting them again makes Mono
		// scale the inherited controls once more.
		Controls.Add(tbDisplayName);
		Controls.Add(label2);
		Name = "DNCityControl";
		Size = new System.Drawing.Size(261, 28);
		base.Controls.SetChildIndex(btnSave, 0);
		base.Controls.SetChildIndex(label2, 0);
		base.Controls.SetChildIndex(tbDisplayName, 0);
		ResumeLayout(false);
		PerformLayout();
	}
}
