using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// City list for Latest Observations and travel cities. These cities are shown by their alternate
/// name, the name their editors change.
/// </summary>
internal sealed class LOTCFCityListbox : CityListbox
{
	private IContainer components;

	public LOTCFCityListbox()
	{
		InitializeComponent_1();
	}

	protected override void AddCityToList(LocationInfo city)
	{
		lbCities.Items.Add(city.GetAlternateName());
	}

	protected override void InsertCityAtTop(LocationInfo city)
	{
		lbCities.Items.Insert(0, city.GetAlternateName());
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
		SuspendLayout();
		Name = "LOTCFCityListbox";
		Size = new System.Drawing.Size(224, 165);
		ResumeLayout(false);
	}
}
