/*
 * Stores a named scenario as parallel collections. Every collection field holds four groups
 * addressed by index 0 to 3: two lists of WeatherProduct groups, four lists of double groups and a
 * list of boolean flags. Serialize writes these fields as backtick-separated sections keyed 1 to
 * 8, and Parse reads that layout back. Any field whose key is absent stays null after Parse;
 * GetSteps and GetFlags rebuild those two fields on demand, which is why Serialize and DeepCopy
 * read them through the getters. The public getters hand out the live lists, and CreateSample and
 * CreateCatalog fill them in place after the constructor has made four empty groups per field.
 * DeepCopy gives an independent copy, and CompareTo orders scenarios by label.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// IComparable lets a list of scenarios be sorted by label. ICloneable is implemented explicitly,
/// so Clone is reached only through the interface and forwards to DeepCopy.
/// </summary>
internal sealed class WeatherScenario : IComparable<WeatherScenario>, ICloneable
{
	/// <summary>
	/// Groups of products written under key 1: '%' between products of a group and '#' between
	/// groups. Initialize creates four empty groups, and index i here goes with index i of every
	/// other collection field.
	/// </summary>
	private CloneableList<CloneableList<WeatherProduct>> primaryItems;

	/// <summary>
	/// Same shape and text layout as primaryItems, written under key 2. CreateSample and
	/// CreateCatalog fill primary[i] and secondary[i] together for each slot i.
	/// </summary>
	private CloneableList<CloneableList<WeatherProduct>> secondaryItems;

	/// <summary>
	/// Written verbatim under key 3 and compared by CompareTo. It is not escaped, so it must not
	/// contain a backtick, because Parse splits the whole text on that character.
	/// </summary>
	private string label;

	/// <summary>
	/// Key 4. Each inner list is one group of doubles, written space-separated, with the groups
	/// joined by commas.
	/// </summary>
	private List<List<double>> bands;

	/// <summary>
	/// Key 5. Always read through GetSteps, which recreates four empty groups when Parse has left
	/// the field null.
	/// </summary>
	private List<List<double>> steps;

	/// <summary>
	/// Key 6, with the same text layout as bands.
	/// </summary>
	private List<List<double>> ranges;

	/// <summary>
	/// Key 7, with the same text layout as bands. In the built-in scenarios each group holds an
	/// even count of ascending values.
	/// </summary>
	private List<List<double>> spans;

	/// <summary>
	/// Key 8. Initialize and ResetFlags set four false entries; Parse creates the list only when
	/// key 8 carries at least one value.
	/// </summary>
	private List<bool> flags;

	/// <summary>
	/// Builds a usable scenario. Initialize gives every list field four empty groups and gives
	/// flags four false values, and the index-based fillers in CreateSample and CreateCatalog rely
	/// on that shape.
	/// </summary>
	public WeatherScenario(string name)
	{
		label = name;
		Initialize();
	}

	/// <summary>
	/// Leaves every field null so Parse can set only the sections present in its input. Any
	/// collection whose key is missing stays null afterwards, and only steps and flags are repaired
	/// later by their getters.
	/// </summary>
	private WeatherScenario()
	{
	}

	/// <summary>
	/// Writes the eight sections in key order as 'n=value' joined by backticks. A scenario with
	/// flags [false, true, false, false] ends in '`8=False,True,False,False'. Steps goes through
	/// GetSteps, so a null field is reset first. The other collections apart from flags are joined
	/// directly and must be non-null at this point.
	/// </summary>
	public string Serialize()
	{
		// FlagWriter carries the text being built so that its AppendFlag method can serve as the
		// ForEach delegate and keep extending the same string.
		WeatherScenario.FlagWriter writer = new WeatherScenario.FlagWriter();
		// Product sections come first. JoinItems uses '%' and '#' as its separators, and sections
		// are separated by backticks.
		writer.text = "1=" + JoinItems(primaryItems) + "`2=" + JoinItems(secondaryItems);
		// The label is inserted as it stands, so whatever it contains becomes part of section 3.
		writer.text += "`3=" + label + "`4=" + JoinValues(bands) + "`5=";
		// GetSteps is used instead of the field, so steps left null by Parse is written as four
		// empty groups.
		writer.text = writer.text + JoinValues(GetSteps()) + "`6=" + JoinValues(ranges);
		writer.text = writer.text + "`7=" + JoinValues(spans) + "`8=";
		// A null flags list writes nothing after '8='. Parse then finds no values for key 8 and
		// leaves flags null, and GetFlags later restores four false entries.
		if (flags != null)
		{
			// Each flag adds its bool.ToString text and a comma, e.g. 'False,True,'. Those
			// 'True'/'False' words are exactly what bool.Parse reads back in Parse.
			flags.ForEach(new Action<bool>(writer.AppendFlag));
		}
		// TrimEnd drops the comma left by the last flag. When no flags were written, the text ends
		// in '8=' and nothing is trimmed.
		return writer.text.TrimEnd(new char[]
		{
			','
		});
	}

	/// <summary>
	/// Rebuilds a scenario from Serialize output: it splits on backticks and dispatches each
	/// 'key=value' entry by its key. Unknown keys are ignored, and a repeated key overwrites the
	/// earlier value. Returns null for an empty string. The text must not be null, because Equals
	/// is called on it.
	/// </summary>
	public static WeatherScenario Parse(string text)
	{
		if (text.Equals(string.Empty))
		{
			return null;
		}
		// The private constructor is used so that only the sections actually present are set and
		// the rest stay null.
		WeatherScenario scenario = new WeatherScenario();
		string[] entries = DrawHelper.Split(text, "`");
		foreach (string entry in entries)
		{
			// The split is limited to two pieces: pair[0] is read as the key and pair[1] as its
			// value.
			string[] pair = DrawHelper.SplitLimited(entry, "=", 2);
			string key;
			if ((key = pair[0]) != null)
			{
				if (key == "1")
				{
					// Keys 1 and 2 go through ParseItems, which undoes the '%' and '#' joining
					// done by JoinItems.
					scenario.primaryItems = WeatherScenario.ParseItems(pair[1]);
				}
				else if (key == "2")
				{
					scenario.secondaryItems = WeatherScenario.ParseItems(pair[1]);
				}
				else if (key == "3")
				{
					// The label is taken as the raw value text with no unescaping, matching how
					// Serialize writes it.
					scenario.label = pair[1];
				}
				else if (key == "4")
				{
					// Keys 4 to 7 all share ParseValues, the inverse of JoinValues, so every
					// numeric field comes back with as many groups as were written.
					scenario.bands = WeatherScenario.ParseValues(pair[1]);
				}
				else if (key == "5")
				{
					scenario.steps = WeatherScenario.ParseValues(pair[1]);
				}
				else if (key == "6")
				{
					scenario.ranges = WeatherScenario.ParseValues(pair[1]);
				}
				else if (key == "7")
				{
					scenario.spans = WeatherScenario.ParseValues(pair[1]);
				}
				else if (key == "8")
				{
					// The flag text is split on commas with the option argument set to true before
					// any list is made.
					string[] values = DrawHelper.SplitByOption(pair[1], ",", true);
					// The list is created only when at least one value is present. With none, the
					// loop below does not run, flags stays null, and GetFlags supplies four false
					// entries on first use.
					if (values.Length > 0)
					{
						scenario.flags = new List<bool>();
					}
					foreach (string value in values)
					{
						// bool.Parse accepts 'True' and 'False' in any letter case. It throws
						// FormatException on other text, which ends the whole Parse call.
						bool item = bool.Parse(value);
						scenario.flags.Add(item);
					}
				}
			}
		}
		// Fields not named in the text are still null in the returned object.
		return scenario;
	}

	/// <summary>
	/// Turns '0.5 48,64 101' into [[0.5, 48], [64, 101]]: commas separate groups and spaces
	/// separate values within a group. Numbers are read with DrawHelper.Culture, the same culture
	/// JoinValues writes with, so the decimal separator round-trips. Text that is not a number
	/// throws FormatException from double.Parse.
	/// </summary>
	private static List<List<double>> ParseValues(string text)
	{
		List<List<double>> list = new List<List<double>>();
		string[] groups = DrawHelper.Split(text, ",");
		foreach (string group in groups)
		{
			// A fresh inner list per group keeps the groups independent and keeps their order and
			// count as written.
			List<double> values = new List<double>();
			string[] parts = DrawHelper.SplitByOption(group, " ", true);
			foreach (string part in parts)
			{
				values.Add(double.Parse(part, DrawHelper.Culture));
			}
			list.Add(values);
		}
		return list;
	}

	/// <summary>
	/// Mirrors JoinItems: '#' separates groups and '%' separates products, and each product is
	/// rebuilt by WeatherProduct.Deserialize. The order of groups, and of products within each
	/// group, is kept.
	/// </summary>
	private static CloneableList<CloneableList<WeatherProduct>> ParseItems(string text)
	{
		CloneableList<CloneableList<WeatherProduct>> list = new CloneableList<CloneableList<WeatherProduct>>();
		string[] groups = DrawHelper.Split(text, "#");
		foreach (string group in groups)
		{
			CloneableList<WeatherProduct> items = new CloneableList<WeatherProduct>();
			string[] parts = DrawHelper.SplitByOption(group, "%", true);
			foreach (string part in parts)
			{
				items.Add(WeatherProduct.Deserialize(part));
			}
			list.Add(items);
		}
		return list;
	}

	/// <summary>
	/// Writes each group as its values separated by spaces and closes the group with a comma, then
	/// hands the whole string to DrawHelper.RemoveLast with a count of 1. [[0.5, 48], [64, 101]]
	/// builds '0.5 48,64 101,' before that call, and four empty groups build ',,,,'. Values are
	/// formatted with DrawHelper.Culture so that ParseValues reads them back.
	/// </summary>
	private string JoinValues(List<List<double>> values)
	{
		string text = string.Empty;
		foreach (List<double> group in values)
		{
			foreach (double value in group)
			{
				// Every value is followed by a space, so a non-empty group text always ends in one
				// before the trim below.
				text = text + value.ToString(DrawHelper.Culture) + " ";
			}
			// TrimEnd removes only this group's trailing space. Earlier groups already end in a
			// comma, so the trim cannot reach into them.
			text = text.TrimEnd(new char[]
			{
				' '
			}) + ",";
		}
		return DrawHelper.RemoveLast(text, 1);
	}

	/// <summary>
	/// Uses the same scheme as JoinValues for products: WeatherProduct.Serialize output is joined
	/// by '%' within a group, and '#' follows each group. Two groups holding a, b and c build
	/// 'a%b#c#' before the DrawHelper.RemoveLast call.
	/// </summary>
	private string JoinItems(CloneableList<CloneableList<WeatherProduct>> items)
	{
		string text = string.Empty;
		foreach (CloneableList<WeatherProduct> group in items)
		{
			foreach (WeatherProduct product in group)
			{
				text = text + product.Serialize() + "%";
			}
			// TrimEnd strips the '%' after the group's last product. An empty group contributes
			// just '#'.
			text = text.TrimEnd(new char[]
			{
				'%'
			}) + "#";
		}
		return DrawHelper.RemoveLast(text, 1);
	}

	/// <summary>
	/// Gives every list field four empty groups so that indexes 0 to 3 are valid at once.
	/// CreateSample and CreateCatalog index straight into [0] to [3] without checking counts.
	/// </summary>
	private void Initialize()
	{
		primaryItems = new CloneableList<CloneableList<WeatherProduct>>();
		secondaryItems = new CloneableList<CloneableList<WeatherProduct>>();
		bands = new List<List<double>>();
		ranges = new List<List<double>>();
		spans = new List<List<double>>();
		// ResetFlags and ResetSteps are reused here, so a new object has the same shape that
		// GetFlags and GetSteps rebuild later.
		ResetFlags();
		ResetSteps();
		bands.Add(new List<double>());
		bands.Add(new List<double>());
		bands.Add(new List<double>());
		bands.Add(new List<double>());
		ranges.Add(new List<double>());
		ranges.Add(new List<double>());
		ranges.Add(new List<double>());
		ranges.Add(new List<double>());
		spans.Add(new List<double>());
		spans.Add(new List<double>());
		spans.Add(new List<double>());
		spans.Add(new List<double>());
		primaryItems.Add(new CloneableList<WeatherProduct>());
		primaryItems.Add(new CloneableList<WeatherProduct>());
		primaryItems.Add(new CloneableList<WeatherProduct>());
		primaryItems.Add(new CloneableList<WeatherProduct>());
		secondaryItems.Add(new CloneableList<WeatherProduct>());
		secondaryItems.Add(new CloneableList<WeatherProduct>());
		secondaryItems.Add(new CloneableList<WeatherProduct>());
		secondaryItems.Add(new CloneableList<WeatherProduct>());
	}

	/// <summary>
	/// Replaces flags with a new list of four false values. A list a caller obtained earlier from
	/// GetFlags is no longer the scenario's own list after this runs.
	/// </summary>
	private void ResetFlags()
	{
		flags = new List<bool>();
		flags.Add(false);
		flags.Add(false);
		flags.Add(false);
		flags.Add(false);
	}

	/// <summary>
	/// Replaces steps with four new empty groups, the same count Initialize gives the other numeric
	/// fields.
	/// </summary>
	private void ResetSteps()
	{
		steps = new List<List<double>>();
		steps.Add(new List<double>());
		steps.Add(new List<double>());
		steps.Add(new List<double>());
		steps.Add(new List<double>());
	}

	public string GetLabel()
	{
		return label;
	}

	/// <summary>
	/// Changing the label moves this scenario's position when a list of scenarios is sorted through
	/// CompareTo.
	/// </summary>
	public void SetLabel(string name)
	{
		label = name;
	}

	/// <summary>
	/// Builds one scenario, labelled 'Default generic', in which all four groups of every numeric
	/// list and of both product lists receive entries. The lists come from the getters, so the Add
	/// calls below edit the scenario's own fields.
	/// </summary>
	public static WeatherScenario CreateSample()
	{
		WeatherScenario scenario = new WeatherScenario("Default generic");
		CloneableList<CloneableList<WeatherProduct>> primary = scenario.GetPrimaryItems();
		CloneableList<CloneableList<WeatherProduct>> secondary = scenario.GetSecondaryItems();
		List<List<double>> ranges = scenario.GetRanges();
		List<List<double>> bands = scenario.GetBands();
		List<List<double>> spans = scenario.GetSpans();
		List<List<double>> steps = scenario.GetSteps();
		// Slot 0: ranges and bands each get a pair of bounds, steps gets two values and spans gets
		// six ascending values.
		ranges[0].Add(0.5);
		ranges[0].Add(48.0);
		bands[0].Add(64.0);
		bands[0].Add(101.0);
		steps[0].Add(0.5);
		steps[0].Add(101.0);
		spans[0].Add(4.1);
		spans[0].Add(5.466666666666667);
		spans[0].Add(8.1);
		spans[0].Add(9.433333333333334);
		spans[0].Add(12.066666666666666);
		spans[0].Add(13.4);
		// Slot 1: unlike slot 0, steps gets four values here, and spans gets four.
		ranges[1].Add(66.5);
		ranges[1].Add(115.0);
		bands[1].Add(0.5);
		bands[1].Add(51.0);
		steps[1].Add(0.5);
		steps[1].Add(51.0);
		steps[1].Add(66.5);
		steps[1].Add(120.0);
		spans[1].Add(3.0);
		spans[1].Add(4.333333333333333);
		spans[1].Add(7.433333333333334);
		spans[1].Add(8.766666666666667);
		// Slot 2: bands holds four values, and spans repeats the six values of slot 0.
		ranges[2].Add(0.5);
		ranges[2].Add(47.5);
		bands[2].Add(48.5);
		bands[2].Add(62.0);
		bands[2].Add(80.5);
		bands[2].Add(119.0);
		steps[2].Add(0.5);
		steps[2].Add(62.0);
		steps[2].Add(80.5);
		steps[2].Add(120.0);
		spans[2].Add(4.1);
		spans[2].Add(5.466666666666667);
		spans[2].Add(8.1);
		spans[2].Add(9.433333333333334);
		spans[2].Add(12.066666666666666);
		spans[2].Add(13.4);
		// Slot 3 has the longest spans group, with eight values.
		ranges[3].Add(0.5);
		ranges[3].Add(50.0);
		bands[3].Add(58.5);
		bands[3].Add(71.0);
		bands[3].Add(94.5);
		bands[3].Add(119.0);
		steps[3].Add(0.5);
		steps[3].Add(71.0);
		steps[3].Add(94.5);
		steps[3].Add(120.0);
		spans[3].Add(3.1666666666666665);
		spans[3].Add(4.5);
		spans[3].Add(7.033333333333333);
		spans[3].Add(8.366666666666667);
		spans[3].Add(11.2);
		spans[3].Add(12.533333333333333);
		spans[3].Add(15.466666666666667);
		spans[3].Add(16.8);
		// Product groups are filled by index: primary[i] and secondary[i] together make up slot i.
		CloneableList<WeatherProduct> primaryGroup = primary[0];
		CloneableList<WeatherProduct> secondaryGroup = secondary[0];
		// Each entry is a new WeatherProduct built from a name and a number. The same names recur
		// across slots with different numbers and sometimes in the other list.
		primaryGroup.Add(new WeatherProduct("Current Conditions", 10.0));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 34.0));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 20.0));
		primaryGroup.Add(new WeatherProduct("Almanac", 8.0));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		// Slot 1 keeps the same nine primary names in another order with some numbers changed.
		// Secondary keeps the same three entries.
		primaryGroup = primary[1];
		secondaryGroup = secondary[1];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 8.0));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 16.0));
		primaryGroup.Add(new WeatherProduct("Local Radar", 12.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 33.0));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 11.0));
		primaryGroup.Add(new WeatherProduct("Almanac", 10.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		// In slot 2, Regional Forecast and Almanac move from primary to secondary, leaving seven
		// primary and five secondary entries.
		primaryGroup = primary[2];
		secondaryGroup = secondary[2];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 12.0));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 12.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 12.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 14.0));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 32.0));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 8.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		// Slot 3 also moves Extended Forecast to secondary, giving six entries in each list.
		primaryGroup = primary[3];
		secondaryGroup = secondary[3];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 12.0));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 12.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 13.333333333333334));
		primaryGroup.Add(new WeatherProduct("Local Radar", 20.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 26.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		return scenario;
	}

	/// <summary>
	/// Returns the live list, not a copy. Callers that add to it change this scenario, and that is
	/// how the factory methods fill it.
	/// </summary>
	public CloneableList<CloneableList<WeatherProduct>> GetPrimaryItems()
	{
		return primaryItems;
	}

	/// <summary>
	/// Stores the caller's list itself, so the caller's later edits show up here. Serialize and
	/// DeepCopy expect this field to be non-null.
	/// </summary>
	public void SetPrimaryItems(CloneableList<CloneableList<WeatherProduct>> items)
	{
		primaryItems = items;
	}

	public CloneableList<CloneableList<WeatherProduct>> GetSecondaryItems()
	{
		return secondaryItems;
	}

	/// <summary>
	/// Same reference semantics as SetPrimaryItems, applied to the secondary list.
	/// </summary>
	public void SetSecondaryItems(CloneableList<CloneableList<WeatherProduct>> items)
	{
		secondaryItems = items;
	}

	/// <summary>
	/// The ranges, bands and spans getters return the live fields. Unlike GetSteps they do no null
	/// repair, so after Parse they return null when the field's key was absent.
	/// </summary>
	public List<List<double>> GetRanges()
	{
		return ranges;
	}

	public List<List<double>> GetBands()
	{
		return bands;
	}

	public List<List<double>> GetSpans()
	{
		return spans;
	}

	/// <summary>
	/// Recreates four empty groups when steps is null, as after parsing text without key 5, so
	/// Serialize and DeepCopy never receive null from here.
	/// </summary>
	public List<List<double>> GetSteps()
	{
		if (steps == null)
		{
			ResetSteps();
		}
		return steps;
	}

	/// <summary>
	/// Applies the same lazy repair to flags: four false values when the field is null, e.g. after
	/// Parse read '8=' with no values.
	/// </summary>
	public List<bool> GetFlags()
	{
		if (flags == null)
		{
			ResetFlags();
		}
		return flags;
	}

	/// <summary>
	/// Explicit interface member: callers reach it only through ICloneable and receive the DeepCopy
	/// result typed as object.
	/// </summary>
	object ICloneable.Clone()
	{
		return DeepCopy();
	}

	/// <summary>
	/// Builds a new outer list holding a new List&lt;T&gt; for each inner list. Since T is a value
	/// type, the copied elements share nothing with the source, and edits to the copy never reach
	/// the original. The source must be non-null, because ForEach is called on it.
	/// </summary>
	private List<List<T>> CopyNested<T>(List<List<T>> source) where T : struct
	{
		// ListCopier holds the destination list so that its AddCopy method can be passed to
		// ForEach as the delegate.
		WeatherScenario.ListCopier<T> copier = new WeatherScenario.ListCopier<T>();
		copier.copies = new List<List<T>>();
		source.ForEach(new Action<List<T>>(copier.AddCopy));
		return copier.copies;
	}

	/// <summary>
	/// The constructor first runs Initialize, and then the object initializer replaces every field,
	/// so the default groups Initialize built are discarded. Numeric lists and flags are copied by
	/// value, and the product lists go through CloneList. Steps and flags are read through their
	/// getters, so a null in the source becomes the default four groups in the copy.
	/// </summary>
	public WeatherScenario DeepCopy()
	{
		return new WeatherScenario(label)
		{
			primaryItems = primaryItems.CloneList(),
			secondaryItems = secondaryItems.CloneList(),
			bands = CopyNested(bands),
			ranges = CopyNested(ranges),
			spans = CopyNested(spans),
			steps = CopyNested(GetSteps()),
			flags = new List<bool>(GetFlags())
		};
	}

	/// <summary>
	/// Orders by label using string.CompareTo, which compares culture-sensitively. This label must
	/// be non-null, and other must not be null. A null label on other sorts before any non-null
	/// label.
	/// </summary>
	public int CompareTo(WeatherScenario other)
	{
		return label.CompareTo(other.label);
	}

	/// <summary>
	/// Returns a new list of 24 fixed scenarios, each built from scratch in the order added here,
	/// with no lists or products shared between them. The first 21 fill only slot 0 of ranges,
	/// bands and steps, and they put the same product sequence into all four groups through foreach
	/// loops. The last three fill each slot separately, as CreateSample does.
	/// </summary>
	public static List<WeatherScenario> CreateCatalog()
	{
		List<WeatherScenario> scenarios = new List<WeatherScenario>();
		// Slot 0 only for ranges, bands and steps: slots 1 to 3 of those lists stay empty and
		// serialize as empty groups.
		WeatherScenario scenario = new WeatherScenario("D (1991)");
		CloneableList<CloneableList<WeatherProduct>> primary = scenario.GetPrimaryItems();
		CloneableList<CloneableList<WeatherProduct>> secondary = scenario.GetSecondaryItems();
		List<List<double>> bands = scenario.GetBands();
		List<List<double>> ranges = scenario.GetRanges();
		List<List<double>> spans = scenario.GetSpans();
		List<List<double>> steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		// Each pass of this loop constructs new WeatherProduct objects, so the four primary groups
		// hold equal entries but not shared instances. In this entry every primary product passes
		// a third string to the constructor and no secondary product does.
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Latest Observations", 12.0, "_91_DF_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_D_RF"));
			items.Add(new WeatherProduct("Local Forecast", 28.0, "_91_D_LF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_D_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 7.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Extended Forecast", 23.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		// All four spans groups get the same six values, even though only slot 0 of ranges, bands
		// and steps has values.
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		// Each scenario is added once it is complete; the local variables are then pointed at the
		// next new scenario's lists.
		scenarios.Add(scenario);
		// Same layout as the previous entry. Only the numbers of the first and third primary
		// products differ: 14 and 26 here against 12 and 28.
		scenario = new WeatherScenario("D (91-92)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		bands = scenario.GetBands();
		ranges = scenario.GetRanges();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0, "_91_DF_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_D_RF"));
			items.Add(new WeatherProduct("Local Forecast", 26.0, "_91_D_LF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_D_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 7.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Extended Forecast", 23.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Same bounds as the D entries. Current Conditions replaces Latest Observations at the
		// head of primary, and Latest Observations moves to secondary with 14.
		scenario = new WeatherScenario("F (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_91_DF_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_F_RF"));
			items.Add(new WeatherProduct("Local Forecast", 28.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_F_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Extended Forecast", 23.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Differs from the previous entry only in the first and third primary numbers, 14 and 26
		// here against 12 and 28.
		scenario = new WeatherScenario("F (1992)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 14.0, "_91_DF_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_F_RF"));
			items.Add(new WeatherProduct("Local Forecast", 26.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_F_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Extended Forecast", 23.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Primary holds three products and secondary holds nine.
		scenario = new WeatherScenario("E (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 36.0, "_91_E_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 14.0, "_91_E_EF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_E_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 14.0));
			items.Add(new WeatherProduct("Regional Forecast", 10.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Almanac joins primary here and Extended Forecast moves to secondary; secondary ends with
		// eight entries.
		scenario = new WeatherScenario("H (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 27.0, "_91_H_LF"));
			items.Add(new WeatherProduct("Almanac", 13.0, "_91_H_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_H_RF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_H_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 14.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Extended Forecast", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// The first catalog entry whose ranges start above zero, 35 to 80. Bands holds the lower
		// pair 0.5 and 34.5, and steps runs from 0.5 to 80.
		scenario = new WeatherScenario("K (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(35.0);
		ranges[0].Add(80.0);
		bands[0].Add(0.5);
		bands[0].Add(34.5);
		steps[0].Add(0.5);
		steps[0].Add(80.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_91_K_CC"));
			items.Add(new WeatherProduct("Almanac", 13.0, "_91_K_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_K_RF"));
			items.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 13.0, "_91_KL_EF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_91_K_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Ranges runs from 0.5 to 36 and bands from 36.5 to 108. Steps holds 0.5 and 108, the
		// outer two of those four bounds.
		scenario = new WeatherScenario("M (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(36.0);
		bands[0].Add(36.5);
		bands[0].Add(108.0);
		steps[0].Add(0.5);
		steps[0].Add(108.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 36.0, "_91_M_LF"));
			items.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_M_RF"));
			items.Add(new WeatherProduct("Almanac", 12.0, "_91_M_AL"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_M_TF"));
			items.Add(new WeatherProduct("Current Radar", 12.0, "_91_M_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Extended Forecast", 13.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Same products as the previous entry, with Travel Cities Forecast and Almanac swapped.
		// The bounds become 0.5 to 47 and 48.5 to 99.
		scenario = new WeatherScenario("M (91-92)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(47.0);
		bands[0].Add(48.5);
		bands[0].Add(99.0);
		steps[0].Add(0.5);
		steps[0].Add(99.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 36.0, "_91_M_LF"));
			items.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_M_RF"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_M_TF"));
			items.Add(new WeatherProduct("Almanac", 12.0, "_91_M_AL"));
			items.Add(new WeatherProduct("Current Radar", 12.0, "_91_M_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Extended Forecast", 13.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Two primary products here, Latest Observations and Regional Observations, are built
		// without the third argument, unlike the rest of this list.
		scenario = new WeatherScenario("L (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(50.0);
		bands[0].Add(50.5);
		bands[0].Add(104.0);
		steps[0].Add(0.5);
		steps[0].Add(104.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 10.0, "_91_L_CC"));
			items.Add(new WeatherProduct("Latest Observations", 12.0));
			items.Add(new WeatherProduct("Regional Observations", 12.0));
			items.Add(new WeatherProduct("Local Forecast", 42.0, "_91_L_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 16.0, "_91_KL_EF"));
			items.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_L_RF"));
			items.Add(new WeatherProduct("Current Radar", 16.0, "_91_L_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Almanac", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Bands holds four values in one group: 0.5, 23.5, 81.5 and 168. Ranges, 24 to 74, falls
		// between the second and third of them. Secondary keeps only two products.
		scenario = new WeatherScenario("J (91-92)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(24.0);
		ranges[0].Add(74.0);
		bands[0].Add(0.5);
		bands[0].Add(23.5);
		bands[0].Add(81.5);
		bands[0].Add(168.0);
		steps[0].Add(0.5);
		steps[0].Add(168.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_91_J_CC"));
			items.Add(new WeatherProduct("Latest Observations", 12.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0, "_91_J_RO"));
			items.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Almanac", 14.0, "_91_J_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 13.0, "_91_J_RF"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
			items.Add(new WeatherProduct("Extended Forecast", 19.0, "_91_J_EF"));
			items.Add(new WeatherProduct("Outlook", 8.0, "_91_J_OL"));
			items.Add(new WeatherProduct("Current Radar", 12.0, "_91_J_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Same layout as J (91-92) with larger numbers. The primary list has twelve entries, with
		// Regional Observations and Local Forecast each appearing twice; nothing in this class
		// checks names for uniqueness.
		scenario = new WeatherScenario("N (1991)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(35.5);
		ranges[0].Add(84.0);
		bands[0].Add(0.5);
		bands[0].Add(35.0);
		bands[0].Add(87.0);
		bands[0].Add(284.0);
		steps[0].Add(0.5);
		steps[0].Add(284.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 16.0, "_91_J_CC"));
			items.Add(new WeatherProduct("Latest Observations", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 16.0, "_91_J_RO"));
			items.Add(new WeatherProduct("Local Forecast", 48.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Almanac", 16.0, "_91_J_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 16.0, "_91_J_RF"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
			items.Add(new WeatherProduct("Extended Forecast", 32.0, "_91_J_EF"));
			items.Add(new WeatherProduct("Outlook", 12.0, "_91_J_OL"));
			items.Add(new WeatherProduct("Regional Observations", 16.0, "_91_J_RO"));
			items.Add(new WeatherProduct("Local Forecast", 48.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Current Radar", 16.0, "_91_J_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Matches J (91-92) except for Latest Observations at 13 and Regional Forecast at 12.
		scenario = new WeatherScenario("J (1992)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(24.0);
		ranges[0].Add(74.0);
		bands[0].Add(0.5);
		bands[0].Add(23.5);
		bands[0].Add(81.5);
		bands[0].Add(168.0);
		steps[0].Add(0.5);
		steps[0].Add(168.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_91_J_CC"));
			items.Add(new WeatherProduct("Latest Observations", 13.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0, "_91_J_RO"));
			items.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
			items.Add(new WeatherProduct("Almanac", 14.0, "_91_J_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_J_RF"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
			items.Add(new WeatherProduct("Extended Forecast", 19.0, "_91_J_EF"));
			items.Add(new WeatherProduct("Outlook", 8.0, "_91_J_OL"));
			items.Add(new WeatherProduct("Current Radar", 12.0, "_91_J_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Same products, numbers and bounds as D (1991); only the third strings differ.
		scenario = new WeatherScenario("D (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Latest Observations", 12.0, "_92_D_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_D_RF"));
			items.Add(new WeatherProduct("Local Forecast", 28.0, "_92_D_LF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_92_D_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 7.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Extended Forecast", 23.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Like E (1991), except that secondary reorders its first three entries and gives Latest
		// Observations 12 instead of 14.
		scenario = new WeatherScenario("E (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 36.0, "_92_E_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 14.0, "_92_E_EF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_92_E_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 12.0));
			items.Add(new WeatherProduct("Regional Forecast", 10.0));
			items.Add(new WeatherProduct("Current Conditions", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Almanac", 12.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Secondary matches H (1991). In primary, Local Forecast becomes 28 and Almanac 12.
		scenario = new WeatherScenario("H (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.0);
		ranges[0].Add(49.0);
		bands[0].Add(0.5);
		bands[0].Add(50.0);
		steps[0].Add(0.5);
		steps[0].Add(50.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Local Forecast", 28.0, "_92_H_LF"));
			items.Add(new WeatherProduct("Almanac", 12.0, "_92_H_AL"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_H_RF"));
			items.Add(new WeatherProduct("Current Radar", 10.0, "_92_H_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 14.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Extended Forecast", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Bands, 51.5 to 70, lies entirely above ranges, 0.5 to 48, and steps runs from 0.5 to 70.
		scenario = new WeatherScenario("K (92-93)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(48.0);
		bands[0].Add(51.5);
		bands[0].Add(70.0);
		steps[0].Add(0.5);
		steps[0].Add(70.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
			items.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_KM_RF"));
			items.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 23.0, "_92_K_EF"));
			items.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Almanac", 13.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Current Radar", 16.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Equal to K (92-93) except that Regional Observations replaces Regional Forecast in
		// primary, while Regional Forecast joins secondary and Regional Observations leaves it.
		scenario = new WeatherScenario("K (93-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(48.0);
		bands[0].Add(51.5);
		bands[0].Add(70.0);
		steps[0].Add(0.5);
		steps[0].Add(70.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
			items.Add(new WeatherProduct("Regional Observations", 10.0, "_92_K_RO"));
			items.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 23.0, "_92_K_EF"));
			items.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Almanac", 13.0));
			items.Add(new WeatherProduct("Regional Forecast", 10.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Current Radar", 16.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Seven primary products and five secondary, with bands from 48.5 to 100.
		scenario = new WeatherScenario("M (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(48.0);
		bands[0].Add(48.5);
		bands[0].Add(100.0);
		steps[0].Add(0.5);
		steps[0].Add(100.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Regional Observations", 12.0, "_92_JM_RO"));
			items.Add(new WeatherProduct("Almanac", 12.0, "_92_JM_AL"));
			items.Add(new WeatherProduct("Local Forecast", 34.0, "_92_JM_LF"));
			items.Add(new WeatherProduct("Outlook", 8.0, "_92_M_OL"));
			items.Add(new WeatherProduct("Regional Forecast", 16.0, "_92_KM_RF"));
			items.Add(new WeatherProduct("Extended Forecast", 22.0, "_92_M_EF"));
			items.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
			items.Add(new WeatherProduct("Latest Observations", 14.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Current Radar", 12.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Steps here ends at 108 while bands ends at 104.
		scenario = new WeatherScenario("L (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(49.0);
		bands[0].Add(49.5);
		bands[0].Add(104.0);
		steps[0].Add(0.5);
		steps[0].Add(108.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_92_L_CC"));
			items.Add(new WeatherProduct("Local Forecast", 37.0, "_92_L_LF"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_92_JL_TF"));
			items.Add(new WeatherProduct("Regional Forecast", 11.0, "_92_DJL_RF"));
			items.Add(new WeatherProduct("Current Radar", 12.0, "_92_L_CR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Latest Observations", 12.0));
			items.Add(new WeatherProduct("Regional Observations", 12.0));
			items.Add(new WeatherProduct("Almanac", 14.0));
			items.Add(new WeatherProduct("Extended Forecast", 16.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Local Radar", 16.0));
			items.Add(new WeatherProduct("Outlook", 9.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// Bands again holds four values: 0.5, 24.5, 81.5 and 159, around ranges 25 to 74.
		// Secondary has three products.
		scenario = new WeatherScenario("J (92-95)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(25.0);
		ranges[0].Add(74.0);
		bands[0].Add(0.5);
		bands[0].Add(24.5);
		bands[0].Add(81.5);
		bands[0].Add(159.0);
		steps[0].Add(0.5);
		steps[0].Add(159.0);
		foreach (CloneableList<WeatherProduct> items in primary)
		{
			items.Add(new WeatherProduct("Current Conditions", 12.0, "_92_J_CC"));
			items.Add(new WeatherProduct("Latest Observations", 13.0));
			items.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
			items.Add(new WeatherProduct("Local Forecast", 32.0, "_92_JM_LF"));
			items.Add(new WeatherProduct("Extended Forecast", 14.0, "_92_J_EF"));
			items.Add(new WeatherProduct("Almanac", 12.0, "_92_JM_AL"));
			items.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_92_JL_TF"));
			items.Add(new WeatherProduct("Regional Forecast", 23.0, "_92_DJL_RF"));
			items.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		}
		foreach (CloneableList<WeatherProduct> items in secondary)
		{
			items.Add(new WeatherProduct("Outlook", 8.0));
			items.Add(new WeatherProduct("Local Update", 10.0));
			items.Add(new WeatherProduct("Current Radar", 12.0));
		}
		foreach (List<double> times in spans)
		{
			times.Add(4.1);
			times.Add(5.466666666666667);
			times.Add(8.1);
			times.Add(9.433333333333334);
			times.Add(12.066666666666666);
			times.Add(13.4);
		}
		scenarios.Add(scenario);
		// From this entry on, each slot is filled separately, as in CreateSample: first spans,
		// then ranges, bands and steps per slot, then products per slot.
		scenario = new WeatherScenario("K (1995-)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		spans[0].Add(4.1);
		spans[0].Add(5.466666666666667);
		spans[0].Add(8.1);
		spans[0].Add(9.433333333333334);
		spans[0].Add(12.066666666666666);
		spans[0].Add(13.4);
		spans[1].Add(3.0);
		spans[1].Add(4.333333333333333);
		spans[1].Add(7.433333333333334);
		spans[1].Add(8.766666666666667);
		spans[2].Add(4.1);
		spans[2].Add(5.466666666666667);
		spans[2].Add(8.1);
		spans[2].Add(9.433333333333334);
		spans[2].Add(12.066666666666666);
		spans[2].Add(13.4);
		spans[3].Add(3.1666666666666665);
		spans[3].Add(4.5);
		spans[3].Add(7.033333333333333);
		spans[3].Add(8.366666666666667);
		spans[3].Add(11.2);
		spans[3].Add(12.533333333333333);
		spans[3].Add(15.466666666666667);
		spans[3].Add(16.8);
		ranges[0].Add(0.5);
		ranges[0].Add(45.5);
		bands[0].Add(46.0);
		bands[0].Add(70.0);
		steps[0].Add(0.5);
		steps[0].Add(70.0);
		ranges[1].Add(0.5);
		ranges[1].Add(51.0);
		bands[1].Add(52.5);
		bands[1].Add(68.0);
		steps[1].Add(0.5);
		steps[1].Add(68.0);
		// In slot 2, steps holds four values: the two band bounds followed by 40.5 and 90. Ranges
		// runs from 40.5 to 88.
		ranges[2].Add(40.5);
		ranges[2].Add(88.0);
		bands[2].Add(0.5);
		bands[2].Add(23.5);
		steps[2].Add(0.5);
		steps[2].Add(23.5);
		steps[2].Add(40.5);
		steps[2].Add(90.0);
		ranges[3].Add(0.5);
		ranges[3].Add(50.0);
		bands[3].Add(54.5);
		bands[3].Add(72.0);
		steps[3].Add(0.5);
		steps[3].Add(72.0);
		// primaryGroup and secondaryGroup are declared here and reused by the two entries that
		// follow.
		CloneableList<WeatherProduct> primaryGroup = primary[0];
		CloneableList<WeatherProduct> secondaryGroup = secondary[0];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 12.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 36.0, "_92_L_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 16.0, "_91_KL_EF"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 10.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 12.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 23.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		primaryGroup = primary[1];
		secondaryGroup = secondary[1];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 12.0, "_92_K_RO"));
		primaryGroup.Add(new WeatherProduct("Local Update", 12.0, "_95_K_LU1"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 28.0, "_92_K_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 16.0, "_91_KL_EF"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 12.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Latest Observations", 12.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 12.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 23.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		primaryGroup = primary[2];
		secondaryGroup = secondary[2];
		// Slot 2 primary has five products and secondary has seven, with Extended Forecast moved
		// to secondary.
		primaryGroup.Add(new WeatherProduct("Latest Observations", 8.0, "_92_L_CC"));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 16.0, "_92_K_RO"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_95_K_LR1"));
		primaryGroup.Add(new WeatherProduct("Local Update", 10.0, "_95_K_LU2"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 30.0, "_92_K_LF"));
		secondaryGroup.Add(new WeatherProduct("Current Conditions", 10.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 12.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 23.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 16.0));
		primaryGroup = primary[3];
		secondaryGroup = secondary[3];
		// Slot 3 primary has five products; Local Forecast moves to secondary.
		primaryGroup.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Update", 11.333333333333334, "_95_K_LU3"));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 18.0, "_92_H_RF"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 18.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 12.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 12.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Local Forecast", 28.0));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 16.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		scenarios.Add(scenario);
		// Every numeric group here, and every product name and number per slot, matches
		// CreateSample. The differences are the label and the third string that most primary
		// entries carry.
		scenario = new WeatherScenario("M (1995-)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		ranges[0].Add(0.5);
		ranges[0].Add(48.0);
		bands[0].Add(64.0);
		bands[0].Add(101.0);
		steps[0].Add(0.5);
		steps[0].Add(101.0);
		spans[0].Add(4.1);
		spans[0].Add(5.466666666666667);
		spans[0].Add(8.1);
		spans[0].Add(9.433333333333334);
		spans[0].Add(12.066666666666666);
		spans[0].Add(13.4);
		ranges[1].Add(66.5);
		ranges[1].Add(115.0);
		bands[1].Add(0.5);
		bands[1].Add(51.0);
		steps[1].Add(0.5);
		steps[1].Add(51.0);
		steps[1].Add(66.5);
		steps[1].Add(120.0);
		spans[1].Add(3.0);
		spans[1].Add(4.333333333333333);
		spans[1].Add(7.433333333333334);
		spans[1].Add(8.766666666666667);
		ranges[2].Add(0.5);
		ranges[2].Add(47.5);
		bands[2].Add(48.5);
		bands[2].Add(62.0);
		bands[2].Add(80.5);
		bands[2].Add(119.0);
		steps[2].Add(0.5);
		steps[2].Add(62.0);
		steps[2].Add(80.5);
		steps[2].Add(120.0);
		spans[2].Add(4.1);
		spans[2].Add(5.466666666666667);
		spans[2].Add(8.1);
		spans[2].Add(9.433333333333334);
		spans[2].Add(12.066666666666666);
		spans[2].Add(13.4);
		ranges[3].Add(0.5);
		ranges[3].Add(50.0);
		bands[3].Add(58.5);
		bands[3].Add(71.0);
		bands[3].Add(94.5);
		bands[3].Add(119.0);
		steps[3].Add(0.5);
		steps[3].Add(71.0);
		steps[3].Add(94.5);
		steps[3].Add(120.0);
		spans[3].Add(3.1666666666666665);
		spans[3].Add(4.5);
		spans[3].Add(7.033333333333333);
		spans[3].Add(8.366666666666667);
		spans[3].Add(11.2);
		spans[3].Add(12.533333333333333);
		spans[3].Add(15.466666666666667);
		spans[3].Add(16.8);
		primaryGroup = primary[0];
		secondaryGroup = secondary[0];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 10.0, "_92_J_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0, "_92_KM_RF"));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		primaryGroup.Add(new WeatherProduct("Local Update", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 34.0, "_92_K_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 20.0, "_91_KL_EF"));
		primaryGroup.Add(new WeatherProduct("Almanac", 8.0, "_91_K_AL"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		primaryGroup = primary[1];
		secondaryGroup = secondary[1];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 8.0, "_92_J_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_KM_RF"));
		primaryGroup.Add(new WeatherProduct("Local Update", 16.0, "_95_M_LU"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 12.0, "_95_M_LR"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 33.0, "_92_L_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 11.0, "_91_KL_EF"));
		primaryGroup.Add(new WeatherProduct("Almanac", 10.0, "_91_K_AL"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		primaryGroup = primary[2];
		secondaryGroup = secondary[2];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 12.0, "_92_J_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 12.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 12.0, "_92_JM_RO"));
		primaryGroup.Add(new WeatherProduct("Local Update", 14.0, "_95_M_LU"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_95_M_LR"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 32.0, "_92_L_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 8.0, "_91_KL_EF"));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		primaryGroup = primary[3];
		secondaryGroup = secondary[3];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 12.0, "_92_J_CC"));
		primaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		primaryGroup.Add(new WeatherProduct("Regional Observations", 12.0, "_92_JM_RO"));
		primaryGroup.Add(new WeatherProduct("Local Update", 13.333333333333334, "_95_M_LU"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 20.0, "_95_M_LR"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 26.0, "_92_K_LF"));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
		scenarios.Add(scenario);
		// Every spans group gets the same eight values, written out in place rather than in a
		// loop.
		scenario = new WeatherScenario("D (1995)");
		primary = scenario.GetPrimaryItems();
		secondary = scenario.GetSecondaryItems();
		ranges = scenario.GetRanges();
		bands = scenario.GetBands();
		spans = scenario.GetSpans();
		steps = scenario.GetSteps();
		spans[0].Add(2.97);
		spans[0].Add(4.3);
		spans[0].Add(6.97);
		spans[0].Add(8.3);
		spans[0].Add(10.93);
		spans[0].Add(12.3);
		spans[0].Add(14.97);
		spans[0].Add(16.3);
		spans[1].Add(2.97);
		spans[1].Add(4.3);
		spans[1].Add(6.97);
		spans[1].Add(8.3);
		spans[1].Add(10.93);
		spans[1].Add(12.3);
		spans[1].Add(14.97);
		spans[1].Add(16.3);
		spans[2].Add(2.97);
		spans[2].Add(4.3);
		spans[2].Add(6.97);
		spans[2].Add(8.3);
		spans[2].Add(10.93);
		spans[2].Add(12.3);
		spans[2].Add(14.97);
		spans[2].Add(16.3);
		spans[3].Add(2.97);
		spans[3].Add(4.3);
		spans[3].Add(6.97);
		spans[3].Add(8.3);
		spans[3].Add(10.93);
		spans[3].Add(12.3);
		spans[3].Add(14.97);
		spans[3].Add(16.3);
		// Slots 0 and 1 get a band pair below their ranges and four-value steps. Slots 2 and 3 get
		// ranges and steps but no bands, so those two bands groups stay empty and serialize as
		// empty text between commas.
		ranges[0].Add(14.5);
		ranges[0].Add(60.0);
		bands[0].Add(0.5);
		bands[0].Add(6.0);
		steps[0].Add(0.5);
		steps[0].Add(6.0);
		steps[0].Add(14.5);
		steps[0].Add(60.0);
		ranges[1].Add(29.5);
		ranges[1].Add(60.0);
		bands[1].Add(0.5);
		bands[1].Add(8.0);
		steps[1].Add(0.5);
		steps[1].Add(8.0);
		steps[1].Add(29.5);
		steps[1].Add(60.0);
		ranges[2].Add(0.5);
		ranges[2].Add(48.0);
		steps[2].Add(0.5);
		steps[2].Add(48.0);
		ranges[3].Add(0.5);
		ranges[3].Add(34.0);
		steps[3].Add(0.5);
		steps[3].Add(34.0);
		// Some secondary entries in this scenario also pass a third string, unlike the catalog
		// entries built with loops.
		primaryGroup = primary[0];
		secondaryGroup = secondary[0];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 6.0, "_95_D_CC"));
		primaryGroup.Add(new WeatherProduct("Current Radar", 8.0, "_95_D_CR"));
		primaryGroup.Add(new WeatherProduct("Local Update", 10.0));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 36.0, "_92_K_LF"));
		primaryGroup.Add(new WeatherProduct("Extended Forecast", 10.0, "_91_KL_EF"));
		secondaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0, "_92_KM_RF"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 8.0, "_92_JM_AL"));
		secondaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		primaryGroup = primary[1];
		secondaryGroup = secondary[1];
		primaryGroup.Add(new WeatherProduct("Current Conditions", 8.0, "_95_D_CC"));
		primaryGroup.Add(new WeatherProduct("Current Radar", 10.0, "_95_D_CR"));
		primaryGroup.Add(new WeatherProduct("Local Update", 11.0, "_95_K_LU1"));
		primaryGroup.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
		secondaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0, "_92_KM_RF"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 8.0, "_92_JM_AL"));
		secondaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 10.0, "_92_K_EF"));
		primaryGroup = primary[2];
		secondaryGroup = secondary[2];
		primaryGroup.Add(new WeatherProduct("Latest Observations", 12.0, "_92_L_CC"));
		primaryGroup.Add(new WeatherProduct("Local Update", 12.0, "_95_M_LU"));
		primaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0, "_92_KM_RF"));
		primaryGroup.Add(new WeatherProduct("Current Radar", 12.0, "_92_H_CR"));
		secondaryGroup.Add(new WeatherProduct("Current Conditions", 8.0, "_92_J_CC"));
		secondaryGroup.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 8.0, "_92_JM_AL"));
		secondaryGroup.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 10.0, "_92_K_EF"));
		// Slot 3 primary holds just two products; the other ten sit in secondary.
		primaryGroup = primary[3];
		secondaryGroup = secondary[3];
		primaryGroup.Add(new WeatherProduct("Local Update", 13.333333333333334, "_95_D_LU3"));
		primaryGroup.Add(new WeatherProduct("Local Radar", 20.0, "_92_JKM_LR"));
		secondaryGroup.Add(new WeatherProduct("Current Conditions", 8.0, "_92_J_CC"));
		secondaryGroup.Add(new WeatherProduct("Current Radar", 10.0, "_95_D_CR"));
		secondaryGroup.Add(new WeatherProduct("Latest Observations", 10.0));
		secondaryGroup.Add(new WeatherProduct("Regional Forecast", 12.0, "_92_KM_RF"));
		secondaryGroup.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
		secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
		secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
		secondaryGroup.Add(new WeatherProduct("Almanac", 8.0, "_92_JM_AL"));
		secondaryGroup.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
		secondaryGroup.Add(new WeatherProduct("Extended Forecast", 10.0, "_92_K_EF"));
		// The list keeps the order in which entries were added; a caller can re-sort it by label
		// through CompareTo.
		scenarios.Add(scenario);
		return scenarios;
	}

	/// <summary>
	/// Holds the text Serialize is building. AppendFlag matches Action&lt;bool&gt;, so List.ForEach
	/// can call it once per flag against this shared text.
	/// </summary>
	private sealed class FlagWriter
	{
		public string text;

		public void AppendFlag(bool flag)
		{
			// Concatenating a bool uses bool.ToString, which gives 'True' or 'False'. Each flag
			// ends with a comma, and Serialize trims the comma after the last one.
			this.text = this.text + flag + ",";
		}
	}

	/// <summary>
	/// Holds the destination list for CopyNested. The copies field must be set before AddCopy runs,
	/// as CopyNested does first.
	/// </summary>
	private sealed class ListCopier<T> where T : struct
	{
		public List<List<T>> copies;

		public void AddCopy(List<T> source)
		{
			// new List<T>(source) copies the elements, and because T is a value type the copy's
			// items are independent of the source's.
			this.copies.Add(new List<T>(source));
		}
	}
}
