/// <summary>
/// Declares the game's shared enumerations: states, event kinds, entity and move types, UI layout
/// and depth, audio, buffs, skills, network and settings keys. Most are plain integer sets. A few
/// carry sentinel members whose numbers mean more than a case name, such as counts (SizeOfEnum,
/// Cnt), range markers (TopStart, TopEnd) or a None of -1.
/// </summary>
public enum AssetLevel {
	None = 0,
	High = 1,
	Low = 2,
}

public enum AtrColr {
	White = 1,
	Yellow = 2,
	Green = 3,
}

public enum AudioState {
	None = 0,
	Loading = 1,
	Playing = 2,
	Stop = 3,
	Free = 4,
}

public enum BFAttackReqResult {
	Success = 0,
	Cd = 1,
	Attacking = 2,
}

/// <summary>
/// Numbering starts at 3 rather than 0, so default(BFAutoFightState) is 0 and names no member.
/// </summary>
public enum BFAutoFightState {
	AutoFightStart = 3,
	AutoFightEnd = 4,
}

/// <summary>
/// SizeOfEnum is not a side. At 4 it equals the count of the four real members before it.
/// </summary>
public enum BFBorderPivot {
	Top = 0,
	Bottom = 1,
	Left = 2,
	Right = 3,
	SizeOfEnum = 4,
}

public enum BFBuffStatus {
	Pickup = 1,
	Start = 2,
	End = 3,
}

/// <summary>
/// Each name pairs the two sides of a collision check, for example a local bullet against other
/// fish.
/// </summary>
public enum BFColLayerType {
	Reef_AllFish = 0,
	Food_King = 1,
	LocalBullet_OtherFish = 2,
	SelfFish_OtherBullet = 3,
	SelfSearchCircle_OtherFish = 4,
}

public enum BFEntityEventType {
	Born = 0,
	Reborn = 1,
	Dead = 2,
	GroupClear = 3,
	GroupFirstFish = 4,
	RadiusUpdate = 5,
	StopMove = 6,
	StartMove = 7,
	FollowFishBornByFood = 8,
	FollowFishAppearAni = 9,
	FollowFishDeadBySynthesis = 10,
	FollowFishDeadByKilled = 11,
	FollowFishLimit = 12,
	StateChange = 13,
	SynthesisAniStart = 14,
	SynthesisAniEnd = 15,
	PlayerDie = 16,
	FocusChange = 17,
	Flip = 18,
	EnterWormhole = 19,
	WormholeJump = 20,
	LeaveWormhole = 21,
	FollowLevelUpAni = 22,
	VortexSwallow = 23,
	AttackTo = 24,
	AttackHit = 25,
	AttackBack = 26,
	AttackBackEnd = 27,
	KingBeAtt = 28,
	ClickAttBtn = 29,
	GroupBeAtt = 30,
	EnterReef = 31,
	LeaveReef = 32,
	CheckAttTarget = 33,
	TouchPlayerSelf = 34,
	AddHp = 35,
	KingLevelUp = 36,
}

public enum BFEntityStatus {
	Dead = 1,
	Leave = 2,
	Reborn = 3,
	Synthesis = 4,
	EnterWormhole = 5,
	WormholeJump = 6,
	LeaveWormhole = 7,
	VortexSwallow = 8,
}

/// <summary>
/// No member uses 12 and Bullet is 13, so the values are not a dense 1-to-N range.
/// </summary>
public enum BFEntityType {
	KingFish = 1,
	FollowGroup = 2,
	FishFood = 3,
	FollowFish = 4,
	Energy = 5,
	Robot = 6,
	Reef = 7,
	Vortex = 8,
	Wormhole = 9,
	NeutralMonster = 10,
	BuffDrop = 11,
	Bullet = 13,
}

public enum BFFishEventType {
	None = 0,
	Born = 1,
	Dead = 2,
	kingIdle = 3,
	HitOpponentFish = 4,
	AttackOrder = 5,
}

public enum BFFishParticleParentType {
	World = 0,
	FishHips = 1,
}

