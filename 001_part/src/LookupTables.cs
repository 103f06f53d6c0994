using System;
using System.Collections.Generic;

/// <summary>
/// Switch-on-string tables, filled by their callers on first use, and the string table of the
/// obfuscated build.
/// </summary>
internal static class LookupTables {
	// Fields
	public static Dictionary<string, int> Lookup0;
	public static Dictionary<string, int> Lookup4;
	public static Dictionary<string, int> Lookup5;
	public static Dictionary<string, int> Lookup8;
	public static Dictionary<string, int> Lookup13;
	public static Dictionary<string, int> Lookup15;

	// Methods
	// The string table these indexes point into was not shipped with the program.
	public static string smethod_0(int index) {
		throw new NotSupportedException("Hidden string " + index.ToString(TextUtil.Culture) + " is not available: the program's string table was not shipped.");
	}
}
