/*
 * Extends the inherited city editor with State and NWS Zone boxes for a travel city. The
 * constructor registers patterns for the new boxes under each box's Name, sets the display-name
 * pattern and limit, and sends edits in both boxes to the inherited OnInputChanged handler.
 * LoadDisplayName and SaveDisplayName let the base class move its own data first, then copy the
 * zone and state between the boxes and CurrentCity.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TCFCityControl : DNCityControl
{      
    /// <summary>
    /// InitializeComponent_2 must run first, because the pattern keys and event wiring read the new
    /// text boxes.
    /// </summary>
    public TCFCityControl()
        : base()
    {            
        InitializeComponent_2();
        Validators.Add(this.tbZone.Name, CityControl.ThreeDigitPattern);
        Validators.Add(this.tbState.Name, CityControl.StatePattern);
        // Limits the display name to 14 characters and sets its pattern through the indexer,
        // replacing any pattern stored under that key.
        this.tbDisplayName.MaxLength = 14;
        this.tbZone.TextChanged += new EventHandler(this.OnInputChanged);
        this.tbState.TextChanged += new EventHandler(this.OnInputChanged);
        Validators[this.tbDisplayName.Name] = CityControl.CityNamePattern;
    }

    /// <summary>
    /// After the base save, writes the zone, state and display text onto CurrentCity.
    /// </summary>
    protected override void SaveDisplayName()
    {
        base.SaveDisplayName();
        CurrentCity.SetZoneId(this.tbZone.Text);
        CurrentCity.SetRegion(this.tbState.Text);
        CurrentCity.SetCityName(this.tbDisplayName.Text);
    }

    /// <summary>
    /// After the base load, fills the zone and state boxes from CurrentCity.
    /// </summary>
    protected override void LoadDisplayName()
    {
        base.LoadDisplayName();
        this.tbZone.Text = this.CurrentCity.GetZoneId();
        this.tbState.Text = this.CurrentCity.GetRegion();
    }

    #region Fields

    private IContainer components;

    private TextBox tbState;
    private TextBox tbZone;
    private Label label4;
    private Label label1;

    #endregion

    #region Generated Code

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the State box, which is upper-cased and limited to 2 characters, and the Zone box,
    /// limited to 3. Equal minimum and maximum sizes fix the control's size. Each SetChildIndex(…,
    /// 0) call moves a control to the front, so the last one called ends up frontmost.
    /// </summary>
    private void InitializeComponent_2()
    {
        this.tbState = new TextBox();
        this.tbZone = new TextBox();
        this.label4 = new Label();
        this.label1 = new Label();
        base.SuspendLayout();
        this.tbState.CharacterCasing = CharacterCasing.Upper;
        this.tbState.Location = new Point(80, 0x1a);
        this.tbState.MaxLength = 2;
        this.tbState.Name = "tbState";
        this.tbState.Size = new Size(100, 20);
        this.tbState.TabIndex = 1;
        this.tbZone.Location = new Point(80, 0x31);
        this.tbZone.MaxLength = 3;
        this.tbZone.Name = "tbZone";
        this.tbZone.Size = new Size(100, 20);
        this.tbZone.TabIndex = 2;
        this.label4.AutoSize = true;
        this.label4.Location = new Point(0x27, 0x1d);
        this.label4.Name = "label4";
        this.label4.Size = new Size(0x23, 13);
        this.label4.TabIndex = 5;
        this.label4.Text = "State:";
        this.label1.AutoSize = true;
        this.label1.Location = new Point(10, 0x34);
        this.label1.Name = "label1";
        this.label1.Size = new Size(0x40, 13);
        this.label1.TabIndex = 6;
        this.label1.Text = "NWS Zone:";
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.label1);
        base.Controls.Add(this.label4);
        base.Controls.Add(this.tbState);
        base.Controls.Add(this.tbZone);
        this.MaximumSize = new Size(0x105, 0x49);
        this.MinimumSize = new Size(0x105, 0x49);
        base.Name = "TCFCityControl";
        base.Size = new Size(0x105, 0x49);
        base.Controls.SetChildIndex(this.btnSave, 0);
        base.Controls.SetChildIndex(this.tbDisplayName, 0);
        base.Controls.SetChildIndex(this.label2, 0);
        base.Controls.SetChildIndex(this.tbZone, 0);
        base.Controls.SetChildIndex(this.tbState, 0);
        base.Controls.SetChildIndex(this.label4, 0);
        base.Controls.SetChildIndex(this.label1, 0);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    #endregion
}
