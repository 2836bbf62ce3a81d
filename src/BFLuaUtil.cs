/*
 * Static helpers that forward room entry and hide requests to BFDataMgr, read or set the server
 * time through GameServerManager, and look up skill descriptions. EntryRoom gets or creates the
 * main panel, then queues two preloader steps: first destroy the scene background and play a
 * particle parented to the preloader, then show the panel.
 */
using UnityEngine;
using CSkill;

//场景资源工具类
public class BFLuaUtil
{
    public static void RequestEntryGame(int sceneType, string proto)
    {
        BFDataMgr.instance.EnterRoomRequest(sceneType, proto);
    }

    public static void EntryRoom()
    {
        BFMainPanel panel = PanelMgr.instance.GetOrCreatePanel<BFMainPanel>(30001);

        // The same value goes to PlayParticle and as the first action unit's second argument.
        float time = 1f;
        GamePreloader canvasPanelPreloader = GamePreloader.CreatePreloaderPanel(false, false);
        canvasPanelPreloader.EnqueueActionUnit(()=> {
            LuaCall.CallFunc("SceneBg.DestroySceneBg");
            GameObject effectInstance = ParticleManager.instance.PlayParticle(35127, time);
            Transform trans = effectInstance.transform;

            trans.SetParent(canvasPanelPreloader.transform);
            trans.localPosition = Vector3.zero;
            trans.localEulerAngles = Vector3.zero;
        }, time);
        canvasPanelPreloader.EnqueueActionUnit(()=> { panel.Show(); }, 0);

        canvasPanelPreloader.CoStartActions();
    }

    public static int curServerTime
    {        
        get {
            return GameServerManager.curServerTime;
        }
        set {
            GameServerManager.curServerTime = value;
        }
    }

    public static int GetCurrentTime()
    {
        return GameServerManager.GetCurrentTime();
    }

    public static void HideBFRoom()
    {
        BFDataMgr.instance.HideRoom();
    }

    public static string GetSkillDescription(int skillId)
    {
        SkillInfo skill = CSkillMgr.instance.FindSkillById(skillId);
        // Returns the level-1 description, or null when no skill has this id.
        if(skill != null)
            return skill.GetDesc(1);

        return null;
    }
}
