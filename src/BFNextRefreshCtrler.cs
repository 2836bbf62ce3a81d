/*
 * Forwards "next refresh" notices from sync frames to the event dispatcher. Each frame's
 * nextRefershes entries are handled in order, and their type integer is cast to RefreshType. A
 * vortex notice carries time, subId and position; a safe-area notice carries only the time. Null
 * or empty inputs at any level are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFNextRefreshCtrler
{
    enum RefreshType
    {
        Vortex, SafeArea
    }

    public BFNextRefreshCtrler()
    {
    }

    public void LogicUpdate(List<BFSyncFrame> frames)
    {
        if (frames == null || frames.Count == 0)
        {
            return;
        }
        frames.ForEach((frame) => 
        {
            LogicUpdate(frame);
        });
    }

    private void LogicUpdate(BFSyncFrame frame)
    {
        if (frame == null) return;
        List<BFSyncData.NextRefresh> refreshes = frame.nextRefershes;
        if (refreshes != null && refreshes.Count > 0)
        {
            refreshes.ForEach((data) => 
            {
                HandleNextRefresh(data);
            });
        }
    }

    private void HandleNextRefresh(BFSyncData.NextRefresh data)
    {
        // By enum order, 0 is Vortex and 1 is SafeArea; any other value matches no case and is
        // dropped.
        switch ((RefreshType)data.type)
        {
            case RefreshType.Vortex:
            {
                HandleVortexRefresh(data.leftTime, data.subId, data.pos);
                break;
            }
            case RefreshType.SafeArea:
            {
                HandleSafeAreaRefresh(data.leftTime);
                break;
            }
        }
    }

    private void HandleVortexRefresh(int leftTime, int subId, Vector2 pos)
    {
        // Listeners receive leftTime, subId and pos in this order.
        EventDispatcher.instance.DispatchEvent("BF_NEXT_REFRESH_VORTEX", leftTime, subId, pos);
    }

    private void HandleSafeAreaRefresh(int leftTime)
    {
        EventDispatcher.instance.DispatchEvent("BF_NEXT_REFRESH_SAFE_AREA", leftTime);
    }

}
