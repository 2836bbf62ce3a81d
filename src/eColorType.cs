/// <summary>
/// Label colours as ARGB, read through UnityUtils.ParseColorARGB.
/// </summary>
public enum eColorType : uint
{
    White_0 = 0xFFFFFFFF,
}
