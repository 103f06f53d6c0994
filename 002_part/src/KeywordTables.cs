using System.Collections.Generic;

/// <summary>
/// Tables from keys to case numbers for the parsers' switches; each parser fills its own table
/// the first time it runs.
/// </summary>
internal static class KeywordTables
{
	public static Dictionary<string, int> Table1;

	public static Dictionary<string, int> Table13;

	public static Dictionary<string, int> Table14;

	public static Dictionary<string, int> Table15;
}
