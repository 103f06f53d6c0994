using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Base class for serialized entries whose text may contain lines wrapped in ellipses
/// </summary>
[Serializable()]
abstract class EllipsisTextEntry : ProgressJob {
	private static readonly Regex EllipsisPattern = new Regex(@"^\.{3}(.+?)\.{3}$", RegexOptions.Multiline | RegexOptions.Singleline); 
	protected List<string> Lines; //Lines that were wrapped in ellipses

	/// <summary>
	///  Collects every line of the text that is wrapped in ellipses into the Lines field and returns the text with those lines removed.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	protected string ExtractLines(string text) {
		if (Lines == null) {
			Lines = new List<string>();
		}
		Lines.Clear();

		MatchCollection matches = EllipsisPattern.Matches(text);
		foreach (Match match in matches) {
			// In Singleline mode the captured text can span newlines, so they are flattened to
			// spaces to keep each collected entry on one line.
			string val = match.Groups[1].Value.Replace('\n', ' ');
			Lines.Add(val);
		}
		
		// The same pattern runs again to strip the matched lines, so removal and collection always
		// cover exactly the same spans.
		text = EllipsisPattern.Replace(text, String.Empty).Trim();
		return text;
	}

	/// <summary>
	/// Prepends the collected lines to the serialized text, in the following format: 1=line‼line|text
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	protected override string Serialize(string text) {
		string s = "1=";
		if (Lines != null) {
			Lines.ForEach(delegate(string item) {

				s = s + item + '‼';
			});
		}

		// Drops the separator after the last item. An entry with no lines serializes as "1=|"
		// followed by the base text.
		s = s.TrimEnd(new char[] { '‼' });

		return s + "|" + base.Serialize(text);
	}

	/// <summary>
	/// Reads the collected lines from the front of the text into Lines and passes the remainder on to the base class.
	/// </summary>
	/// <param name="text"></param>
	/// <param name="data"></param>
	protected override void Deserialize(string text, string data) {
		string[] tokens = DrawHelper.Split(text, "|");
		string[] array2 = DrawHelper.SplitLimited(tokens[0], "=", 2);
		
		Lines = new List<String>();
		// "1=" with nothing after it means no lines, so Lines stays empty instead of holding one
		// blank entry.
		if (!array2[1].Equals(String.Empty)) {
		    foreach (string str in DrawHelper.SplitByOption(array2[1], "‼", true)) {
		        Lines.Add(str);
		    }
		}
		// Assumes the text held a "|"; the lines section ends at the first one and the next token
		// goes to the base class.
		base.Deserialize(tokens[1], data);
	}

	/// <summary>
	///  Return as a list all the collected lines of this entry
	/// </summary>
	/// <returns></returns>
	public List<String> GetLines() {
		// Returns a copy, so callers cannot change Lines through the result.
		return new List<string>(Lines);
	}

	/// <summary>
	/// If any lines have been collected, return true, otherwise false.
	/// </summary>
	/// <returns></returns>
	public bool HasLines() {
		return Lines.Count > 0;
	}
}
