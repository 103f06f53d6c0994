/// <summary>
/// Video player that opens its file by short path under an alias, timed in milliseconds.
/// </summary>
internal sealed class OpenCommand : VideoPlayer
{
	public OpenCommand(string fileName)
		: base(fileName)
	{
		base.SetTimeFormat("ms");
	}

	protected override string BuildOpenCommand()
	{
		return "OPEN " + base.GetShortPath() + " ALIAS " + GetAlias();
	}
}
