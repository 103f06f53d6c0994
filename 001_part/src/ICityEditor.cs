/// <summary>
/// Contract for an editor that loads a record and saves a city.
/// </summary>
internal interface ICityEditor
{        
    void SetScreenIndex(int index);
    void SetTitle(string title);
    void LoadRecord(ConfigurationValidator validator);
    bool TrySaveCity(LocationInfo city);
}
