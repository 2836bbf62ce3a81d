/*
 * Hit-tests taps against registered entities. The constructor subscribes to TouchCtrler press and
 * click events and Destroy unsubscribes, so Destroy is needed before an instance is dropped. A
 * press that starts over UI marks its finger as ignored until release. A click from any other
 * finger is projected into world space and matched against entities. The chosen fish, possibly
 * null, is both dispatched as ON_TOUCH_FISH and passed to the local king fish.
 */
using UnityEngine;
using System.Collections.Generic;

//管理可点击的Entity
public class BFTouchEntityCtler
{
    const float kTouchEffectRange = 0.50f;

    List<IBFEntity> m_lst = new List<IBFEntity>();
    List<int> m_ignoreFingers = new List<int>();

    public BFTouchEntityCtler()
    {
        TouchCtrler.onPress += OnPress;
        TouchCtrler.onClick += OnClick;
    }

    public void AddEntity(IBFEntity et)
    {
        m_lst.Add(et);
    }

    public void RemoveEntity(IBFEntity et)
    {
        m_lst.Remove(et);
    }

    public void Destroy()
    {
        TouchCtrler.onPress -= OnPress;
        TouchCtrler.onClick -= OnClick;
        m_lst.Clear();
    }

    public void Update()
    {

    }

    void OnPress(int fingerIdx, bool pressed, Vector2 pos)
    {
        if (pressed)
        {
            if (UICamera.Raycast(pos))
            {
                if (!m_ignoreFingers.Contains(fingerIdx))
                {
                    m_ignoreFingers.Add(fingerIdx);
                }
            }
        }
        else
        {
            if (m_ignoreFingers.Contains(fingerIdx))
            {
                m_ignoreFingers.Remove(fingerIdx);
            }
        }
    }

    void OnClick(int fingerIdx, Vector2 pos)
    {
        if (m_ignoreFingers.Contains(fingerIdx))
        {
            return;
        }
        Vector3 screenPos = new Vector3(pos.x, pos.y, 0);
        // The depth is the camera-to-fish plane distance, so the projected point lands on the
        // plane where fish move.
        screenPos.z = Mathf.Abs(BFCommon.fishPosDepth - BFCommon.cameraPosDepth);
        Vector3 worldPos = BFCommon.cam.ScreenToWorldPoint(screenPos);

        IBFEntity et = GetTouchTarget(worldPos);
        
        EventDispatcher.instance.DispatchEvent("ON_TOUCH_FISH", et as BFFish, worldPos);
        BFLogicMgr.instance.playCtrler.localPlayer.kingFish.OnTouchEntity(et as BFFish);
    }

    IBFEntity GetTouchTarget(Vector3 touchWorldPos)
    {
        List<IBFEntity> entitys = GetTouchList(touchWorldPos);
        return SelectTarget(entitys);
    }

    List<IBFEntity> GetTouchList(Vector3 touchWorldPos)
    {
        List<IBFEntity> list = new List<IBFEntity>();
        for (int i = 0, count = m_lst.Count; i < count; i++)
        {
            IBFEntity et = m_lst[i];
            if (et.isDestroyed)
                continue;

            Vector3 delta = et.moveNow.pos - touchWorldPos;
            // Compares squared distances to avoid a square root; e.g. an entity of radius 1 is hit
            // within 1.5 units of its position.
            bool inRange = delta.sqrMagnitude < Mathf.Pow(kTouchEffectRange + et.radius, 2f);
            if (inRange)
            {
                list.Add(et);
            }
        }
        return list;
    }

    IBFEntity SelectTarget(List<IBFEntity> lst)
    {
        // Priority is the first enemy king fish, then any entity outside the player's team, then
        // the first hit, all in registration order.
        if (lst == null || lst.Count == 0)
            return null;

        for (int i = 0, count = lst.Count; i < count; i++)
        {
            IBFEntity et = lst[i];
            if (et.type == BFEntityType.KingFish && !BFCommon.IsPlayerSelfTeam(et.teamId))
            {
                return et;
            }
        }

        for (int i = 0, count = lst.Count; i < count; i++)
        {
            IBFEntity et = lst[i];
            if (!BFCommon.IsPlayerSelfTeam(et.teamId))
            {
                return et;
            }
        }

        return lst[0];
    }
}
