/*
 * Loads the battle map for a scene id. The constructor looks up its config and publishes map size
 * and depths to BFCommon, and InitStart instantiates the map prefab. If the prefab has a moveMesh
 * material, the controller listens for BF_PLAYER_POS_UPDATE and shifts that material's _XYZW
 * offsets with the player's plane position. Destroy removes the object and the listener.
 */
using UnityEngine;
using System;

public class BFMapCtrler
{
    private int m_mapId;
    private BFMapCfgItem m_mapCfg;
    private GameObject m_mapObj;
    private Material m_mapMat;

    private Vector2 m_playerPos;
    private Vector2 m_areaPos;
    private Vector2 m_areaSize;

    public BFMapCtrler(int mapId)
    {
        m_mapId = mapId;
        m_mapCfg = BFCfgMgr.instance.mapCfg.GetMapCfg(m_mapId);
        if(m_mapCfg != null)
        {
            // Set at construction, so BFCommon holds these values before InitStart runs.
            BFCommon.mapZone = m_mapCfg.size;
            BFCommon.fishPosDepth = m_mapCfg.fishPosX;
            BFCommon.cameraPosDepth = m_mapCfg.camPosX;
        }
        else
        {
            GameLogger.LogError("can't find mapCfg,id:" + m_mapId);
        }
    }

    public void InitStart()
    {
        CreateMapObj();
    }

    public void Update()
    {
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(m_mapObj);
        // The listener was registered only when a material was found, so it is removed only in
        // that case.
        if (m_mapMat != null) {
            EventDispatcher.instance.UnRegist("BF_PLAYER_POS_UPDATE", UpdateMoveMat);
        }
    }

    private void CreateMapObj()
    {
        if(m_mapCfg != null)
        {
            m_mapObj = ResourceManager.instance.Instantiate<GameObject>(m_mapCfg.resId);
            if(m_mapObj != null)
            {
                Transform trans = m_mapObj.transform;
                trans.position = m_mapCfg.pos;
                // x scale stays 1; config scale.y goes to local y and scale.x to local z.
                trans.localScale = new Vector3(1, m_mapCfg.scale.y, m_mapCfg.scale.x);

                InitMoveMat();
            }
        }
    }

    void InitMoveMat()
    {
        PrefabSlot slot = m_mapObj.GetComponent<PrefabSlot>();
        if (slot != null) {
            MeshRenderer moveMesh = slot.GetObj<MeshRenderer>("moveMesh");
            if (moveMesh != null) {
                m_mapMat = moveMesh.material;
            }
        }

        if (m_mapMat != null) {
            EventDispatcher.instance.Regist("BF_PLAYER_POS_UPDATE", UpdateMoveMat);
            // Syncs the offsets once with the local king's position, so the local player must
            // already exist.
            UpdateMoveMat(BFLogicMgr.instance.playCtrler.localPlayer.kingFish.moveNow.pos);
        }
    }

    object UpdateMoveMat(params object[] param)
    {
        if(param != null)
        {
            Vector2 playerPos = BFCommon.WorldPosToPlanePos((Vector3)param[0]);
            Vector2 mapZone = BFCommon.mapZone;
            // With mapZone.x = 100, player x 0 gives 0.5×0.6+0.42 = 0.72, and x 50 gives 0.42;
            // player y 0 gives 0.334, and y 50 with mapZone.y 100 gives 0.668.
            float xOffset = (0.5f - playerPos.x / mapZone.x) * 0.6f + 0.42f;
            float yOffset = (0.5f + playerPos.y / mapZone.y) * 0.668f;
            // Only x and y are replaced, so z and w keep their material values.
            Vector4 xywz = m_mapMat.GetVector("_XYZW");
            xywz.x = xOffset;
            xywz.y = yOffset;
            m_mapMat.SetVector("_XYZW", xywz);

            m_playerPos = playerPos;
        }
        return null;
    }

    public int mapId
    {
        get { return m_mapId; }
    }

    public BFMapCfgItem mapCfg
    {
        get { return m_mapCfg; }
    }
}
