/*
 * Pairs a travel-city list box with a TCFCityControl editor. The base class links them through
 * BindControls, and ApplySelection hands a reloadable source to the list box as its change
 * listener.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class TCFCityManager : CityManager
{       
    public TCFCityManager()
        : base()
    {
        // The child controls must exist before BindControls receives them.
        InitializeComponent_1();            
        this.BindControls(this.lotcfCityListbox1, this.tcfCityControl1);
    }

    /// <summary>
    /// Passes the source to the list box through SetChangeListener.
    /// </summary>
    protected override void ApplySelection(IListSource source)
    {
        lotcfCityListbox1.SetChangeListener(source);
    }


    #region Fields

    private IContainer components;
    private TCFCityControl tcfCityControl1;
    private LOTCFCityListbox lotcfCityListbox1;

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
    /// Starts the editor with no city and fixes its size by setting equal minimum and maximum
    /// sizes.
    /// </summary>
    private void InitializeComponent_1()
    {
        this.tcfCityControl1 = new TCFCityControl();
        this.lotcfCityListbox1 = new LOTCFCityListbox();
        base.SuspendLayout();
        this.tcfCityControl1.SetCity(null);
        this.tcfCityControl1.Location = new Point(0xe0, 0x2f);
        this.tcfCityControl1.MaximumSize = new Size(0x105, 0x49);
        this.tcfCityControl1.MinimumSize = new Size(0x105, 0x49);
        this.tcfCityControl1.Name = "tcfCityControl1";
        this.tcfCityControl1.Size = new Size(0x105, 0x49);
        this.tcfCityControl1.TabIndex = 0;
        this.lotcfCityListbox1.Location = new Point(0, 0);
        this.lotcfCityListbox1.Name = "lotcfCityListbox1";
        this.lotcfCityListbox1.Size = new Size(0xe0, 0xa5);
        this.lotcfCityListbox1.TabIndex = 1;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.lotcfCityListbox1);
        base.Controls.Add(this.tcfCityControl1);
        base.Name = "TCFCityManager";
        base.Size = new Size(0x1e5, 0xa7);
        base.ResumeLayout(false);
    }

    #endregion
}
