/// <summary>
/// One row of the resource table: the id the code asks for, the file under Res/ and whether the
/// loaded asset is kept for the next request.
/// </summary>
public class ResourceConfigItem : ConfigItem
{
    public int id;
    public string path;
    public bool isCache;

    public override string GetKey()
    {
        return id.ToString();
    }
}
