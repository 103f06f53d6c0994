internal sealed partial class ClockOverlay
{
	/// <summary>
	/// Where the clock stands: not shown, in its usual place, or moved by the offset layout.
	/// </summary>
	public enum ClockLayout
	{
		None,
		Standard,
		Offset
	}
}
