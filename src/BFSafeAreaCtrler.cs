/*
 * Keeps one BFSafeArea per server tag, creating it the first time sync data names that tag. It
 * feeds sync frames and per-frame updates to every area. It also listens for BF_PLAYER_HP_UPDATE
 * to play a hit effect on a fish that lost HP outside every safe area. OnDestroy destroys the
 * views, clears the list and unregisters the listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFSafeAreaCtrler
{
    private List<BFSafeArea> m_sas;

    public BFSafeAreaCtrler()
    {
        m_sas = new List<BFSafeArea>();
        EventDispatcher.instance.Regist("BF_PLAYER_HP_UPDATE", OnPlayerHpUpdate);
    }

    public void LogicUpdate(List<BFSyncFrame> frames)
    {
        if (frames == null || frames.Count == 0) { return; }
        // Frames are applied in list order, so a later frame for the same tag replaces the earlier
        // target.
        frames.ForEach(frame => LogicUpdate(frame));
    }

    private void LogicUpdate(BFSyncFrame frame)
    {
        if (frame == null) { return; }

        List<BFSyncData.SafeArea> datas = frame.safeAreas;
        if (datas != null && datas.Count > 0)
        {
            datas.ForEach(d =>
            {
                BFSafeArea sa = GetOrAddSafeArea(d.tag);
                sa.Sync(d);
            });
        }
    }

    public void Update()
    {
        m_sas.ForEach(t => { if (t != null) { t.Update(); } });
    }

    public void OnDestroy()
    {
        m_sas.ForEach(t => { if (t != null) { t.Destroy(); } });
        m_sas.Clear();
        EventDispatcher.instance.UnRegist("BF_PLAYER_HP_UPDATE", OnPlayerHpUpdate);
    }

    public BFSafeArea GetOrAddSafeArea(int tagId)
    {
        // Tags stay unique in the list because an area is only added when this lookup misses.
        BFSafeArea sa = m_sas.Find(s => s.tagId == tagId);
        if (sa == null)
        {
            sa = new BFSafeArea(tagId);
            m_sas.Add(sa);
        }
        return sa;
    }

    private object OnPlayerHpUpdate(params object[] parms)
    {
        if (parms != null)
        {
            // The payload is read as fish, old HP and new HP. Only a drop in HP can trigger the
            // effect.
            int oldHp = (int)parms[1];
            int newHp = (int)parms[2];
            if (oldHp > newHp)
            {
                BFFish fish = (BFFish)parms[0];
                // With no safe areas at all, every hit plays the effect.
                if (!IsFishInSafeAreas(fish))
                {
                    fish.matCtrler.PlayBeAttEff();
                }
            }
        }
        return null;
    }

    private bool IsFishInSafeAreas(BFFish fish)
    {
        for (int i = 0, imax = m_sas.Count; i < imax; i++)
        {
            if (IsFishInSafeArea(fish, m_sas[i]))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsFishInSafeArea(BFFish fish, BFSafeArea sa)
    {
        // Both positions are converted to plane space to compare with the size, using the current
        // rectangle, which may be mid-move.
        Vector2 fishPos = BFCommon.WorldPosToPlanePos(fish.moveNow.pos);
        Vector2 safeAreaPos = BFCommon.WorldPosToPlanePos(sa.curPos);
        Vector2 safeAreaSize = sa.curSize;

        float x = safeAreaSize.x / 2;
        // Edges count as inside: a size of (10,6) centred at the origin accepts x in [-5,5] and y
        // in [-3,3].
        if (fishPos.x < safeAreaPos.x - x) { return false; }
        if (fishPos.x > safeAreaPos.x + x) { return false; }

        float y = safeAreaSize.y / 2;
        if (fishPos.y < safeAreaPos.y - y) { return false; }
        if (fishPos.y > safeAreaPos.y + y) { return false; }

        return true;
    }
}