public enum BFFishState {
	Idle = 0,
	AttTo = 1,
	AttHit = 2,
	AttBack = 3,
	VortexSwallow = 4,
	Chase = 5,
	FightBack = 6,
}

public enum BFGameState {
	Initializing = 0,
	SyncTimeReq = 1,
	Running = 2,
}

/// <summary>
/// None is 0, the four edges take 1 to 4 and the four corners take 5 to 8.
/// </summary>
public enum BFMapBoarder {
	None = 0,
	Top = 1,
	Bottom = 2,
	Left = 3,
	Right = 4,
	TopLeft = 5,
	TopRight = 6,
	BottomLeft = 7,
	BottomRight = 8,
}

public enum BFMiniMapEventType {
	Born = 0,
	Dead = 1,
	Refresh = 2,
}

public enum BFMiniMapObjectType {
	None = 0,
	Self = 1,
	Opponent = 2,
	NeutralUnit = 3,
	Vortex = 4,
	SafeArea = 5,
	VortexPreview = 6,
}

public enum BFMoveEvent {
	MoveStart = 0,
	MoveStop = 1,
	MoveFlip = 2,
}

public enum BFMoveState {
	None = 0,
	Stop = 1,
	Move = 2,
}

public enum BFMoveType {
	None = 0,
	FollowKing = 1,
	FollowGroup = 2,
	GroupAttackBack = 3,
	MoveToPos = 4,
	FishWander = 5,
	Bite = 6,
	Synthesis = 7,
	FollowLeaveWormhole = 8,
	ServerDrive = 9,
	ClientDrive = 10,
	SelfKing = 11,
	Chase = 12,
	FightBack = 13,
	AutoFight = 14,
	Dodge = 15,
	KingFire = 16,
}

public enum BFSceneType {
	Freedom = 1,
	HighLadder = 2,
}

/// <summary>
/// None is -1, so default(BFSyncMoveType) is FrameMove, not None. A field meant to start empty must
/// be set to None explicitly.
/// </summary>
public enum BFSyncMoveType {
	None = -1,
	FrameMove = 0,
	longMove = 1,
	Jump = 2,
	VortexAttract = 3,
}

public enum BFSyncPosCurve {
	Linear = 0,
	Cubic = 1,
}

public enum BFSyncPosStage {
	MoveToSyncPos = 0,
	ReachSyncPos = 1,
	WaitNextSyncPos = 2,
}

public enum BFVisibleState {
	Visible = 0,
	Invisible = 1,
}

public enum BgmType {
	Game_NULL = 0,
	LoginPanel = 1,
	Lobby = 2,
	BF_GamePlay = 3,
}

public enum BtnAudioType {
	Btn_Audio_None = 0,
	Btn_Audio_Normal = 1,
	Btn_Audio_In = 2,
	Btn_Audio_PopupWnd = 3,
	Btn_Audio_Out = 4,
	Btn_Audio_Award = 5,
	Btn_Audio_Tab = 6,
	Btn_Audio_SuccessTip = 7,
	Btn_Audio_ErrorTip = 8,
}

public enum BtnColor {
	Yellow = 0,
	Blue = 1,
	Green = 2,
	Purple = 3,
	Gray = 4,
}

public enum BtnSize {
	Large = 0,
	Big = 1,
	Middle = 2,
	Small = 3,
	Mini = 4,
}

public enum BuffIconType {
	effTime = 0,
	forever = 1,
}

/// <summary>
/// Numbering starts at 1, so a zero value names no rule.
/// </summary>
public enum BuffOverlayRule {
	Add = 1,
	Replace = 2,
	NotReplace = 3,
	RefreshTime = 4,
	AddTime = 5,
}

public enum BuffType {
	MoveSpeed = 1,
	Damage = 2,
	Invincible = 3,
	Hide = 4,
	Hp = 5,
	SkillCd = 6,
	SkillFillNum = 7,
	BulletMoveRange = 8,
	BulletSpeed = 9,
	ReduceDamage = 10,
}

