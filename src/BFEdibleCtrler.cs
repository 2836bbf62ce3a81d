/*
 * Tracks circles on a 2D plane: fixed edible circles and fish circles that move with a Transform,
 * and reports when a fish starts or stops touching an edible. Each FixedUpdate tests every edible
 * against every fish and collects the overlapping pairs in m_curHitedEdibles. It then fires exit
 * callbacks for remembered pairs in m_lastHitedEdibles that no longer overlap, and enter callbacks
 * for new pairs, which it adds to that list. Removed boxes are queued and reused by the next add,
 * so callers refer to boxes by tag or Transform and never hold them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BFEdibleCtrler
{
    /// <summary>
    /// Edible circle at (x, y) with radius r in plane coordinates, found by tag; both callbacks
    /// receive the fish Transform that touched it.
    /// </summary>
    private class EdibleBoundBox
    {
        public int tag;
        public float x;
        public float y;
        public float r;
        public HitedCallBack enterCallback;
        public HitedCallBack exitCallback;
        public EdibleBoundBox(int tag, float x, float y, float r
            , HitedCallBack enterCallback, HitedCallBack exitCallback)
        {
            this.tag = tag;
            this.x = x;
            this.y = y;
            this.r = r;
            this.enterCallback = enterCallback;
            this.exitCallback = exitCallback;
        }

        public void SetValue(int tag, float x, float y, float r
            , HitedCallBack enterCallback, HitedCallBack exitCallback)
        {
            this.tag = tag;
            this.x = x;
            this.y = y;
            this.r = r;
            this.enterCallback = enterCallback;
            this.exitCallback = exitCallback;
        }
    }

    /// <summary>
    /// Only the radius comes from the caller; x and y start at zero and are overwritten from trans
    /// during each detection pass before they are read.
    /// </summary>
    private class FishBoundBox
    {
        public float x;
        public float y;
        public float r;
        public Transform trans;
        public FishBoundBox(Transform trans, float r)
        {
            this.trans = trans;
            this.x = 0f;
            this.y = 0f;
            this.r = r;
        }

        /// <summary>
        /// x and y left over from earlier use are kept here; the next detection pass overwrites
        /// them before any distance test.
        /// </summary>
        public void SetValue(Transform trans, float r)
        {
            this.trans = trans;
            this.r = r;
        }
    }

    /// <summary>
    /// A contact pair; pairs are matched by reference equality of both the box and the Transform.
    /// </summary>
    private class HitedRecord
    {
        public EdibleBoundBox bound;
        public Transform trans;
        public HitedRecord(EdibleBoundBox b, Transform t)
        {
            this.bound = b;
            this.trans = t;
        }
    }

    public delegate void HitedCallBack(Transform trans);

    private List<EdibleBoundBox> m_edibleBounds;
    private Queue<EdibleBoundBox> m_edibleBoundsCache;
    private List<FishBoundBox> m_fishBounds;
    private Queue<FishBoundBox> m_fishBoundsCache;
    private List<HitedRecord> m_curHitedEdibles;        // 当前碰撞到的Bound
    private List<HitedRecord> m_lastHitedEdibles;        // 离开时检查碰撞列表
    public BFEdibleCtrler()
    {
        m_edibleBounds = new List<EdibleBoundBox>();
        m_edibleBoundsCache = new Queue<EdibleBoundBox>();
        m_fishBounds = new List<FishBoundBox>();
        m_fishBoundsCache = new Queue<FishBoundBox>();
        m_curHitedEdibles = new List<HitedRecord>();
        m_lastHitedEdibles = new List<HitedRecord>();
    }

    // 添加边界碰撞对象
    public void AddEdibleToCollisionDetect(int tag, float x, float y, float r
        , HitedCallBack enterCallback, HitedCallBack exitCallback)
    {
        EdibleBoundBox obj = GetCacheEdibleBoundBox(tag, x, y, r, enterCallback, exitCallback);
        m_edibleBounds.Add(obj);
    }

    // 移除边界碰撞对象
    public void RemoveEdibleFromCollisionDetect(int tag)
    {
        // Removes only the first box with this tag, so any others with the same tag stay; the
        // break right after RemoveAt keeps the loop from reading past the shrunk list.
        for (int i = 0, imax = m_edibleBounds.Count; i < imax; ++i)
        {
            EdibleBoundBox obj = m_edibleBounds[i];
            if (obj.tag == tag) {
                // Queued for reuse by GetCacheEdibleBoundBox on a later add.
                CacheEdibleBoundBox(obj);
                m_edibleBounds.RemoveAt(i);
                break;
            }
        }
    }

    // 添加动态碰撞对象
    public void AddFishToCollisionDetect(Transform trans, float radius)
    {
        FishBoundBox obj = GetCacheFishBoundBox(trans, radius);
        m_fishBounds.Add(obj);
    }

    // 移除动态碰撞对象
    public void RemoveFishFromCollisionDetect(Transform trans)
    {
        // Matched by Transform reference; only the first match is removed.
        for (int i = 0, imax = m_fishBounds.Count; i < imax; ++i)
        {
            if (m_fishBounds[i].trans == trans) {
                CacheFishBoundBox(m_fishBounds[i]);
                m_fishBounds.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Empties all lists and pools without calling any exit callbacks.
    /// </summary>
    public void Destroy()
    {
        m_edibleBounds.Clear();
        m_edibleBoundsCache.Clear();
        m_fishBounds.Clear();
        m_fishBoundsCache.Clear();
        m_curHitedEdibles.Clear();
        m_lastHitedEdibles.Clear();
    }

    public void FixedUpdate()
    {
        CollisionDetect();
    }

    private void CollisionDetect()
    {
        int edibleCnt = m_edibleBounds.Count;
        int fishCnt = m_fishBounds.Count;
        // With no edibles or no fish only the exit check runs, so pairs already in contact
        // get their exit callback on this pass.
        if (edibleCnt <= 0 || fishCnt <= 0) {
            CheckCollisionExit();
            return;
        }
        for (int i = 0; i < edibleCnt; ++i)
        {
            EdibleBoundBox edible = m_edibleBounds[i];
            for (int j = 0; j < fishCnt; ++j)
            {
                FishBoundBox fish = m_fishBounds[j];
                Transform trans = fish.trans;
                // A fish whose Transform is null (a destroyed Unity object also compares equal to
                // null) is skipped and can produce no contact on this pass.
                if (trans != null)
                {
                    Vector2 pos = BFCommon.WorldPosToPlanePos(trans.position);
                    fish.x = pos.x;
                    fish.y = pos.y;
                    // Squared distances are compared, so no square root is needed. Touching counts
                    // as a hit: an edible with r=1 at (0,0) and a fish with r=0.5 at (1.5,0) give
                    // 2.25 >= 2.25.
                    float checkDistance = edible.r + fish.r;      // 球与食物中心，不能接触
                    float subX = edible.x - fish.x;
                    float subY = edible.y - fish.y;
                    if (checkDistance * checkDistance >= subX * subX + subY * subY)     // 碰撞到
                    {
                        m_curHitedEdibles.Add(new HitedRecord(edible, trans));
                    }
                }
            }
        }

        // 检查退出碰撞
        CheckCollisionExit();

        // 检查进入碰撞
        CheckCollisionEnter();

        // Only this pass's hits are dropped; m_lastHitedEdibles carries the contact set into the
        // next pass.
        m_curHitedEdibles.Clear();
    }

    /// <summary>
    /// For each hit of this pass, searches the remembered contacts; a pair not found there fires
    /// enterCallback once and is remembered, so it stays silent while the overlap lasts.
    /// </summary>
    private void CheckCollisionEnter()
    {
        for (int i = 0, imax = m_curHitedEdibles.Count; i < imax; ++i)
        {
            HitedRecord record = m_curHitedEdibles[i];
            bool enter = true;
            for (int j = 0, jmax = m_lastHitedEdibles.Count; j < jmax; ++j)
            {
                HitedRecord checkRecord = m_lastHitedEdibles[j];
                if (record.bound == checkRecord.bound && record.trans == checkRecord.trans) 
                {
                    enter = false;
                    break;
                }
            }
            if (enter) 
            {
                // Callbacks are called without a null check, so both must be non-null when passed
                // to AddEdibleToCollisionDetect.
                record.bound.enterCallback(record.trans);
                m_lastHitedEdibles.Add(record);
            }
        }
    }

    /// <summary>
    /// Removes ended contacts in place; stepping i and imax back revisits the slot the next record
    /// shifted into. Example: last=[A,B,C] and B ends at i=1: B is removed, i goes back to 0 and
    /// then up to 1, which now holds C, with imax 2.
    /// </summary>
    private void CheckCollisionExit()
    {
        for (int i = 0, imax = m_lastHitedEdibles.Count; i < imax; ++i)
        {
            HitedRecord record = m_lastHitedEdibles[i];
            bool exit = true;
            for (int j = 0, jmax = m_curHitedEdibles.Count; j < jmax; ++j)
            {
                HitedRecord checkRecord = m_curHitedEdibles[j];
                if (record.bound == checkRecord.bound && record.trans == checkRecord.trans) 
                {
                    exit = false;
                    break;
                }
            }
            if (exit) 
            {
                record.bound.exitCallback(record.trans);
                m_lastHitedEdibles.RemoveAt(i);
                --i;
                --imax;
            }
        }
    }

    private void CacheEdibleBoundBox(EdibleBoundBox boundBox)
    {
        if (boundBox != null) {
            m_edibleBoundsCache.Enqueue(boundBox);
        }
    }

    /// <summary>
    /// Reuses a queued box when one exists, otherwise allocates one.
    /// </summary>
    private EdibleBoundBox GetCacheEdibleBoundBox(int tag, float x, float y, float r
        , HitedCallBack enterCallback, HitedCallBack exitCallback)
    {
        EdibleBoundBox obj = null;
        if (m_edibleBoundsCache.Count > 0) {
            obj = m_edibleBoundsCache.Dequeue();
            obj.SetValue(tag, x, y, r, enterCallback, exitCallback);
        }
        else {
            obj = new EdibleBoundBox(tag, x, y, r, enterCallback, exitCallback);
        }
        return obj;
    }

    private void CacheFishBoundBox(FishBoundBox boundBox)
    {
        if (boundBox != null) {
            m_fishBoundsCache.Enqueue(boundBox);
        }
    }

    /// <summary>
    /// Same pooling as GetCacheEdibleBoundBox; a reused box gets its new Transform and radius.
    /// </summary>
    private FishBoundBox GetCacheFishBoundBox(Transform trans, float radius)
    {
        FishBoundBox obj = null;
        if (m_fishBoundsCache.Count > 0) {
            obj = m_fishBoundsCache.Dequeue();
            obj.SetValue(trans, radius);
        }
        else {
            obj = new FishBoundBox(trans, radius);
        }
        return obj;
    }
}
