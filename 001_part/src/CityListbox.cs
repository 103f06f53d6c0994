/*
 * Keeps a CloneableList of LocationInfo and a ListBox of their display names aligned index by
 * index, so Cities[i] is always shown at lbCities.Items[i]. Every change edits both sides
 * together: sort and rebuild, delete the selected entry, or insert a new city at the top.
 * Selection changes, double-clicks and deletions are reported through three callback lists.
 * maxCities limits when New City is enabled.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

internal class CityListbox : UserControl
{
	public delegate void ItemDeletedHandler(LocationInfo city);

	public delegate void ItemSelectedHandler(LocationInfo city);

	public delegate void SelectionChangedHandler();

	protected CloneableList<LocationInfo> Cities;

	protected IListSource changeListener;

	private ItemSelectedHandler citySelected;

	private SelectionChangedHandler selectionChanged;

	private ItemDeletedHandler cityDeleted;

	private IContainer components;

	private Button btnNew;

	private Button btnDelete;

	protected ListBox lbCities;

	/// <summary>
	/// maxCities is only compared against Cities.Count in SetCities and after New City. Changing it
	/// with SetMaxCities does not update the button until one of those runs.
	/// </summary>
	private int maxCities = 24;

	public CityListbox()
	{
		InitializeComponent();
		Cities = new CloneableList<LocationInfo>();
		lbCities.Click += new System.EventHandler(lbCities_Click);
		lbCities.DoubleClick += new System.EventHandler(lbCities_DoubleClick);
		lbCities.SelectedIndexChanged += new System.EventHandler(lbCities_SelectedIndexChanged);
	}

	public void AddCitySelected(ItemSelectedHandler handler)
	{
		ItemSelectedHandler current = citySelected;
		ItemSelectedHandler original;
		do
		{
			original = current;
			ItemSelectedHandler value = (ItemSelectedHandler)System.Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref citySelected, value, original);
		}
		while (current != original);
	}

	public void RemoveCitySelected(ItemSelectedHandler handler)
	{
		ItemSelectedHandler current = citySelected;
		ItemSelectedHandler original;
		do
		{
			original = current;
			ItemSelectedHandler value = (ItemSelectedHandler)System.Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref citySelected, value, original);
		}
		while (current != original);
	}

	protected virtual void OnCitySelected(LocationInfo city)
	{
		if (citySelected != null)
		{
			citySelected(city);
		}
	}

	public void AddSelectionChanged(SelectionChangedHandler handler)
	{
		SelectionChangedHandler current = selectionChanged;
		SelectionChangedHandler original;
		do
		{
			original = current;
			SelectionChangedHandler value = (SelectionChangedHandler)System.Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref selectionChanged, value, original);
		}
		while (current != original);
	}

	public void RemoveSelectionChanged(SelectionChangedHandler handler)
	{
		SelectionChangedHandler current = selectionChanged;
		SelectionChangedHandler original;
		do
		{
			original = current;
			SelectionChangedHandler value = (SelectionChangedHandler)System.Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref selectionChanged, value, original);
		}
		while (current != original);
	}

	protected virtual void OnSelectionChanged()
	{
		if (selectionChanged != null)
		{
			selectionChanged();
		}
	}

	public void AddCityDeleted(ItemDeletedHandler handler)
	{
		ItemDeletedHandler current = cityDeleted;
		ItemDeletedHandler original;
		do
		{
			original = current;
			ItemDeletedHandler value = (ItemDeletedHandler)System.Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref cityDeleted, value, original);
		}
		while (current != original);
	}

	public void RemoveCityDeleted(ItemDeletedHandler handler)
	{
		ItemDeletedHandler current = cityDeleted;
		ItemDeletedHandler original;
		do
		{
			original = current;
			ItemDeletedHandler value = (ItemDeletedHandler)System.Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref cityDeleted, value, original);
		}
		while (current != original);
	}

	protected virtual void OnCityDeleted(LocationInfo city)
	{
		if (cityDeleted != null)
		{
			cityDeleted(city);
		}
	}

	private void lbCities_SelectedIndexChanged(object sender, EventArgs e)
	{
		OnSelectionChanged();
		btnDelete.Enabled = HasSelection();
	}

	private void lbCities_DoubleClick(object sender, EventArgs e)
	{
		if (HasSelection())
		{
			// A double-click on an empty area with no selection raises nothing.
			OnCitySelected(GetSelectedCity());
		}
	}

	private void lbCities_Click(object sender, EventArgs e)
	{
		btnDelete.Enabled = HasSelection();
	}

	public bool HasSelection()
	{
		return lbCities.SelectedIndex > -1;
	}

	public IListSource GetChangeListener()
	{
		return changeListener;
	}

	public void SetChangeListener(IListSource listener)
	{
		changeListener = listener;
	}

	public int GetMaxCities()
	{
		return maxCities;
	}

	public void SetMaxCities(int value)
	{
		maxCities = value;
	}

	public void SetCities(CloneableList<LocationInfo> cities)
	{
		// The caller's list is stored and changed in place by sorting, insertion and deletion.
		// With the default limit, a list of 24 cities disables New City.
		Cities = cities;
		btnDelete.Enabled = false;
		btnNew.Enabled = Cities.Count < maxCities;
		RefreshList();
	}

	public virtual void UpdateCity(LocationInfo city)
	{
		// The city must already be in Cities. Its item text is replaced and then the list is
		// sorted and rebuilt, so the renamed city can move to a new position.
		lbCities.Items[Cities.IndexOf(city)] = city.GetDisplayName();
		RefreshList();
	}

	public LocationInfo GetSelectedCity()
	{
		if (HasSelection() && Cities.Count > 0)
		{
			// The selected index is used directly on Cities, which only works because the two
			// lists are kept aligned.
			return Cities[lbCities.SelectedIndex];
		}
		return null;
	}

	public void SelectCity(LocationInfo city)
	{
		if (city == null)
		{
			lbCities.SelectedIndex = -1;
		}
		else
		{
			if (!Cities.Contains(city))
			{
				// Throws rather than guessing when the city is not in this list. Passing null
				// clears the selection instead.
				throw new ArgumentException("City not in listbox");
			}
			lbCities.SelectedIndex = Cities.IndexOf(city);
		}
	}

	protected virtual void AddCityToList(LocationInfo city)
	{
		lbCities.Items.Add(city.GetDisplayName());
	}

	protected virtual void SortCities()
	{
		Cities.Sort();
	}

	protected virtual void RefreshList()
	{
		// The selected object is captured before sorting because sorting changes indices. For
		// example, if B is selected in [B, A], after sorting to [A, B] the selection is restored
		// to index 1.
		LocationInfo selected = GetSelectedCity();
		// BeginUpdate and EndUpdate stop the list from repainting while its items are cleared and
		// re-added.
		lbCities.BeginUpdate();
		SortCities();
		lbCities.Items.Clear();
		foreach (LocationInfo item in Cities)
		{
			// Subclasses that override AddCityToList must still add exactly one item per city, in
			// order, or the index alignment breaks.
			AddCityToList(item);
		}
		if (selected != null)
		{
			lbCities.SelectedIndex = Cities.IndexOf(selected);
		}
		lbCities.EndUpdate();
	}

	private void btnDelete_Click(object sender, EventArgs e)
	{
		// The entry is removed from Cities before removing the ListBox item. Both steps read
		// SelectedIndex, and removing the item can change that index.
		LocationInfo deleted = Cities[lbCities.SelectedIndex];
		Cities.RemoveAt(lbCities.SelectedIndex);
		lbCities.Items.RemoveAt(lbCities.SelectedIndex);
		btnDelete.Enabled = false;
		// Deleting drops the count by one, so New City is enabled again.
		btnNew.Enabled = true;
		OnCityDeleted(deleted);
	}

	protected virtual void InsertCityAtTop(LocationInfo city)
	{
		lbCities.Items.Insert(0, city.GetDisplayName());
	}

	private void btnNew_Click(object sender, EventArgs e)
	{
		LocationInfo city = new LocationInfo("<New City>");
		// The placeholder city is inserted at index 0 on both sides without sorting, so it stays
		// at the top and selected until the next refresh.
		Cities.Insert(0, city);
		InsertCityAtTop(city);
		// Selecting index 0 raises SelectedIndexChanged, which reports the change and enables
		// Delete City.
		lbCities.SelectedIndex = 0;
		// For example, with maxCities 24, adding the 24th city disables New City.
		btnNew.Enabled = Cities.Count < maxCities;
		if (changeListener != null)
		{
			changeListener.Reload();
		}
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
		btnNew = new System.Windows.Forms.Button();
		btnDelete = new System.Windows.Forms.Button();
		lbCities = new System.Windows.Forms.ListBox();
		SuspendLayout();
		btnNew.Location = new System.Drawing.Point(145, 3);
		btnNew.Name = "btnNew";
		btnNew.Size = new System.Drawing.Size(75, 23);
		btnNew.TabIndex = 0;
		btnNew.Text = "New City";
		btnNew.UseVisualStyleBackColor = true;
		btnNew.Click += new System.EventHandler(btnNew_Click);
		btnDelete.Enabled = false;
		btnDelete.Location = new System.Drawing.Point(145, 139);
		btnDelete.Name = "btnDelete";
		btnDelete.Size = new System.Drawing.Size(75, 23);
		btnDelete.TabIndex = 0;
		btnDelete.Text = "Delete City";
		btnDelete.UseVisualStyleBackColor = true;
		btnDelete.Click += new System.EventHandler(btnDelete_Click);
		lbCities.FormattingEnabled = true;
		lbCities.Location = new System.Drawing.Point(3, 3);
		lbCities.Name = "lbCities";
		lbCities.Size = new System.Drawing.Size(136, 160);
		lbCities.TabIndex = 1;
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		Controls.Add(lbCities);
		Controls.Add(btnDelete);
		Controls.Add(btnNew);
		Name = "CityListbox";
		Size = new System.Drawing.Size(224, 165);
		ResumeLayout(false);
	}
}
