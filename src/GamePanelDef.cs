/// <summary>
/// Numeric panel identifiers. Small numbers cover the login, plaza, robot login and GM panels, and
/// the 30001–30015 range starts with BattleFishMainPanel.
/// </summary>
public class GamePanelDef
{
	public const int LOGIN_PANEL = 1;
	public const int GAME_PLAZA = 2;
    public const int ROBOT_LOGIN_PANEL = 3;
    public const int GM = 4;

	public const int BattleFishMainPanel = 30001;
	public const int MAIN_PATTERN = 30002;
	public const int WAIT_TO_ENTRY_ROOM = 30003;
	public const int FREEDOM_BALANCE = 30004;
	public const int HIGH_LADDER_BONUS = 30005;
	public const int HIGH_LADDER_RANK = 30006;
	public const int RANK_BONUS = 30007;
	public const int SHOW_MY_HIGH_LADDER_RANK = 30008;
	public const int SHOW_ECONOMY_PANEL = 30009;
	public const int ROLE_SELECT_PANEL = 30010;
	public const int MAIL_PANEL = 30011;
    public const int FRIEND_PANEL = 30012;
    public const int ADD_FRIEND_PANEL = 30013;
    public const int TASK_PANEL = 30014;
    public const int BACK_PACK_PANEL = 30015;
}
