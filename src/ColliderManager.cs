/*
 * Keeps a registry of fish, rush fish, bullets, one gun fort, portals, and debug-only nets and
 * laser bars, and tests them against each other as circles or bands in screen pixels. Each
 * detector projects world positions through a camera and scales radii by
 * s_distanceMetricOnScreenFactor, usually dividing by depth. Every second FixedUpdate,
 * DetectHitsV4 matches bullets against fish and pushes a HitedRecord and its bullet onto two
 * queues that must stay in step. Update then delivers one queued record per frame through
 * CallbackOneByOne. Net and laser catches are answered directly by the CatchFish methods, and
 * LateUpdate refreshes the debug shapes while DebugDoShow is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton component. instance stays null until some ColliderManager has run Awake, and Init is
/// one way to reach that point.
/// </summary>
public class ColliderManager : MonoBehaviour
{
    #region instance
    /// <summary>
    /// Set by the first Awake to run. A later component logs an error and destroys itself, so this
    /// keeps pointing at the first one.
    /// </summary>
    private static ColliderManager s_instance;
    public static ColliderManager instance
    {
        get { return s_instance; }
    }
    #endregion

    /// <summary>
    /// Host GameObject created by Init. While it compares non-null, further Init calls do nothing.
    /// </summary>
    private static GameObject s_colliderMgr = null;

    /// <summary>
    /// Creates the host object on the first call. On an active GameObject, AddComponent runs Awake
    /// at once, which sets instance, takes GlobalObjs.s_mainCam as the camera and computes the
    /// screen factor.
    /// </summary>
    public static void Init()
    {
        if (null == s_colliderMgr)
        {
            s_colliderMgr = new GameObject("ColliderManager");
            s_colliderMgr.AddComponent<ColliderManager>();
        }
    }

    #region trans&callBack
    // value list all target
    private List<Transform> targetList = new List<Transform>(200);
    /// <summary>
    /// Fish tested against bullets, nets and lasers. Entries come from GetCacheTargetBoundBox and
    /// are handed back to the pool by RemoveFish.
    /// </summary>
    private List<TargetBoundBox> targetBoundList = new List<TargetBoundBox>(200);
    /// <summary>
    /// Released fish boxes waiting for reuse. Their trans is set to null while they wait here.
    /// </summary>
    private Queue<TargetBoundBox> targetBoundCache = new Queue<TargetBoundBox>(100);
    /// <summary>
    /// Live bullets, scanned by DetectHitsV4 and DetectHitsBulletAndPortal. RemoveBullet returns
    /// entries to bulletBoundCache.
    /// </summary>
    private List<BulletBoundBox> bulletBoundList = new List<BulletBoundBox>(20);
    /// <summary>
    /// Released bullet boxes. A box still waiting in hitedBullet is not taken from the head of this
    /// queue; see GetBulletBoundBoxFromCache.
    /// </summary>
    private Queue<BulletBoundBox> bulletBoundCache = new Queue<BulletBoundBox>(20);
    private List<Transform> netList = new List<Transform>(20);
    /// <summary>
    /// Nets registered by CatchFishUseOneNet only while DebugDoShow is on. MerelyUpdate ages them
    /// and drops them after 5 seconds.
    /// </summary>
    private List<NetBoundBox> netBoundList = new List<NetBoundBox>(20);
    /// <summary>
    /// Laser bars registered by CatchFishUseLaserNet while DebugDoShow is on. MerelyUpdate drops
    /// them after 0.5 seconds, and TestLaserJet re-tests them against fish.
    /// </summary>
    private List<BarBoundBox> barBoundList = new List<BarBoundBox>(5);
    /// <summary>
    /// Portal circles that swallow bullets in DetectHitsBulletAndPortal.
    /// </summary>
    private List<PortalBoundBox> portalBoundBox = new List<PortalBoundBox>(20);
    /// <summary>
    /// Pending hit records, one per bullet, filled by DetectHitsV4 and drained one per Update.
    /// Element i here belongs to element i of hitedBullet, so any removal must touch both queues in
    /// the same way.
    /// </summary>
    private Queue<HitedRecord> hitedQueue = new Queue<HitedRecord>();
    /// <summary>
    /// Bullets with a pending record, in the same order as hitedQueue. It is also searched to stop
    /// a bullet from being queued twice.
    /// </summary>
    private Queue<BulletBoundBox> hitedBullet = new Queue<BulletBoundBox>();
    private List<Transform> runfishTransList = new List<Transform>(20);
    /// <summary>
    /// Rush fish boxes. In this class they are tested only against the gun fort, never against
    /// bullets or nets.
    /// </summary>
    private List<TargetBoundBox> runfishBoundList = new List<TargetBoundBox>(20);
    
    /// <summary>
    /// Single gun-fort slot. AddGunFort overwrites it and RemoveGunFort clears it. A null transform
    /// disables DetectHitsUseGunFort and the fort's debug shape.
    /// </summary>
    private Transform transGunFort;
    private float radiusGunFort;
    private HitedCallBack callbackGunFort;

    /// <summary>
    /// One delayed hit: the bullet that caused it, the callback captured from that bullet, and the
    /// transforms of the fish it caught.
    /// </summary>
    internal class HitedRecord
    {
        public BulletBoundBox B;
        public HitedCallBack hitedCallback;
        public Transform[] transArr;
        public HitedRecord(BulletBoundBox b, HitedCallBack h, Transform[] t)
        {
            B = b;
            hitedCallback = h;
            transArr = t;
        }
    }
    #endregion

    #region data struct
    /// <summary>
    /// Fish circle. x, y and r hold the last screen projection and are overwritten by every
    /// detection pass. radius stores the world radius times s_distanceScaleFactor, so AddFish(t,
    /// 0.05f) stores 60.
    /// </summary>
    internal class TargetBoundBox
    {
        public float x;
        public float y;
        public float r;
        public float radius;
        public Transform trans;
        public bool alive;
        public bool active;         // just for unity destory called
        /// <summary>
        /// Set to 42 by TestLaserJet and DetectHitsUseGunFort, and reset to 0 by TestLaserJet and
        /// SetValue. MerelyUpdate only checks whether it is above 0.
        /// </summary>
        public int fishHotState;
        public TargetBoundBox(Transform trans, float radius)
        {
            this.fishHotState = 0;
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.radius = radius * s_distanceScaleFactor;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
        }

        /// <summary>
        /// Resets every field the constructor sets, so a pooled box carries nothing over from the
        /// fish it tracked before.
        /// </summary>
        public void SetValue(Transform trans, float radius)
        {
            this.fishHotState = 0;
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.radius = radius * s_distanceScaleFactor;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
        }

        /// <summary>
        /// Applies the same 1200 scale as the constructor, so callers pass the unscaled world
        /// radius.
        /// </summary>
        public void SetRadius(float radius)
        {
            this.radius = radius * s_distanceScaleFactor;
        }
    }

    /// <summary>
    /// Net circle. Unlike TargetBoundBox, radius is stored as given, and MerelyUpdate multiplies it
    /// by s_distanceMetricOnScreenFactor. aliveTime starts at the default 0 and grows by
    /// Time.deltaTime in MerelyUpdate.
    /// </summary>
    internal class NetBoundBox
    {
        public float x;
        public float y;
        public float r;
        public float radius;
        public Transform trans;
        public bool alive;
        public float aliveTime;
        public bool active; // just for unity destory called
        public NetBoundBox(Transform trans, float radiusNet)
        {
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.radius = radiusNet;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
        }
    }

    /// <summary>
    /// Laser band that starts at a fire point and has a half width. MerelyUpdate fills r from
    /// halfWidth but hands fireAngle to its ShapeCata as that shape's r, and aliveTime drives
    /// removal after 0.5 seconds.
    /// </summary>
    internal class BarBoundBox
    {
        public float x;
        public float y;
        public float r;
        public float halfWidth;
        public float fireAngle;
        public Vector3 firePoint;
        public Transform trans;
        public bool alive;
        public float aliveTime;
        public bool active; // just for unity destory called
        public BarBoundBox(Transform trans,  Vector3 firePoint, float fireAngle, float halfWidth)
        {
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.firePoint = firePoint;
            this.fireAngle = fireAngle;
            this.halfWidth = halfWidth;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
        }
    }

    /// <summary>
    /// Bullet circle. radius decides whether the bullet touches any fish, and netRadius then sets
    /// the wider area from which fish are collected. DetectHitsV4 writes their screen sizes into r
    /// and net. callback is copied into the HitedRecord for later delivery.
    /// </summary>
    internal class BulletBoundBox
    {
        public float x;
        public float y;
        public float r;
        public float net;
        public float radius;
        public float netRadius;
        public HitedCallBack callback;
        public Transform trans;
        public bool alive;
        public bool active;

        public BulletBoundBox(Transform trans, float radius, float netRadius, HitedCallBack callBack)
        {
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.radius = radius;
            this.netRadius = netRadius;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
            this.net = 0f;
            this.callback = callBack;
        }

        /// <summary>
        /// Same reset as the constructor, used when a pooled box is handed to a new bullet.
        /// </summary>
        public void SetValue(Transform trans, float radius, float netRadius, HitedCallBack callBack)
        {
            this.trans = trans;
            this.alive = true;
            this.active = true;
            this.radius = radius;
            this.netRadius = netRadius;
            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
            this.net = 0f;
            this.callback = callBack;
        }
    }

    /// <summary>
    /// Portal circle. callback receives the transforms of the bullets that entered the portal
    /// during one DetectHitsBulletAndPortal pass.
    /// </summary>
    internal class PortalBoundBox
    {
        public float x;
        public float y;
        public float r;
        public float radius;
        public Transform trans;
        public HitedCallBack callback;
        public bool active;

        public PortalBoundBox(Transform trans, float radius, HitedCallBack callback)
        {
            this.trans = trans;
            this.radius = radius;
            this.callback = callback;

            this.x = 0f;
            this.y = 0f;
            this.r = 0f;
            this.active = true;
        }
    }
    #endregion

    #region show
    /// <summary>
    /// To Show at debug mode
    /// </summary>
    internal class ShapeCata
    {
        /// <summary>
        /// Debug record, one per Transform in showVectorLineDict, holding the values from when it
        /// was first seen. cata is 1 for fish and rush fish, 2 for bullets, 3 for nets and the gun
        /// fort, and 4 for laser bars.
        /// </summary>
        public float x;
        public float y;
        public float r;
        public float net;
        public float radius;
        public float netRadius;

        public int cata = -1;
        public int segments = 100;

        public Material material;

        public Material materia1;
        public Material materia0;
        public Material materias;

        private Transform trans;

        public ShapeCata(Transform trans, int cata, float x, float y, float r, float radius)
        {
            this.cata = cata;
            this.x = x;
            this.y = y;
            this.r = r;
            this.radius = radius;
            this.trans = trans;
        }

        public ShapeCata(Transform trans, int cata, float x, float y, float r, float radius, float net, float netRadius)
        {
            this.cata = cata;
            this.x = x;
            this.y = y;
            this.r = r;
            this.radius = radius;
            this.net = net;
            this.netRadius = netRadius;
            this.trans = trans;
        }

        public void UpdateCataFishHot()
        {
        }

        public void UpdateCataFish()
        {
        }

        public void UpdateCataRunfishHot()
        {
        }

        public void UpdateCataRunfish()
        {
        }

        public void UpdateCataBulletWithNet()
        {
        }

        public void UpdateCataGunFort()
        {
        }

        public void UpdateCataNet()
        {
        }

        public void UpdateCataBarNet()
        {
        }

        /// <summary>
        /// Projects the tracked transform's position through ColliderManager.instance.TheGunCamera
        /// into pixels, so instance and its camera must be set.
        /// </summary>
        public Vector3 CalcProjection(Vector3 pt)
        {
            return ColliderManager.instance.TheGunCamera.WorldToScreenPoint(trans.position);
        }

        /// <summary>
        /// Perspective projection done by hand. Depth is -pt.x, horizontal is pt.z scaled by the
        /// projection matrix's m00, and vertical is pt.y scaled by m11. The result is then mapped
        /// from -1..1 to pixels. Example: m00 = 1 and pt = (-4, 0, 2) give depth 4, 2 / 4 = 0.5 and
        /// res_x = 0.75 * Screen.width, while res_y = 0.5 * Screen.height. A pt.x of 0 divides by
        /// zero and gives an infinite coordinate.
        /// </summary>
        public Vector3 CalcProjecting(Vector3 pt)
        {
            float mm00 = ColliderManager.instance.TheGunCamera.projectionMatrix.m00;
            float mm11 = ColliderManager.instance.TheGunCamera.projectionMatrix.m11;

            float pt_z = pt.z;
            float pt_y = pt.y;
            float pt_x = pt.x;
            float focusDistance = -pt_x;

            float point_x_0 = mm00 * pt_z;
            float point_y_0 = mm11 * pt_y;
            float focusDistance_0 = focusDistance;

            float point_x_1 = point_x_0 / focusDistance_0;
            float point_y_1 = point_y_0 / focusDistance_0;

            float res_x = 0.5f * (point_x_1 + 1.0f) * Screen.width;
            float res_y = 0.5f * (point_y_1 + 1.0f) * Screen.height;

            return new Vector3(res_x, res_y, focusDistance);
        }

        public void Destroy()
        {
        }
    }
    #endregion

    #region interface
    /// <summary>
    /// Frame counters, incremented even while DebugDoWork is false. FixedUpdate uses
    /// iCountFixedUpdate's parity to run detection on alternate steps.
    /// </summary>
    public int iCountFixedUpdate;
    public int iCountLateUpdate;
    public int iCountUpdate;
    /// <summary>
    /// Pixels per unit of radius, set in Awake to the longer screen side divided by 720. A 1920 x
    /// 1080 screen gives 2.667. Every screen-space radius in this class is multiplied by it.
    /// </summary>
    public static float s_distanceMetricOnScreenFactor;
    /// <summary>
    /// Applied only to fish boxes when they store their radius, before the detectors multiply by
    /// the screen factor and divide by depth.
    /// </summary>
    public const float s_distanceScaleFactor = 1200f;
    /// <summary>
    /// Camera used by the net, laser, twist-laser, gun-fort and debug projections. DetectHitsV4
    /// projects through GlobalObjs.s_mainCam instead.
    /// </summary>
    private Camera _theGunCamera;
    private bool _debug_do_show_ = false;
    private bool _debug_do_work_ = true;
    private bool _debug_cleared_ = false;
    private bool _debug_change_touch_ = false;
    /// <summary>
    /// Debug shapes keyed by Transform. They are created the first time a transform is drawn and
    /// stay until Clear empties the dictionary.
    /// </summary>
    private Dictionary<Transform, ShapeCata> showVectorLineDict = new Dictionary<Transform, ShapeCata>(500);

    // Where is the camera and how his view
    public Camera TheGunCamera
    {
        get { return _theGunCamera; }
        set { _theGunCamera = value; }
    }

    // update the vector line
    /// <summary>
    /// To Show,if in debug mode
    /// </summary>
    public void MerelyUpdate()
    {
        if (DebugDoShow)
        {
            int numberOfFish = targetBoundList.Count;
            int numberOfBullet = bulletBoundList.Count;

            // Destroy is called on every shape before redrawing. The entries stay in the
            // dictionary and are reused by transform on the next draw.
            foreach (var item in showVectorLineDict)
            {
                item.Value.Destroy();
            }
            _debug_cleared_ = true;

            // 先更新当前bullet
            for (int i = 0; i < numberOfBullet; i++)
            {
                BulletBoundBox bullet = bulletBoundList[i];
                if (null != bullet && null != bullet.trans)
                {
                    var projection = _theGunCamera.WorldToScreenPoint(bullet.trans.position);
                    bullet.x = projection.x;
                    bullet.y = projection.y;
                    // Bullets are not divided by depth here, unlike the size DetectHitsV4 computes
                    // for them.
                    bullet.r = bullet.radius * s_distanceMetricOnScreenFactor;
                    bullet.net = bullet.netRadius * s_distanceMetricOnScreenFactor;

                    ShapeCata aLine = null;
                    if (false == showVectorLineDict.TryGetValue(bullet.trans, out aLine))
                    {
                        aLine = new ShapeCata(bullet.trans, 2, bullet.x, bullet.y, bullet.r, bullet.radius, bullet.net, bullet.netRadius);
                        showVectorLineDict.Add(bullet.trans, aLine);
                    }
                    aLine.UpdateCataBulletWithNet();
                }
            } // end of for loops

            // 再更新当前target
            for (int i = 0; i < numberOfFish; i++)
            {
                TargetBoundBox target = targetBoundList[i];
                if (null != target && null != target.trans)
                {
                    var projection = _theGunCamera.WorldToScreenPoint(target.trans.position);
                    target.x = projection.x;
                    target.y = projection.y;
                    // Fish use their stored radius as is, without the screen factor or depth
                    // division that the detectors apply.
                    target.r = target.radius;

                    ShapeCata aLine = null;
                    if (false == showVectorLineDict.TryGetValue(target.trans, out aLine))
                    {
                        aLine = new ShapeCata(target.trans, 1, target.x, target.y, target.r, target.radius);
                        showVectorLineDict.Add(target.trans, aLine);
                    }
                    // Fish marked by TestLaserJet or the gun fort, with a fishHotState above 0,
                    // get the hot variant of the shape.
                    if (target.fishHotState > 0)
                    {
                        aLine.UpdateCataFishHot();
                    }
                    else
                    {
                        aLine.UpdateCataFish();
                    }
                }
            } // end of for loops

            // net
            int numberOfNet = netBoundList.Count;
            for (int i = 0; i < numberOfNet; i++)
            {
                NetBoundBox net = netBoundList[i];
                if (null != net)
                {
                    if (null != net.trans)
                    {
                        var projection = _theGunCamera.WorldToScreenPoint(net.trans.position);
                        net.x = projection.x;
                        net.y = projection.y;
                        net.r = net.radius * s_distanceMetricOnScreenFactor;

                        ShapeCata aLine = null;
                        if (false == showVectorLineDict.TryGetValue(net.trans, out aLine))
                        {
                            aLine = new ShapeCata(net.trans, 3, net.x, net.y, net.r, net.radius);
                            showVectorLineDict.Add(net.trans, aLine);
                        }
                        aLine.UpdateCataNet();
                    }
                    // Age grows even when the transform is gone, but the removal pass below drops
                    // such nets anyway.
                    net.aliveTime = net.aliveTime + Time.deltaTime;
                }
            } // end of for loops from i of numberOfNet
            // Walks backwards so that RemoveAt does not shift entries still to be visited. Nets
            // older than 5 seconds, or without a transform, are dropped.
            for (int i = numberOfNet - 1; i >= 0; i--)
            {
                NetBoundBox net = netBoundList[i];
                if (null == net || null == net.trans || net.aliveTime > 5.0f)
                {
                    netBoundList.RemoveAt(i);
                }
            } // end of for loops from i of numberOfNet

            int numberOfBarNet = barBoundList.Count;
            for (int i = 0; i < numberOfBarNet; i++)
            {
                BarBoundBox bar = barBoundList[i];
                // if alive update data else machine shot aiming to point
                if (null != bar)
                {
                    if (null != bar.trans)
                    {
                        var projection = _theGunCamera.WorldToScreenPoint(bar.trans.position);
                        bar.x = projection.x;
                        bar.y = projection.y;
                        bar.r = bar.halfWidth * s_distanceMetricOnScreenFactor;

                        ShapeCata line = null;
                        if (false == showVectorLineDict.TryGetValue(bar.trans, out line))
                        {
                            line = new ShapeCata(bar.trans, 4, bar.x, bar.y, bar.fireAngle, bar.halfWidth);
                            showVectorLineDict.Add(bar.trans, line);
                        }
                        line.x = bar.x;
                        line.y = bar.y;
                        line.r = bar.fireAngle;
                        line.UpdateCataBarNet();
                    }
                    bar.aliveTime = bar.aliveTime + Time.deltaTime;
                }
            } // for numberOfBarNet
            // to destroy the timeout vectorline
            for (int i = numberOfBarNet - 1; i >= 0; i--)
            {
                BarBoundBox bar = barBoundList[i];
                if (null == bar || null == bar.trans || bar.aliveTime > 0.5f)
                {
                    barBoundList.RemoveAt(i);
                }
            } // for numberOfBarNet

            // The gun fort uses cata 3 like nets, with a radius scaled by the screen factor only.
            if (null != transGunFort)
            {
                var projection = _theGunCamera.WorldToScreenPoint(transGunFort.position);
                float x = projection.x;
                float y = projection.y;
                float r = radiusGunFort * s_distanceMetricOnScreenFactor;
                ShapeCata line = null;
                if (false == showVectorLineDict.TryGetValue(transGunFort, out line))
                {
                    line = new ShapeCata(transGunFort, 3, x, y, r, radiusGunFort);
                    showVectorLineDict.Add(transGunFort, line);
                }
                line.UpdateCataGunFort();
            }

            for (int i = 0, imax = runfishBoundList.Count; i < imax; i++)
            {
                TargetBoundBox target = runfishBoundList[i];
                if (null != target && null != target.trans)
                {
                    var projection = _theGunCamera.WorldToScreenPoint(target.trans.position);
                    target.x = projection.x;
                    target.y = projection.y;
                    target.r = target.radius;

                    ShapeCata aLine = null;
                    if (false == showVectorLineDict.TryGetValue(target.trans, out aLine))
                    {
                        aLine = new ShapeCata(target.trans, 1, target.x, target.y, target.r, target.radius);
                        showVectorLineDict.Add(target.trans, aLine);
                    }
                    if (target.fishHotState > 0)
                    {
                        aLine.UpdateCataRunfishHot();
                    }
                    else
                    {
                        aLine.UpdateCataRunfish();
                    }
                }
            } // end of for loops

            // to destroy the timeout vectorline
            for (int i = barBoundList.Count - 1; i >= 0; i--)
            {
                BarBoundBox bar = barBoundList[i];
                if (null == bar || null == bar.trans || bar.aliveTime > 0.5f)
                {
                    barBoundList.RemoveAt(i);
                }
            } // for numberOfBarNet

            // Cleared so that switching DebugDoShow off later triggers one more Destroy pass in
            // the else branch below.
            _debug_cleared_ = false;
        }
        else
        {
            // Destroys the shapes once after showing stops. The flag then blocks repeats on later
            // calls.
            if (!_debug_cleared_)
            {
                foreach (var item in showVectorLineDict)
                {
                    item.Value.Destroy();
                }
                _debug_cleared_ = true;
            }
        }
    }

    /// <summary>
    /// make sure to show or NOT
    /// </summary>
    public bool DebugDoShow
    {
        get { return _debug_do_show_; }
        set { _debug_do_show_ = value; }
    }

    /// <summary>
    /// To if collider manager are working,if not then stop.
    /// </summary>
    public bool DebugDoWork
    {
        // While false, Update, FixedUpdate and LateUpdate return right after counting, so no
        // detection, callbacks or debug drawing happen.
        get { return _debug_do_work_; }
        set { _debug_do_work_ = value; }
    }

    public bool DebugChangeTouch
    {
        get { return _debug_change_touch_; }
        set { _debug_change_touch_ = value; }
    }

    /// <summary>
    /// To Get the number of bullet now.
    /// </summary>
    public int NumberOfBullet
    {
        // Count of registered bullets, including inactive boxes still in the list.
        get { return bulletBoundList.Count; }
    }

    /// <summary>
    /// To Get the number of target now.
    /// </summary>
    public int NumberOfTarget
    {
        get { return targetBoundList.Count; }
    }

    /// <summary>
    /// To reset collider manager
    /// </summary>
    void Reset()
    {
        // Calls Clear, emptying every registry at once.
        Clear();
    }

    /// <summary>
    /// To clear the manager's list 
    /// </summary>
    private void Clear()
    {
        // Empties the registries, and both hit queues together so their pairing holds. Pooled
        // boxes in targetBoundCache and bulletBoundCache stay available for reuse.
        bulletBoundList.Clear();
        targetBoundList.Clear();
        targetList.Clear();
        hitedBullet.Clear();
        hitedQueue.Clear();
        netBoundList.Clear();
        netList.Clear();
        showVectorLineDict.Clear();
        transGunFort = null;
        runfishTransList.Clear();
        runfishBoundList.Clear();
        portalBoundBox.Clear();
    }

    /// <summary>
    /// Marks fish touched by any registered laser bar. It first sets every fishHotState to 0 and
    /// then sets 42 on each fish that DetectHitsUseBarNet reports. Each bar's trans must be
    /// non-null, because its position is read without a check.
    /// </summary>
    private void TestLaserJet()
    {
        // 先把所有的fishHotState为0
        targetBoundList.ForEach((a) =>
        {
            a.fishHotState = 0;
        });

        // check the laser which with hurt data
        if (barBoundList.Count >= 1)
        {
            for (int i = 0; i < barBoundList.Count; i++)
            {
                BarBoundBox bar = barBoundList[i];
                Vector3 point = bar.trans.position;
                Vector3 projection = _theGunCamera.WorldToScreenPoint(point);

                Transform[] fishes = DetectHitsUseBarNet(projection, bar.fireAngle, bar.halfWidth);
                if (null != fishes)
                {
                    for (int j = 0; j < fishes.Length; j++)
                    {
                        Transform fish = fishes[j];
                        // 更新对应鱼的fishHotState为42..
                        targetBoundList.ForEach((a) =>
                        {
                            if (a.trans == fish)
                            {
                                a.fishHotState = 42;
                            }
                        });
                    }
                }
            }
        }
    }
    #endregion

    #region handle callBack
    /// <summary>
    /// Callback by proper bullet first and netted fish
    /// This method is callback one by one when update frame.
    /// </summary>
    private void CallbackOneByOne()
    {
        // Delivers at most one pending hit per call, so hits found in one detection pass reach
        // their callbacks over several frames in the order they were found.
        if (hitedQueue.Count < 1)
        {
            return;
        }
        HitedRecord rec = hitedQueue.Dequeue();
        // Dequeued together with rec, because DetectHitsV4 and DetectHitsBulletAndPortal keep the
        // two queues paired.
        BulletBoundBox b = hitedBullet.Dequeue();
        // run callback
        if ((null != b) && (null != b.trans) && (null != rec))
        {
            if (null != rec.hitedCallback && null != rec.transArr)
            {
                rec.hitedCallback(rec.transArr);
            }
        }
    }
    #endregion

    #region add/remove object
    /// <summary>
    /// Takes a pooled box when one is free. There is no duplicate check, so adding the same
    /// transform twice gives two boxes that both take part in hits.
    /// </summary>
    public void AddFish(Transform trans, float radius)
    {
        TargetBoundBox tb = GetCacheTargetBoundBox(trans, radius);          // GC oputimize
        targetBoundList.Add(tb);
    }

    /// <summary>
    /// Removes only the first box with this transform and hands it back to the pool. An unknown
    /// transform does nothing.
    /// </summary>
    public void RemoveFish(Transform trans)
    {
        int count = targetBoundList.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (targetBoundList[i].trans == trans)
                {
                    // Released before RemoveAt. The release clears trans, so no stale reference to
                    // the fish stays in the pool.
                    ReleaseTargetBoundBox(targetBoundList[i]);          // GC oputimize
                    targetBoundList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Changes the radius of the first matching fish in place, scaled by 1200 like AddFish. An
    /// unknown transform is ignored.
    /// </summary>
    public void UpdateFishRadius(Transform trans, float radius)
    {
        int count = targetBoundList.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (targetBoundList[i].trans == trans)
                {
                    targetBoundList[i].SetRadius(radius);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// To add a new bullet.
    /// </summary>
    /// <param name="trans">bullet's transform</param>
    /// <param name="radius">divided into three category :NoWatchBulletRadius,BulletRadius,BulletRadiusExper</param>
    /// <param name="radiusNet">bullet with net</param>
    public void AddBullet(Transform trans, float radius, float radiusNet, HitedCallBack callBack)
    {
        // Takes a pooled box unless the head of the pool is still waiting in hitedBullet.
        BulletBoundBox bb = GetBulletBoundBoxFromCache(trans, radius, radiusNet, callBack);       // GC optimize
        bulletBoundList.Add(bb);
    }

    /// <summary>
    /// Removes the first matching bullet and pools its box with trans and callback cleared. Any
    /// pending record for it is then skipped by CallbackOneByOne.
    /// </summary>
    public void RemoveBullet(Transform trans)
    {
        int count = bulletBoundList.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (bulletBoundList[i].trans == trans)
                {
                    ReleaseBulletBoundBox(bulletBoundList[i]);              // GC optimize
                    bulletBoundList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Replaces any previous fort. Only one fort is tracked at a time.
    /// </summary>
    public void AddGunFort(Transform trans, float radius, HitedCallBack callback)
    {
        transGunFort = trans;
        radiusGunFort = radius;
        callbackGunFort = callback;
    }

    /// <summary>
    /// Clears all three fort fields, and does nothing if no fort is set.
    /// </summary>
    public void RemoveGunFort()
    {
        if (null != transGunFort)
        {
            transGunFort = null;
            radiusGunFort = 0.0f;
            callbackGunFort = null;
        }
    }

    /// <summary>
    /// Allocates a new box each time, without pooling, and with the same 1200 radius scale as fish.
    /// </summary>
    public void AddRushFish(Transform trans, float radius)
    {
        runfishBoundList.Add(new TargetBoundBox(trans, radius));
    }

    /// <summary>
    /// Removes the first matching rush fish. The box is not pooled.
    /// </summary>
    public void RemoveRushFish(Transform trans)
    {
        int count = runfishBoundList.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (runfishBoundList[i].trans == trans)
                {
                    runfishBoundList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Portal radius is stored unscaled. The screen factor and depth are applied in
    /// DetectHitsBulletAndPortal.
    /// </summary>
    public void AddPortal(Transform trans, float radius, HitedCallBack callback)
    {
        portalBoundBox.Add(new PortalBoundBox(trans, radius, callback));
    }

    /// <summary>
    /// Removes the first portal with this transform, if there is one.
    /// </summary>
    public void RemovePortal(Transform trans)
    {
        int existed = portalBoundBox.FindIndex(t => t.trans == trans);
        if(existed >= 0)
        {
            portalBoundBox.RemoveAt(existed);
        }
    }
    #endregion

    #region catch fishes and callback
    // catch one fish use object shape net
    public Transform[] CatchFishUseOneNet(Transform transNet, float radiusNet)
    {
        if (DebugDoShow)
        {
            AddOneNet(transNet, radiusNet);
        }
        // Returns the transforms of fish that the net circle overlaps, or null when none do or no
        // fish are registered. Registering the debug net above does not change the result.
        return DetectHitsUseOneNet(transNet, radiusNet);
    }

    // catch catch fishes use laser net
    public Transform[] CatchFishUseLaserNet(Transform laserFireTrans, float laserFireAngle, float laserHalfWidth)
    {
        if (DebugDoShow)
        {
            AddBarNet(laserFireTrans, laserFireTrans.transform.position, laserFireAngle, laserHalfWidth);
        }
        // The fire point is the laser transform projected through _theGunCamera. fireAngle is in
        // degrees, in screen space.
        return DetectHitsUseBarNet(_theGunCamera.WorldToScreenPoint(laserFireTrans.position), laserFireAngle, laserHalfWidth);
    }

    // catch one fish use twist shape net
    public Transform[] CatchFishUseTwistLaserNet(Vector3[] nodesOnLarse, float larseHalfWidth, Vector3[] boundaryPoints)
    {
        // Both arrays are passed through unchanged. Only nodesOnLarse and the half width are read
        // by the detector.
        return DetectHitsUseTwistBarNet(nodesOnLarse, larseHalfWidth, boundaryPoints);
    }

    private void AddOneNet(Transform trans, float radius)
    {
        NetBoundBox nb = new NetBoundBox(trans, radius);
        netBoundList.Add(nb);
    }

    private void AddBarNet(Transform trans, Vector3 firePoint, float fireAngle, float halfWidth)
    {
        BarBoundBox b = new BarBoundBox(trans, firePoint, fireAngle, halfWidth);
        barBoundList.Add(b);
    }
    #endregion

    #region detect hit
    /// <summary>
    /// Unity's WorldToScreenPoint returns pixel x and y, plus z as the distance in world units in
    /// front of the camera. The detectors divide radii by that z.
    /// </summary>
    Vector3 CalcProjectionOnScreen(Vector3 pt)
    {
        var projection = _theGunCamera.WorldToScreenPoint(pt);
        return projection;
    }

    /// <summary>
    /// Detect if the target is hit
    /// </summary>
    /// <param name="nodesOnLaser">The split node line of laser fire from bounds</param>
    private Transform[] DetectHitsUseTwistBarNet(Vector3[] nodesOnLaser, float halfWidth, Vector3[] boundaryPoints)
    {
        // Tests every active fish against a laser made of world-space nodes. For each fish it
        // projects the fish, skips it if its circle lies fully off screen, and asks
        // CheckTwistColliderInternal whether any sampled node comes close. It returns null when
        // there are no fish or no hits. nodesOnLaser must hold at least one node.
        int numberOfFish = targetBoundList.Count;
        if (numberOfFish <= 0)
        {
            return null;
        }
        // Screen-space half width of the laser. For example, 10 at a factor of 2.667 gives about
        // 26.7 px.
        float hWidth = halfWidth * s_distanceMetricOnScreenFactor;

        float screenW = Screen.width;
        float screenH = Screen.height;

        List<Transform> hitedFish = new List<Transform>(20);
        int numberOfHited = 0;

        int nNodesOnLaser = nodesOnLaser.Length;
        for (int i = 0; i < numberOfFish; i++)
        {
            TargetBoundBox target = targetBoundList[i];
            if (null != target && target.active && null != target.trans)
            {
                    // Fish with world x of 30 or more are skipped entirely, and their screen
                    // fields keep older values.
                    if (target.trans.position.x < 30.0f)
                    {
                        Vector3 projection = CalcProjectionOnScreen(target.trans.position);
                        target.x = projection.x;
                        target.y = projection.y;
                        // Nearer fish get larger screen radii. A fish with a stored radius of 60,
                        // a factor of 2.667 and a depth of 40 gets r = 4 px.
                        target.r = (target.radius * s_distanceMetricOnScreenFactor) / projection.z;
                        float target_max_x = target.x + target.r;
                        float target_max_y = target.y + target.r;
                        float target_min_x = target.x - target.r;
                        float target_min_y = target.y - target.r;
                        // True when the fish's bounding square overlaps the screen rectangle, even
                        // partly.
                        bool isAroundScreen = target_max_x >= 0 && target_min_x <= screenW && target_max_y >= 0 && target_min_y <= screenH;
                        if (isAroundScreen)
                        {
                            // Searches the full node range, from index 0 to the last node.
                            Transform hitted = CheckTwistColliderInternal(target, nodesOnLaser, 0, nNodesOnLaser - 1, hWidth);
                            if (null != hitted)
                            {
                                numberOfHited++;
                                hitedFish.Add(hitted);
                                // add to the list
                            }
                        } // end of check around of screen
                    }
            } // end of if not null
        } // end of for loops inner
        // Returns null, not an empty array, when nothing was hit.
        return numberOfHited > 0 ? hitedFish.ToArray() : null;
    }

    /// <summary>
    /// Detect if the target is hit by the laser bar fired from the point on screen
    /// </summary>
    private Transform[] DetectHitsUseBarNet(Vector3 firePoint, float fireDegree, float halfWidth)
    {
        // Tests fish against a straight laser band that starts at firePoint, in pixels, and runs
        // along fireDegree. The band is hWidth wide on each side of its centre line, and its start
        // end is handled as a flat cut with rounded corner checks. Fish that are off screen,
        // inactive or at x of 30 or more are skipped. It returns null when there are no hits.
        int numberOfFish = targetBoundList.Count;
        if (numberOfFish <= 0)
        {
            return null;
        }
        float hWidth = halfWidth * s_distanceMetricOnScreenFactor;

        Vector3 fire = firePoint;
        float fireX = fire.x;
        float fireY = fire.y;
        // sin and cos give the laser direction in screen space. Because sin² + cos² = 1, the line
        // expressions below give true pixel distances.
        float radian = fireDegree * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radian);
        float cos = Mathf.Cos(radian);

        // center line of the laser: lineA * x + lineB * y + lineC = 0
        float lineA = sin;
        float lineB = -cos;
        // Signed distance from the centre line. At 90° (sin 1, cos 0) this reduces to x - fireX,
        // so the laser points straight up the screen.
        float lineC = -sin * fireX + cos * fireY;
        // line through the fire point, perpendicular to the laser
        float normA = cos;
        float normB = sin;
        // Signed distance along the laser from the fire point, positive in front of it. At 90°
        // this is y - fireY.
        float normC = -cos * fireX - sin * fireY;

        float screenW = Screen.width;
        float screenH = Screen.height;

        List<Transform> hitedFish = new List<Transform>(20);
        int numberOfHited = 0;
        for (int i = 0; i < numberOfFish; i++)
        {
            TargetBoundBox target = targetBoundList[i];
            if (null != target && target.active && null != target.trans)
            {
                if (target.trans.position.x < 30.0f)
                {
                    Vector3 projection = CalcProjectionOnScreen(target.trans.position);
                    float xpos = projection.x;
                    float ypos = projection.y;
                    target.x = projection.x;
                    target.y = projection.y;
                    target.r = (target.radius * s_distanceMetricOnScreenFactor) / projection.z;
                    float target_max_x = target.x + target.r;
                    float target_max_y = target.y + target.r;
                    float target_min_x = target.x - target.r;
                    float target_min_y = target.y - target.r;
                    bool isAroundScreen = target_max_x >= 0 && target_min_x <= screenW && target_max_y >= 0 && target_min_y <= screenH;
                    if (isAroundScreen)
                    {
                        // Uses the fish's projected centre and r, both written just above.
                        float lineDistance = lineA * xpos + lineB * ypos + lineC;
                        float lineDistance_2 = lineDistance * lineDistance;
                        float widthAndR = hWidth + target.r;
                        // Squared limit on how far the centre may lie from the line. Multiplying
                        // by A² + B², which equals 1, leaves it at (hWidth + r)².
                        float widthAndR_2 = widthAndR * widthAndR * (lineA * lineA + lineB * lineB);
                        float hWidth_2 = hWidth * hWidth;
                        // The two ends of the band's flat back edge, hWidth either side of the
                        // fire point and perpendicular to the laser.
                        Vector2 cornerLeft = new Vector2(fireX - hWidth * sin, fireY + hWidth * cos);
                        Vector2 cornerRight = new Vector2(fireX + hWidth * sin, fireY - hWidth * cos);
                        Vector2 center = new Vector2(xpos, ypos);
                        float cornerLeft_2 = (cornerLeft - center).sqrMagnitude;
                        float cornerRight_2 = (cornerRight - center).sqrMagnitude;
                        float r_2 = target.r * target.r;
                        float frontDistance = normA * xpos + normB * ypos + normC;

                        bool isHit = false;
                        // First filter: within hWidth + r of the centre line, and not more than r
                        // behind the fire point.
                        if (lineDistance_2 <= widthAndR_2 && frontDistance >= -target.r)
                        {
                            // A hit if the centre is in front of the fire point. If it is behind
                            // but within the band's width, it is a hit when closer than r. If it
                            // is behind and outside the width, it is a hit only when a back corner
                            // lies inside the fish circle.
                            isHit = frontDistance >= 0f
                                || (frontDistance < 0f && lineDistance_2 <= hWidth_2 && frontDistance > -target.r)
                                || (frontDistance < 0f && lineDistance_2 > hWidth_2 && (cornerLeft_2 <= r_2 || cornerRight_2 <= r_2));
                        }
                        if (isHit)
                        {
                            numberOfHited++;
                            hitedFish.Add(target.trans);
                        }
                    } // end of check around of screen
                }
            } // end of if not null
        }
        return numberOfHited > 0 ? hitedFish.ToArray() : null;
    }

    /// <summary>
    /// Recursive Detect if the target is hit
    /// </summary>
    private Transform CheckTwistColliderInternal(TargetBoundBox tbb, Vector3[] nodesOnLarse, int from_index, int to_index, float halfWidth)
    {
        // is intersect
        int middle = (from_index + to_index) / 2;
        // Tests the middle node of the range first. On a miss it recurses into the half whose end
        // node, projected, is closer to the fish centre. For nodes 0..8 it tests 4, then 2 or 6,
        // and so on, stopping once the range spans at most one step. It returns the fish's
        // transform on the first close node, otherwise null.
        bool isIntersect = IsIntersectAtPoint(tbb, nodesOnLarse, middle, halfWidth);
        if (isIntersect)
        {
            return tbb.trans;
        }
        // no intersect and no more child
        if (from_index == to_index || (to_index - from_index) == 1)
        {
            return null;
        }
        // not intersect
        // compare the distance
        Vector3 vForm = CalcProjectionOnScreen(nodesOnLarse[from_index]);
        Vector3 vTo = CalcProjectionOnScreen(nodesOnLarse[to_index]);
        float dForm = Mathf.Sqrt((vForm.x - tbb.x) * (vForm.x - tbb.x) + (vForm.y - tbb.y) * (vForm.y - tbb.y));
        float dTo = Mathf.Sqrt((vTo.x - tbb.x) * (vTo.x - tbb.x) + (vTo.y - tbb.y) * (vTo.y - tbb.y));
        if (dForm < dTo)
        {
            return CheckTwistColliderInternal(tbb, nodesOnLarse, from_index, middle, halfWidth);
        }
        else
        {
            return CheckTwistColliderInternal(tbb, nodesOnLarse, middle, to_index, halfWidth);
        }
    }

    /// <summary>
    /// 以半径为halfWidth的圆检测tbb圆范围内是否有点pt.
    /// 检测tbb圆是否和以点pt为圆心,halfWidth为半径组成的圆相交.
    /// </summary>
    private bool IsIntersectAtPoint(TargetBoundBox tbb, Vector3[] nodesOnLarse, int index, float halfWidth)
    {
        // get projection of node to screen
        Vector3 pos = nodesOnLarse[index];
        // Counts a hit when the node's projected distance to the fish centre, minus half of
        // halfWidth, is below tbb.r. Example: halfWidth 20, r 15 and a distance of 24 give 24 - 10
        // = 14 < 15, which is a hit.
        Vector3 projection = CalcProjectionOnScreen(pos);
        float dis = Mathf.Sqrt((projection.x - tbb.x) * (projection.x - tbb.x) + (projection.y - tbb.y) * (projection.y - tbb.y));
        if (dis - halfWidth / 2.0f < tbb.r)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Detect if the target is hit, use the shape to test
    /// </summary>
    private Transform[] DetectHitsUseOneNet(Transform transNet, float radiusNet)
    {
        // Circle-against-circle catch for one net. It projects the net, clips its square to the
        // screen, projects each usable fish, and keeps fish whose circle overlaps the net circle
        // in pixels. It returns null when there are no fish or no hits.
        int numberOfFish = targetBoundList.Count;
        if (numberOfFish <= 0)
        {
            return null;
        }

        Vector3 pos = transNet.position;
        Vector3 projection = _theGunCamera.WorldToScreenPoint(pos);
        float x = projection.x;
        float y = projection.y;

        // The net radius is scaled by the screen factor only, not divided by depth.
        float radius = radiusNet * s_distanceMetricOnScreenFactor;

        // The net's bounding square clipped to the screen, used as a quick pre-test before the
        // exact distance check.
        float value_max_x = Mathf.Min(Screen.width, x + radius);
        float value_max_y = Mathf.Min(Screen.height, y + radius);
        float value_min_x = Mathf.Max(0, x - radius);
        float value_min_y = Mathf.Max(0, y - radius);

        List<Transform> hitedFish = new List<Transform>(20);
        int numberOfHited = 0;
        for (int i = 0; i < numberOfFish; i++)
        {
            TargetBoundBox target = targetBoundList[i];
            if (null != target && target.active)
            {
                if (null != target.trans)
                    if (target.trans.position.x < 30.0f)
                    {
                        Vector3 projectionPos = CalcProjectionOnScreen(target.trans.position);
                        float xpos = projectionPos.x;
                        float ypos = projectionPos.y;
                        target.x = projectionPos.x;
                        target.y = projectionPos.y;
                        // Depth-scaled screen radius, used by the exact test below.
                        target.r = (target.radius * s_distanceMetricOnScreenFactor) / projectionPos.z;
                        float target_max_x = target.x + target.radius;
                        float target_max_y = target.y + target.radius;
                        float target_min_x = target.x - target.radius;
                        float target_min_y = target.y - target.radius;
                        // Coarse rejection: the fish's square, widened by its stored radius field,
                        // must overlap the clipped net square.
                        bool isAroundScreen = target_max_x >= value_min_x && target_min_x <= value_max_x && target_max_y >= value_min_y && target_min_y <= value_max_y;
                        if (isAroundScreen)
                        {
                            float x_distance = x - xpos;
                            float y_distance = y - ypos;

                            float radius_and_r = radius + target.r;

                            float distance_2 = x_distance * x_distance + y_distance * y_distance;

                            float radius_and_r_2 = radius_and_r * radius_and_r;

                            // Compares squared values, so no square root is needed. The circles
                            // touch when the distance between centres is at most radius + r.
                            if (radius_and_r_2 >= distance_2)
                            {
                                numberOfHited++;
                                hitedFish.Add(target.trans);
                                // add to the list
                            }
                        }
                }
                // A fish whose transform has gone is marked inactive, so every later pass skips it
                // until its box is reused.
                if (null == target.trans)
                {
                    target.active = false;
                }
            }
        }
        return numberOfHited > 0 ? hitedFish.ToArray() : null;
    }

    /// <summary>
    /// Detect if the target is in gunfort area
    /// </summary>
    private void DetectHitsUseGunFort()
    {
        // Tests rush fish against the fort circle the same way a net is tested. It sets
        // fishHotState to 42 on every hit and passes all hits to callbackGunFort in a single call.
        // Nothing happens when there is no fort or no rush fish.
        if (null == transGunFort)
        {
            return;
        }
        int numberOfFish = runfishBoundList.Count;
        if (numberOfFish <= 0)
        {
            return;
        }

        Vector3 pos = transGunFort.position;
        var projection = _theGunCamera.WorldToScreenPoint(pos);
        float x = projection.x;
        float y = projection.y;

        float radius = radiusGunFort * s_distanceMetricOnScreenFactor;

        float value_max_x = Mathf.Min(Screen.width, x + radius);
        float value_max_y = Mathf.Min(Screen.height, y + radius);
        float value_min_x = Mathf.Max(0, x - radius);
        float value_min_y = Mathf.Max(0, y - radius);

        List<Transform> hitedFish = new List<Transform>(20);
        int numberOfHited = 0;
        for (int i = 0; i < numberOfFish; i++)
        {
            TargetBoundBox target = runfishBoundList[i];
            if (null != target && target.active)
            {
                if (null != target.trans)
                    if (target.trans.position.x < 30.0f)
                    {
                        Vector3 projectionPos = CalcProjectionOnScreen(target.trans.position);
                        float xpos = projectionPos.x;
                        float ypos = projectionPos.y;
                        target.x = projectionPos.x;
                        target.y = projectionPos.y;
                        target.r = (target.radius * s_distanceMetricOnScreenFactor) / projectionPos.z;
                        float target_max_x = target.x + target.radius;
                        float target_max_y = target.y + target.radius;
                        float target_min_x = target.x - target.radius;
                        float target_min_y = target.y - target.radius;
                        bool isAroundScreen = target_max_x >= value_min_x && target_min_x <= value_max_x && target_max_y >= value_min_y && target_min_y <= value_max_y;
                        if (isAroundScreen)
                        {
                            float x_distance = x - xpos;
                            float y_distance = y - ypos;

                            float radius_and_r = radius + target.r;

                            float distance_2 = x_distance * x_distance + y_distance * y_distance;

                            float radius_and_r_2 = radius_and_r * radius_and_r;

                            if (radius_and_r_2 >= distance_2)
                            {
                                numberOfHited++;
                                hitedFish.Add(target.trans);
                                target.fishHotState = 42;
                            }
                        }
                }
                if (null == target.trans)
                {
                    target.active = false;
                }
            }
        }
        int numberOfHitedFish = hitedFish.Count;
        if (numberOfHitedFish > 0)
        {
            // The fort's callback is invoked without a null check, so AddGunFort must be given a
            // non-null callback.
            callbackGunFort(hitedFish.ToArray());
        }
    }

    /// <summary>
    /// Detect if the target is hit, use the shape to test
    /// </summary>
    private void DetectHitsBulletAndPortal()
    {
        // Lets portals swallow bullets. It projects portals and bullets with the hand-written
        // formula from ShapeCata.CalcProjecting, then finds bullets whose circle overlaps a
        // portal. It removes those bullets from the pending hit queues and finally calls each
        // portal's callback with the bullets it took. It returns early when either list is empty.
        int numberOfPortal = portalBoundBox.Count;
        if (numberOfPortal < 1)
        {
            return;
        }
        int numberOfBullet = bulletBoundList.Count;
        if (numberOfBullet < 1)
        {
            return;
        }
        // prepare all portal data
        float mm00 = _theGunCamera.projectionMatrix.m00;
        float mm11 = _theGunCamera.projectionMatrix.m11;
        float sw = Screen.width;
        float sh = Screen.height;

        float pt_z, pt_y, pt_x, focusDistance, point_x_0, point_y_0, focusDistance_0, point_x_1, point_y_1, res_x, res_y;
        for (int i = 0; i < numberOfPortal; i++)
        {
            PortalBoundBox portal = portalBoundBox[i];
            if (null != portal.trans && portal.active)
            {
                if (null != portal.trans)
                {
                    // Same projection as CalcProjecting, where pt_x holds the depth -position.x. A
                    // portal at x = 0 divides by zero.
                    pt_z = mm00 * portal.trans.position.z;
                    pt_y = mm11 * portal.trans.position.y;
                    pt_x = -portal.trans.position.x;
                    focusDistance = pt_x;
                    point_x_0 = pt_z;
                    point_y_0 = pt_y;
                    focusDistance_0 = focusDistance;
                    point_x_1 = point_x_0 / focusDistance_0;
                    point_y_1 = point_y_0 / focusDistance_0;
                    res_x = 0.5f * (point_x_1 + 1.0f) * sw;
                    res_y = 0.5f * (point_y_1 + 1.0f) * sh;
                    portal.x = res_x;
                    portal.y = res_y;
                    // The portal radius is divided by depth, but bullets below use the screen
                    // factor only.
                    portal.r = portal.radius * s_distanceMetricOnScreenFactor / pt_x;
                }
                else
                {
                    portal.active = false;
                }
            }

        }

        // prepare all bullet without net
        bool[] ischecks = new bool[numberOfBullet];
        // ischecks marks bullets still free to be swallowed. Only active bullets with a transform
        // start as true.
        for (int i = 0; i < numberOfBullet; i++)
        {
            ischecks[i] = false;
            BulletBoundBox bullet = bulletBoundList[i];
            if (null != bullet && bullet.active)
            {
                if (null != bullet.trans)
                {
                    bullet.active = true;
                    ischecks[i] = true;
                    pt_z = mm00 * bullet.trans.position.z;
                    pt_y = mm11 * bullet.trans.position.y;
                    pt_x = -bullet.trans.position.x;
                    focusDistance = pt_x;
                    point_x_0 = pt_z;
                    point_y_0 = pt_y;
                    focusDistance_0 = focusDistance;
                    point_x_1 = point_x_0 / focusDistance_0;
                    point_y_1 = point_y_0 / focusDistance_0;
                    res_x = 0.5f * (point_x_1 + 1.0f) * sw;
                    res_y = 0.5f * (point_y_1 + 1.0f) * sh;
                    bullet.x = res_x;
                    bullet.y = res_y;
                    bullet.r = bullet.radius * s_distanceMetricOnScreenFactor;
                }
                else
                {
                    bullet.active = false;
                }
            }
        }
        // detect which bullets are hit by portal
        List<HitedCallBack> lsHitedFirstCallBack = new List<HitedCallBack>(numberOfPortal);
        List<List<Transform>> lsLsHitedFirstResults = new List<List<Transform>>(numberOfPortal);
        for (int i = 0; i < numberOfPortal; i++)
        {
            PortalBoundBox portal = portalBoundBox[i];
            if (portal.active)
            {
                List<Transform> lsHitedFirstResult = new List<Transform>();
                for (int j = 0; j < numberOfBullet; j++)
                {
                    BulletBoundBox bullet = bulletBoundList[j];
                    if (bullet.active)
                    {
                        if (ischecks[j])
                        {
                            // just check portal and bullet
                            float rAll = portal.r + bullet.r;
                            // Quick axis test before the squared-distance check, so distant pairs
                            // skip the multiplications.
                            if (Mathf.Abs(portal.x - bullet.x) > rAll || Mathf.Abs(portal.y - bullet.y) > rAll)
                            {
                                continue;
                            }
                            float r_r = rAll * rAll;
                            float x_x = (portal.x - bullet.x) * (portal.x - bullet.x) + (portal.y - bullet.y) * (portal.y - bullet.y);
                            if (r_r >= x_x)
                            {
                                // Clearing the flag means a bullet is taken only by the first
                                // portal, in list order, that overlaps it.
                                ischecks[j] = false;
                                lsHitedFirstResult.Add(bullet.trans);
                                // A bullet already waiting for a fish callback loses that record.
                                // Both queues are rebuilt without it, and the remaining pairs keep
                                // their original order.
                                if (hitedBullet.Contains(bullet))
                                {
                                    var bulletArray = hitedBullet.ToArray();
                                    var lsTmp = new List<BulletBoundBox>(bulletArray);
                                    lsTmp.Remove(bullet);
                                    hitedBullet.Clear();
                                    for (int ii = 0, jj = lsTmp.Count; ii < jj; ii++)
                                    {
                                        hitedBullet.Enqueue(lsTmp[ii]);
                                    }

                                    var arrQ = hitedQueue.ToArray();
                                    var lsQ = new List<HitedRecord>(arrQ);
                                    int index = lsQ.FindIndex(t => t.B == bullet);
                                    if(index >= 0)
                                    {
                                        lsQ.RemoveAt(index);
                                    }
                                    hitedQueue.Clear();
                                    for (int ii = 0, jj = lsQ.Count; ii < jj; ii++)
                                    {
                                        hitedQueue.Enqueue(lsQ[ii]);
                                    }
                                }
                            }
                        }
                    }
                }
                // Portals that took nothing get no callback. The two result lists stay
                // index-aligned.
                if (lsHitedFirstResult.Count > 0)
                {
                    lsHitedFirstCallBack.Add(portal.callback);
                    lsLsHitedFirstResults.Add(lsHitedFirstResult);
                }
            }
        }
        // callback
        int numberOfResults = lsLsHitedFirstResults.Count;
        if (numberOfResults > 0)
        {
            // Callbacks run only after all portals have been tested, so a callback that changes
            // the lists cannot disturb this pass.
            for (int i = 0; i < numberOfResults; i++)
            {
                lsHitedFirstCallBack[i].Invoke(lsLsHitedFirstResults[i].ToArray());
            }
        }

    }

    private void DetectHitsV4()
    {
        // Main bullet-against-fish test, run every second FixedUpdate. It projects active bullets,
        // works out the span they cover on screen, and keeps only fish that overlap it. A bullet
        // that touches any kept fish then collects every active fish within its larger net radius
        // into one queued HitedRecord. It returns early without bullets or fish.
        int numberOfFish = targetBoundList.Count;
        int numberOfBullet = bulletBoundList.Count;
        if (numberOfBullet <= 0 || numberOfFish <= 0)
        {
            return;
        }

        float mm00 = _theGunCamera.projectionMatrix.m00;
        float mm11 = _theGunCamera.projectionMatrix.m11;

        float zoomFactorScreenCalc = s_distanceMetricOnScreenFactor;

        // detect which fish are hit
        float screenMaxX = Screen.width;
        // After the bullet loop, screenMaxX and screenMaxY hold the smallest left and bottom
        // bullet edges, never above the screen size. screenMinX and screenMinY hold the largest
        // right and top edges, never below 0.
        float screenMaxY = Screen.height;
        float screenMinX = 0;
        float screenMinY = 0;
        for (int i = 0; i < numberOfBullet; i++)
        {
            BulletBoundBox bullet = bulletBoundList[i];
            if (null != bullet && bullet.active)
            {
                // active goes false and returns to true only if the transform still exists. A
                // bullet whose object is gone stays inactive until its box is reused.
                bullet.active = false;

                if (null != bullet.trans)
                {
                    bullet.active = true;

                    // Projects through GlobalObjs.s_mainCam, not _theGunCamera, so setting
                    // TheGunCamera does not affect this pass.
                    Vector3 projection = GlobalObjs.s_mainCam.WorldToScreenPoint(bullet.trans.position);
                    float valuex = projection.x;
                    float valuey = projection.y;
                    float valuez = Mathf.Abs(projection.z);
                    bullet.x = valuex;
                    bullet.y = valuey;
                    // Depth is clamped to at least 3 so near objects do not balloon. With radius
                    // 0.2, factor 2.667 and z = 1, r = 0.2 × 2.667 / 3 ≈ 0.18 px.
                    bullet.r = bullet.radius * zoomFactorScreenCalc / Mathf.Max(valuez, 3);
                    bullet.net = bullet.netRadius * zoomFactorScreenCalc / Mathf.Max(valuez, 3);
                }
                if ((bullet.x - bullet.r) < screenMaxX)
                {
                    screenMaxX = bullet.x - bullet.r;
                }
                if ((bullet.y - bullet.r) < screenMaxY)
                {
                    screenMaxY = bullet.y - bullet.r;
                }
                if ((bullet.x + bullet.r) > screenMinX)
                {
                    screenMinX = bullet.x + bullet.r;
                }
                if ((bullet.y + bullet.r) > screenMinY)
                {
                    screenMinY = bullet.y + bullet.r;
                }
            }
        }

        bool[] isIntargetcheck = new bool[numberOfFish];
        for (int i = 0; i < numberOfFish; i++)
        {
            isIntargetcheck[i] = false;

            TargetBoundBox target = targetBoundList[i];
            if (null != target && target.active)
            {
                target.active = false;
                if (null != target.trans)
                {
                    target.active = true;
                    // Fish at world x above 30 stay out of the first-stage test, because their
                    // flag below remains false.
                    if (target.trans.position.x > 30.0f)
                    {
                        continue;
                    }
                    var projection = GlobalObjs.s_mainCam.WorldToScreenPoint(target.trans.position);
                    target.x = projection.x;
                    target.y = projection.y;
                    // With a stored radius of 60 (world 0.05), factor 2.667 and depth 40, r = 160
                    // / 40 = 4 px.
                    target.r = (target.radius * zoomFactorScreenCalc) / Mathf.Max(Mathf.Abs(projection.z), 3);
                }

                // just check fish and bullet
                if ((target.x + target.r) >= screenMaxX && (target.x - target.r) <= screenMinX
                    && (target.y + target.r) >= screenMaxY && (target.y - target.r) <= screenMinY)
                {
                    // Marks fish whose square overlaps the span covered by all active bullets.
                    // Only marked fish can trigger a bullet's hit.
                    isIntargetcheck[i] = true;
                }
            }
        }

        // 处理每颗子弹及，检测捕获的鱼
        for (int i = 0; i < numberOfBullet; i++)
        {
            BulletBoundBox bullet = bulletBoundList[i];
            if (bullet.active)
            {
                bool isHit = false;
                // First stage: the bullet's own radius must touch at least one marked fish. The
                // loop stops at the first such fish.
                for (int j = 0; j < numberOfFish; j++)
                {
                    if (isIntargetcheck[j])
                    {
                        TargetBoundBox target = targetBoundList[j];
                        if (target.active)
                        {
                            // just check bullet and net
                            float rAll = target.r + bullet.r;
                            // Axis rejection before the squared-distance check.
                            if (target.x - bullet.x > rAll || bullet.x - target.x > rAll || target.y - bullet.y > rAll || bullet.y - target.y > rAll)
                            {
                                continue;
                            }

                            float raCut = (target.x - bullet.x) * (target.x - bullet.x) + (target.y - bullet.y) * (target.y - bullet.y);
                            float ra2 = rAll * rAll;
                            if (ra2 >= raCut)
                            {
                                isHit = true;
                                break;
                            }
                        }
                    } // check target is nearby with bullet
                } // end for loop j of numberOfFish
                if (isHit)
                {
                    // 用这颗子弹检测结果
                    int rf_detect_num = 0;
                    List<Transform> hitedFish = new List<Transform>();
                    // Second stage: every active fish is tested against the larger net radius,
                    // including fish left unmarked by the span test.
                    for (int j = 0; j < numberOfFish; j++)
                    {
                        TargetBoundBox target = targetBoundList[j];
                        if (target.active)
                        {
                            // just check bullet and net
                            float rAll = target.r + bullet.net;
                            if (target.x - bullet.x > rAll || bullet.x - target.x > rAll || target.y - bullet.y > rAll || bullet.y - target.y > rAll)
                            {
                                continue;
                            }

                            float raCut = (target.x - bullet.x) * (target.x - bullet.x) + (target.y - bullet.y) * (target.y - bullet.y);
                            float ra2 = rAll * rAll;
                            if (ra2 >= raCut)
                            {
                                rf_detect_num++;
                                hitedFish.Add(target.trans);
                            }
                        }
                    } // end of inner for loop j of numberOfFish

                    // 如果鱼的数量大于0 添加到回调命中队列
                    if (rf_detect_num > 0 && false == hitedBullet.Contains(bullet))
                    {
                        // Skipped if this bullet already has a pending record. A bullet that stays
                        // over fish across passes is queued only once until CallbackOneByOne
                        // delivers it.
                        hitedQueue.Enqueue(new HitedRecord(bullet, bullet.callback, hitedFish.ToArray()));
                        hitedBullet.Enqueue(bullet);
                    } // end of if can add to hit list queue
                } // end of for isHit
            } // end of if bullet is active
        } // end of outer for loop i of numberOfBullet
    }
    #endregion

    #region Cache TargetBoundBox infomation for optimizing GC
    /// <summary>
    /// Reuses the oldest released fish box if there is one, resetting it through SetValue, and
    /// otherwise allocates a new box.
    /// </summary>
    private TargetBoundBox GetCacheTargetBoundBox(Transform trans, float radius)
    {
        TargetBoundBox targetBoundBoxRes = null;
        if (targetBoundCache.Count > 0)
        {
            targetBoundBoxRes = targetBoundCache.Dequeue();
            targetBoundBoxRes.SetValue(trans, radius);
        }
        else
        {
            targetBoundBoxRes = new TargetBoundBox(trans, radius);
        }
        return targetBoundBoxRes;
    }

    /// <summary>
    /// A null argument is ignored. Clearing trans drops the box's reference to the removed fish
    /// while it waits in the pool.
    /// </summary>
    private void ReleaseTargetBoundBox(TargetBoundBox targetBoundBox)
    {
        if (null != targetBoundBox)
        {
            targetBoundBox.trans = null;
            targetBoundCache.Enqueue(targetBoundBox);
        }
    }
    #endregion

    #region Cache BulletBoundBox infomation for optimizing GC
    /// <summary>
    /// Reuses the oldest released bullet box unless it still sits in hitedBullet. Only the head is
    /// checked, so a pending head forces a fresh allocation even if other pooled boxes are free.
    /// </summary>
    private BulletBoundBox GetBulletBoundBoxFromCache(Transform trans, float radius, float radiusNet, HitedCallBack callBack)
    {
        BulletBoundBox targetBoundBoxRes = null;
        // Reusing a box that still has a pending record would give it a live trans again, and
        // CallbackOneByOne would then deliver the old record.
        if (bulletBoundCache.Count > 0 && false == hitedBullet.Contains(bulletBoundCache.Peek()))
        {
            targetBoundBoxRes = bulletBoundCache.Dequeue();
            targetBoundBoxRes.SetValue(trans, radius, radiusNet, callBack);
        }
        else
        {
            targetBoundBoxRes = new BulletBoundBox(trans, radius, radiusNet, callBack);
        }
        return targetBoundBoxRes;
    }

    private void ReleaseBulletBoundBox(BulletBoundBox bulletBoundBox)
    {
        if (null != bulletBoundBox)
        {
            bulletBoundBox.trans = null;
            bulletBoundBox.callback = null;
            bulletBoundCache.Enqueue(bulletBoundBox);
        }
    }
    #endregion

    #region Unity func
    /// <summary>
    /// The first component becomes the singleton. Any later one logs an error and removes itself,
    /// but still runs the two assignments below before it is destroyed.
    /// </summary>
    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            GameLogger.LogError("ColliderManager ctor error.");
            Destroy(this);
        }

        _theGunCamera = GlobalObjs.s_mainCam;
        // For example, a 1280 × 720 screen gives a factor of 1.778, and 720 × 1280 gives the same
        // value.
        s_distanceMetricOnScreenFactor = (1 / 720f) * Mathf.Max(Screen.width, Screen.height);
    }
    #endregion

    #region MonoBehaviour life cycle
    /// <summary>
    /// Delivers queued hit callbacks while DebugDoWork is true.
    /// </summary>
    void Update()
    {
        iCountUpdate++;

        if (false == DebugDoWork)
        {
            return;
        }

        // Any count modulo 1 is 0, so CallbackOneByOne runs on every Update.
        if (iCountUpdate % 1 == 0)
        {
            CallbackOneByOne();
        }
    }

    /// <summary>
    /// 处理碰撞检测后续相关其他逻辑
    /// </summary>
    void FixedUpdate()
    {
        // Runs bullet-against-fish detection on every second fixed step. At Unity's default 0.02 s
        // step, that is 25 passes a second.
        iCountFixedUpdate++;

        if (false == DebugDoWork)
        {
            return;
        }
        if(iCountFixedUpdate % 2 == 0)
        {
            DetectHitsV4();
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Redraws debug shapes after other scripts have moved objects this frame, and only while
        // DebugDoWork and DebugDoShow are both true.
        iCountLateUpdate++;

        if (false == DebugDoWork)
        {
            return;
        }

        if (DebugDoShow)
        {
            MerelyUpdate();
        }
    }
    #endregion
}
