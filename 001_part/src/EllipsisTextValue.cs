/*
 * Pulls out segments wrapped in three dots at line start and end, keeps them in a list, and saves
 * that list ahead of the base task's own string. ExtractEllipsisSegments fills the list,
 * BuildString and ParseString write and restore it in the form "1=a‼b|rest", and the two getters
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[Serializable]
internal abstract class EllipsisTextValue : WorkerTask
{
    /// <summary>
    /// Singleline lets the lazy capture cross newlines up to the nearest "..." that ends a line,
    /// while Multiline anchors ^ and $ at every line.
    /// </summary>
    private static readonly Regex ellipsisRegex = new Regex("^\\.{3}(.+?)\\.{3}$", RegexOptions.Singleline | RegexOptions.Multiline);
    protected List<string> extractedValues;

    protected string ExtractEllipsisSegments(string text)
    {
        if (this.extractedValues == null)
        {
            this.extractedValues = new List<string>();
        }
        this.extractedValues.Clear();
        foreach (object obj2 in ellipsisRegex.Matches(text))
        {
            Match match = (Match) obj2;
            string item = match.Groups[1].Value.Replace('\n', ' ');
            this.extractedValues.Add(item);
        }
        // Example: "...Rain..." followed by a newline and "Hi" stores "Rain" and returns "Hi".
        return ellipsisRegex.Replace(text, string.Empty).Trim();
    }

    public List<string> GetExtractedValues()
    {
        return new List<string>(this.extractedValues);
    }

    public bool HasExtractedValues()
    {
        return (this.extractedValues.Count > 0);
    }

    protected override string BuildString(string value)
    {
        SeparatedStringBuilder builder = new SeparatedStringBuilder {
            text = "1="
        };
        if (this.extractedValues != null)
        {
            this.extractedValues.ForEach(new Action<string>(builder.AppendSegment));
        }
        // The trailing separator is cut, so ["a","b"] becomes "1=a‼b", and an empty or null list
        // leaves "1=".
        builder.text = builder.text.TrimEnd(new char[] { '‼' });
        return (builder.text + "|" + base.BuildString(value));
    }

    protected override void ParseString(string value, string context)
    {
        string[] strArray = TextUtil.Split(value, "|");
        string[] strArray2 = TextUtil.Split(strArray[0], "=", 2);
        this.extractedValues = new List<string>();
        // An empty value after "=" yields an empty list, which is what BuildString writes when
        // there are no segments.
        if (strArray2[1] != string.Empty)
        {
            foreach (string str in TextUtil.SplitList(strArray2[1], "‼", true))
            {
                this.extractedValues.Add(str);
            }
        }
        base.ParseString(strArray[1], context);
    }

    private sealed class SeparatedStringBuilder
    {
        public string text;

        public void AppendSegment(string segment)
        {
            this.text = this.text + segment + "‼";
        }
    }
}
