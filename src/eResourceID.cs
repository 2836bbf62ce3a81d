/// <summary>
/// Resource ids that the debug views ask for by name.
/// </summary>
public enum eResourceID
{
    BulletEffectFireTread6_Create_Point = 32101,
}
