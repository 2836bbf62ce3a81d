-- The game's Lua entry. The start calls Game.Init and Game.Start; LoginMgr tells
-- LoginConnect.OnConnectState how its connection to the game server goes.

local TENCENT_WX = 2      -- GamePlatform.Tencent_WX
local CONNECT_SUCCESS = 1 -- NetState.ConnectSuccess
local SCENE_TYPE = 1

Game = {}

function Game.Init()
end

-- Checks for an update, then signs in at the game server that serverconfig.xml gives for the
-- platform, asks for a battle and enters its room once the server has let the player in.
function Game.Start()
    local dispatcher = EventDispatcher.instance
    dispatcher:Regist('ON_SDK_LOGIN_SUCCESS', function()
        print('Game: signed in, asking for a battle')
        BFLuaUtil.RequestEntryGame(SCENE_TYPE, 'fishcome_match_players')
    end)
    dispatcher:Regist('BF_ENTER_ROOM_REQ_SUC', function(code)
        print('Game: room entered, code ' .. tostring(code))
        if code == 0 then
            BFLuaUtil.EntryRoom()
        end
    end)
    Updater.Create():Startup(function()
        local server = GameServerManager.GetGameServerCfg(TENCENT_WX)
        LoginMgr.instance:Connect(server.ip, tonumber(server.port))
    end)
end

LoginConnect = {}

function LoginConnect.OnConnectState(state)
    if state == CONNECT_SUCCESS then
        PlatformSdkMgr.instance:Login(TENCENT_WX)
    end
end
