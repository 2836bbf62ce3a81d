/*
 * Buffers parsed frames between network messages and the logic tick. AddMsg parses each message
 * and merges it into m_processData by frameId, optionally keeping an independent clone in
 * m_cacheData. LogicUpdate sorts the pending frames, hands them to the entity, safe area and
 * refresh controllers, and then empties the pending list. The cache keeps growing until
 * Clear(true).
 */
using System.Collections.Generic;

public class BFSyncFrameProcessor
{
    private static BFSyncFrameProcessor s_instance;

    List<BFSyncFrame> m_cacheData = new List<BFSyncFrame>();
    List<BFSyncFrame> m_processData = new List<BFSyncFrame>();

    public void Clear(bool clearCache)
    {
        m_processData.Clear();
        if (clearCache)
        {
            m_cacheData.Clear();
        }
    }

    public List<BFSyncFrame> GetCacheFrames()
    {
        return m_cacheData;
    }

    public void AddMsg(SpObject args, bool cacheDatas)
    {
        BFSyncFrame frame = BFSyncFrameParser.GetFrameData(args);
        AppendFrame(ref m_processData, frame);

        if (cacheDatas)
        {
            // A clone is cached so that later merges into the pending frame and into the cached
            // frame do not alter each other's lists.
            AppendFrame(ref m_cacheData, BFSyncFrame.Clone(frame));
        }
    }

    private void AppendFrame(ref List<BFSyncFrame> list, BFSyncFrame frame)
    {
        if (frame == null)
            return;

        if (list.Count > 0)
        {
            // Searches from the end, where the most recent frame numbers sit; a match absorbs the
            // new data instead of adding a second frame with the same id.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                BFSyncFrame f = list[i];
                if (f.frameId == frame.frameId)
                {
                    f.AppendFrame(frame);
                    return;
                }
            }
        }
        list.Add(frame);
    }

    public void LogicUpdate()
    {
        if (m_processData.Count == 0)
        {
            return;
        }
        SortFrame();

        BFEntityCtrler.instance.LogicUpdate(m_processData);

        var lm = BFLogicMgr.instance;
        lm.safeAreaCtrler.LogicUpdate(m_processData);
        lm.nextRefreshCtrler.LogicUpdate(m_processData);

        m_processData.Clear();
    }

    private void SortFrame()
    {
        m_processData.ForEach(delegate(BFSyncFrame data) 
        {
            data.Sort();
            return;
        });
        // Frames are ordered by ascending frameId, so arrivals 12 then 11 are processed as 11, 12.
        m_processData.Sort(delegate(BFSyncFrame a, BFSyncFrame b) 
        {
            return a.frameId - b.frameId;
        });
    }

    public static BFSyncFrameProcessor instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new BFSyncFrameProcessor();
            }
            return s_instance;
        }
    }
}
