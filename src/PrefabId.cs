/// <summary>
/// Resource ids of the battle panels opened through NGUIUtil.InstantiateUI.
/// </summary>
public class PrefabId
{
    public const int BfPausePanel = 35300;
    public const int BfResurgenceTime = 35301;
}
