/// <summary>
/// Builds an OPEN command with file path and alias, using millisecond time format.
/// </summary>
internal sealed class MciOpenCommand : MediaPlayer
{
	public MciOpenCommand(string fileName)
		: base(fileName)
	{
		SetTimeFormat("ms");
	}

	protected override string GetOpenCommand()
	{
		string text = "OPEN " + GetFilePath();
		return text + " ALIAS " + GetAlias();
	}
}
