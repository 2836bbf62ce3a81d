/// <summary>
/// Numeric resource ids for two fonts, a number font and two common atlases, read by GlobalFont and
/// GlobalAtlas.
/// </summary>
public class GameResDef
{
	public const int FONT_CUO_YUAN = 1;
	public const int FONT_ZHUN_YUAN = 2;

	public const int NUM_FONT_BLUE = 30026;

	public const int ATLAS_COMMON_1 = 24;
	public const int ATLAS_COMMON_2 = 25;
}