/// <summary>
/// TopStart (10) and TopEnd (20) are markers bracketing Diamond, Gold and Lottery at 11 to 13. A
/// value v with TopStart &lt; v &lt; TopEnd lies in that block, and new entries there must stay
/// between the two markers.
/// </summary>
internal enum BuyBar_RefreshType {
	All = 0,
	DisplayCnt = 1,
	Rank = 2,
	Level = 3,
	Vip = 4,
	TopStart = 10,
	Diamond = 11,
	Gold = 12,
	Lottery = 13,
	TopEnd = 20,
}

internal enum ChaseType {
	Chase = 0,
	NorAtt = 1,
	FarAtt = 2,
}

/// <summary>
/// Layers are 10000 apart, so an offset below 10000 keeps a depth under the next layer. For
/// example, WindowUI + 500 = 40500 still sorts below WindowUI2 at 50000.
/// </summary>
public enum DepthLevel {
	EffectUI3D = -10000,
	BaseUI = 0,
	EffectUI2D = 10000,
	BaseUI2 = 20000,
	EffectUi2D2 = 30000,
	WindowUI = 40000,
	WindowUI2 = 50000,
	GuideUI = 60000,
	TopUI = 70000,
}

/// <summary>
/// Auto is 0, so an unset DeviceType means Auto.
/// </summary>
public enum DeviceType {
	Auto = 0,
	Low = 1,
	Hight = 2,
}

public enum DisType {
	Exception = 0,
	Disconnect = 1,
}

public enum DragDirection {
	None = 0,
	DownDrag = 1,
	UpDrag = 2,
	LeftDrag = 3,
	RightDrag = 4,
}

public enum FollowFishBornType {
	EatFood = 1,
	Synthesis = 2,
}

public enum GDataType {
	None = 0,
	LoginPlatform = 1,
	Ip = 2,
	Port = 3,
	Account = 4,
	PhoneNum = 5,
	Password = 6,
	CurServerEnvi = 7,
	DownloadDirectory = 8,
	RefreshToken = 9,
	MusicToggle = 10,
	MusicVolume = 11,
	SoundToggle = 12,
	SoundVolume = 13,
	FluencyMode = 14,
	VibrateToggle = 15,
	BFAutoPlayVoice = 16,
	BFDesignationToggle = 17,
	BFOpenRolePanelState = 18,
	HasOpenGameRulePanel = 19,
	HasClickGameRuleBtn = 20,
	FirstLoginTime = 21,
}

/// <summary>
/// None is -1, so a zero-initialized field holds the member with value 0 rather than None.
/// </summary>
public enum GamePlatform {
	None = -1,
	Tencent_None = 0,
	Tencent_QQ = 1,
	Tencent_WX = 2,
	Tencent_Guest = 3,
	Facebook = 4,
}

public enum Gender_E {
	Male = 0,
	Female = 1,
}

public enum GestureType {
	None = 0,
	Began = 1,
	Click = 2,
	LongTap = 3,
	DragStart = 4,
	Drag = 5,
	DragEnd = 6,
	Ended = 7,
}

public enum GroupAlignType {
	Normal = 0,
	Attack = 1,
}

public enum MoveDriveType {
	ServerDrive = 0,
	ClientDrive = 1,
}

public enum NetLatencyState {
	Good = 0,
	Normal = 1,
	Poor = 2,
	VeryPoor = 3,
	Lag = 4,
}

public enum NetState {
	ConnectStart = 0,
	ConnectSuccess = 1,
	ConnectFail = 2,
	Disconnect = 3,
	ResendStart = 4,
	ResendSuccess = 5,
	ResendFail = 6,
	Error = 7,
}

public enum NewPlayerGuideType {
	SelfDefine = 0,
	RoleWord = 1,
	FingerClick = 2,
	AreaTips = 3,
}

public enum PackageType {
	None = 0,
	Res = 1,
	Full = 2,
}

public enum PassiveSkillState {
	Unlocked = 0,
	EquipSuccess = 1,
	EquipFail = 2,
}

/// <summary>
/// Cnt equals the number of members before it, None included: 3 here, 6 in PathEventParamDataType
/// and 5 in PathEventParamType.
/// </summary>
public enum PathEventName {
	None = 0,
	PlayAni = 1,
	ChangeSpeed = 2,
	Cnt = 3,
}

