//当添加事件时，不同分类请使用注释隔离开，相同的使用一个分类
public class EventNameDef
{
    /// <summary>
    /// PLAYER_BASE_DATA_CHANGE and UPDATE_GAME_SWITCH are static fields, not const, so unlike the
    /// other entries they can be reassigned at run time and cannot be used as case labels in a
    /// switch.
    /// </summary>
    public static string PLAYER_BASE_DATA_CHANGE = "PLAYER_BASE_DATA_CHANGE";
    public static string UPDATE_GAME_SWITCH = "UPDATE_GAME_SWITCH";

    #region Sdk Login
    /// <summary>
    /// Each const here is copied into the calling code at compile time, so changing a value needs
    /// every assembly that uses it rebuilt; the two static fields above are read at run time
    /// instead.
    /// </summary>
    public const string ON_SDK_LOGIN_SUCCESS = "ON_SDK_LOGIN_SUCCESS";
    /// <summary>
    /// Dispatched by WXSdkMessageCenter when the auth response has a non-zero ErrCode; the payload
    /// is that code as an int.
    /// </summary>
    public const string ON_SDK_LOGIN_FAILED = "ON_SDK_LOGIN_FAILED";
    public const string ON_SDK_REFRESH_TOKEN_SUCCESS = "ON_SDK_REFRESH_TOKEN_SUCCESS";
    public const string ON_SDK_REFRESH_TOKEN_FAILED = "ON_SDK_REFRESH_TOKEN_FAILED";
    /// <summary>
    /// Dispatched when the token request fails without a timeout; the payload is the request's
    /// result string.
    /// </summary>
    public const string ON_SDK_REQ_OAUTH_ERROR = "ON_SDK_REQ_OAUTH_ERROR";
    /// <summary>
    /// Dispatched when the token request times out; the payload is a string, not an int, so a
    /// handler shared with ON_SDK_LOGIN_FAILED must check the payload's type.
    /// </summary>
    public const string ON_SDK_LOGIN_TIME_OUT = "ON_SDK_LOGIN_TIME_OUT";
    #endregion

    #region MyInfoMgrLogin
    public const string ON_SDK_QUERY_MY_INFO_SUCCESS = "ON_SDK_QUERY_MY_INFO_SUCCESS";
    public const string ON_SDK_QUERY_MY_INFO_FAILED = "ON_SDK_QUERY_MY_INFO_FAILED";
    public const string LOGIN_OPENID2_SUCC = "LOGIN_OPENID2_SUCC";

    #endregion

    #region Update Action
    /// <summary>
    /// 更新loadingPanel进度条
    /// </summary>
    public const string UPDATE_LOADING_PANEL_PROGRESS = "UPDATE_LOADING_PANEL_PROGRESS";
    #endregion

    /// <summary>
    /// 更新玩家金币
    /// </summary>
    public const string UPDATE_USER_GOLD = "UPDATE_USER_GOLD";
    public const string UPDATE_USER_DIAMOND = "UPDATE_USER_DIAMOND";
    #region Register BuyBar
    /// <summary>
    /// 更新BUYBar数据信息
    /// </summary>
    public const string ON_BUYBAR_MSG_REFRESH = "ON_BUYBAR_MSG_REFRESH";
    #endregion
    /// <summary>
    /// The request and its response are separate names, so a listener for REQ_BUY_DIAMOND is not
    /// called for REQ_BUY_DIAMOND_RESPONSE.
    /// </summary>
    public const string REQ_BUY_DIAMOND = "REQ_BUY_DIAMOND";
    public const string REQ_BUY_DIAMOND_RESPONSE = "REQ_BUY_DIAMOND_RESPONSE";
    /// <summary>
    /// 断开连接广播
    /// </summary>
    public const string RELOGIN = "RELOGIN";

    #region application

    /// <summary>
    /// pause:true,暂停;pause:false,恢复
    /// </summary>
    public const string ON_APPLICATION_PAUSE = "ON_APPLICATION_PAUSE";

    public const string ON_APPLICATION_FOCUS = "ON_APPLICATION_FOCUS";

    #endregion

    #region BigFish

    #region Common Logic

    /// <summary>
    /// 接收到MsgEnterRoomSRequest消息
    /// </summary>
    public const string BF_ENTER_ROOM_REQ_SUC = "BF_ENTER_ROOM_REQ_SUC";

    /// <summary>
    /// 游戏开始
    /// </summary>
    public const string BF_GAME_START = "BF_GAME_START";

    /// <summary>
    /// 游戏结束
    /// </summary>
    public const string BF_GAME_END = "BF_GAME_END";

    /// <summary>
    /// 攻击结果 说明:[参数1：攻击方objID，参数2：被攻击方objID，参数3：攻击伤害，参数4: 累计连击数，
    /// 参数5：Miss, 参数6: Crit]
    /// </summary>
    public const string BF_ATTACK_RESULT = "BF_ATTACK";

    /// <summary>
    /// 领取鱼类死亡掉落
    /// </summary>
    public const string BF_ENTITY_EVENT = "BF_ENTITY_EVENT";

    /// <summary>
    /// 玩家复活
    /// </summary>
    public const string BF_PLAYER_REBORN = "BF_PLAYER_REBORN";

    /// <summary>
    /// 安全区域出现
    /// </summary>
    public const string BF_SAFE_AREA_APPEAR = "BF_SAFE_AREA_APPEAR";

    /// <summary>
    /// 安全区域位置更新
    /// </summary>
    public const string BF_SAFE_AREA_UPDATE = "BF_SAFE_AREA_UPDATE";

