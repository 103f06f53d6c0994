/*
 * Extends the display-name editor with a box for a station id, registered in the same validator
 * table and wired to the same change handler as the inherited inputs. LoadDisplayName and
 * SaveDisplayName call the base first, so on every load and save the display name is handled
 * before the station id.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Latest Observations city editor: adds the four-character ASOS station id below the display
/// name.
/// </summary>
internal class LOCityControl : DNCityControl
{
	private IContainer components;

	protected TextBox tbASOS;

	protected Label label3;

	public LOCityControl()
	{
		InitializeComponent_2();
		// Without this entry an enabled tbASOS makes ValidateInputs throw KeyNotFoundException.
		Validators.Add(tbASOS.Name, CityControl.FourCharacterCodePattern);
		// Edits to the station id go through the same OnInputChanged handler as the display name.
		tbASOS.TextChanged += new System.EventHandler(OnInputChanged);
	}

	protected override void LoadDisplayName()
	{
		base.LoadDisplayName();
		// Each load overwrites the box with the current city's stored id, discarding unsaved
		// edits.
		tbASOS.Text = CurrentCity.GetStationId();
	}

	protected override void SaveDisplayName()
	{
		base.SaveDisplayName();
		CurrentCity.SetStationId(tbASOS.Text);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent_2()
	{
		label3 = new System.Windows.Forms.Label();
		tbASOS = new System.Windows.Forms.TextBox();
		SuspendLayout();
		label3.AutoSize = true;
		label3.Location = new System.Drawing.Point(21, 29);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(53, 13);
		label3.TabIndex = 6;
		label3.Text = "ASOS ID:";
		// Upper casing and MaxLength 4 fit FourCharacterCodePattern.
		tbASOS.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
		tbASOS.Location = new System.Drawing.Point(80, 26);
		tbASOS.MaxLength = 4;
		tbASOS.Name = "tbASOS";
		tbASOS.Size = new System.Drawing.Size(100, 20);
		// TabIndex 1 puts this box right after tbDisplayName, whose TabIndex is 0.
		tbASOS.TabIndex = 1;
		Controls.Add(tbASOS);
		Controls.Add(label3);
		Name = "LOCityControl";
		// Height grows from the base's 28 to 50 to fit the second row at y 26.
		Size = new System.Drawing.Size(262, 50);
		// Each SetChildIndex(…, 0) moves a control to the front, so the last call wins: the final
		// front-to-back order is tbASOS, label3, label2, tbDisplayName, btnSave.
		base.Controls.SetChildIndex(btnSave, 0);
		base.Controls.SetChildIndex(tbDisplayName, 0);
		base.Controls.SetChildIndex(label2, 0);
		base.Controls.SetChildIndex(label3, 0);
		base.Controls.SetChildIndex(tbASOS, 0);
		ResumeLayout(false);
		PerformLayout();
	}
}
