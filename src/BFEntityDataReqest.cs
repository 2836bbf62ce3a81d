/*
 * Holds the list of entity tags to request, plus a per-tag cache of the server frame and count of
 * the last request. CheckIfReq admits a tag on its first call. After that reqCnt is at least 1, so
 * later calls return false until RemoveTag or Clear drops the cache entry; BFEntityCtrler calls
 * RemoveTag when a tag turns invisible.
 */
using System.Collections.Generic;

public class BFEntityDataReqest
{
    // 防止客户端连续申请提包频率问题
    public class Info
    {
        public long reqFrameId;
        public int reqCnt;
    }

    private static BFEntityDataReqest s_instance;

	private List<int> m_reqTags = new List<int>();
	public List<int> reqTags {get{ return m_reqTags; }}
    private Dictionary<int, Info> m_reqCaches = new Dictionary<int, Info>();  

	public BFEntityDataReqest()
	{
	}

	public void AddReqTag(int tagId)
	{
		bool req = CheckIfReq(tagId);
        if (req && !m_reqTags.Contains(tagId))
			m_reqTags.Add(tagId);
	}

    /// <summary>
    /// Example: a first call at server frame 100 stores frame 100 and count 1 and returns true. A
    /// call at frame 101 passes the frame check but fails the count check.
    /// </summary>
    private bool CheckIfReq(int tagId)
    {
        Info inf;
        if (!m_reqCaches.ContainsKey(tagId))
        {
            inf = new Info();
            inf.reqFrameId = BFDataMgr.instance.serverFrame;
            inf.reqCnt = 1;
            m_reqCaches.Add(tagId, inf);
            return true;
        }
        inf = m_reqCaches[tagId];
        long frame = BFDataMgr.instance.serverFrame;
        if (inf.reqFrameId >= frame)
            return false;
        if (inf.reqCnt > 0)
            return false;
        inf.reqFrameId = frame;
        inf.reqCnt++;
        return true;
    }

	/// <summary>
	/// Clearing the cache entry is what lets AddReqTag admit this tag again.
	/// </summary>
	public void RemoveTag(int tagId)
	{
		if (m_reqTags.Contains(tagId))
			m_reqTags.Remove(tagId);
        if (m_reqCaches.ContainsKey(tagId))
            m_reqCaches.Remove(tagId);
	}

	public void Clear()
	{
		m_reqTags.Clear();
	    m_reqCaches.Clear();
    }

	public static BFEntityDataReqest instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new BFEntityDataReqest();
			return s_instance;
		}
	}
}
