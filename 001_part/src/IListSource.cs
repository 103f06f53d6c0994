/// <summary>
/// Contract for a list whose contents can be reloaded on request.
/// </summary>
public interface IListSource
{
    void Reload(); 
}
