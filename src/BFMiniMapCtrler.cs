/*
 * Mirrors battlefield entities, safe areas and vortex spawn previews onto a minimap by turning
 * their changes into BFMiniMapItem messages. The four event handlers registered in the constructor
 * fill m_entityDic, m_safeAreaDic or m_previewList and queue Born or Dead messages. Update queues
 * a Refresh for every tracked entry every kPeriod seconds. Messages are handed to the view, and
 * expired previews retired, only while a view is assigned, so anything queued earlier is delivered
 * in one batch once the view setter runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFMiniMapCtrler
{

    /// <summary>
    /// Vortex spawn preview tracked only on the client: tag comes from BFLogicMgr.GenClientTag and
    /// endTime is in the units returned by GameServerManager.GetCurrentTime.
    /// </summary>
    class PreviewItem
    {
        public int tag;
        public int endTime;

        public PreviewItem(int tag,int endTime)
        {
            this.tag = tag;
            this.endTime = endTime;
        }
    }

    /// <summary>
    /// Seconds between position refreshes. Update resets the timer to zero instead of subtracting
    /// the period, so any overshoot is dropped and refreshes run slightly less often than once per
    /// 0.05 seconds.
    /// </summary>
    private const float kPeriod = 0.05f;

    private float m_timer;
    private BFMiniMapView m_view;
    private Dictionary<int, BFEntity> m_entityDic;
    private Dictionary<int, BFSafeArea> m_safeAreaDic;
    private List<PreviewItem> m_previewList;
    private List<BFMiniMapItem> m_msg;

    private BFReefCtrler m_reefCtrler;

    public BFMiniMapCtrler()
    {
        m_entityDic = new Dictionary<int, BFEntity>();
        m_safeAreaDic = new Dictionary<int, BFSafeArea>();
        m_previewList = new List<PreviewItem>();
        m_msg = new List<BFMiniMapItem>();
        
        m_timer = 0;

        EventDispatcher.instance.Regist("BF_ENTITY_EVENT", new MyEventHandler(OnEvent));
        EventDispatcher.instance.Regist("BF_SAFE_AREA_APPEAR", new MyEventHandler(OnSafeAreaAppear));
        EventDispatcher.instance.Regist("BF_NEXT_REFRESH_VORTEX", new MyEventHandler(OnVortexNextRefresh));
        EventDispatcher.instance.Regist("BF_VORTEX_DISAPPEAR", new MyEventHandler(OnVortexDisappear));
    }

    public void Update()
    {
        m_timer += Time.deltaTime;
        if (m_timer >= kPeriod)
        {
            m_timer = 0;
            UpdatePos();
        }

        if (m_view != null)
        {
            // Null entries are skipped; the whole queue is cleared after each flush.
            if (m_msg.Count > 0)
            {
                m_msg.ForEach(item => {
                    if (item != null)
                    {
                        m_view.UpdateItem(item);
                    }
                });
                m_msg.Clear();
            }

            UpdatePreviewList();
        }
    }

    public void Destroy()
    {
        EventDispatcher.instance.UnRegist("BF_ENTITY_EVENT", new MyEventHandler(OnEvent));
        EventDispatcher.instance.UnRegist("BF_SAFE_AREA_APPEAR", new MyEventHandler(OnSafeAreaAppear));
        EventDispatcher.instance.UnRegist("BF_NEXT_REFRESH_VORTEX", new MyEventHandler(OnVortexNextRefresh));
        EventDispatcher.instance.UnRegist("BF_VORTEX_DISAPPEAR", new MyEventHandler(OnVortexDisappear));
    }

    public BFMiniMapView view { set { m_view = value; } }

    private void UpdatePos()
    {
        UpdateEntityPos();
        UpdateSafeAreaPos();
    }

    /// <summary>
    /// Queues a Refresh with visibility, position and forward for every registered entity that is
    /// not null and not dead; dead entities stay in the dictionary until a Dead or PlayerDie event
    /// removes them.
    /// </summary>
    private void UpdateEntityPos()
    {
        var en = m_entityDic.GetEnumerator();
        while (en.MoveNext())
        {
            var cur = en.Current;
            int tag = cur.Key;
            BFEntity et = cur.Value;
            if (et != null && !et.isDead)
            {
                AddMsg(BFMiniMapEventType.Refresh, tag, IsEntityVisible(et), et.moveNow.pos, et.moveNow.forward);
            }
        }
    }

    /// <summary>
    /// Queues current and target position and size plus the moving flag for each safe area; nothing
    /// in this class removes a safe area once added.
    /// </summary>
    private void UpdateSafeAreaPos()
    {
        var en = m_safeAreaDic.GetEnumerator();
        while (en.MoveNext())
        {
            var cur = en.Current;
            int tag = cur.Key;
            BFSafeArea et = cur.Value;
            if (et != null)
            {
                AddMsg(BFMiniMapEventType.Refresh,tag, et.curPos, et.curSize, et.targetPos, et.targetSize, et.isMoving);
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip the next item. Expiry uses a strict comparison:
    /// with now 100 and a delay of 5, endTime is 105, so the preview survives at time 105 and is
    /// removed with a Dead message at 106.
    /// </summary>
    private void UpdatePreviewList()
    {
        if (m_previewList.Count > 0)
        {
            int nowTime = GameServerManager.GetCurrentTime();
            for(int i = m_previewList.Count - 1; i >= 0; i--)
            {
                PreviewItem item = m_previewList[i];
                if(nowTime > item.endTime)
                {
                    m_previewList.RemoveAt(i);
                    AddMsg(BFMiniMapEventType.Dead,item.tag);
                }
            }
        }
    }

    /// <summary>
    /// param[0] is a BFEntityEventType and param[1] the entity. Born and Reborn register only
    /// entities that map to a minimap type and ignore tags already present, so a reborn entity
    /// still in the dictionary sends no second Born.
    /// </summary>
    private object OnEvent(params object[] param)
    {
        if (param != null)
        {
            BFEntityEventType eventType = (BFEntityEventType)param[0];
            switch (eventType)
            {
                case BFEntityEventType.Born:
                case BFEntityEventType.Reborn:
                    BFEntity et = param[1] as BFEntity;
                    BFMiniMapObjectType type = GetObjectType(et);
                    if (type != BFMiniMapObjectType.None)
                    {
                        int tag = et.tagId;
                        if (!m_entityDic.ContainsKey(tag))
                        {
                            m_entityDic.Add(tag, et);
                            AddMsg(BFMiniMapEventType.Born, tag ,type, IsEntityVisible(et), et.moveNow.pos, et.moveNow.forward, et.radius);
                        }
                    }
                    break;
                case BFEntityEventType.Dead:
                    et = param[1] as BFEntity;
                    int tagDead = et.tagId;
                    if (m_entityDic.ContainsKey(tagDead))
                    {
                        m_entityDic.Remove(tagDead);
                        AddMsg(BFMiniMapEventType.Dead, tagDead);
                    }
                    break;
                // The entity stays registered, but Dead then Born is sent for its tag so the view
                // rebuilds the icon with the recomputed Self or Opponent type.
                case BFEntityEventType.FocusChange:
                    et = param[1] as BFEntity;
                    int changeTag = et.tagId;
                    if (m_entityDic.ContainsKey(changeTag))
                    {
                        AddMsg(BFMiniMapEventType.Dead, changeTag);
                        AddMsg(BFMiniMapEventType.Born, changeTag, GetObjectType(et), IsEntityVisible(et), et.moveNow.pos, et.moveNow.forward, et.radius);
                    }
                    break;
                case BFEntityEventType.PlayerDie:
                    et = param[1] as BFEntity;
                    int tagPlayerDie = et.tagId;
                    if (m_entityDic.ContainsKey(tagPlayerDie))
                    {
                        m_entityDic.Remove(tagPlayerDie);
                        AddMsg(BFMiniMapEventType.Dead, tagPlayerDie);
                    }
                    break;
            }
        }

        return null;
    }

    private object OnSafeAreaAppear(params object[] param)
    {
        if (param != null)
        {
            BFSafeArea et = param[0] as BFSafeArea;
            int tag = et.tagId;
            if (!m_safeAreaDic.ContainsKey(tag))
            {
                m_safeAreaDic.Add(tag, et);
                AddMsg(BFMiniMapEventType.Born, tag, BFMiniMapObjectType.SafeArea, et.curPos, et.curSize, et.targetPos, et.targetSize, et.isMoving);
            }
        }
        return null;
    }

    /// <summary>
    /// param[0] is the delay until the vortex appears, param[1] a neutral-unit config id and
    /// param[2] a plane position converted to world space. The radius falls back to 1 when the
    /// config is missing, and the preview is always visible with a zero forward.
    /// </summary>
    private object OnVortexNextRefresh(params object[] param)
    {
        if (param != null)
        {
            int nextRefreshTime = (int)param[0];
            int cfgId = (int)param[1];
            Vector3 previewPos = BFCommon.PlanePosToWorldPos((Vector2)param[2]);
            BFNeutralUnitItemCfg cfg = BFCfgMgr.instance.neutralUnitCfg.GetCfg(cfgId);
            float r = cfg != null ? cfg.radius : 1.0f;
            int tag = BFLogicMgr.instance.GenClientTag();
            int endTime = GameServerManager.GetCurrentTime() + nextRefreshTime;

            m_previewList.Add(new PreviewItem(tag, endTime));
            AddMsg(BFMiniMapEventType.Born, tag, BFMiniMapObjectType.VortexPreview, true, previewPos, Vector3.zero, r);
        }

        return null;
    }

    /// <summary>
    /// Reuses the Dead path of OnEvent by passing the event type and entity as its params.
    /// </summary>
    private object OnVortexDisappear(params object[] param)
    {
        if (param != null)
        {
            BFEntity et = param[0] as BFEntity;
            if (et != null)
            {
                OnEvent(BFEntityEventType.Dead, et);
            }
        }
        return null;
    }

    /// <summary>
    /// Robot and KingFish are cast to BFFish and shown as Self when the player focuses them,
    /// otherwise as Opponent; types without a case give None, which OnEvent does not register.
    /// </summary>
    private BFMiniMapObjectType GetObjectType(BFEntity et)
    {
        BFMiniMapObjectType type;
        switch (et.type)
        {
            case BFEntityType.Robot:
            case BFEntityType.KingFish:
                BFFish fish = et as BFFish;
                type = fish.isPlayerFocused ? BFMiniMapObjectType.Self : BFMiniMapObjectType.Opponent;
                break;
            case BFEntityType.Wormhole:
                type = BFMiniMapObjectType.NeutralUnit;
                break;
            case BFEntityType.Vortex:
                type = BFMiniMapObjectType.Vortex;
                break;
            default:
                type = BFMiniMapObjectType.None;
                break;
        }
        return type;
    }

    /// <summary>
    /// Types BFCommon marks as globally visible always show. Others need isClientVisible, and a
    /// KingFish or Robot is hidden while the reef controller reports it inside a reef.
    /// </summary>
    private bool IsEntityVisible(BFEntity et)
    {
        if (BFCommon.IsGlobalVisibledInMiniMap(et.type))
        {
            return true;
        }
        else
        {
            if (et.isClientVisible)
            {
                bool r = true;
                if (et.type == BFEntityType.KingFish || et.type == BFEntityType.Robot)
                {
                    if (GetReefCtrler().IsKingOrFollowFishInReef(et.tagId))
                    {
                        r = false;
                    }
                }

                return r;
            }
        }

        return false;
    }

    private BFReefCtrler GetReefCtrler()
    {
        if(m_reefCtrler == null)
        {
            m_reefCtrler = BFLogicMgr.instance.reefCtrler;
        }

        return m_reefCtrler;
    }

    /// <summary>
    /// The params array itself becomes the item's single param, so the view must unpack values by
    /// position in the order each call passes them, for example tag, type, visibility, position,
    /// forward and radius for an entity Born.
    /// </summary>
    private void AddMsg(BFMiniMapEventType type,params object[] param)
    {
        m_msg.Add(new BFMiniMapItem(type, param));
    } 
}

public class BFMiniMapItem
{
    public BFMiniMapEventType type;
    public object param;

    public BFMiniMapItem(BFMiniMapEventType type, object param)
    {
        this.type = type;
        this.param = param;
    }
}
