/*
 * Shows a city list box beside a regional city editor and links the two through the inherited
 * BindControls once both controls exist. The designer method builds and places both controls and
 * leaves the editor disabled with no city. The constructor then sets the list's city limit and
 * makes the binding.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class RegionalCitiesManager : CityManager
{
    private IContainer components = null;
    private RegionalCityControl regionalCityControl1;
    private CityListbox cityListbox1;

    public RegionalCitiesManager()
    {
        this.InitializeComponent_1();
        // This runs after the designer call that passes 24, so 10 is the later of the two values
        // given to the list.
        cityListbox1.SetMaxCities(10);
        // Both fields stay null until InitializeComponent_1 has run, so the binding must come
        // after it.
        this.BindControls(cityListbox1, regionalCityControl1);
    }

    protected override void ApplySelection(IListSource listSource)
    {
        // Forwards the selection source straight to the list box as its change listener.
        cityListbox1.SetChangeListener(listSource);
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
        regionalCityControl1 = new RegionalCityControl();
        cityListbox1 = new CityListbox();
        base.SuspendLayout();

        regionalCityControl1.SetCity(null);
        regionalCityControl1.Enabled = false;
        regionalCityControl1.Location = new Point(0xf5, 0);
        regionalCityControl1.MaximumSize = new Size(0x106, 290);
        regionalCityControl1.MinimumSize = new Size(0x106, 290);
        regionalCityControl1.Name = "regionalCityControl1";
        regionalCityControl1.Size = new Size(0x106, 290);
        regionalCityControl1.TabIndex = 0;

        cityListbox1.Location = new Point(0, 20);
        cityListbox1.SetMaxCities(24);
        cityListbox1.Name = "cityListbox1";
        cityListbox1.Size = new Size(0xe0, 0xa7);
        cityListbox1.TabIndex = 1;

        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(cityListbox1);
        base.Controls.Add(regionalCityControl1);
        base.Name = "RegionalCitiesManager";
        base.Size = new Size(0x204, 0xc9);
        base.ResumeLayout(false);
    }
}
