/// <summary>
/// Holds five text values fixed at construction, each null argument stored as an empty string. A
/// sixth value starts null and changes only through SetExtra, and every getter returns its stored
/// field unchanged.
/// </summary>
internal sealed class TextRecord
{
	public TextRecord(string key, string title, string summary, string detail, string note)
	{
		this.key = (key ?? string.Empty);
		this.title = (title ?? string.Empty);
		this.summary = (summary ?? string.Empty);
		this.detail = (detail ?? string.Empty);
		this.note = (note ?? string.Empty);
	}

	public string GetKey()
	{
		return key;
	}

	public string GetTitle()
	{
		return title;
	}

	public string GetSummary()
	{
		return summary;
	}

	public string GetNote()
	{
		return note;
	}

	public string GetDetail()
	{
		return detail;
	}

	public string GetExtra()
	{
		return extra;
	}

	public void SetExtra(string value)
	{
		extra = value;
	}

	private string key;

	private string title;

	private string summary;

	private string detail;

	private string note;

	private string extra;
}
