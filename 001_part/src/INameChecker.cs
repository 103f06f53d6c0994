/// <summary>
/// Contract for checking whether a proposed name is acceptable.
/// </summary>
internal interface INameChecker
{ 
    bool IsValidName(string name);
}