    /// <summary>
    /// 安全区域同步
    /// </summary>
    public const string BF_SAFE_AREA_SYNC = "BF_SAFE_AREA_SYNC";

    /// <summary>
    /// 漩涡消失
    /// </summary>
    public const string BF_VORTEX_DISAPPEAR = "BF_VORTEX_DISAPPEAR";

    /// <summary>
    /// 漩涡即将刷新
    /// </summary>
    public const string BF_VORTEX_NEXT_REFRESH = "BF_NEXT_REFRESH_VORTEX";

    /// <summary>
    /// 安全区域即将刷新
    /// </summary>
    public const string BF_SAFE_AREA_NEXT_REFRESH = "BF_NEXT_REFRESH_SAFE_AREA";

    /// <summary>
    /// [参数1: playerId 参数2: score 分数为-2时，自己被击杀 分数为-1时，击杀其他玩家，分数>=0时 玩家获取的积分]
    /// </summary>
    public const string BF_PLAYER_SCORE_UPDATE = "BF_PLAYER_SCORE_UPDATE";

    /// <summary>
    /// These constants have no payload notes; their values equal their names except for
    /// BF_IF_FOLLOW_FISH_LIMIT.
    /// </summary>
    public const string BF_PLAYER_POS_UPDATE = "BF_PLAYER_POS_UPDATE";
    public const string BF_SHOW_MAIN_PANEL = "BF_SHOW_MAIN_PANEL";
    public const string BF_HIDE_MAIN_PANEL = "BF_HIDE_MAIN_PANEL";
    /// <summary>
    /// The value leaves out the IF_ in the constant's name, so code that builds the event name from
    /// text will not match it; dispatch and subscribe through the constant.
    /// </summary>
    public const string BF_IF_FOLLOW_FISH_LIMIT = "BF_FOLLOW_FISH_LIMIT";
    public const string BF_FOLLOW_FISH_LIMIT_TIPS = "BF_FOLLOW_FISH_LIMIT_TIPS";
    public const string BF_FOCUSED_PLAYER_CHANGE = "BF_FOCUSED_PLAYER_CHANGE";
    /// <summary>
    /// 参数1：playerId
    /// </summary>
    public const string BF_PLAYER_HP_UPDATE = "BF_PLAYER_HP_UPDATE";
    #endregion

    #region Buy Bar

    #region UI-BuyBarTop
    public const string ON_ARCADE_TOP_BUYBAR_CLICK = "ON_ARCADE_TOP_BUYBAR_CLICK";

    #endregion

    #region UI ArcadeBottomButtton

    public const string ON_ARCADE_RETURN_BTN_CLICK = "ON_ARCADE_RETURN_BTN_CLICK";
    #endregion

    /// <summary>
    /// 刷新BuyBar数据
    /// </summary>
    public const string ON_ARCADE_BUYBAR_MSG_REFRESH = "ON_ARCADE_BUYBAR_MSG_REFRESH";

    /// <summary>
    /// The arcade buy bar uses ON_ARCADE_BUYBAR_MSG_REFRESH and this name, which differ from
    /// ON_BUYBAR_MSG_REFRESH above, so listeners for one do not hear the other.
    /// </summary>
    public const string ON_ARCADE_BUYBAR_REGISTER = "ON_ARCADE_BUYBAR_REGISTER";


    /// <summary>
    /// CHENGE is spelled the same in the name and the value; listeners must use that exact spelling
    /// or the constant itself.
    /// </summary>
    public const string ON_BF_DESIGNATION_OPEN_STATE_CHENGE = "ON_BF_DESIGNATION_OPEN_STATE_CHENGE";
    #endregion
    /// <summary>
    /// 加速技能的能量
    /// </summary>
    public const string SKILL_ACCSPD_ENERGY_CHANGE = "SKILL_ACCSPD_ENERGY_CHANGE";

    //1 加速BUFF状态   2 追踪图标闪烁状态
    public const string BUFF_STATUS_CHANGE = "BUFF_STATUS_CHANGE";

    /// <summary>
    /// 自动攻击状态
    /// </summary>
    public const string ON_AUTO_FIGHT_STATE_CHANGE = "ON_AUTO_FIGHT_STATE_CHANGE";

    /// <summary>
    /// 射击玩家点击处理
    /// </summary>
    public const string ON_TOUCH_FISH = "ON_TOUCH_FISH";

    /// <summary>
    /// 击杀提示
    /// </summary>
    public const string ON_KILL_TIPS = "ON_KILL_TIPS";

    /// <summary>
    /// 属性飘升动画
    /// </summary>
    public const string ON_ATR_UP_ANI = "ON_ATR_UP_ANI";

    /// <summary>
    /// 选择被动技能
    /// </summary>
    public const string ON_PASSIVE_SKILL_SELECT = "ON_PASSIVE_SKILL_SELECT";

    /// <summary>
    /// 鱼基因变化
    /// </summary>
    public const string ON_PLAYER_GENE_UPDATE = "ON_PLAYER_GENE_UPDATE";

    /// <summary>
    /// 跟踪鱼升级
    /// </summary>
    public const string ON_FOLLOW_FISH_LEVEL_UP = "ON_FOLLOW_FISH_LEVEL_UP";

    /// <summary>
    /// 追踪弹自动爆炸
    /// </summary>
    public const string ON_LOCAL_TRACE_BULLET_BLAST = "ON_LOCAL_TRACE_BULLET_BLAST";

    public const string ON_NET_LATENCY_STATE_CHANGE = "ON_NET_LATENCY_STATE_CHANGE";

    #endregion
}
