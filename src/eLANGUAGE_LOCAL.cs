/// <summary>
/// Ids of the client's own texts in the text table that I18NS reads.
/// </summary>
public enum eLANGUAGE_LOCAL : uint
{
    TIPS_GM_TEST = 1001,
    TIPS_BULLET_PARTICLE_TOGGLE = 1002,
    TIPS_RESLEVEL_PROGRESS = 1003,
    TIPS_RESLEVEL_SEMIPROGRESS = 1004,
    TIPS_RESLEVEL_NOT_PROGRESS = 1005,
}
