/*
 * Lets the user edit a primary and a backup LocationInfo with one shared LdlCityControl. The two
 * radio buttons choose which city is loaded into the editor. SetCities stores both cities and then
 * forces the editor to reload the primary. The change listener is simply passed through to the
 * editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class CCCitiesManager : UserControl
{
	private IContainer components;

	private LdlCityControl ccCityControl1;

	private RadioButton rbPrimary;

	private RadioButton rbBackup;

	private LocationInfo primaryCity;

	private LocationInfo backupCity;

	public CCCitiesManager()
	{
		InitializeComponent();
		// Both buttons share one handler. A switch unchecks one and checks the other, so the
		// handler runs twice and loads the city for whichever button is checked at that moment.
		rbBackup.CheckedChanged += new System.EventHandler(rbPrimary_CheckedChanged);
		rbPrimary.CheckedChanged += new System.EventHandler(rbPrimary_CheckedChanged);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ccCityControl1 = new LdlCityControl();
		rbPrimary = new System.Windows.Forms.RadioButton();
		rbBackup = new System.Windows.Forms.RadioButton();
		SuspendLayout();
		ccCityControl1.SetCity(null);
		ccCityControl1.Location = new System.Drawing.Point(0, 41);
		ccCityControl1.MaximumSize = new System.Drawing.Size(262, 116);
		ccCityControl1.MinimumSize = new System.Drawing.Size(262, 116);
		ccCityControl1.Name = "ccCityControl1";
		ccCityControl1.Size = new System.Drawing.Size(262, 116);
		ccCityControl1.TabIndex = 0;
		rbPrimary.AutoSize = true;
		rbPrimary.Checked = true;
		rbPrimary.Location = new System.Drawing.Point(90, 1);
		rbPrimary.Name = "rbPrimary";
		rbPrimary.Size = new System.Drawing.Size(78, 17);
		rbPrimary.TabIndex = 1;
		rbPrimary.TabStop = true;
		rbPrimary.Text = "Primary City";
		rbPrimary.UseVisualStyleBackColor = true;
		rbBackup.AutoSize = true;
		rbBackup.Location = new System.Drawing.Point(90, 19);
		rbBackup.Name = "rbBackup";
		rbBackup.Size = new System.Drawing.Size(81, 17);
		rbBackup.TabIndex = 1;
		rbBackup.Text = "Backup City";
		rbBackup.UseVisualStyleBackColor = true;
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(rbBackup);
		Controls.Add(rbPrimary);
		Controls.Add(ccCityControl1);
		Name = "CCCitiesManager";
		Size = new System.Drawing.Size(264, 161);
		ResumeLayout(false);
		PerformLayout();
	}

	private void rbPrimary_CheckedChanged(object sender, System.EventArgs e)
	{
		ccCityControl1.SetCity((!rbPrimary.Checked) ? backupCity : primaryCity);
	}

	public IListSource GetChangeListener()
	{
		return ccCityControl1.GetChangeListener();
	}

	public void SetChangeListener(IListSource listener)
	{
		ccCityControl1.SetChangeListener(listener);
	}

	public void SetCities(LocationInfo primary, LocationInfo backup)
	{
		primaryCity = primary;
		backupCity = backup;
		// Checking the backup first and then the primary makes sure CheckedChanged fires even when
		// the primary was already checked. Setting Checked to a value it already has raises no
		// event, so the editor would otherwise keep showing the old city.
		rbBackup.Checked = true;
		rbPrimary.Checked = true;
	}
}
