/*
 * Describes a named product with a distance value and one chosen code from a fixed catalogue of
 * code strings. The name decides which catalogue codes apply: LoadCodes filters the shared, sorted
 * catalogue by how each code ends. The chosen code is tracked both as a string and as an index
 * into that filtered list. Serialize writes name, distance and code as "√"-separated key=value
 * pairs. Deserialize rebuilds the product by reloading the code list from the name and looking the
 * code up again, and Duplicate copies through the public constructor, which repeats the same
 * loading and lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class WeatherProduct : ICloneable
{
    private string name;

    private double distance;

    /// <summary>
    /// Null when the name is null or is not one of the twelve names LoadCodes knows; otherwise a
    /// new list of matching catalogue codes in sorted order.
    /// </summary>
    private List<string> codes;

    /// <summary>
    /// Index into codes, or -1 when nothing is chosen or the chosen code is not in the list.
    /// </summary>
    private int selectedIndex;

    /// <summary>
    /// The code written by Serialize. It can disagree with selectedIndex, because the string-taking
    /// constructor and Deserialize keep the code even when no index was found.
    /// </summary>
    private string selectedCode;

    /// <summary>
    /// Shared by all instances and rebuilt by Iniitttt each time an instance is constructed;
    /// LoadCodes filters it.
    /// </summary>
    private static List<string> allCodes = null;

    /// <summary>
    /// The two-argument constructor runs first, so codes is loaded before the exact search for
    /// selectedCode. A null codes list or a missing code leaves the index at -1.
    /// </summary>
    public WeatherProduct(string name, double distance, string selectedCode) : this(name, distance)
    {
        Predicate<string> predicate = null;
        WeatherProduct.ExactCodeMatcher @class = new WeatherProduct.ExactCodeMatcher();
        @class.code = selectedCode;
        List<string> list = this.codes;
        predicate = new Predicate<string>(@class.Matches);
        this.selectedIndex = (list != null) ? list.FindIndex(predicate) : -1;
        this.selectedCode = @class.code;
    }

    public WeatherProduct(string name, double distance) : this()
    {
        this.selectedIndex = -1;
        this.name = name;
        this.SetDistance(distance);
        this.LoadCodes();
    }

    /// <summary>
    /// Fills a fresh catalogue list and sorts it with the default string comparer. FindAll keeps
    /// that order, so each product's codes list, and therefore each selected index, follows the
    /// sorted order rather than the order of the Add calls.
    /// </summary>
    private static void Iniitttt()
    {
        WeatherProduct.allCodes = new List<string>();
        WeatherProduct.allCodes.Add("_90E_A_CC");
        WeatherProduct.allCodes.Add("_90E_A_CR");
        WeatherProduct.allCodes.Add("_90E_A_LF");
        WeatherProduct.allCodes.Add("_90E_B_AL");
        WeatherProduct.allCodes.Add("_90E_B_CC");
        WeatherProduct.allCodes.Add("_90E_B_CR");
        WeatherProduct.allCodes.Add("_90E_B_EF");
        WeatherProduct.allCodes.Add("_90E_C_RO");
        WeatherProduct.allCodes.Add("_90E_C_CR");
        WeatherProduct.allCodes.Add("_90E_C_LF");
        WeatherProduct.allCodes.Add("_90E_DFHKM_RF");
        WeatherProduct.allCodes.Add("_90E_D_AL");
        WeatherProduct.allCodes.Add("_90E_D_CC");
        WeatherProduct.allCodes.Add("_90E_D_CR");
        WeatherProduct.allCodes.Add("_90E_D_LF");
        WeatherProduct.allCodes.Add("_90E_E_CR");
        WeatherProduct.allCodes.Add("_90E_E_EF");
        WeatherProduct.allCodes.Add("_90E_FH_CR");
        WeatherProduct.allCodes.Add("_90E_F_CC");
        WeatherProduct.allCodes.Add("_90E_F_LF");
        WeatherProduct.allCodes.Add("_90E_HKM_LF");
        WeatherProduct.allCodes.Add("_90E_HM_AL");
        WeatherProduct.allCodes.Add("_90E_JM_CR");
        WeatherProduct.allCodes.Add("_90E_JM_TF");
        WeatherProduct.allCodes.Add("_90E_J_AL");
        WeatherProduct.allCodes.Add("_90E_J_CC");
        WeatherProduct.allCodes.Add("_90E_J_EF");
        WeatherProduct.allCodes.Add("_90E_J_LF");
        WeatherProduct.allCodes.Add("_90E_J_OL");
        WeatherProduct.allCodes.Add("_90E_J_RF");
        WeatherProduct.allCodes.Add("_90E_K_CC");
        WeatherProduct.allCodes.Add("_90E_K_CR");
        WeatherProduct.allCodes.Add("_90E_K_EF");
        WeatherProduct.allCodes.Add("_90L_D_CC");
        WeatherProduct.allCodes.Add("_90L_D_CR");
        WeatherProduct.allCodes.Add("_90L_D_LF");
        WeatherProduct.allCodes.Add("_90L_D_RF");
        WeatherProduct.allCodes.Add("_90L_E_CR");
        WeatherProduct.allCodes.Add("_90L_E_EF");
        WeatherProduct.allCodes.Add("_90L_E_LF");
        WeatherProduct.allCodes.Add("_90L_F_CC");
        WeatherProduct.allCodes.Add("_90L_F_CR");
        WeatherProduct.allCodes.Add("_90L_F_LF");
        WeatherProduct.allCodes.Add("_90L_F_RF");
        WeatherProduct.allCodes.Add("_90L_H_AL");
        WeatherProduct.allCodes.Add("_90L_H_CR");
        WeatherProduct.allCodes.Add("_90L_H_LF");
        WeatherProduct.allCodes.Add("_90L_H_RF");
        WeatherProduct.allCodes.Add("_90L_JMN_AL");
        WeatherProduct.allCodes.Add("_90L_JMN_CR");
        WeatherProduct.allCodes.Add("_90L_JMN_RF");
        WeatherProduct.allCodes.Add("_90L_JMN_TF");
        WeatherProduct.allCodes.Add("_90L_JN_CC");
        WeatherProduct.allCodes.Add("_90L_JN_EF");
        WeatherProduct.allCodes.Add("_90L_JN_LF");
        WeatherProduct.allCodes.Add("_90L_JN_OL");
        WeatherProduct.allCodes.Add("_90L_JN_RO");
        WeatherProduct.allCodes.Add("_90L_K_AL");
        WeatherProduct.allCodes.Add("_90L_K_CC");
        WeatherProduct.allCodes.Add("_90L_K_CR");
        WeatherProduct.allCodes.Add("_90L_K_EF");
        WeatherProduct.allCodes.Add("_90L_K_LF");
        WeatherProduct.allCodes.Add("_90L_K_RF");
        WeatherProduct.allCodes.Add("_90L_M7_AL");
        WeatherProduct.allCodes.Add("_90L_M7_CR");
        WeatherProduct.allCodes.Add("_90L_M7_LF");
        WeatherProduct.allCodes.Add("_90L_M7_RF");
        WeatherProduct.allCodes.Add("_90L_M7_TF");
        WeatherProduct.allCodes.Add("_90L_M_LF");
        WeatherProduct.allCodes.Add("_90L_N7_AL");
        WeatherProduct.allCodes.Add("_90L_N7_CC");
        WeatherProduct.allCodes.Add("_90L_N7_CR");
        WeatherProduct.allCodes.Add("_90L_N7_EF");
        WeatherProduct.allCodes.Add("_90L_N7_LF");
        WeatherProduct.allCodes.Add("_90L_N7_LF2");
        WeatherProduct.allCodes.Add("_90L_N7_OL");
        WeatherProduct.allCodes.Add("_90L_N7_RF");
        WeatherProduct.allCodes.Add("_90L_N7_RO");
        WeatherProduct.allCodes.Add("_90L_N7_RO2");
        WeatherProduct.allCodes.Add("_90L_N7_TF");
        WeatherProduct.allCodes.Add("_91_DF_CC");
        WeatherProduct.allCodes.Add("_91_D_CR");
        WeatherProduct.allCodes.Add("_91_D_LF");
        WeatherProduct.allCodes.Add("_91_D_RF");
        WeatherProduct.allCodes.Add("_91_E_CR");
        WeatherProduct.allCodes.Add("_91_E_EF");
        WeatherProduct.allCodes.Add("_91_E_LF");
        WeatherProduct.allCodes.Add("_91_F_CR");
        WeatherProduct.allCodes.Add("_91_FJ_LF");
        WeatherProduct.allCodes.Add("_91_F_RF");
        WeatherProduct.allCodes.Add("_91_H_AL");
        WeatherProduct.allCodes.Add("_91_H_CR");
        WeatherProduct.allCodes.Add("_91_H_LF");
        WeatherProduct.allCodes.Add("_91_H_RF");
        WeatherProduct.allCodes.Add("_91_J_AL");
        WeatherProduct.allCodes.Add("_91_J_CC");
        WeatherProduct.allCodes.Add("_91_J_CR");
        WeatherProduct.allCodes.Add("_91_J_EF");
        WeatherProduct.allCodes.Add("_91_J_OL");
        WeatherProduct.allCodes.Add("_91_J_RF");
        WeatherProduct.allCodes.Add("_91_J_RO");
        WeatherProduct.allCodes.Add("_91_J_TF");
        WeatherProduct.allCodes.Add("_91_K_AL");
        WeatherProduct.allCodes.Add("_91_K_CC");
        WeatherProduct.allCodes.Add("_91_K_CR");
        WeatherProduct.allCodes.Add("_91_KL_EF");
        WeatherProduct.allCodes.Add("_91_K_LF");
        WeatherProduct.allCodes.Add("_91_K_RF");
        WeatherProduct.allCodes.Add("_91_L_CC");
        WeatherProduct.allCodes.Add("_91_L_CR");
        WeatherProduct.allCodes.Add("_91_L_LF");
        WeatherProduct.allCodes.Add("_91_L_RF");
        WeatherProduct.allCodes.Add("_91_M_AL");
        WeatherProduct.allCodes.Add("_91_M_CR");
        WeatherProduct.allCodes.Add("_91_M_LF");
        WeatherProduct.allCodes.Add("_91_M_RF");
        WeatherProduct.allCodes.Add("_91_M_TF");
        WeatherProduct.allCodes.Add("_92_DJL_RF");
        WeatherProduct.allCodes.Add("_92_D_CC");
        WeatherProduct.allCodes.Add("_92_D_CR");
        WeatherProduct.allCodes.Add("_92_D_LF");
        WeatherProduct.allCodes.Add("_92_D_RF");
        WeatherProduct.allCodes.Add("_92_E_CR");
        WeatherProduct.allCodes.Add("_92_E_EF");
        WeatherProduct.allCodes.Add("_92_E_LF");
        WeatherProduct.allCodes.Add("_92_H_AL");
        WeatherProduct.allCodes.Add("_92_H_CR");
        WeatherProduct.allCodes.Add("_92_H_LF");
        WeatherProduct.allCodes.Add("_92_H_RF");
        WeatherProduct.allCodes.Add("_92_H_RF2");
        WeatherProduct.allCodes.Add("_92_J_CC");
        WeatherProduct.allCodes.Add("_92_JM_AL");
        WeatherProduct.allCodes.Add("_92_J_EF");
        WeatherProduct.allCodes.Add("_92_JM_LF");
        WeatherProduct.allCodes.Add("_92_JKM_LR");
        WeatherProduct.allCodes.Add("_92_JM_RO");
        WeatherProduct.allCodes.Add("_92_JL_TF");
        WeatherProduct.allCodes.Add("_92_JL_TF2");
        WeatherProduct.allCodes.Add("_92_K_CC");
        WeatherProduct.allCodes.Add("_92_M_EF");
        WeatherProduct.allCodes.Add("_92_K_EF");
        WeatherProduct.allCodes.Add("_92_K_LF");
        WeatherProduct.allCodes.Add("_92_KM_RF");
        WeatherProduct.allCodes.Add("_92_K_RO");
        WeatherProduct.allCodes.Add("_92_L_CC");
        WeatherProduct.allCodes.Add("_92_L_CR");
        WeatherProduct.allCodes.Add("_92_L_LF");
        WeatherProduct.allCodes.Add("_92_M_OL");
        WeatherProduct.allCodes.Add("_95_D_CC");
        WeatherProduct.allCodes.Add("_95_D_CR");
        WeatherProduct.allCodes.Add("_95_D_LU3");
        WeatherProduct.allCodes.Add("_95_K_LR1");
        WeatherProduct.allCodes.Add("_95_K_LU1");
        WeatherProduct.allCodes.Add("_95_K_LU2");
        WeatherProduct.allCodes.Add("_95_K_LU3");
        WeatherProduct.allCodes.Add("_95_M_LR");
        WeatherProduct.allCodes.Add("_95_M_LU");
        // Because of this sort, adding a code here can shift the positions of other codes in a
        // product's list. Saved records hold the code string, which Deserialize looks up again.
        WeatherProduct.allCodes.Sort();
    }

    /// <summary>
    /// Every construction path passes through here, so the catalogue is rebuilt before any
    /// LoadCodes call.
    /// </summary>
    private WeatherProduct()
    {
        this.selectedIndex = -1;
        WeatherProduct.Iniitttt();
    }

    /// <summary>
    /// Example: name "Local Forecast", distance 10 and code "_91_D_LF" give "1=Local
    /// Forecast√2=10√3=_91_D_LF". A null code leaves nothing after "3=", since string.Concat treats
    /// null as empty.
    /// </summary>
    public string Serialize()
    {
        return string.Concat(new string[]
        {
            "1=",
            this.name,
            "√2=",
            this.distance.ToString(TextUtil.Culture),
            "√3=",
            this.selectedCode
        });
    }

    public static WeatherProduct Deserialize(string value)
    {
        if (value.Equals(string.Empty))
        {
            return null;
        }
        // The private constructor skips SetDistance and LoadCodes, so the fields come only from
        // the keys present.
        WeatherProduct @class = new WeatherProduct();
        string[] array = TextUtil.Split(value, "√");
        for (int i = 0; i < array.Length; i++)
        {
            string[] array2 = TextUtil.SplitLimit(array[i], "=", 3);
            string key;
            if ((key = array2[0]) != null)
            {
                if (!(key == "3"))
                {
                    if (!(key == "2"))
                    {
                        if (key == "1")
                        {
                            @class.name = array2[1];
                            // Codes are loaded as soon as the name is read, because key "3" needs
                            // the list to find its index. Serialize writes "1" before "3", so its
                            // output keeps that order.
                            @class.LoadCodes();
                        }
                    }
                    else
                    {
                        // Parsed straight into the field, so SetDistance's default of 10 for
                        // non-positive values and its fixed Travel Cities Forecast value are not
                        // applied here.
                        @class.distance = double.Parse(array2[1], TextUtil.Culture);
                    }
                }
                else
                {
                    @class.selectedCode = array2[1];
                    // If "3" comes before "1", or the name has no code list, the index stays -1
                    // while the code string is still kept.
                    @class.selectedIndex = (@class.codes != null) ? @class.codes.IndexOf(@class.selectedCode) : -1;
                }
            }
        }
        return @class;
    }

    public int GetSelectedIndex()
    {
        return this.selectedIndex;
    }

    /// <summary>
    /// Also rewrites selectedCode to match: a negative index clears it to an empty string, and any
    /// other index takes the code at that position in codes.
    /// </summary>
    public void SelectIndex(int index)
    {
        this.selectedIndex = index;
        this.selectedCode = ((index > -1) ? this.codes[index] : string.Empty);
    }

    /// <summary>
    /// Reads the code through the index rather than the stored field, and returns null when codes
    /// is null or the index is out of range. Duplicate uses this, so a stored code that is not in
    /// the list does not reach the copy.
    /// </summary>
    public string GetSelectedCode()
    {
        if (this.codes != null && this.selectedIndex > -1 && this.selectedIndex < this.codes.Count)
        {
            return this.codes[this.selectedIndex];
        }
        return null;
    }

    /// <summary>
    /// Returns the internal list itself, or null for an unknown name.
    /// </summary>
    public List<string> GetCodes()
    {
        return this.codes;
    }

    /// <summary>
    /// Maps the name to a filter on code endings through a table built on first use in
    /// LookupTables.Lookup5. A null or unknown name returns early and leaves codes as it was.
    /// </summary>
    private void LoadCodes()
    {
        string key;
        if ((key = this.name) == null)
        {
            return;
        }
        if (LookupTables.Lookup5 == null)
        {

            LookupTables.Lookup5 = new Dictionary<string, int>(12)
                {
                    { "Latest Observations", 0 },
                    { "Current Conditions", 1 },
                    { "Almanac", 2 },
                    { "Extended Forecast", 3 },
                    { "Local Forecast", 4 },
                    { "Local Update", 5 },
                    { "Outlook", 6 },
                    { "Current Radar", 7 },
                    { "Local Radar", 8 },
                    { "Regional Forecast", 9 },
                    { "Regional Observations", 10 },
                    { "Travel Cities Forecast", 11 }
                };
        }
        int num;
        if (!LookupTables.Lookup5.TryGetValue(key, out num))
        {
            return;
        }
        switch (num)
        {
                default:
                {
                    return;
                }
                case 0:
                case 1:
                {
                    // The first two names in the table share the "_CC" codes.
                    this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_CC"));
                    return;
                }
                case 2:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_AL"));
                        return;
                }
                case 3:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_EF"));
                        return;
                }
                case 4:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_LF"));
                        return;
                }
                case 5:
                {
                        // Matches "_LU" at the end, optionally followed by one digit, so
                        // "_95_M_LU" and "_95_K_LU1" through "_95_K_LU3" all qualify.
                        this.codes = WeatherProduct.allCodes.FindAll(text => Regex.Match(text, "_LU\\d{0,1}$").Success);
                        return;
                }
                case 6:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_OL"));
                        return;
                }
                case 7:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_CR"));
                        return;
                }
                case 8:
                {
                        // The same pattern for "_LR" finds three codes: "_92_JKM_LR", "_95_K_LR1"
                        // and "_95_M_LR".
                        this.codes = WeatherProduct.allCodes.FindAll(text => Regex.Match(text, "_LR\\d{0,1}$").Success);
                        return;
                }
                case 9:
                {
                        // Matches a final "_RF" or "_RF2", so "_92_H_RF2" is included with the
                        // plain "_RF" codes.
                        this.codes = WeatherProduct.allCodes.FindAll(text => Regex.Match(text, "_RF2?$").Success);
                        return;
                }
                case 10:
                {
                        this.codes = WeatherProduct.allCodes.FindAll(text => text.EndsWith("_RO"));
                        return;
                }
                case 11:
                {
                        // The same optional "2" rule brings in "_92_JL_TF2" alongside the "_TF"
                        // codes.
                        this.codes = WeatherProduct.allCodes.FindAll(text => Regex.Match(text, "_TF2?$").Success);
                        return;
                }
        }
    }

    public string GetName()
    {
        return this.name;
    }

    public override string ToString()
    {
        return this.GetName();
    }

    public double GetDistance()
    {
        return this.distance;
    }

    /// <summary>
    /// Reads name, so name must be non-null before this is called, as the two-argument constructor
    /// ensures. Non-positive input, or NaN, becomes 10.0. For Travel Cities Forecast the stored
    /// value is always 47.93333333333333, whatever is passed.
    /// </summary>
    public void SetDistance(double distance)
    {
        this.distance = ((distance > 0.0) ? distance : 10.0);
        this.distance = (this.name.Equals("Travel Cities Forecast") ? 47.93333333333333 : this.distance);
    }

    object ICloneable.Clone()
    {
        return this.Duplicate();
    }

    /// <summary>
    /// Builds the copy through the public constructor, so it gets its own codes list and
    /// SetDistance is applied again. The selection is carried over by code string, not by index.
    /// </summary>
    public WeatherProduct Duplicate()
    {
        return new WeatherProduct(this.name, this.distance, this.GetSelectedCode());
    }

    /// <summary>
    /// Holds the code for FindIndex; string.Equals here is an ordinal, case-sensitive comparison.
    /// </summary>
    private sealed class ExactCodeMatcher
    {
        public string code;

        public bool Matches(string value)
        {
            return value.Equals(this.code);
        }
    }

}
