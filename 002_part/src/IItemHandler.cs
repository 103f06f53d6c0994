/// <summary>
/// Takes a selected index, caption and item, and tries to process a location.
/// </summary>
internal interface IItemHandler {
	void SetSelectedIndex(int index);

	void SetCaption(string caption);

	void SetItem(ConfigurationValidator item);

	bool TryProcess(Location location);
}
