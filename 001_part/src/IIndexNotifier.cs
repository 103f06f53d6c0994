/// <summary>
/// Contract for receiving a selected index from another component.
/// </summary>
internal interface IIndexNotifier
{
    void SetIndex(int index);
}
