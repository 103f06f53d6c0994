/*
 * Extends the inherited city editor with an NWS zone, an International check box and latitude and
 * longitude boxes, and stores them on the current city along with the base fields. The check box
 * switches between two field sets: domestic (city, state, zone) and international (latitude,
 * longitude). It enables one set, disables the other and blanks the set it turns off. Each new
 * text box is registered with a validation pattern keyed by its control name and reports its edits
 * through the inherited OnInputChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class RegionalCityControl : CCCityControl
{
    private IContainer components = null;
    private Label lblNWS;
    private TextBox tbZone;
    private CheckBox cbIntl;
    private Label lblLat;
    private TextBox tbLat;
    private Label lblLong;
    private TextBox tbLong;
    private Label lblW;
    private Label lblN;

    public RegionalCityControl()
    {
        this.InitializeComponent_4();
        // Validators are keyed by the control's Name, and InitializeComponent_4 sets those names,
        // so it has to run before these calls.
        Validators.Add(tbZone.Name, ThreeDigitPattern);
        Validators.Add(tbLong.Name, LongitudePattern);
        Validators.Add(tbLat.Name, LatitudePattern);
        // Edits in the three new boxes go through the same inherited handler as the base fields.
        tbZone.TextChanged += new EventHandler(OnInputChanged);
        tbLat.TextChanged += new EventHandler(OnInputChanged);
        tbLong.TextChanged += new EventHandler(OnInputChanged);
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
        lblNWS = new Label();
        tbZone = new TextBox();
        cbIntl = new CheckBox();
        lblLat = new Label();
        tbLat = new TextBox();
        lblLong = new Label();
        tbLong = new TextBox();
        lblW = new Label();
        lblN = new Label();
        base.SuspendLayout();

        // lblNWS
        lblNWS.AutoSize = true;
        lblNWS.Location = new Point(10, 0x62);
        lblNWS.Name = "lblNWS";
        lblNWS.Size = new Size(0x40, 13);
        lblNWS.TabIndex = 6;
        lblNWS.Text = "NWS Zone:";

        // tbZone
        tbZone.Location = new Point(80, 0x5f);
        tbZone.MaxLength = 3;
        tbZone.Name = "tbZone";
        tbZone.Size = new Size(100, 20);
        tbZone.TabIndex = 4;

        // cbIntl
        cbIntl.AutoSize = true;
        cbIntl.Location = new Point(10, 0x7d);
        cbIntl.Name = "cbIntl";
        cbIntl.RightToLeft = RightToLeft.Yes;
        cbIntl.Size = new Size(0x54, 0x11);
        cbIntl.TabIndex = 5;
        cbIntl.Text = "International";
        cbIntl.UseVisualStyleBackColor = true;
        cbIntl.CheckedChanged += new EventHandler(cbIntl_CheckedChanged);

        // lblLat
        lblLat.AutoSize = true;
        // The latitude and longitude controls start disabled because the check box starts
        // unchecked, which is the domestic state the handler would also produce.
        lblLat.Enabled = false;
        lblLat.Location = new Point(0x1a, 0x9c);
        lblLat.Name = "lblLat";
        lblLat.Size = new Size(0x30, 13);
        lblLat.TabIndex = 6;
        lblLat.Text = "Latitude:";

        // tbLat
        tbLat.Enabled = false;
        tbLat.Location = new Point(80, 0x99);
        tbLat.MaxLength = 6;
        tbLat.Name = "tbLat";
        tbLat.Size = new Size(100, 20);
        tbLat.TabIndex = 6;

        // lblLong
        lblLong.AutoSize = true;
        lblLong.Enabled = false;
        lblLong.Location = new Point(0x11, 0xb3);
        lblLong.Name = "lblLong";
        lblLong.Size = new Size(0x39, 13);
        lblLong.TabIndex = 6;
        lblLong.Text = "Longitude:";

        // tbLong
        tbLong.Enabled = false;
        tbLong.Location = new Point(80, 0xb0);
        tbLong.MaxLength = 6;
        tbLong.Name = "tbLong";
        tbLong.Size = new Size(100, 20);
        tbLong.TabIndex = 7;

        // lblW
        lblW.AutoSize = true;
        lblW.Enabled = false;
        lblW.Location = new Point(0xba, 0xb3);
        lblW.Name = "lblW";
        lblW.Size = new Size(0x12, 13);
        lblW.TabIndex = 8;
        lblW.Text = "W";

        // lblN
        lblN.AutoSize = true;
        lblN.Enabled = false;
        lblN.Location = new Point(0xba, 0x9c);
        lblN.Name = "lblN";
        lblN.Size = new Size(15, 13);
        lblN.TabIndex = 8;
        lblN.Text = "N";

        // RegionalCityControl
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(lblN);
        base.Controls.Add(lblW);
        base.Controls.Add(cbIntl);
        base.Controls.Add(tbLong);
        base.Controls.Add(lblLong);
        base.Controls.Add(tbLat);
        base.Controls.Add(lblLat);
        base.Controls.Add(tbZone);
        base.Controls.Add(lblNWS);
        base.MaximumSize = new Size(0x106, 200);
        base.MinimumSize = new Size(0x106, 200);
        base.Name = "RegionalCityControl";
        base.Size = new Size(0x106, 200);
        // Each SetChildIndex(…, 0) moves its control to the front of the z-order, so after this
        // run the last one, lblN, is frontmost and the inherited fields sit behind the new ones.
        base.Controls.SetChildIndex(tbDisplayName, 0);
        base.Controls.SetChildIndex(label2, 0);
        base.Controls.SetChildIndex(tbASOS, 0);
        base.Controls.SetChildIndex(label3, 0);
        base.Controls.SetChildIndex(btnSave, 0);
        base.Controls.SetChildIndex(lblState, 0);
        base.Controls.SetChildIndex(tbState, 0);
        base.Controls.SetChildIndex(lblCity, 0);
        base.Controls.SetChildIndex(tbCity, 0);
        base.Controls.SetChildIndex(lblNWS, 0);
        base.Controls.SetChildIndex(tbZone, 0);
        base.Controls.SetChildIndex(lblLat, 0);
        base.Controls.SetChildIndex(tbLat, 0);
        base.Controls.SetChildIndex(lblLong, 0);
        base.Controls.SetChildIndex(tbLong, 0);
        base.Controls.SetChildIndex(cbIntl, 0);
        base.Controls.SetChildIndex(lblW, 0);
        base.Controls.SetChildIndex(lblN, 0);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    protected override void SaveDisplayName()
    {
        // The base fields are saved first. All four regional values are then written whatever the
        // mode, so the inactive set is stored as whatever text its disabled boxes hold.
        base.SaveDisplayName();
        CurrentCity.SetZone(tbZone.Text);
        CurrentCity.SetInternational(cbIntl.Checked);
        CurrentCity.SetLatitude(tbLat.Text);
        CurrentCity.SetLongitude(tbLong.Text);
    }

    protected override void LoadDisplayName()
    {
        base.LoadDisplayName();
        // The check box is set before the text boxes so that, if its value changes, its handler
        // blanks the inactive set first and the zone, latitude and longitude loaded next are not
        // wiped. When the box turns on, that handler also blanks the city and state the base load
        // just filled. If the value does not change, CheckedChanged does not fire and nothing is
        // blanked.
        cbIntl.Checked = CurrentCity.IsInternational();
        tbZone.Text = CurrentCity.GetZone();
        tbLong.Text = CurrentCity.GetLongitude();
        tbLat.Text = CurrentCity.GetLatitude();
    }

    private void cbIntl_CheckedChanged(object sender, EventArgs e)
    {
        // The domestic controls follow the inverse of the check box and the coordinate controls
        // follow it directly, so exactly one set is enabled at a time.
        lblNWS.Enabled = lblCity.Enabled = lblState.Enabled = tbCity.Enabled = tbState.Enabled = tbZone.Enabled = !cbIntl.Checked;
        lblLong.Enabled = lblLat.Enabled = tbLong.Enabled = tbLat.Enabled = lblN.Enabled = lblW.Enabled = cbIntl.Checked;
        // Blanks the set just disabled. Checking the box empties zone, city and state, and
        // unchecking it empties latitude and longitude, so a later save stores empty values for
        // the unused set.
        if (cbIntl.Checked)
        {
            tbZone.Text = tbCity.Text = tbState.Text = string.Empty;
        }
        else
        {
            tbLong.Text = tbLat.Text = string.Empty;
        }
    }
}
