/*
 * Plays particle effects by ID and reuses parked instances where it can. play first asks
 * ParticleCache for an instance of that ID and otherwise instantiates one through ResourceManager,
 * then places it according to the chosen transform setting. A timed effect whose resource is
 * marked cacheable gets a ParticleTimer whose callback queues it back in the cache. Other timed
 * effects are destroyed after the duration. The public PlayParticle overloads only choose the
 * space type, transform setting and defaults, and one shared manager is built in the static
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 粒子缓存
/// </summary>
public class ParticleCache
{
    /// <summary>
    /// 粒子缓存,以粒子ID作为缓存键
    /// </summary>
    private Dictionary<int, List<ParticleTimer>> m_particleCacheMap;

    public ParticleCache()
    {
        m_particleCacheMap = new Dictionary<int, List<ParticleTimer>>();
    }
	/// <summary>
	/// 添加指定粒子到缓存
	/// </summary>
	/// <param name="id"></param>
	/// <param name="p"></param>
    public void Add(int id, ParticleTimer p)
    {
        List<ParticleTimer> plist = null;
        // Each ID keeps a list used as a queue: Add appends and Get takes from the front, so the
        // oldest parked instance is reused first. Adding the same timer twice puts it in the list
        // twice.
        if (m_particleCacheMap.TryGetValue(id, out plist))
        {
            plist.Add(p);
        }
        else
        {
            plist = new List<ParticleTimer>();
            plist.Add(p);
            m_particleCacheMap.Add(id, plist);
        }
    }

	/// <summary>
	/// 从缓存中取出指定ID粒子
	/// </summary>
	/// <returns></returns>
	public ParticleTimer Get(int id)
	{
        List<ParticleTimer> plist = null;
        // An ID with no list, or with an emptied list, gives null, and play then instantiates a
        // fresh copy.
        if (m_particleCacheMap.TryGetValue(id, out plist) && plist.Count > 0)
        {
            ParticleTimer particle = plist[0];
            plist.RemoveAt(0);
            return particle;
        }

		return null;
	}
    /// <summary>
    /// 清理缓存
    /// </summary>
    public void Clear()
    {
        // Destroys every parked object but keeps the ID keys, so later Add calls reuse the same
        // now-empty lists.
        foreach (KeyValuePair<int, List<ParticleTimer>> pair in m_particleCacheMap)
        {
            List<ParticleTimer> plist = pair.Value;
            while (plist.Count > 0)
            {
                ParticleTimer p = plist[0];
                // Entries whose timer or object is already null are just removed from the list.
                if (null != p && null != p.gameObject)
                {
                    UnityEngine.Object.Destroy(p.gameObject);
                }
                plist.RemoveAt(0);
            }
        }
    }
}
/// <summary>
/// 粒子管理类,采用单件设计模式
/// </summary>
public class ParticleManager
{
	/// <summary>
	/// 粒子坐标系类型
	/// </summary>
	private enum SpaceType
    {
		World,
		Local,
    };
	/// <summary>
    /// 粒子播放算法的设置类型
	/// </summary>
	private enum TransSettingType
    {
		Nothing, // 不处理父子关系和transform信息
        PositionOnly, // 只处理位置
		PosScaleRot, // 设置父子关系,设置transform信息
		ParentOnly, // 只设置父子关系(transform信息已经设置好了)
    };
    private static readonly ParticleManager c_instance;
    private static readonly byte[] c_staticLocker;
    /// <summary>
    /// 构造函数
    /// </summary>
    static ParticleManager()
    {
        // A static constructor runs once per type before the first use of instance, so c_instance
        // is built once here.
        c_staticLocker = new byte[0];
        if (null == c_instance)
        {
            lock (c_staticLocker)
            {
                if (null == c_instance)
                {
                    c_instance = new ParticleManager();
                }
            }
        }
    }
    /// <summary>
    /// 粒子缓存类
    /// </summary>
    private ParticleCache m_particleCache;
    /// <summary>
    /// 构造函数
    /// </summary>
    private ParticleManager()
    {
        m_particleCache = new ParticleCache();
    }
	/// <summary>
	/// 播放指定ID粒子
	/// </summary>
	/// <param name="particleID"></param>
	public GameObject PlayParticle(int particleID)
	{
        // A duration of -1, or any value not above zero, means untimed: play schedules no destroy
        // and attaches no timer to a fresh instance.
        return play(particleID, SpaceType.World, TransSettingType.Nothing, null, Vector3.zero, Vector3.zero, Vector3.zero, -1.0f);
	}
	public GameObject PlayParticle(int particleID, float duration)
    {
        return play(particleID, SpaceType.World, TransSettingType.Nothing, null, Vector3.zero, Vector3.zero, Vector3.zero, duration);
    }
	public GameObject PlayParticle(int particleID, Vector3 pos)
    {
        return play(particleID, SpaceType.World, TransSettingType.PositionOnly, null, pos, Vector3.zero, Vector3.zero, -1.0f);
    }
    public GameObject PlayParticle(int particleID, Vector3 pos, float duration)
    {
        return play(particleID, SpaceType.World, TransSettingType.PositionOnly, null, pos, Vector3.zero, Vector3.zero, duration);
    }


    public GameObject PlayParticle(int particleID, Vector3 pos, Vector3 scale, Vector3 rot)
    {
        return play(particleID, SpaceType.World, TransSettingType.PosScaleRot, null, pos, scale, rot, -1.0f);
    }
    public GameObject PlayParticle(int particleID, Vector3 pos, Vector3 scale, Vector3 rot, float duration)
    {
        return play(particleID, SpaceType.World, TransSettingType.PosScaleRot, null, pos, scale, rot, duration);
    }

	public GameObject PlayParticle(int particleID, Transform parent)
    {
        // With only a parent given, the effect sits at the parent's origin with unit scale and
        // zero rotation.
        return play(particleID, SpaceType.Local, TransSettingType.PosScaleRot, parent, Vector3.zero, Vector3.one, Vector3.zero, -1.0f);
    }
	public GameObject PlayParticle(int particleID, Transform parent, float duration)
    {
        return play(particleID, SpaceType.Local, TransSettingType.PosScaleRot, parent, Vector3.zero, Vector3.one, Vector3.zero, duration);
    }

	public GameObject PlayParticle(int particleID, Transform parent, Vector3 pos, Vector3 scale, Vector3 rot)
    {
        return play(particleID, SpaceType.Local, TransSettingType.PosScaleRot, parent, pos, scale, rot, -1.0f);
    }
    public GameObject PlayParticle(int particleID, Transform parent, Vector3 pos, Vector3 scale, Vector3 rot, float duration)
    {
        return play(particleID, SpaceType.Local, TransSettingType.PosScaleRot, parent, pos, scale, rot, duration);
    }

    public GameObject PlayParticle_ParentOnly(int particleID, Transform parent)
    {
        // Under ParentOnly, setParticleTrans ignores pos, scale and rot, so these vectors have no
        // effect. The object is reparented and keeps its current world pose.
        return play(particleID, SpaceType.Local, TransSettingType.ParentOnly, parent, Vector3.zero, Vector3.zero, Vector3.one, -1.0f);
    }
	/// <summary>
	/// 清理缓存
	/// </summary>
	public void ClearCache()
	{
		m_particleCache.Clear();
	}
    /// <summary>
    /// 播放指定ID的粒子效果--内部函数
    /// </summary>
    /// <param name="particleID"></param>
    /// <param name="spaceType"></param>
    /// <param name="tranSetting"></param>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <param name="rot"></param>
    /// <param name="duration"></param>
    /// <returns></returns>
	private GameObject play(int particleID, SpaceType spaceType, TransSettingType tranSetting, Transform parent, Vector3 pos, Vector3 scale, Vector3 rot, float duration)
    {
        ParticleTimer particle = m_particleCache.Get(particleID);
        GameObject p = null;
        if (null != particle)
        {
            p = particle.gameObject;
        }
        // Instantiation is the fallback when the cache had nothing for this ID.
        if (null == p)
        {
            p = ResourceManager.instance.Instantiate<GameObject>(particleID);
        }
        if(null == p)
        {
            // If the resource cannot be instantiated, nothing is placed and the caller gets null.
            return null;
        }
        setParticleTrans(p.transform, spaceType, tranSetting, parent, pos, scale, rot);

        ResourceConfigItem rci = ResourceManager.instance.GetResourceItem(particleID);
        // There are three outcomes. A timed, cacheable effect gets or keeps a ParticleTimer. A
        // timed effect that is not cacheable is destroyed by Unity after the duration. An untimed
        // effect just stays. Example: PlayParticle(7, 2f) on a cacheable ID sets LimitTime to 2,
        // and when the timer calls back, the instance is queued under ID 7 for the next play of
        // that ID.
        if(duration > 0.0f && rci.isCache)
        {
            if(null == particle)
            {
                particle = p.AddComponent<ParticleTimer>();
                particle.id = particleID;
            }
			// The callback is set on every play, including on reused timers, so a reused instance
			// is also returned to the cache.
			particle.onFinishedCallBack = onDisableCallback;
            particle.LimitTime = duration;
			particle.gameObject.SetActive(true);
        }
        else if(duration > 0.0f)
        {
            UnityEngine.Object.Destroy(p, duration);
        }
        else if(null != particle)
        {
            // A parked copy played untimed shows again, and its timer goes, so it stays until its
            // owner removes it.
            UnityEngine.Object.Destroy(particle);
            p.SetActive(true);
        }
		return p;
    }
    /// <summary>
    /// 根据指定信息设置transform
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="spaceType"></param>
    /// <param name="tranSetting"></param>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <param name="rot"></param>
    private void setParticleTrans(Transform trans, SpaceType spaceType, TransSettingType tranSetting, Transform parent, Vector3 pos, Vector3 scale, Vector3 rot)
    {
        // Nothing leaves the transform untouched. PositionOnly and PosScaleRot set a world
        // position, or in Local space assign the parent and then a local position. ParentOnly
        // reparents while keeping the world pose.
        if (tranSetting != TransSettingType.Nothing) 
		{
            if (tranSetting != TransSettingType.ParentOnly)
            {
                if (spaceType == SpaceType.World)
                {
                    trans.position = pos;
                }
                else
                {
                    // Assigning parent keeps the world pose, so the local position set next is
                    // what places the effect relative to the parent.
                    trans.parent = parent;
                    trans.localPosition = pos;
                }
            }
            else
            {
                trans.SetParent(parent, true);
            }
        }
        
        if(tranSetting == TransSettingType.PosScaleRot)
        {
            // Rotation and scale are written as local values in both World and Local space.
            trans.localEulerAngles = rot;
            trans.localScale = scale;
        }
    }
	/// <summary>
	/// 当粒子播放完成后回调
	/// </summary>
	private void onDisableCallback(int id, ParticleTimer timer)
	{
		// The finished effect goes back into the cache under its ID, where the next play of that
		// ID picks it up.
		m_particleCache.Add(id, timer);
	}
    /// <summary>
    /// 获取单件对象
    /// </summary>
    public static ParticleManager instance
    {
        get { return c_instance; }
    }
}
