/// <summary>
/// Names the Unity layer indices the game uses so that code can refer to them as constants.
/// </summary>
public class GameLayerDef
{
	public const int Layer_default = 0;
	public const int Layer_monster = 8;
	public const int Layer_monster1 = 9;
	public const int Layer_monster2 = 10;
	public const int Layer_monster3 = 11;
	public const int Layer_monsterUI = 13;
	public const int Layer_nGuiLayer = 14;
	public const int Layer_Cut1 = 15;
	public const int Layer_Cut2 = 16;
	public const int Layer_choose_level = 17;
	public const int Layer_HorseLamp = 19;
	public const int Layer_MonsterDetialLayer = 20;
	public const int Layer_ScreenFrame = 21;
	public const int Layer_Prop3d = 24;
	public const int Layer_ModelOnUI = 25;
	public const int Layer_SmallGame = 26;
	public const int Layer_SmallGameScene = 27;
	public const int Layer_SceneBg = 28;
	public const int Layer_PfScrnCamera = 29;

	/// <summary>
	/// Combines the four monster layers 8 to 11 into one bit mask usable as a LayerMask value: 256
	/// + 512 + 1024 + 2048 = 3840, which is 0xF00.
	/// </summary>
	public const int Layer_Mask_All_Monster = (1 << Layer_monster) | (1 << Layer_monster1) | (1 << Layer_monster2) | (1 << Layer_monster3);

}
