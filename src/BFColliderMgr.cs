/*
 * Runs 2D circle collision checks in FixedUpdate and turns them into enter, stay and exit
 * callbacks. Colliders are grouped by layer into a CheckItem with an active side A and a passive
 * side B. Only A-versus-B pairs are tested, and only A colliders get callbacks, each carrying the
 * B colliders involved. curHited is rebuilt every step, while lastHited keeps the contacts
 * reported so far; comparing the two yields the events. Removed colliders go back into a queue for
 * reuse, and Init must run before the static instance is used.
 */
using System.Collections.Generic;
using UnityEngine;

//碰撞器管理
public class BFColliderMgr : MonoBehaviour
{
    /// <summary>
    /// Both sides of one layer plus its hit maps, which are keyed by A collider.
    /// </summary>
    public class CheckItem
    {
        public BFColLayerType layer;
        public List<Collider> colsA = new List<Collider>();
        public List<Collider> colsB = new List<Collider>();

        public Dictionary<Collider, List<Collider>> curHited = new Dictionary<Collider, List<Collider>>();
        public Dictionary<Collider, List<Collider>> lastHited = new Dictionary<Collider, List<Collider>>();

        public CheckItem(BFColLayerType layer)
        {
            this.layer = layer;
        }

        public void AddCol(Collider col, bool initiative)
        {
            if (initiative)
            {
                colsA.Add(col);
            }
            else
            {
                colsB.Add(col);
            }
        }

        /// <summary>
        /// Looks the collider up by transform. If none matches, Find returns null, Remove does
        /// nothing and null is returned, which CacheCollider ignores.
        /// </summary>
        public Collider RemoveCol(bool initiative, Transform trans)
        {
            Collider col;
            if (initiative)
            {
                col = colsA.Find(c => c.trans == trans);
                colsA.Remove(col);
            }
            else
            {
                col = colsB.Find(c => c.trans == trans);
                colsB.Remove(col);
            }
            return col;
        }

        public void SetRadius(Transform trans, float radius)
        {
            SetRadius(colsA, trans, radius);
            SetRadius(colsB, trans, radius);
        }

        private void SetRadius(List<Collider> cols, Transform trans, float radius)
        {
            for (int i = 0, max = cols.Count; i < max; i++)
            {
                Collider col = cols[i];
                if (col.trans == trans)
                {
                    col.r = radius;
                }
            }
        }

        /// <summary>
        /// Both getters create and store an empty list for a collider they have not seen, so
        /// callers always get a list and later steps see the same instance.
        /// </summary>
        public List<Collider> GetLastHited(Collider col)
        {
            List<Collider> hited;
            if (lastHited.ContainsKey(col))
            {
                hited = lastHited[col];
            }
            else
            {
                hited = new List<Collider>();
                lastHited.Add(col, hited);
            }
            return hited;
        }

        public List<Collider> GetCurHited(Collider col)
        {
            List<Collider> hited;
            if (curHited.ContainsKey(col))
            {
                hited = curHited[col];
            }
            else
            {
                hited = new List<Collider>();
                curHited.Add(col, hited);
            }

            return hited;
        }
    }

    /// <summary>
    /// A circle on the plane. pos is in plane coordinates and is refreshed from trans on each step
    /// unless isStatic is set.
    /// </summary>
    public class Collider
    {
        public int tag;
        public BFVector2 pos;
        public BFFloat r;
        public Transform trans;
        public bool isStatic;
        //进入or停留
        public HitedCallBack stay;
        //进入
        public HitedCallBack enter;
        //离开
        public HitedCallBack exit;

        public void SetValue(int tag,
                             Transform trans, 
                             BFVector2 pos, 
                             BFFloat radius, 
                             bool isStatic,
                             HitedCallBack stay,
                             HitedCallBack enter,
                             HitedCallBack exit)
        {
            this.tag = tag;
            this.trans = trans; ;
            this.pos = pos;
            this.r = radius;
            this.isStatic = isStatic;
            this.stay = stay;
            this.enter = enter;
            this.exit = exit;
        }
    }

    /// <summary>
    /// Receives the B colliders that entered, stayed or left during one step.
    /// </summary>
    public delegate void HitedCallBack(List<Collider> cols);