public enum PathEventParamDataType {
	None = 0,
	Int = 1,
	Float = 2,
	Long = 3,
	String = 4,
	Bool = 5,
	Cnt = 6,
}

public enum PathEventParamType {
	None = 0,
	Speed = 1,
	SpeedFactor = 2,
	AniName = 3,
	SoundName = 4,
	Cnt = 5,
}

public enum PathMoveType {
	SpeedPath = 0,
	TimePath = 1,
}

public enum PicFrameSize {
	Big = 0,
	Middle = 1,
	Small = 2,
}

public enum PositionPivot {
	Left = 0,
	Right = 1,
	Center = 2,
}

/// <summary>
/// Grades rise from D at 0 to S at 4, so numeric comparison orders rarity. None at -1 sorts below
/// all of them, and a zero value is D.
/// </summary>
public enum Rarity {
	None = -1,
	D = 0,
	C = 1,
	B = 2,
	A = 3,
	S = 4,
}

public enum ResType {
	NormalPrefab = 0,
	UIAtlas = 1,
	UIPrefab = 2,
	Audio = 3,
	Particle = 4,
	Material = 5,
	Other = 6,
}

/// <summary>
/// Cnt, at 19, equals the number of environments numbered 0 to 18 before it.
/// </summary>
public enum ServerEnvi {
	LkRobot119 = 0,
	LkRobot237 = 1,
	Tencent237 = 2,
	TencentQA = 3,
	TencentPR2 = 4,
	TencentQingCe = 5,
	TencentAppleBy = 6,
	TencentTssTest = 7,
	TencentPressureTest = 8,
	Tencent186 = 9,
	TencentStage = 10,
	TencentPRD = 11,
	Tencent188 = 12,
	Tencent193 = 13,
	Tencent194 = 14,
	TencentQCloud = 15,
	AndroidAudit = 16,
	TencentGray = 17,
	UpdateTestServer = 18,
	Cnt = 19,
}

public enum SkillEffRange {
	Common = 1,
	Proficient = 2,
}

public enum SkillInfluenceTarget {
	None = 0,
	Self = 1,
	SelfAllFollow = 2,
	SelfAllFish = 3,
	OtherAllFollow = 4,
	OtherAllFish = 5,
	OtherKing = 6,
	SelfTeamAllFollow = 7,
	SelfTeamAllKing = 8,
	SelfTeamAllFish = 9,
}

public enum SkillType1 {
	NorAtt = 1,
	Buffer = 2,
	FarAtt = 3,
	Dodge = 4,
	Gain = 5,
	Debuff = 6,
	Halo = 7,
	Serect = 8,
}

public enum SkillType2 {
	AllCommon = 1,
	FarAttCommon = 2,
	NorAttCommon = 3,
	AllExclusive = 4,
	FarAttExclusive = 5,
	NorAttExclusive = 6,
}

public enum StandardDlgType {
	Default = 0,
	BigBtn = 1,
	TwiceConfig = 2,
}

/// <summary>
/// This enum shares names with BuffType but not numbers: Hp is 3 here and 5 there, while MoveSpeed
/// is 1 in both. Converting between the two therefore needs a per-name mapping, not a cast.
/// </summary>
public enum SyncAtrType {
	None = 0,
	MoveSpeed = 1,
	Damage = 2,
	Hp = 3,
	HpRecover = 4,
	Mp = 5,
	Score = 6,
	Level = 7,
	Exp = 8,
	HpMax = 9,
	SkillCd = 10,
	SkillFillNum = 11,
	BulletMoveRange = 12,
	BulletSpeed = 13,
	Gene = 14,
	ReduceDamage = 15,
}

public enum SyncTimeState {
	None = 0,
	FirstSync = 1,
	TimedSync = 2,
}

/// <summary>
/// TimerID has a single member, OneSecond, at 0, which is also its default value.
/// </summary>
public enum TimerID {
	OneSecond = 0,
}

public enum UpdateType {
	DontNeed = 0,
	Optional = 1,
	Must = 2,
	ForceSilent = 3,
}
