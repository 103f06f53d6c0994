/// <summary>
/// Contract for a receiver that accepts a single integer value.
/// </summary>
internal interface IIntSink {
	void SetIntValue(int value);
}