    private static BFColliderMgr s_instance = null;
    public static BFColliderMgr instance
    {
        get
        {
            return s_instance;
        }
    }

    //检测相关
    private int m_countFixedUpdate;

    //碰撞检测
    private List<CheckItem> m_cols = new List<CheckItem>();
    //碰撞缓存
    private Queue<Collider> m_colCache = new Queue<Collider>(200);

    /// <summary>
    /// Creates a GameObject to host the manager; later calls keep the first instance.
    /// </summary>
    public static void Init()
    { 
        if (null == s_instance)
	    {
		    GameObject mgr = new GameObject("BFColliderMgr");
            s_instance = mgr.AddComponent<BFColliderMgr>();
	    }
    }

    /// <summary>
    /// Drops all layers and the reuse queue. Live colliders are released, not recycled.
    /// </summary>
    public void Clear()
    {
        m_cols.Clear();
        m_colCache.Clear();
    }

    void Update()
    {

    }

    /// <summary>
    /// Detection runs at the physics step rate, so each layer fires its callbacks at most once per
    /// fixed step.
    /// </summary>
    void FixedUpdate()
    {
        CollisionDetect();
    }

    #region 碰撞器

    public void AddCol(BFColLayerType layer, bool initiative, int tag, Transform trans, BFFloat radius, bool isStatic,
        HitedCallBack stay = null, HitedCallBack enter = null, HitedCallBack exit = null)
    {
        // The start position is the transform's current world position projected onto the plane.
        AddCol(layer, initiative, tag, trans, BFCommon.WorldPosToPlanePos(trans.position), radius, isStatic, stay, enter, exit);
    }

    public void AddCol(BFColLayerType layer, bool initiative, int tag, Transform trans, BFVector2 pos, BFFloat radius, bool isStatic,
        HitedCallBack stay = null, HitedCallBack enter = null, HitedCallBack exit = null)
    {
        CheckItem item = GetCheckItem(layer);
        Collider col = GetCacheCollider();
        col.SetValue(tag, trans, pos, radius, isStatic, stay, enter, exit);
        item.AddCol(col, initiative);
    }

    public void RemoveCol(BFColLayerType layer, bool initiative, Transform trans)
    {
        CheckItem item = GetCheckItem(layer);
        Collider col = item.RemoveCol(initiative, trans);
        // The collider is unlinked only from the side named by initiative, so pass the same flag
        // that was used in AddCol.
        CacheCollider(col);
    }

    /// <summary>
    /// Sets the new radius on every collider with this transform, in all layers and on both sides.
    /// </summary>
    public void UpdateColRadius(Transform trans, float radius)
    {
        for (int i = 0, max = m_cols.Count; i < max; i++)
        {
            CheckItem item = m_cols[i];
            item.SetRadius(trans, radius);
        }
    }

    private void CollisionDetect()
    {
        int teamCount = m_cols.Count;
        if (teamCount == 0)
        {
            return;
        }

        //遍历碰撞集合
        for (int i = 0; i < teamCount; i++)
        {
            CheckItem checkItem = m_cols[i];
            //检测碰撞
            CollisionDetect(checkItem);
            //遍历回调
            ProcessCallback(checkItem);
        }
    }

    //检测碰撞
    private void CollisionDetect(CheckItem item)
    {
        // Cleared first so that colliders removed since the last step drop out. If either side is
        // empty the step ends with no current hits, and ProcessCallback then reports every
        // remembered contact as an exit.
        item.curHited.Clear();

        List<Collider> colsA = item.colsA;
        List<Collider> colsB = item.colsB;

        int countA = colsA.Count;
        int countB = colsB.Count;
        if (countA == 0 || countB == 0)
        {
            return;
        }

        for (int i = 0; i < countA; i++)
        {
            Collider colA = colsA[i];
            if (colA.trans != null)
            {
                if (!colA.isStatic)
                {
                    UpdatePos(colA);
                }
                // Each A collider gets a fresh list every step, because the callback stage
                // compares it against lastHited.
                List<Collider> hited = new List<Collider>();
                for (int j = 0; j < countB; j++)
                {
                    Collider colB = colsB[j];
                    if (colB.trans != null)
                    {
                        if (!colB.isStatic)
                        {
                            // B positions are refreshed inside the A loop, so every pair uses the
                            // transform's position for this step.
                            UpdatePos(colB);
                        }
                        BFFloat r = colB.r + colA.r;
                        BFFloat xSub = colB.pos.x - colA.pos.x;
                        BFFloat ySub = colB.pos.y - colA.pos.y;
                        // Comparing squared distance with the squared radius sum avoids a square
                        // root, and touching counts as a hit. Example: radii 1 and 2 with centres
                        // 3 apart on x give 9 >= 9, so it is a hit.
                        if (r * r >= (xSub * xSub + ySub * ySub))
                        {
                            hited.Add(colB);
                        }
                    }
                }

                // A colliders with a null transform get no entry.
                item.curHited[colA] = hited;
            }
        }
    }

