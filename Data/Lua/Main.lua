-- The game's Lua entry. The start calls Game.Init and Game.Start; LoginMgr tells
-- LoginConnect.OnConnectState how its connection to the game server goes. Below them, the
-- functions that the C# code calls: dialogs, quit, relogin, press tips and the mode panel.

local TENCENT_WX = 2      -- GamePlatform.Tencent_WX
local CONNECT_SUCCESS = 1 -- NetState.ConnectSuccess
local FREEDOM = 1         -- BFSceneType.Freedom
local HIGH_LADDER = 2     -- BFSceneType.HighLadder
local MATCH_PROTO = 'fishcome_match_players'
local RECONNECT_PROTO = 'fishcome_reconnect'

local relogin = false      -- the next sign-in follows a relogin
local reconnecting = false -- the way back into the room is asked for

Game = {}

-- Connects to the game server that serverconfig.xml gives for the platform; the sign-in follows.
local function ConnectGameServer()
    local server = GameServerManager.GetGameServerCfg(TENCENT_WX)
    LoginMgr.instance:Connect(server.ip, tonumber(server.port))
end

function Game.Init()
end

-- Checks for an update, then signs in at the game server that serverconfig.xml gives for the
-- platform, asks for a battle and enters its room once the server has let the player in. After a
-- relogin the sign-in asks first to go back into the room; with none to go back to, for a battle.
function Game.Start()
    local dispatcher = EventDispatcher.instance
    dispatcher:Regist('ON_SDK_LOGIN_SUCCESS', function()
        reconnecting = relogin
        relogin = false
        if reconnecting then
            print('Game: signed in again, asking to go back into the room')
            BFLuaUtil.RequestEntryGame(FREEDOM, RECONNECT_PROTO)
        else
            print('Game: signed in, asking for a battle')
            BFLuaUtil.RequestEntryGame(FREEDOM, MATCH_PROTO)
        end
    end)
    dispatcher:Regist('BF_ENTER_ROOM_REQ_SUC', function(code)
        print('Game: room entered, code ' .. tostring(code))
        local wasReconnecting = reconnecting
        reconnecting = false
        if code ~= 0 and wasReconnecting then
            print('Game: no room to go back to, asking for a battle')
            BFLuaUtil.RequestEntryGame(FREEDOM, MATCH_PROTO)
        elseif code == 0 then
            BFLuaUtil.EntryRoom()
        end
    end)
    Updater.Create():Startup(ConnectGameServer)
end

LoginConnect = {}

function LoginConnect.OnConnectState(state)
    if state == CONNECT_SUCCESS then
        PlatformSdkMgr.instance:Login(TENCENT_WX)
    end
end

-- Signs in again the way Game.Start does, after LoginMgr.Relogin has closed the connection.
LoginEventCall = {}

function LoginEventCall.Relogin()
    relogin = true
    ConnectGameServer()
end

-- A C# callback (a delegate or nil) as the Lua function a dialog button calls.
local function ButtonCallback(callback)
    if callback == nil then
        return nil
    end
    return function(go) callback:DynamicInvoke(go) end
end

-- A dialog on parent with the text and one button, or two when a cancel callback is given; a
-- button calls its callback and closes the dialog.
NoticeTipsDlg = {}

function NoticeTipsDlg.Create(parent, text, okFunc, okText, cancelFunc, cancelText)
    if cancelFunc == nil then
        return CommonUi.CreateNewStandardDlgLua5(parent, '', text, okText, ButtonCallback(okFunc))
    end
    return CommonUi.CreateNewStandardDlgLua7(parent, '', text, cancelText, ButtonCallback(cancelFunc),
        okText, ButtonCallback(okFunc))
end

-- The back key: OK quits the application, Cancel closes the dialog.
ApplicationQuitConfirm = {}

function ApplicationQuitConfirm.Show()
    return CommonUi.CreateNewStandardDlgLua('Quit the game?', 'Cancel', nil, 'OK', function()
        UnityEngine.Application.Quit()
    end)
end

-- Holding a finger on go's button for delay seconds shows desc as a tip; lifting it before shows
-- nothing. The button's own press handler still runs; without a button there is nothing to hold.
LuaCommonUi = {}
local pressTipsCount = 0

function LuaCommonUi.AddPressTips(go, title, desc, delay)
    local btn = go:GetComponentInChildren(typeof(UIButtonEx))
    if btn == nil then
        return
    end
    pressTipsCount = pressTipsCount + 1
    local tag = 'PressTips' .. pressTipsCount
    local function onPress(target, isPressed, pos)
        if isPressed then
            DelayCallMgr.Call(tag, function() CommonUi.CreateFlyTips(desc) end, delay, false)
        else
            DelayCallMgr.Cancel(tag)
        end
    end
    if btn.onBtnPress == nil then
        btn.onBtnPress = onPress
    else
        btn.onBtnPress = btn.onBtnPress + onPress
    end
end

-- The mode choice after a room is left: a battle of the chosen type is asked for, and entered as
-- Game.Start enters it.
BFMainPatternPanel = {}

function BFMainPatternPanel.ShowPanel()
    return CommonUi.CreateNewStandardDlgLua('Choose a mode', 'Freedom', function()
        BFLuaUtil.RequestEntryGame(FREEDOM, MATCH_PROTO)
    end, 'HighLadder', function()
        BFLuaUtil.RequestEntryGame(HIGH_LADDER, MATCH_PROTO)
    end)
end
