/*
 * Keeps a titled bundle made of two four-slot groups of WeatherProduct lists, four four-slot
 * tables of doubles and a list of flags, and converts it to and from one delimited string. The
 * public constructor runs Initialize, so every collection starts with four empty slots.
 * CreateDefault and CreateCatalog then fill those slots in place through getters that return the
 * live lists. Serialize writes eight numbered fields joined by backticks, with #, %, comma and
 * space separators nested inside them. Parse splits that text, maps each key through a shared
 * lookup table and assigns fields on a set made by the private constructor, so absent keys leave
 * nulls. GetUpperBounds and GetFlags rebuild their defaults from null, Duplicate reads both
 * through them, Serialize reads the upper bounds that way, and sets compare by title alone.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Sets made by the public constructor have positions 0 to 3 in every group and table, and the
/// factory methods index those positions directly. A set returned by Parse has one position per
/// parsed segment instead, and a null collection for any key that was missing from the text.
/// </summary>
internal sealed class ForecastSet : IComparable<ForecastSet>, ICloneable
{
    /// <summary>
    /// The outer list is indexed by slot, and each inner list holds that slot's products in
    /// insertion order. Serialize writes them in that order under key 1, with % between products
    /// and # between slots, and ParsePageGroups rebuilds the same nesting.
    /// </summary>
    private CloneableList<CloneableList<WeatherProduct>> primaryPages;

    /// <summary>
    /// Same shape and encoding as primaryPages, but written under key 2. In the catalog a product
    /// name usually sits in only one of the two groups for a given slot, though some entries list a
    /// name in both across different slots.
    /// </summary>
    private CloneableList<CloneableList<WeatherProduct>> secondaryPages;

    /// <summary>
    /// Written under key 3 by plain concatenation and read back as the raw text after the first
    /// '='. It is the only field CompareTo looks at, and Duplicate passes it to the public
    /// constructor.
    /// </summary>
    private string title;

    /// <summary>
    /// Four inner lists after construction, serialized under key 4 with spaces between numbers and
    /// commas between slots. An inner list may stay empty, and it then appears in the text as an
    /// empty segment between commas, which keeps the slot count visible.
    /// </summary>
    private List<List<double>> lowerBounds;

    /// <summary>
    /// Read through GetUpperBounds by Serialize, Duplicate and the factories, so a null left by
    /// Parse is replaced with four empty slots before it is written or copied. It is serialized
    /// under key 5 in the same number format as the other tables.
    /// </summary>
    private List<List<double>> upperBounds;

    /// <summary>
    /// Serialized under key 6. Many catalog entries put two values into slot 0 only and leave slots
    /// 1 to 3 empty, while CreateDefault and the last three catalog entries fill every slot.
    /// </summary>
    private List<List<double>> lowerLimits;

    /// <summary>
    /// Serialized under key 7. Unlike the other tables, most catalog entries fill every slot of
    /// this one, by looping over the outer list and adding the same six values to each inner list.
    /// </summary>
    private List<List<double>> upperLimits;

    /// <summary>
    /// Four false values after construction. Parse replaces this field only when key 8 carries at
    /// least one value and otherwise leaves it null. Serialize then writes nothing after '8=', and
    /// GetFlags turns the null back into four false values.
    /// </summary>
    private List<bool> flags;

    /// <summary>
    /// Initialize must run here because CreateDefault and CreateCatalog index slots 0 to 3 right
    /// after construction, and those positions exist only once Initialize has added them.
    /// </summary>
    public ForecastSet(string title)
    {
        this.title = title;
        Initialize();
    }

    /// <summary>
    /// Leaves every collection null. Parse is the only caller, and it assigns only the fields whose
    /// keys occur in the text, which is why two getters have to guard against null.
    /// </summary>
    private ForecastSet()
    {

    }

    /// <summary>
    /// Produces '1=…`2=…`3=…`4=…`5=…`6=…`7=…`8=…' in that fixed key order: 1 and 2 are the page
    /// groups, 3 the title, 4 to 7 the number tables and 8 the flags. For example, flags [false,
    /// true] end the text with '8=False,True', because the comma after the last flag is trimmed. A
    /// null or empty flag list leaves the text ending in '8='.
    /// </summary>
    public string Serialize()
    {
        // writer.Text is the single buffer for the whole output. Because of that, AppendFlag,
        // which is handed to ForEach below, can extend the same string one flag at a time instead
        // of returning pieces.
        var writer = new FlagWriter();
        // The first field carries no backtick prefix, and every later field is prefixed with a
        // backtick and its key, so the output always starts with '1='. Because each page group is
        // serialized by the same helper, keys 1 and 2 share one nested format.
        writer.Text = "1=" + SerializePageGroups(primaryPages) + "`2=" + SerializePageGroups(secondaryPages);
        string text = writer.Text;
        // C# string concatenation turns a null title into nothing, so a set without a title still
        // serializes, writing '3=' with an empty value.
        writer.Text = text + "`3=" + title + "`4=" + SerializeNumberLists(lowerBounds) + "`5=";
        // Upper bounds are fetched through the getter, so a null table is first replaced by four
        // empty slots and written as ',,,'. The call also stores that default on this set.
        writer.Text = writer.Text + SerializeNumberLists(GetUpperBounds()) + "`6=" + SerializeNumberLists(lowerLimits);
        writer.Text = writer.Text + "`7=" + SerializeNumberLists(upperLimits) + "`8=";

        // The field is read directly rather than through GetFlags, so serializing never creates
        // default flags. A null list simply writes nothing after '8='.
        if (flags != null)
        {
            // List.ForEach calls AppendFlag once per flag, in list order, and each call appends
            // 'True' or 'False' followed by a comma.
            flags.ForEach(writer.AppendFlag);
        }

        // TrimEnd strips every trailing comma, but at this point the only ones at the end come
        // from the flag loop. The title and the tables all sit before key 8, so commas inside them
        // are untouched.
        return writer.Text.TrimEnd(new char[]
        {
            ','
        });
    }

    /// <summary>
    /// Reverses Serialize by splitting on backticks into key=value entries and assigning the field
    /// that each key selects. The entries are handled one by one, so key order in the text does not
    /// matter, unknown keys are skipped and a repeated key overwrites the earlier value. A number
    /// or flag that cannot be parsed throws from double.Parse or bool.Parse, so one bad value fails
    /// the whole call.
    /// </summary>
    public static ForecastSet Parse(string text)
    {
        // Only the exact empty string gives null. A null argument fails on the Equals call itself,
        // before anything else runs.
        if (text.Equals(string.Empty))
        {
            return null;
        }

        // The collections start null here. A text holding only some keys therefore yields a set
        // whose other getters return null, except GetUpperBounds and GetFlags, which rebuild their
        // defaults.
        var set = new ForecastSet();

        // Each backtick-separated entry is processed independently of its neighbours. That is what
        // lets keys arrive in any order and lets one field be missing without shifting the others.
        foreach (string entry in TextUtil.Split(text, "`"))
        {
            string[] pair = TextUtil.Split(entry, "=", 2);
            string key;
            if ((key = pair[0]) != null)
            {
                // The key table is created on the first call and kept in the static
                // LookupTables.Lookup0, so later calls reuse it. It maps the strings '1' to '8' to
                // the switch cases 0 to 7.
                if (LookupTables.Lookup0 == null)
                {
                    // The capacity of 8 matches the eight keys that Serialize writes.
                    LookupTables.Lookup0 = new Dictionary<string, int>(8)
                    {
                        {
                            "1",
                            0
                        },
                        {
                            "2",
                            1
                        },
                        {
                            "3",
                            2
                        },
                        {
                            "4",
                            3
                        },
                        {
                            "5",
                            4
                        },
                        {
                            "6",
                            5
                        },
                        {
                            "7",
                            6
                        },
                        {
                            "8",
                            7
                        }
                    };
                }

                int index;

                // A key missing from the table, such as '9' or an empty key, falls through without
                // touching the set, so extra fields in the text are ignored.
                if (LookupTables.Lookup0.TryGetValue(key, out index))
                {
                    // Cases 0 to 6 assign a field and continue with the next entry. Only case 7
                    // breaks out of the switch to reach the flag parsing below, and the default
                    // case matters only for an index outside 0 to 7.
                    switch (index)
                    {
                        case 0:
                            // Key 1 holds page groups, with # between slots and % between
                            // products, and each product text is rebuilt by
                            // WeatherProduct.Deserialize.
                            set.primaryPages = ParsePageGroups(pair[1]);
                            continue;

                        case 1:
                            set.secondaryPages = ParsePageGroups(pair[1]);
                            continue;

                        case 2:
                            // The title is stored exactly as it appears after the first '=', with
                            // no unescaping step.
                            set.title = pair[1];
                            continue;

                        case 3:
                            // Keys 4 to 7 share the number format produced by
                            // SerializeNumberLists, so all four tables go through the same parser.
                            set.lowerBounds = ParseNumberLists(pair[1]);
                            continue;

                        case 4:
                            set.upperBounds = ParseNumberLists(pair[1]);
                            continue;

                        case 5:
                            set.lowerLimits = ParseNumberLists(pair[1]);
                            continue;

                        case 6:
                            set.upperLimits = ParseNumberLists(pair[1]);
                            continue;

                        case 7:
                            // Breaking out here hands control to the flag parsing after the
                            // switch. That is the one case that needs more than a single
                            // assignment.
                            break;
                        default:
                            continue;
                    }

                    // Flag values are comma separated. For example, '8=False,True' produces a new
                    // list [false, true].
                    var values = TextUtil.SplitList(pair[1], ",", true);
                    // A new list is created only when at least one value is present. An empty '8='
                    // therefore leaves flags null, and the loop below then has nothing to add.
                    if (values.Length > 0)
                    {
                        set.flags = new List<bool>();
                    }

                    foreach (string value in values)
                    {
                        // bool.Parse accepts the 'True' and 'False' that FlagWriter writes and
                        // ignores their case; any other text throws FormatException.
                        set.flags.Add(bool.Parse(value));
                    }
                }
            }
        }

        // Any field whose key was absent is still null at this point. Only GetUpperBounds and
        // GetFlags later repair their own fields.
        return set;
    }

    /// <summary>
    /// Reverses SerializeNumberLists. Each comma-separated segment becomes one inner list, and the
    /// space-separated numbers inside it are parsed with TextUtil.Culture, the same culture used
    /// when writing, so the decimal separator matches.
    /// </summary>
    private static List<List<double>> ParseNumberLists(string text)
    {
        var lists = new List<List<double>>();

        foreach (string group in TextUtil.Split(text, ","))
        {
            // A fresh list is created for every segment, including one with no numbers. A slot
            // written as empty therefore comes back as an empty list rather than disappearing, as
            // long as the split returns that segment.
            var numbers = new List<double>();

            foreach (string number in TextUtil.SplitList(group, " ", true))
            {
                // double.Parse throws on any token it cannot read with TextUtil.Culture. The
                // exception leaves ParseNumberLists and Parse, so no partly built set is returned.
                numbers.Add(double.Parse(number, TextUtil.Culture));
            }

            lists.Add(numbers);
        }

        return lists;
    }

    /// <summary>
    /// Uses the same two-level scheme as the number tables, with # between slots and % between
    /// products. Every product text goes to WeatherProduct.Deserialize, so it has to be in the form
    /// WeatherProduct.Serialize wrote.
    /// </summary>
    private static CloneableList<CloneableList<WeatherProduct>> ParsePageGroups(string text)
    {
        var groups = new CloneableList<CloneableList<WeatherProduct>>();

        foreach (string groupText in TextUtil.Split(text, "#"))
        {
            var group = new CloneableList<WeatherProduct>();

            foreach (string entry in TextUtil.SplitList(groupText, "%", true))
            {
                group.Add(WeatherProduct.Deserialize(entry));
            }

            // The group is added even when it holds no products, which keeps the slot positions
            // aligned with the number tables.
            groups.Add(group);
        }

        return groups;
    }

    /// <summary>
    /// For [[0.5, 48], [], [], []] the first list gives '0.5 48 ', which becomes '0.5 48,' once the
    /// space is trimmed and a comma is added. Each of the three empty lists then adds one more
    /// comma, and dropping the final comma leaves '0.5 48,,,' (shown with a period as the decimal
    /// separator).
    /// </summary>
    private string SerializeNumberLists(List<List<double>> lists)
    {
        string text = string.Empty;

        foreach (List<double> numbers in lists)
        {
            foreach (double number in numbers)
            {
                // Every number is followed by a space, including the last one of the list; the
                // TrimEnd below removes that last space.
                text = text + number.ToString(TextUtil.Culture) + " ";
            }

            // TrimEnd affects only the spaces just appended, because the earlier text ends in a
            // comma. An empty inner list adds just the comma, which keeps its position in the
            // output.
            text = text.TrimEnd(new char[]
            {
                ' '
            }) + ",";
        }

        // Removing one character drops the comma after the last inner list, so n inner lists are
        // joined by n − 1 commas.
        return TextUtil.DropLastChars(text, 1);
    }

    /// <summary>
    /// Mirrors SerializeNumberLists, with % after each product and # after each group. With two
    /// products in the first of four groups, the result is the first product's text, '%', the
    /// second's text, then '###'. The three # marks are the separators that close the first three
    /// groups.
    /// </summary>
    private string SerializePageGroups(CloneableList<CloneableList<WeatherProduct>> groups)
    {
        string text = string.Empty;
        foreach (CloneableList<WeatherProduct> group in groups)
        {
            foreach (WeatherProduct product in group)
            {
                text = text + product.Serialize() + "%";
            }

            // This removes the % written after the last product of the group before # closes it.
            // An empty group contributes only the #.
            text = text.TrimEnd(new[]
            {
                '%'
            }) + "#";
        }

        return TextUtil.DropLastChars(text, 1);
    }

    /// <summary>
    /// Builds every collection with exactly four slots and flags with four false values. The slot
    /// indexing in CreateDefault and CreateCatalog depends on this step having run.
    /// </summary>
    private void Initialize()
    {
        primaryPages = new CloneableList<CloneableList<WeatherProduct>>();
        secondaryPages = new CloneableList<CloneableList<WeatherProduct>>();
        lowerBounds = new List<List<double>>();
        lowerLimits = new List<List<double>>();
        upperLimits = new List<List<double>>();
        // Both reset methods assign their fields themselves, so these calls are how flags and
        // upperBounds get created. The same two methods serve the lazy getters, so the default
        // shape of those fields is defined in one place.
        ResetFlags();
        ResetUpperBounds();
        // The four Add calls per table create slots 0 to 3. Adding fewer would make the factories'
        // index [3] throw ArgumentOutOfRangeException.
        lowerBounds.Add(new List<double>());
        lowerBounds.Add(new List<double>());
        lowerBounds.Add(new List<double>());
        lowerBounds.Add(new List<double>());
        lowerLimits.Add(new List<double>());
        lowerLimits.Add(new List<double>());
        lowerLimits.Add(new List<double>());
        lowerLimits.Add(new List<double>());
        upperLimits.Add(new List<double>());
        upperLimits.Add(new List<double>());
        upperLimits.Add(new List<double>());
        upperLimits.Add(new List<double>());
        primaryPages.Add(new CloneableList<WeatherProduct>());
        primaryPages.Add(new CloneableList<WeatherProduct>());
        primaryPages.Add(new CloneableList<WeatherProduct>());
        primaryPages.Add(new CloneableList<WeatherProduct>());
        secondaryPages.Add(new CloneableList<WeatherProduct>());
        secondaryPages.Add(new CloneableList<WeatherProduct>());
        secondaryPages.Add(new CloneableList<WeatherProduct>());
        secondaryPages.Add(new CloneableList<WeatherProduct>());
    }

    /// <summary>
    /// Assigns a brand-new list rather than clearing the old one. A caller still holding the
    /// previous list keeps it, but that list is no longer connected to the set.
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
    /// Creates four empty inner lists, matching the slot count that Initialize gives the other
    /// three tables.
    /// </summary>
    private void ResetUpperBounds()
    {
        upperBounds = new List<List<double>>();
        upperBounds.Add(new List<double>());
        upperBounds.Add(new List<double>());
        upperBounds.Add(new List<double>());
        upperBounds.Add(new List<double>());
    }

    public string GetTitle()
    {
        return title;
    }

    /// <summary>
    /// The new title changes what CompareTo returns and what Serialize writes under key 3. Nothing
    /// is checked, so null or empty titles are accepted.
    /// </summary>
    public void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// Creates a set titled "Default generic" and fills all four slots in place. Its tables,
    /// product names, product order and second arguments match the second-to-last set built in
    /// CreateCatalog one for one. The difference is that every WeatherProduct here uses the
    /// two-argument constructor.
    /// </summary>
    public static ForecastSet CreateDefault()
    {
        var set = new ForecastSet("Default generic");
        // The getters return the set's own lists, so the Add calls below change the set directly
        // and nothing has to be copied back.
        CloneableList<CloneableList<WeatherProduct>> primary = set.GetPrimaryPages();
        CloneableList<CloneableList<WeatherProduct>> secondary = set.GetSecondaryPages();
        List<List<double>> lowerLimits = set.GetLowerLimits();
        List<List<double>> lowerBounds = set.GetLowerBounds();
        List<List<double>> upperLimits = set.GetUpperLimits();
        List<List<double>> upperBounds = set.GetUpperBounds();
        // In slot 0, upperBounds gets two values. Slots 1 to 3 below each get four upper bounds,
        // so inner lists of one table need not have the same length.
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(48.0);
        lowerBounds[0].Add(64.0);
        lowerBounds[0].Add(101.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(101.0);
        // upperLimits slots 0 and 2 get the same six values, slot 1 four and slot 3 eight.
        upperLimits[0].Add(4.1);
        upperLimits[0].Add(5.466666666666667);
        upperLimits[0].Add(8.1);
        upperLimits[0].Add(9.433333333333334);
        upperLimits[0].Add(12.066666666666666);
        upperLimits[0].Add(13.4);
        lowerLimits[1].Add(66.5);
        lowerLimits[1].Add(115.0);
        lowerBounds[1].Add(0.5);
        lowerBounds[1].Add(51.0);
        upperBounds[1].Add(0.5);
        upperBounds[1].Add(51.0);
        upperBounds[1].Add(66.5);
        upperBounds[1].Add(120.0);
        upperLimits[1].Add(3.0);
        upperLimits[1].Add(4.333333333333333);
        upperLimits[1].Add(7.433333333333334);
        upperLimits[1].Add(8.766666666666667);
        lowerLimits[2].Add(0.5);
        lowerLimits[2].Add(47.5);
        // Slots 2 and 3 hold four lower bounds against two lower limits, so the two tables are not
        // paired element by element.
        lowerBounds[2].Add(48.5);
        lowerBounds[2].Add(62.0);
        lowerBounds[2].Add(80.5);
        lowerBounds[2].Add(119.0);
        upperBounds[2].Add(0.5);
        upperBounds[2].Add(62.0);
        upperBounds[2].Add(80.5);
        upperBounds[2].Add(120.0);
        upperLimits[2].Add(4.1);
        upperLimits[2].Add(5.466666666666667);
        upperLimits[2].Add(8.1);
        upperLimits[2].Add(9.433333333333334);
        upperLimits[2].Add(12.066666666666666);
        upperLimits[2].Add(13.4);
        lowerLimits[3].Add(0.5);
        lowerLimits[3].Add(50.0);
        lowerBounds[3].Add(58.5);
        lowerBounds[3].Add(71.0);
        lowerBounds[3].Add(94.5);
        lowerBounds[3].Add(119.0);
        upperBounds[3].Add(0.5);
        upperBounds[3].Add(71.0);
        upperBounds[3].Add(94.5);
        upperBounds[3].Add(120.0);
        upperLimits[3].Add(3.1666666666666665);
        upperLimits[3].Add(4.5);
        upperLimits[3].Add(7.033333333333333);
        upperLimits[3].Add(8.366666666666667);
        upperLimits[3].Add(11.2);
        upperLimits[3].Add(12.533333333333333);
        upperLimits[3].Add(15.466666666666667);
        upperLimits[3].Add(16.8);
        // first and secondaryGroup are the live inner lists of slot 0. The order of the Add calls
        // is the order the products keep when serialized.
        CloneableList<WeatherProduct> first = primary[0];
        CloneableList<WeatherProduct> secondaryGroup = secondary[0];
        first.Add(new WeatherProduct("Current Conditions", 10.0));
        first.Add(new WeatherProduct("Latest Observations", 10.0));
        first.Add(new WeatherProduct("Regional Forecast", 12.0));
        first.Add(new WeatherProduct("Regional Observations", 10.0));
        first.Add(new WeatherProduct("Local Update", 10.0));
        first.Add(new WeatherProduct("Local Forecast", 34.0));
        first.Add(new WeatherProduct("Extended Forecast", 20.0));
        first.Add(new WeatherProduct("Almanac", 8.0));
        first.Add(new WeatherProduct("Local Radar", 16.0));
        secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
        secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
        // secondaryGroup is pointed at the next slot before its products are added. Without this
        // reassignment, the slot 1 products would be appended to slot 0's list.
        CloneableList<WeatherProduct> second = primary[1];
        secondaryGroup = secondary[1];
        second.Add(new WeatherProduct("Current Conditions", 8.0));
        second.Add(new WeatherProduct("Latest Observations", 10.0));
        second.Add(new WeatherProduct("Regional Observations", 10.0));
        second.Add(new WeatherProduct("Regional Forecast", 10.0));
        second.Add(new WeatherProduct("Local Update", 16.0));
        second.Add(new WeatherProduct("Local Radar", 12.0));
        second.Add(new WeatherProduct("Local Forecast", 33.0));
        second.Add(new WeatherProduct("Extended Forecast", 11.0));
        second.Add(new WeatherProduct("Almanac", 10.0));
        secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
        secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
        // From slot 2 on, Regional Forecast and Almanac move from the primary group to the
        // secondary group.
        CloneableList<WeatherProduct> third = primary[2];
        secondaryGroup = secondary[2];
        third.Add(new WeatherProduct("Current Conditions", 12.0));
        third.Add(new WeatherProduct("Latest Observations", 12.0));
        third.Add(new WeatherProduct("Regional Observations", 12.0));
        third.Add(new WeatherProduct("Local Update", 14.0));
        third.Add(new WeatherProduct("Local Radar", 16.0));
        third.Add(new WeatherProduct("Local Forecast", 32.0));
        third.Add(new WeatherProduct("Extended Forecast", 8.0));
        secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
        secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
        secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
        secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
        // Slot 3 also moves Extended Forecast into the secondary group, which leaves six primary
        // products.
        CloneableList<WeatherProduct> fourth = primary[3];
        secondaryGroup = secondary[3];
        fourth.Add(new WeatherProduct("Current Conditions", 12.0));
        fourth.Add(new WeatherProduct("Latest Observations", 10.0));
        fourth.Add(new WeatherProduct("Regional Observations", 12.0));
        fourth.Add(new WeatherProduct("Local Update", 13.333333333333334));
        fourth.Add(new WeatherProduct("Local Radar", 20.0));
        fourth.Add(new WeatherProduct("Local Forecast", 26.0));
        secondaryGroup.Add(new WeatherProduct("Regional Forecast", 10.0));
        secondaryGroup.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        secondaryGroup.Add(new WeatherProduct("Outlook", 8.0));
        secondaryGroup.Add(new WeatherProduct("Extended Forecast", 8.0));
        secondaryGroup.Add(new WeatherProduct("Almanac", 10.0));
        secondaryGroup.Add(new WeatherProduct("Current Radar", 12.0));
        // The set is returned as built, with no sorting and no link to any other set or catalog.
        return set;
    }

    /// <summary>
    /// Returns the live field, not a copy, so adding or removing products through it changes this
    /// set and what Serialize writes. For a set built by Parse without key 1, the result is null.
    /// </summary>
    public CloneableList<CloneableList<WeatherProduct>> GetPrimaryPages()
    {
        return primaryPages;
    }

    /// <summary>
    /// Stores the reference without copying or checking it. The set and the caller share the list
    /// from then on, and a list with a different number of slots is accepted.
    /// </summary>
    public void SetPrimaryPages(CloneableList<CloneableList<WeatherProduct>> pages)
    {
        primaryPages = pages;
    }

    /// <summary>
    /// Returns the live field, just as GetPrimaryPages does, and gives null for a parsed set that
    /// had no key 2.
    /// </summary>
    public CloneableList<CloneableList<WeatherProduct>> GetSecondaryPages()
    {
        return secondaryPages;
    }

    /// <summary>
    /// Stores the caller's reference unchecked, so later changes made through either reference are
    /// seen by both.
    /// </summary>
    public void SetSecondaryPages(CloneableList<CloneableList<WeatherProduct>> pages)
    {
        secondaryPages = pages;
    }

    /// <summary>
    /// Returns the live table. Because the factories rely on this, their Add calls land in the set.
    /// The result is null for a parsed set without key 6.
    /// </summary>
    public List<List<double>> GetLowerLimits()
    {
        return lowerLimits;
    }

    /// <summary>
    /// Live table, or null for a parsed set without key 4. No default is rebuilt here, unlike
    /// GetUpperBounds.
    /// </summary>
    public List<List<double>> GetLowerBounds()
    {
        return lowerBounds;
    }

    /// <summary>
    /// Live table, or null for a parsed set without key 7.
    /// </summary>
    public List<List<double>> GetUpperLimits()
    {
        return upperLimits;
    }

    /// <summary>
    /// Replaces a null table with four empty slots. Within the shown code that can only happen on a
    /// set built by Parse without key 5. The new table is stored, so later calls return the same
    /// instance.
    /// </summary>
    public List<List<double>> GetUpperBounds()
    {
        if (upperBounds == null)
        {
            ResetUpperBounds();
        }

        return upperBounds;
    }

    /// <summary>
    /// Replaces a null list with four false values; that null comes from a parsed set whose key 8
    /// was missing or empty. Like GetUpperBounds, it stores the default, so the set is changed by
    /// being read.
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
    /// This explicit interface method is reachable only through an ICloneable reference. It returns
    /// the result of Duplicate typed as object.
    /// </summary>
    object ICloneable.Clone()
    {
        return Duplicate();
    }

    /// <summary>
    /// Copies the outer list and each inner list, keeping their order and any empty inner lists.
    /// Because T is a value type, new List&lt;T&gt;(list) copies the values themselves, so later
    /// changes to either copy do not reach the other.
    /// </summary>
    private List<List<T>> CopyLists<T>(List<List<T>> lists) where T : struct
    {
        // The copier object carries the target list. List.ForEach only passes each element to a
        // one-argument action, so the copier's method is what can add to that target.
        var copier = new ListCopier<T>();
        copier.Copies = new List<List<T>>();
        lists.ForEach(copier.AddCopy);
        return copier.Copies;
    }

    /// <summary>
    /// Calls the public constructor, which runs Initialize, and then replaces every collection in
    /// the object initializer, so the slots Initialize built are discarded. Upper bounds and flags
    /// are read through their getters, so a parsed set lacking them is copied with the default
    /// shapes and also gets those defaults stored on itself.
    /// </summary>
    public ForecastSet Duplicate()
    {
        return new ForecastSet(title)
        {
            primaryPages = primaryPages.DeepClone(),
            secondaryPages = secondaryPages.DeepClone(),
            lowerBounds = CopyLists(lowerBounds),
            lowerLimits = CopyLists(lowerLimits),
            upperLimits = CopyLists(upperLimits),
            upperBounds = CopyLists(GetUpperBounds()),
            flags = new List<bool>(GetFlags())
        };
    }

    /// <summary>
    /// Orders sets by title only, using string.CompareTo, which compares with the current culture.
    /// Two sets with equal titles compare as 0 whatever their contents.
    /// </summary>
    public int CompareTo(ForecastSet other)
    {
        return title.CompareTo(other.title);
    }

    /// <summary>
    /// Builds 24 sets and returns them in construction order, unsorted. In most entries,
    /// lowerLimits, lowerBounds and upperBounds get values only in slot 0, the same products are
    /// added to all four slots of each group by loops, and every upperLimits slot gets the same six
    /// values. The last three entries fill each slot separately.
    /// </summary>
    public static List<ForecastSet> CreateCatalog()
    {
        var catalog = new List<ForecastSet>();
        var set = new ForecastSet("D (1991)");
        CloneableList<CloneableList<WeatherProduct>> primary = set.GetPrimaryPages();
        CloneableList<CloneableList<WeatherProduct>> secondary = set.GetSecondaryPages();
        List<List<double>> lowerBounds = set.GetLowerBounds();
        List<List<double>> lowerLimits = set.GetLowerLimits();
        List<List<double>> upperLimits = set.GetUpperLimits();
        // upperBounds must be fetched from the new set like the other tables. Each getter call
        // here is what re-points a local at the current set.
        List<List<double>> upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        // The loop body runs once per slot, so each of the four primary groups gets its own new
        // WeatherProduct objects built with the same arguments. Changing a product in one slot
        // does not affect the others.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 12.0, "_91_DF_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_D_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 28.0, "_91_D_LF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_D_CR"));
        }

        // The secondary groups are filled the same way. After these two loops, every slot of this
        // set holds the same four primary and eight secondary products.
        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 7.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        // All four inner lists of upperLimits receive the same six values, while the other three
        // tables stay empty outside slot 0 for this set.
        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        // The same local variables are reused for the next set and re-pointed by the getter calls
        // that follow. Skipping one of those calls would keep adding to the previous set's list.
        set = new ForecastSet("D (91-92)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // Apart from the title, this set matches the previous one except for Latest
            // Observations at 14 and Local Forecast at 26.
            pages.Add(new WeatherProduct("Latest Observations", 14.0, "_91_DF_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_D_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 26.0, "_91_D_LF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_D_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 7.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("F (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        // The bounds and limits repeat the first two sets. The primary group now starts with
        // Current Conditions, and Latest Observations moves to the secondary group at 14.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_91_DF_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_F_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 28.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_F_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("F (1992)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // This set differs from the previous one only in Current Conditions at 14 and Local
            // Forecast at 26.
            pages.Add(new WeatherProduct("Current Conditions", 14.0, "_91_DF_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_F_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 26.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_F_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("E (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        // Only three primary products. Current Conditions, Regional Forecast and Latest
        // Observations move into the secondary group, which holds nine entries.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Local Forecast", 36.0, "_91_E_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 14.0, "_91_E_EF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_E_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 14.0));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("H (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // Almanac moves into the primary group, and Extended Forecast stays in the secondary
            // group at 14.
            pages.Add(new WeatherProduct("Local Forecast", 27.0, "_91_H_LF"));
            pages.Add(new WeatherProduct("Almanac", 13.0, "_91_H_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_H_RF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_H_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 14.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Extended Forecast", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("K (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // Here the lower limits are 35 and 80 while the lower bounds run from 0.5 to 34.5. The
        // upper bounds end at 80, the last lower limit, where the earlier sets ended at their last
        // lower bound.
        lowerLimits[0].Add(35.0);
        lowerLimits[0].Add(80.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(34.5);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(80.0);
        // Six primary products per slot, with a secondary group of six.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_91_K_CC"));
            pages.Add(new WeatherProduct("Almanac", 13.0, "_91_K_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_91_K_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 13.0, "_91_KL_EF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_91_K_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("M (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // Compared with the previous set, the roles swap: the lower limits run 0.5 to 36, the
        // lower bounds 36.5 to 108, and the upper bounds span 0.5 to 108.
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(36.0);
        lowerBounds[0].Add(36.5);
        lowerBounds[0].Add(108.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(108.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Local Forecast", 36.0, "_91_M_LF"));
            pages.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_M_RF"));
            pages.Add(new WeatherProduct("Almanac", 12.0, "_91_M_AL"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_M_TF"));
            pages.Add(new WeatherProduct("Current Radar", 12.0, "_91_M_CR"));
        }

        // The secondary group has no Travel Cities Forecast, because this set places it in the
        // primary group.
        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Extended Forecast", 13.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("M (91-92)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(47.0);
        lowerBounds[0].Add(48.5);
        lowerBounds[0].Add(99.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(99.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // The products are the same as in the previous set, but Travel Cities Forecast and
            // Almanac are added in the opposite order. Groups serialize in insertion order, so the
            // two sets produce different text.
            pages.Add(new WeatherProduct("Local Forecast", 36.0, "_91_M_LF"));
            pages.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_M_RF"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_M_TF"));
            pages.Add(new WeatherProduct("Almanac", 12.0, "_91_M_AL"));
            pages.Add(new WeatherProduct("Current Radar", 12.0, "_91_M_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Extended Forecast", 13.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("L (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(50.0);
        lowerBounds[0].Add(50.5);
        lowerBounds[0].Add(104.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(104.0);
        // Latest Observations and Regional Observations are added without a third argument while
        // the other five have one. The two constructor forms can be mixed within one group.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 10.0, "_91_L_CC"));
            pages.Add(new WeatherProduct("Latest Observations", 12.0));
            pages.Add(new WeatherProduct("Regional Observations", 12.0));
            pages.Add(new WeatherProduct("Local Forecast", 42.0, "_91_L_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 16.0, "_91_KL_EF"));
            pages.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_L_RF"));
            pages.Add(new WeatherProduct("Current Radar", 16.0, "_91_L_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Almanac", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("J (91-92)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // lowerBounds gets four values here: 0.5, 23.5, 81.5 and 168. lowerLimits gets 24 and 74,
        // which fall between the second and third of those values.
        lowerLimits[0].Add(24.0);
        lowerLimits[0].Add(74.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(23.5);
        lowerBounds[0].Add(81.5);
        lowerBounds[0].Add(168.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(168.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_91_J_CC"));
            pages.Add(new WeatherProduct("Latest Observations", 12.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0, "_91_J_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Almanac", 14.0, "_91_J_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 13.0, "_91_J_RF"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
            pages.Add(new WeatherProduct("Extended Forecast", 19.0, "_91_J_EF"));
            pages.Add(new WeatherProduct("Outlook", 8.0, "_91_J_OL"));
            pages.Add(new WeatherProduct("Current Radar", 12.0, "_91_J_CR"));
        }

        // The secondary group holds only Local Update and Local Radar; the other ten products sit
        // in the primary group.
        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("N (1991)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // Same four-value lower-bound layout as the previous set, with larger values reaching 284,
        // which also ends the upper bounds.
        lowerLimits[0].Add(35.5);
        lowerLimits[0].Add(84.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(35.0);
        lowerBounds[0].Add(87.0);
        lowerBounds[0].Add(284.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(284.0);
        // Each primary slot gets twelve products. Regional Observations and Local Forecast each
        // appear twice with identical arguments, and both copies are kept.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 16.0, "_91_J_CC"));
            pages.Add(new WeatherProduct("Latest Observations", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 16.0, "_91_J_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 48.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Almanac", 16.0, "_91_J_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 16.0, "_91_J_RF"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
            pages.Add(new WeatherProduct("Extended Forecast", 32.0, "_91_J_EF"));
            pages.Add(new WeatherProduct("Outlook", 12.0, "_91_J_OL"));
            pages.Add(new WeatherProduct("Regional Observations", 16.0, "_91_J_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 48.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Current Radar", 16.0, "_91_J_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("J (1992)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(24.0);
        lowerLimits[0].Add(74.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(23.5);
        lowerBounds[0].Add(81.5);
        lowerBounds[0].Add(168.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(168.0);
        // Matches the set built two entries earlier except for Latest Observations at 13 and
        // Regional Forecast at 12, the two values swapped.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_91_J_CC"));
            pages.Add(new WeatherProduct("Latest Observations", 13.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0, "_91_J_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 32.0, "_91_FJ_LF"));
            pages.Add(new WeatherProduct("Almanac", 14.0, "_91_J_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 12.0, "_91_J_RF"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_91_J_TF"));
            pages.Add(new WeatherProduct("Extended Forecast", 19.0, "_91_J_EF"));
            pages.Add(new WeatherProduct("Outlook", 8.0, "_91_J_OL"));
            pages.Add(new WeatherProduct("Current Radar", 12.0, "_91_J_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("D (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        // The numbers, names and second arguments match the first set of the catalog; only the
        // third arguments differ.
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 12.0, "_92_D_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_D_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 28.0, "_92_D_LF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_92_D_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 7.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("E (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // The primary group has the same three products and values as the earlier
            // three-product set. The secondary group now starts with Latest Observations at 12 and
            // lists Current Conditions third.
            pages.Add(new WeatherProduct("Local Forecast", 36.0, "_92_E_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 14.0, "_92_E_EF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_92_E_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 12.0));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0));
            pages.Add(new WeatherProduct("Current Conditions", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Almanac", 12.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("H (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.0);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(50.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(50.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // Same product order as the earlier set with these four primary products, but with
            // Local Forecast at 28 and Almanac at 12 instead of 27 and 13.
            pages.Add(new WeatherProduct("Local Forecast", 28.0, "_92_H_LF"));
            pages.Add(new WeatherProduct("Almanac", 12.0, "_92_H_AL"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_H_RF"));
            pages.Add(new WeatherProduct("Current Radar", 10.0, "_92_H_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 14.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Extended Forecast", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("K (92-93)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(48.0);
        lowerBounds[0].Add(51.5);
        lowerBounds[0].Add(70.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(70.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // Local Radar sits in the primary group, and Current Radar, at 16, goes to the
            // secondary group.
            pages.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0, "_92_KM_RF"));
            pages.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0, "_92_K_EF"));
            pages.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Almanac", 13.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Current Radar", 16.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("K (93-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(48.0);
        lowerBounds[0].Add(51.5);
        lowerBounds[0].Add(70.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(70.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // The numbers are the same as in the previous set. Regional Observations takes
            // Regional Forecast's primary position, and Regional Forecast joins the secondary
            // group.
            pages.Add(new WeatherProduct("Current Conditions", 10.0, "_92_K_CC"));
            pages.Add(new WeatherProduct("Regional Observations", 10.0, "_92_K_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 31.0, "_92_K_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 23.0, "_92_K_EF"));
            pages.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Almanac", 13.0));
            pages.Add(new WeatherProduct("Regional Forecast", 10.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Current Radar", 16.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("M (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(48.0);
        lowerBounds[0].Add(48.5);
        lowerBounds[0].Add(100.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(100.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            // Seven primary products and no Current Conditions among them; the secondary group
            // holds Current Conditions with four other products.
            pages.Add(new WeatherProduct("Regional Observations", 12.0, "_92_JM_RO"));
            pages.Add(new WeatherProduct("Almanac", 12.0, "_92_JM_AL"));
            pages.Add(new WeatherProduct("Local Forecast", 34.0, "_92_JM_LF"));
            pages.Add(new WeatherProduct("Outlook", 8.0, "_92_M_OL"));
            pages.Add(new WeatherProduct("Regional Forecast", 16.0, "_92_KM_RF"));
            pages.Add(new WeatherProduct("Extended Forecast", 22.0, "_92_M_EF"));
            pages.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0));
            pages.Add(new WeatherProduct("Latest Observations", 14.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Current Radar", 12.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("L (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(49.0);
        lowerBounds[0].Add(49.5);
        lowerBounds[0].Add(104.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(108.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_92_L_CC"));
            pages.Add(new WeatherProduct("Local Forecast", 37.0, "_92_L_LF"));
            // Travel Cities Forecast and Regional Forecast take the same third arguments as in the
            // next set, so the two sets share those values.
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_92_JL_TF"));
            pages.Add(new WeatherProduct("Regional Forecast", 11.0, "_92_DJL_RF"));
            pages.Add(new WeatherProduct("Current Radar", 12.0, "_92_L_CR"));
        }

        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Latest Observations", 12.0));
            pages.Add(new WeatherProduct("Regional Observations", 12.0));
            pages.Add(new WeatherProduct("Almanac", 14.0));
            pages.Add(new WeatherProduct("Extended Forecast", 16.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Local Radar", 16.0));
            pages.Add(new WeatherProduct("Outlook", 9.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("J (92-95)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // lowerLimits 25 and 74 again fall between the second and third of four lower bounds. The
        // upper bounds run from 0.5 to the last of those bounds, 159.
        lowerLimits[0].Add(25.0);
        lowerLimits[0].Add(74.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(24.5);
        lowerBounds[0].Add(81.5);
        lowerBounds[0].Add(159.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(159.0);
        foreach (CloneableList<WeatherProduct> pages in primary)
        {
            pages.Add(new WeatherProduct("Current Conditions", 12.0, "_92_J_CC"));
            pages.Add(new WeatherProduct("Latest Observations", 13.0));
            pages.Add(new WeatherProduct("Regional Observations", 10.0, "_92_JM_RO"));
            pages.Add(new WeatherProduct("Local Forecast", 32.0, "_92_JM_LF"));
            pages.Add(new WeatherProduct("Extended Forecast", 14.0, "_92_J_EF"));
            pages.Add(new WeatherProduct("Almanac", 12.0, "_92_JM_AL"));
            pages.Add(new WeatherProduct("Travel Cities Forecast", 1.0, "_92_JL_TF"));
            pages.Add(new WeatherProduct("Regional Forecast", 23.0, "_92_DJL_RF"));
            pages.Add(new WeatherProduct("Local Radar", 16.0, "_92_JKM_LR"));
        }

        // Only three secondary products, because the nine-entry primary group holds the rest.
        foreach (CloneableList<WeatherProduct> pages in secondary)
        {
            pages.Add(new WeatherProduct("Outlook", 8.0));
            pages.Add(new WeatherProduct("Local Update", 10.0));
            pages.Add(new WeatherProduct("Current Radar", 12.0));
        }

        foreach (List<double> limits in upperLimits)
        {
            limits.Add(4.1);
            limits.Add(5.466666666666667);
            limits.Add(8.1);
            limits.Add(9.433333333333334);
            limits.Add(12.066666666666666);
            limits.Add(13.4);
        }

        catalog.Add(set);
        set = new ForecastSet("K (1995-)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // From this set on, each slot is filled separately instead of by loops. upperLimits slots
        // 0 and 2 get the common six values, slot 1 four and slot 3 eight, the same layout as in
        // CreateDefault.
        upperLimits[0].Add(4.1);
        upperLimits[0].Add(5.466666666666667);
        upperLimits[0].Add(8.1);
        upperLimits[0].Add(9.433333333333334);
        upperLimits[0].Add(12.066666666666666);
        upperLimits[0].Add(13.4);
        upperLimits[1].Add(3.0);
        upperLimits[1].Add(4.333333333333333);
        upperLimits[1].Add(7.433333333333334);
        upperLimits[1].Add(8.766666666666667);
        upperLimits[2].Add(4.1);
        upperLimits[2].Add(5.466666666666667);
        upperLimits[2].Add(8.1);
        upperLimits[2].Add(9.433333333333334);
        upperLimits[2].Add(12.066666666666666);
        upperLimits[2].Add(13.4);
        upperLimits[3].Add(3.1666666666666665);
        upperLimits[3].Add(4.5);
        upperLimits[3].Add(7.033333333333333);
        upperLimits[3].Add(8.366666666666667);
        upperLimits[3].Add(11.2);
        upperLimits[3].Add(12.533333333333333);
        upperLimits[3].Add(15.466666666666667);
        upperLimits[3].Add(16.8);
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(45.5);
        lowerBounds[0].Add(46.0);
        lowerBounds[0].Add(70.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(70.0);
        lowerLimits[1].Add(0.5);
        lowerLimits[1].Add(51.0);
        lowerBounds[1].Add(52.5);
        lowerBounds[1].Add(68.0);
        upperBounds[1].Add(0.5);
        upperBounds[1].Add(68.0);
        // In slot 2, the lower limits 40.5 and 88 lie above both lower bounds. upperBounds holds
        // four values ending at 90, a value that occurs in neither of the other two tables.
        lowerLimits[2].Add(40.5);
        lowerLimits[2].Add(88.0);
        lowerBounds[2].Add(0.5);
        lowerBounds[2].Add(23.5);
        upperBounds[2].Add(0.5);
        upperBounds[2].Add(23.5);
        upperBounds[2].Add(40.5);
        upperBounds[2].Add(90.0);
        lowerLimits[3].Add(0.5);
        lowerLimits[3].Add(50.0);
        lowerBounds[3].Add(54.5);
        lowerBounds[3].Add(72.0);
        upperBounds[3].Add(0.5);
        upperBounds[3].Add(72.0);
        // primaryGroup and secondaryGroup are declared here and reused by the two sets that
        // follow, so each block has to reassign them to its own set's slots before adding.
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
        // Switching both locals to slot 1 before the Add calls is what keeps the products of
        // different slots in separate lists.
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
        // Slot 3 places Local Forecast in the secondary group at 28 and gives the primary group
        // five products.
        primaryGroup = primary[3];
        secondaryGroup = secondary[3];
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
        catalog.Add(set);
        set = new ForecastSet("M (1995-)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        lowerLimits[0].Add(0.5);
        lowerLimits[0].Add(48.0);
        lowerBounds[0].Add(64.0);
        lowerBounds[0].Add(101.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(101.0);
        // Every table value of this set, slot by slot, matches CreateDefault.
        upperLimits[0].Add(4.1);
        upperLimits[0].Add(5.466666666666667);
        upperLimits[0].Add(8.1);
        upperLimits[0].Add(9.433333333333334);
        upperLimits[0].Add(12.066666666666666);
        upperLimits[0].Add(13.4);
        lowerLimits[1].Add(66.5);
        lowerLimits[1].Add(115.0);
        lowerBounds[1].Add(0.5);
        lowerBounds[1].Add(51.0);
        upperBounds[1].Add(0.5);
        upperBounds[1].Add(51.0);
        upperBounds[1].Add(66.5);
        upperBounds[1].Add(120.0);
        upperLimits[1].Add(3.0);
        upperLimits[1].Add(4.333333333333333);
        upperLimits[1].Add(7.433333333333334);
        upperLimits[1].Add(8.766666666666667);
        lowerLimits[2].Add(0.5);
        lowerLimits[2].Add(47.5);
        lowerBounds[2].Add(48.5);
        lowerBounds[2].Add(62.0);
        lowerBounds[2].Add(80.5);
        lowerBounds[2].Add(119.0);
        upperBounds[2].Add(0.5);
        upperBounds[2].Add(62.0);
        upperBounds[2].Add(80.5);
        upperBounds[2].Add(120.0);
        upperLimits[2].Add(4.1);
        upperLimits[2].Add(5.466666666666667);
        upperLimits[2].Add(8.1);
        upperLimits[2].Add(9.433333333333334);
        upperLimits[2].Add(12.066666666666666);
        upperLimits[2].Add(13.4);
        lowerLimits[3].Add(0.5);
        lowerLimits[3].Add(50.0);
        lowerBounds[3].Add(58.5);
        lowerBounds[3].Add(71.0);
        lowerBounds[3].Add(94.5);
        lowerBounds[3].Add(119.0);
        upperBounds[3].Add(0.5);
        upperBounds[3].Add(71.0);
        upperBounds[3].Add(94.5);
        upperBounds[3].Add(120.0);
        upperLimits[3].Add(3.1666666666666665);
        upperLimits[3].Add(4.5);
        upperLimits[3].Add(7.033333333333333);
        upperLimits[3].Add(8.366666666666667);
        upperLimits[3].Add(11.2);
        upperLimits[3].Add(12.533333333333333);
        upperLimits[3].Add(15.466666666666667);
        upperLimits[3].Add(16.8);
        primaryGroup = primary[0];
        secondaryGroup = secondary[0];
        // Several products here carry a third argument, unlike the otherwise identical products in
        // CreateDefault.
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
        catalog.Add(set);
        set = new ForecastSet("D (1995)");
        primary = set.GetPrimaryPages();
        secondary = set.GetSecondaryPages();
        lowerBounds = set.GetLowerBounds();
        lowerLimits = set.GetLowerLimits();
        upperLimits = set.GetUpperLimits();
        upperBounds = set.GetUpperBounds();
        // Every upperLimits slot of this set gets the same eight values, which differ from the
        // six-value list used by most other sets.
        upperLimits[0].Add(2.97);
        upperLimits[0].Add(4.3);
        upperLimits[0].Add(6.97);
        upperLimits[0].Add(8.3);
        upperLimits[0].Add(10.93);
        upperLimits[0].Add(12.3);
        upperLimits[0].Add(14.97);
        upperLimits[0].Add(16.3);
        upperLimits[1].Add(2.97);
        upperLimits[1].Add(4.3);
        upperLimits[1].Add(6.97);
        upperLimits[1].Add(8.3);
        upperLimits[1].Add(10.93);
        upperLimits[1].Add(12.3);
        upperLimits[1].Add(14.97);
        upperLimits[1].Add(16.3);
        upperLimits[2].Add(2.97);
        upperLimits[2].Add(4.3);
        upperLimits[2].Add(6.97);
        upperLimits[2].Add(8.3);
        upperLimits[2].Add(10.93);
        upperLimits[2].Add(12.3);
        upperLimits[2].Add(14.97);
        upperLimits[2].Add(16.3);
        upperLimits[3].Add(2.97);
        upperLimits[3].Add(4.3);
        upperLimits[3].Add(6.97);
        upperLimits[3].Add(8.3);
        upperLimits[3].Add(10.93);
        upperLimits[3].Add(12.3);
        upperLimits[3].Add(14.97);
        upperLimits[3].Add(16.3);
        lowerLimits[0].Add(14.5);
        lowerLimits[0].Add(60.0);
        lowerBounds[0].Add(0.5);
        lowerBounds[0].Add(6.0);
        upperBounds[0].Add(0.5);
        upperBounds[0].Add(6.0);
        upperBounds[0].Add(14.5);
        upperBounds[0].Add(60.0);
        lowerLimits[1].Add(29.5);
        lowerLimits[1].Add(60.0);
        lowerBounds[1].Add(0.5);
        lowerBounds[1].Add(8.0);
        upperBounds[1].Add(0.5);
        upperBounds[1].Add(8.0);
        upperBounds[1].Add(29.5);
        upperBounds[1].Add(60.0);
        // Slots 2 and 3 get lower limits and upper bounds but no lower bounds. lowerBounds[2] and
        // lowerBounds[3] stay empty and serialize as empty segments.
        lowerLimits[2].Add(0.5);
        lowerLimits[2].Add(48.0);
        upperBounds[2].Add(0.5);
        upperBounds[2].Add(48.0);
        lowerLimits[3].Add(0.5);
        lowerLimits[3].Add(34.0);
        upperBounds[3].Add(0.5);
        upperBounds[3].Add(34.0);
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
        // Slot 2 puts four products in the primary group and eight in the secondary group,
        // including Local Forecast at 31.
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
        primaryGroup = primary[3];
        secondaryGroup = secondary[3];
        // Slot 3 has only two primary products and ten secondary ones.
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
        // The final set is added last, so the returned list keeps construction order. Callers that
        // want title order can sort it, since ForecastSet implements IComparable.
        catalog.Add(set);
        return catalog;
    }

    /// <summary>
    /// Gives Serialize a single mutable string that a ForEach callback can append to. Concatenating
    /// a bool writes 'True' or 'False', which bool.Parse reads back.
    /// </summary>
    private sealed class FlagWriter
    {
        /// <summary>
        /// A public field, so Serialize can assign and read it between steps. It is null until
        /// Serialize sets the first fields.
        /// </summary>
        public string Text;

        /// <summary>
        /// Matches Action&lt;bool&gt;, which lets List&lt;bool&gt;.ForEach call it once per flag.
        /// The trailing comma it leaves is trimmed by Serialize afterwards.
        /// </summary>
        public void AppendFlag(bool flag)
        {
            Text = Text + flag + ",";
        }
    }

    /// <summary>
    /// Carries the target list for CopyLists' ForEach callback. The struct constraint makes each
    /// inner copy a copy of values, not of shared references.
    /// </summary>
    private sealed class ListCopier<T> where T : struct
    {
        /// <summary>
        /// Must be assigned before AddCopy runs; CopyLists does this right after creating the
        /// copier.
        /// </summary>
        public List<List<T>> Copies;

        public void AddCopy(List<T> list)
        {
            // new List<T>(list) allocates a separate list with the same elements in the same
            // order, so the copy does not share storage with the source.
            Copies.Add(new List<T>(list));
        }
    }
}