    private void UpdatePos(Collider col)
    {
        col.pos = BFCommon.WorldPosToPlanePos(col.trans.position);
    }

    //回调
    private void ProcessCallback(CheckItem item)
    {
        Dictionary<Collider, List<Collider>> lastDic = item.lastHited;
        Dictionary<Collider, List<Collider>> curDic = item.curHited;

        //离开
        foreach (var key in lastDic)
        {
            // GetCurHited returns an empty list for an A collider with no current entry, so all of
            // its remembered contacts count as exits.
            CollisionExit(key.Key, key.Value, item.GetCurHited(key.Key));
        }

        //进入 or 停留
        foreach (var key in curDic)
        {
            CollisionEnterOrStay(key.Key, item.GetLastHited(key.Key), key.Value);
        }
    }

    private void CollisionExit(Collider col, List<Collider> last, List<Collider> cur)
    {
        //需要进行离开回调
        if (last.Count == 0)
        {
            return;
        }

        List<Collider> exitCols = new List<Collider>();
        for (int i = 0, max = last.Count; i < max; i++)
        {
            Collider hitCol = last[i];
            if (!cur.Contains(hitCol))
            {
                // Removing in place keeps lastHited equal to the contacts still touching. i and
                // max step back so the next element is not skipped.
                last.RemoveAt(i);
                i--;
                max--;
                exitCols.Add(hitCol);
            }
        }

        if (exitCols.Count > 0 && col.exit != null)
        {
            col.exit(exitCols);
        }
    }

    private void CollisionEnterOrStay(Collider col, List<Collider> last, List<Collider> cur)
    {
        //需要进行碰撞回调
        if (cur.Count == 0)
        {
            return;
        }

        //进入
        List<Collider> enterCols = new List<Collider>();
        List<Collider> stayCols = new List<Collider>();
        for (int i = 0, max = cur.Count; i < max; i++)
        {
            Collider hitCol = cur[i];
            if (last.Contains(hitCol))
            {
                stayCols.Add(hitCol);
            }
            else
            {
                // New contacts are recorded in lastHited here, so the next step reports them as
                // stay rather than enter.
                last.Add(hitCol);
                enterCols.Add(hitCol);
            }
        }

        // Within one step, enter fires before stay.
        if (enterCols.Count > 0 && col.enter != null)
        {
            col.enter(enterCols);
        }
        if (stayCols.Count > 0 && col.stay != null)
        {
            col.stay(stayCols);
        }
    }

    #endregion

    #region

    //获取碰撞对
    private CheckItem GetCheckItem(BFColLayerType layer)
    {
        // Layers are matched by linear search. The first add to an unknown layer creates its
        // CheckItem.
        CheckItem item = m_cols.Find(c =>
        {
            return c.layer == layer;
        });
        if (item == null)
        {
            item = new CheckItem(layer);
            m_cols.Add(item);
        }
        return item;
    }

    private Collider GetCacheCollider()
    {
        Collider col = null;
        if (m_colCache.Count > 0)
        {
            col = m_colCache.Dequeue();
        }
        else
        {
            col = new Collider();
        }
        return col;
    }

    private void CacheCollider(Collider col)
    {
        if (col != null)
        {
            // Drops the transform and the stay and enter callbacks before pooling. SetValue
            // overwrites all fields when the collider is reused.
            col.trans = null;
            col.stay = null;
            col.enter = null;
            m_colCache.Enqueue(col);
        }
    }

    #endregion
}
