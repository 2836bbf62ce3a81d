/// <summary>
/// Resource ids of the module download views.
/// </summary>
public enum ModuleResPrefabId
{
    Prefab_ModuleDownloadPanel = 36001,
}
