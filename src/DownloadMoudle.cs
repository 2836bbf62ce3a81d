/// <summary>
/// Module ids of the module download table.
/// </summary>
public enum DownloadMoudle
{
    TowerDefense = 1,
}
