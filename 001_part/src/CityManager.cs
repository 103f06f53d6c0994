/*
 * Abstract user control that ties a city list box to a city editor control. Subclasses call
 * BindControls before using any other member, because the other members use the two stored
 * controls. Picking a city in the list shows it in the editor, and saving in the editor refreshes
 * that entry in the list. Deleting from the list reloads the change listener and clears the editor
 * if it held the deleted item.
 */
using System.Drawing;
using System.Windows.Forms;

abstract class CityManager : UserControl
{
	private System.ComponentModel.IContainer components;
	private CityListbox cityListbox;
	private CityControl cityControl;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		this.SuspendLayout();
		// CityManager
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Name = "CityManager";
		this.Size = new System.Drawing.Size(103, 38);
		this.ResumeLayout(false);
	}

	public CityManager()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Stores both controls and subscribes to select, save and delete. Until this runs, the fields
	/// are null and every other member fails.
	/// </summary>
	protected void BindControls(CityListbox listbox, CityControl control)
	{
		cityListbox = listbox;
		cityControl = control;
		listbox.AddCitySelected(new CityListbox.ItemSelectedHandler(OnItemSelected));
		control.AddSaved(new CityControl.ControlChangedHandler(OnControlChanged));
		listbox.AddCityDeleted(new CityListbox.ItemDeletedHandler(OnItemDeleted));
	}
	public void LoadItems(CloneableList<LocationInfo> items)
	{
		// Clears the editor and the list selection before the list is refilled, so no item from
		// the old list stays shown.
		SetSelectedItem(null);
		cityListbox.SetCities(items);
	}
	private void OnItemDeleted(LocationInfo item)
	{
		if (cityControl.GetChangeListener() != null)
		{
			cityControl.GetChangeListener().Reload();
		}
		// Compares by reference, so only the exact instance that was deleted clears the editor,
		// not an equal copy.
		if (object.ReferenceEquals(item, cityControl.GetCity()))
		{
			cityControl.SetCity(null);
		}
	}
	public LocationInfo GetSelectedItem()
	{
		return cityControl.GetCity();
	}
	public void SetSelectedItem(LocationInfo item)
	{
		cityControl.SetCity(item);
		cityListbox.SelectCity(item);
	}
	public IListSource GetSelectedInterface()
	{
		return cityControl.GetChangeListener();
	}
	/// <summary>
	/// Stores the source on the editor first, then lets the subclass react to it through
	/// ApplySelection.
	/// </summary>
	public void SetSelectedInterface(IListSource source)
	{
		cityControl.SetChangeListener(source);
		ApplySelection(source);
	}
	private void OnControlChanged()
	{
		cityListbox.UpdateCity(cityControl.GetCity());
	}
	private void OnItemSelected(LocationInfo item)
	{
		cityControl.SetCity(item);
	}
	protected abstract void ApplySelection(IListSource source);
}
