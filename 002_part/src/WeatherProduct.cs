/*
 * Describes a weather product by name, poll interval and selected item, where the choices come
 * from a fixed catalog of entry names filtered by suffix according to the product name. The
 * private constructor rebuilds the shared sorted catalog, the public constructors then set name
 * and poll interval and load the filtered list, and a selection is kept both as an index into that
 * list and as item text. Serialize and Deserialize write and restore the three fields as text, and
 * Copy rebuilds a product through the three-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal sealed class WeatherProduct : ICloneable
{
	private string name;

	private double pollInterval;

	/// <summary>
	/// Filtered from allItems, so it keeps the catalog's sorted order and selectedIndex refers to
	/// positions in that order.
	/// </summary>
	private List<string> items;

	/// <summary>
	/// -1 means no selection.
	/// </summary>
	private int selectedIndex;

	private string selectedItem;

	/// <summary>
	/// Shared by all instances and replaced by Initttt each time the private constructor runs,
	/// which every public constructor chains to.
	/// </summary>
	private static List<string> allItems;

	/// <summary>
	/// If selectedItem is not in the list, or the name has no list, selectedIndex stays -1 but the
	/// name is still stored and serialized.
	/// </summary>
	public WeatherProduct(string name, double pollInterval, string selectedItem) : this(name, pollInterval)
	{
		// Exact, case-sensitive match; the first equal entry wins.
		this.selectedIndex = (this.items != null) ? this.items.FindIndex(delegate(string item)
		{
			return item.Equals(selectedItem);
		}) : -1;
		this.selectedItem = selectedItem;
	}

	public WeatherProduct(string name, double pollInterval) : this()
	{
		// The name must be set before SetPollInterval, which compares it, and before LoadItems,
		// which switches on it.
		this.selectedIndex = -1;
		this.name = name;
		this.SetPollInterval(pollInterval);
		this.LoadItems();
	}

	private static void Initttt()
	{
		// A new list is built rather than the old one cleared, so lists already made by FindAll
		// for existing instances stay as they were.
		WeatherProduct.allItems = new List<string>();
		WeatherProduct.allItems.Add("_90E_A_CC");
		WeatherProduct.allItems.Add("_90E_A_CR");
		WeatherProduct.allItems.Add("_90E_A_LF");
		WeatherProduct.allItems.Add("_90E_B_AL");
		WeatherProduct.allItems.Add("_90E_B_CC");
		WeatherProduct.allItems.Add("_90E_B_CR");
		WeatherProduct.allItems.Add("_90E_B_EF");
		WeatherProduct.allItems.Add("_90E_C_RO");
		WeatherProduct.allItems.Add("_90E_C_CR");
		WeatherProduct.allItems.Add("_90E_C_LF");
		WeatherProduct.allItems.Add("_90E_DFHKM_RF");
		WeatherProduct.allItems.Add("_90E_D_AL");
		WeatherProduct.allItems.Add("_90E_D_CC");
		WeatherProduct.allItems.Add("_90E_D_CR");
		WeatherProduct.allItems.Add("_90E_D_LF");
		WeatherProduct.allItems.Add("_90E_E_CR");
		WeatherProduct.allItems.Add("_90E_E_EF");
		WeatherProduct.allItems.Add("_90E_FH_CR");
		WeatherProduct.allItems.Add("_90E_F_CC");
		WeatherProduct.allItems.Add("_90E_F_LF");
		WeatherProduct.allItems.Add("_90E_HKM_LF");
		WeatherProduct.allItems.Add("_90E_HM_AL");
		WeatherProduct.allItems.Add("_90E_JM_CR");
		WeatherProduct.allItems.Add("_90E_JM_TF");
		WeatherProduct.allItems.Add("_90E_J_AL");
		WeatherProduct.allItems.Add("_90E_J_CC");
		WeatherProduct.allItems.Add("_90E_J_EF");
		WeatherProduct.allItems.Add("_90E_J_LF");
		WeatherProduct.allItems.Add("_90E_J_OL");
		WeatherProduct.allItems.Add("_90E_J_RF");
		WeatherProduct.allItems.Add("_90E_K_CC");
		WeatherProduct.allItems.Add("_90E_K_CR");
		WeatherProduct.allItems.Add("_90E_K_EF");
		WeatherProduct.allItems.Add("_90L_D_CC");
		WeatherProduct.allItems.Add("_90L_D_CR");
		WeatherProduct.allItems.Add("_90L_D_LF");
		WeatherProduct.allItems.Add("_90L_D_RF");
		WeatherProduct.allItems.Add("_90L_E_CR");
		WeatherProduct.allItems.Add("_90L_E_EF");
		WeatherProduct.allItems.Add("_90L_E_LF");
		WeatherProduct.allItems.Add("_90L_F_CC");
		WeatherProduct.allItems.Add("_90L_F_CR");
		WeatherProduct.allItems.Add("_90L_F_LF");
		WeatherProduct.allItems.Add("_90L_F_RF");
		WeatherProduct.allItems.Add("_90L_H_AL");
		WeatherProduct.allItems.Add("_90L_H_CR");
		WeatherProduct.allItems.Add("_90L_H_LF");
		WeatherProduct.allItems.Add("_90L_H_RF");
		WeatherProduct.allItems.Add("_90L_JMN_AL");
		WeatherProduct.allItems.Add("_90L_JMN_CR");
		WeatherProduct.allItems.Add("_90L_JMN_RF");
		WeatherProduct.allItems.Add("_90L_JMN_TF");
		WeatherProduct.allItems.Add("_90L_JN_CC");
		WeatherProduct.allItems.Add("_90L_JN_EF");
		WeatherProduct.allItems.Add("_90L_JN_LF");
		WeatherProduct.allItems.Add("_90L_JN_OL");
		WeatherProduct.allItems.Add("_90L_JN_RO");
		WeatherProduct.allItems.Add("_90L_K_AL");
		WeatherProduct.allItems.Add("_90L_K_CC");
		WeatherProduct.allItems.Add("_90L_K_CR");
		WeatherProduct.allItems.Add("_90L_K_EF");
		WeatherProduct.allItems.Add("_90L_K_LF");
		WeatherProduct.allItems.Add("_90L_K_RF");
		WeatherProduct.allItems.Add("_90L_M7_AL");
		WeatherProduct.allItems.Add("_90L_M7_CR");
		WeatherProduct.allItems.Add("_90L_M7_LF");
		WeatherProduct.allItems.Add("_90L_M7_RF");
		WeatherProduct.allItems.Add("_90L_M7_TF");
		WeatherProduct.allItems.Add("_90L_M_LF");
		WeatherProduct.allItems.Add("_90L_N7_AL");
		WeatherProduct.allItems.Add("_90L_N7_CC");
		WeatherProduct.allItems.Add("_90L_N7_CR");
		WeatherProduct.allItems.Add("_90L_N7_EF");
		WeatherProduct.allItems.Add("_90L_N7_LF");
		WeatherProduct.allItems.Add("_90L_N7_LF2");
		WeatherProduct.allItems.Add("_90L_N7_OL");
		WeatherProduct.allItems.Add("_90L_N7_RF");
		WeatherProduct.allItems.Add("_90L_N7_RO");
		WeatherProduct.allItems.Add("_90L_N7_RO2");
		WeatherProduct.allItems.Add("_90L_N7_TF");
		WeatherProduct.allItems.Add("_91_DF_CC");
		WeatherProduct.allItems.Add("_91_D_CR");
		WeatherProduct.allItems.Add("_91_D_LF");
		WeatherProduct.allItems.Add("_91_D_RF");
		WeatherProduct.allItems.Add("_91_E_CR");
		WeatherProduct.allItems.Add("_91_E_EF");
		WeatherProduct.allItems.Add("_91_E_LF");
		WeatherProduct.allItems.Add("_91_F_CR");
		WeatherProduct.allItems.Add("_91_FJ_LF");
		WeatherProduct.allItems.Add("_91_F_RF");
		WeatherProduct.allItems.Add("_91_H_AL");
		WeatherProduct.allItems.Add("_91_H_CR");
		WeatherProduct.allItems.Add("_91_H_LF");
		WeatherProduct.allItems.Add("_91_H_RF");
		WeatherProduct.allItems.Add("_91_J_AL");
		WeatherProduct.allItems.Add("_91_J_CC");
		WeatherProduct.allItems.Add("_91_J_CR");
		WeatherProduct.allItems.Add("_91_J_EF");
		WeatherProduct.allItems.Add("_91_J_OL");
		WeatherProduct.allItems.Add("_91_J_RF");
		WeatherProduct.allItems.Add("_91_J_RO");
		WeatherProduct.allItems.Add("_91_J_TF");
		WeatherProduct.allItems.Add("_91_K_AL");
		WeatherProduct.allItems.Add("_91_K_CC");
		WeatherProduct.allItems.Add("_91_K_CR");
		WeatherProduct.allItems.Add("_91_KL_EF");
		WeatherProduct.allItems.Add("_91_K_LF");
		WeatherProduct.allItems.Add("_91_K_RF");
		WeatherProduct.allItems.Add("_91_L_CC");
		WeatherProduct.allItems.Add("_91_L_CR");
		WeatherProduct.allItems.Add("_91_L_LF");
		WeatherProduct.allItems.Add("_91_L_RF");
		WeatherProduct.allItems.Add("_91_M_AL");
		WeatherProduct.allItems.Add("_91_M_CR");
		WeatherProduct.allItems.Add("_91_M_LF");
		WeatherProduct.allItems.Add("_91_M_RF");
		WeatherProduct.allItems.Add("_91_M_TF");
		WeatherProduct.allItems.Add("_92_DJL_RF");
		WeatherProduct.allItems.Add("_92_D_CC");
		WeatherProduct.allItems.Add("_92_D_CR");
		WeatherProduct.allItems.Add("_92_D_LF");
		WeatherProduct.allItems.Add("_92_D_RF");
		WeatherProduct.allItems.Add("_92_E_CR");
		WeatherProduct.allItems.Add("_92_E_EF");
		WeatherProduct.allItems.Add("_92_E_LF");
		WeatherProduct.allItems.Add("_92_H_AL");
		WeatherProduct.allItems.Add("_92_H_CR");
		WeatherProduct.allItems.Add("_92_H_LF");
		WeatherProduct.allItems.Add("_92_H_RF");
		WeatherProduct.allItems.Add("_92_H_RF2");
		WeatherProduct.allItems.Add("_92_J_CC");
		WeatherProduct.allItems.Add("_92_JM_AL");
		WeatherProduct.allItems.Add("_92_J_EF");
		WeatherProduct.allItems.Add("_92_JM_LF");
		WeatherProduct.allItems.Add("_92_JKM_LR");
		WeatherProduct.allItems.Add("_92_JM_RO");
		WeatherProduct.allItems.Add("_92_JL_TF");
		WeatherProduct.allItems.Add("_92_JL_TF2");
		WeatherProduct.allItems.Add("_92_K_CC");
		WeatherProduct.allItems.Add("_92_M_EF");
		WeatherProduct.allItems.Add("_92_K_EF");
		WeatherProduct.allItems.Add("_92_K_LF");
		WeatherProduct.allItems.Add("_92_KM_RF");
		WeatherProduct.allItems.Add("_92_K_RO");
		WeatherProduct.allItems.Add("_92_L_CC");
		WeatherProduct.allItems.Add("_92_L_CR");
		WeatherProduct.allItems.Add("_92_L_LF");
		WeatherProduct.allItems.Add("_92_M_OL");
		WeatherProduct.allItems.Add("_95_D_CC");
		WeatherProduct.allItems.Add("_95_D_CR");
		WeatherProduct.allItems.Add("_95_D_LU3");
		WeatherProduct.allItems.Add("_95_K_LR1");
		WeatherProduct.allItems.Add("_95_K_LU1");
		WeatherProduct.allItems.Add("_95_K_LU2");
		WeatherProduct.allItems.Add("_95_K_LU3");
		WeatherProduct.allItems.Add("_95_M_LR");
		WeatherProduct.allItems.Add("_95_M_LU");
		// Sorting fixes the order that every filtered list and stored index follows.
		WeatherProduct.allItems.Sort();
	}

	private WeatherProduct()
	{
		this.selectedIndex = -1;
		WeatherProduct.Initttt();
	}

	public string Serialize()
	{
		return string.Concat(new string[]
		{
			"1=",
			this.name,
			"√",
			"2=",
			this.pollInterval.ToString(DrawHelper.Culture),
			"√",
			"3=",
			this.selectedItem
		});
	}

	public static WeatherProduct Deserialize(string serialized)
	{
		// An empty string gives null rather than an empty product.
		if (serialized.Equals(string.Empty))
		{
			return null;
		}
		// Starts with index -1, the catalog loaded and no name, so field 1 must come before field
		// 3 for the index lookup to find a list; Serialize writes them in that order.
		WeatherProduct product = new WeatherProduct();
		foreach (string text in DrawHelper.Split(serialized, "√"))
		{
			string[] array = DrawHelper.SplitLimited(text, "=", 3);
			string text2 = array[0];
			switch (text2)
			{
			case "1":
				product.name = array[1];
				product.LoadItems();
				break;
			case "2":
				// Parsed directly, so the default for non-positive values and the fixed Travel
				// Cities Forecast value from SetPollInterval are not applied here.
				product.pollInterval = double.Parse(array[1], DrawHelper.Culture);
				break;
			case "3":
				product.selectedItem = array[1];
				// IndexOf finds the first exact match; no list or no match gives -1 while the name
				// is still kept.
				product.selectedIndex = (product.items != null) ? product.items.IndexOf(product.selectedItem) : -1;
				break;
			}
		}
		return product;
	}

	public int GetSelectedIndex()
	{
		return this.selectedIndex;
	}

	public void SetSelectedIndex(int index)
	{
		this.selectedIndex = index;
		// Any index above -1 is read from items, so it must be a valid position in a non-null
		// list; for example index 2 stores items[2], and -1 clears the text to an empty string.
		this.selectedItem = ((index > -1) ? this.items[index] : string.Empty);
	}

	public string GetSelectedItem()
	{
		// Gives null for no list, -1 or an index past the end, rather than falling back to the
		// stored text.
		if (this.items != null && this.selectedIndex > -1 && this.selectedIndex < this.items.Count)
		{
			return this.items[this.selectedIndex];
		}
		return null;
	}

	public List<string> GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// An unknown name leaves items null; GetSelectedItem, the three-argument constructor and
	/// Deserialize field 3 allow for that.
	/// </summary>
	private void LoadItems()
	{
		// Each branch replaces items with a new filtered list; names match exactly and with case.
		switch (this.name)
		{
		case "Latest Observations":
		case "Current Conditions":
			// Both names share the "_CC" filter, so they offer the same items.
			this.items = WeatherProduct.allItems.FindAll(IsConditionsItem);
			return;
		case "Almanac":
			this.items = WeatherProduct.allItems.FindAll(IsAlmanacItem);
			return;
		case "Extended Forecast":
			this.items = WeatherProduct.allItems.FindAll(IsExtendedForecastItem);
			return;
		case "Local Forecast":
			this.items = WeatherProduct.allItems.FindAll(IsLocalForecastItem);
			return;
		case "Local Update":
			this.items = WeatherProduct.allItems.FindAll(IsLocalUpdateItem);
			return;
		case "Outlook":
			this.items = WeatherProduct.allItems.FindAll(IsOutlookItem);
			return;
		case "Current Radar":
			this.items = WeatherProduct.allItems.FindAll(IsCurrentRadarItem);
			return;
		case "Local Radar":
			this.items = WeatherProduct.allItems.FindAll(IsLocalRadarItem);
			return;
		case "Regional Forecast":
			this.items = WeatherProduct.allItems.FindAll(IsRegionalForecastItem);
			return;
		case "Regional Observations":
			this.items = WeatherProduct.allItems.FindAll(IsRegionalObservationsItem);
			return;
		case "Travel Cities Forecast":
			this.items = WeatherProduct.allItems.FindAll(IsTravelForecastItem);
			return;
		}
	}

	public string GetName()
	{
		return this.name;
	}

	/// <summary>
	/// Returns the name alone, so products differing only in interval or selection print the same.
	/// </summary>
	public override string ToString()
	{
		return this.GetName();
	}

	public double GetPollInterval()
	{
		return this.pollInterval;
	}

	public void SetPollInterval(double interval)
	{
		// Non-positive intervals become 10.0, and the Travel Cities Forecast name then always gets
		// its fixed value; for example 0 on "Almanac" gives 10.0, while 5 on "Travel Cities
		// Forecast" gives 47.933333333333331.
		this.pollInterval = ((interval > 0.0) ? interval : 10.0);
		this.pollInterval = (this.name.Equals("Travel Cities Forecast") ? 47.933333333333331 : this.pollInterval);
	}

	object ICloneable.Clone()
	{
		// Returns the same result as Copy, typed as object.
		return this.Copy();
	}

	public WeatherProduct Copy()
	{
		// The selection travels through GetSelectedItem, so a stored name not in the list becomes
		// null in the copy, and the copy finds its own index again in its freshly loaded list.
		return new WeatherProduct(this.name, this.pollInterval, this.GetSelectedItem());
	}

	private static bool IsConditionsItem(string item)
	{
		// The EndsWith filters need the exact suffix at the end and use the current culture's
		// comparison.
		return item.EndsWith("_CC");
	}

	private static bool IsAlmanacItem(string item)
	{
		return item.EndsWith("_AL");
	}

	private static bool IsExtendedForecastItem(string item)
	{
		return item.EndsWith("_EF");
	}

	private static bool IsLocalForecastItem(string item)
	{
		// The suffix must be exactly "_LF", so an entry such as "_90L_N7_LF2" with a trailing
		// digit is not included.
		return item.EndsWith("_LF");
	}

	private static bool IsLocalUpdateItem(string item)
	{
		// Allows one optional digit after "_LU", so "_95_D_LU3" and "_95_M_LU" both match.
		return Regex.Match(item, "_LU\\d{0,1}$").Success;
	}

	private static bool IsOutlookItem(string item)
	{
		return item.EndsWith("_OL");
	}

	private static bool IsCurrentRadarItem(string item)
	{
		return item.EndsWith("_CR");
	}

	private static bool IsLocalRadarItem(string item)
	{
		// Allows one optional digit after "_LR", so "_95_K_LR1" and "_95_M_LR" both match.
		return Regex.Match(item, "_LR\\d{0,1}$").Success;
	}

	private static bool IsRegionalForecastItem(string item)
	{
		// Allows an optional "2", so "_92_H_RF2" matches as well as "_92_H_RF".
		return Regex.Match(item, "_RF2?$").Success;
	}

	private static bool IsRegionalObservationsItem(string item)
	{
		// The suffix must be exactly "_RO", so "_90L_N7_RO2" is not included.
		return item.EndsWith("_RO");
	}

	private static bool IsTravelForecastItem(string item)
	{
		// Allows an optional "2", so "_92_JL_TF2" matches as well as "_92_JL_TF".
		return Regex.Match(item, "_TF2?$").Success;
	}
}
