/*
 * Shared base for ranged attack actions that fire client-side bullets. ReadXml loads the bullet
 * id, speed, travel range, fire offset and blast settings. ActData applies flat and percent
 * modifiers to speed and range, and matches hits to server tags. A bullet fired before its server
 * tag is known is kept in a BulletCache keyed by its client tag. Hits reported in that window are
 * buffered in the cache until SetBulletTag supplies the tag; ProcessHitMsg then sends them, makes
 * the owner chase the first live fish hit, and drops the cache.
 */
using System.Collections.Generic;
using System.Xml;
using CSkill;
using UnityEngine;

namespace CSkill
{
    public class SkillActFarAttBase : ActionInfo
    {
        public int bulletId;
        public float bulletSpeed;
        public float attackRange;
        public Vector2 posOffset;

        public float blastRange;
        public int blastParticle;
        public string blastAudio;
  

        public SkillActFarAttBase()
        {
        }

        public override bool ReadXml(XmlTextReader rd)
        {
            if (!base.ReadXml(rd))
            {
                return false;
            }
            // Travel distance comes from "bullet_move_range"; ActData.attackRange scales it with
            // the modifiers.
            this.attackRange = XmlConvert.ToSingle(rd.GetAttribute("bullet_move_range"));
            this.bulletId = XmlConvert.ToInt32(rd.GetAttribute("bullet_id"));
            this.bulletSpeed = XmlConvert.ToSingle(rd.GetAttribute("bullet_speed"));

            float offsetX = XmlConvert.ToSingle(rd.GetAttribute("fire_offset_x"));
            float offsetY = XmlConvert.ToSingle(rd.GetAttribute("fire_offset_y"));
            posOffset = new Vector2(offsetX, offsetY);

            blastParticle = XmlConvert.ToInt32(rd.GetAttribute("blast_particle"));
            blastRange = XmlConvert.ToSingle(rd.GetAttribute("blast_radius"));
            // Unlike the numeric attributes, a missing blast_audio attribute gives null rather
            // than an exception.
            blastAudio = rd.GetAttribute("blast_audio");
            return true;
        }

        /// <summary>
        /// Links a locally spawned bullet to its server identity; hitTags holds the hits reported
        /// while serverTag is still unset.
        /// </summary>
        public class BulletCache
        {
            public int serverTag;        // 服务器的物品唯一标识
            public int clientTag;         // 客户端的物品唯一标识
            public BFLocalBulletBase bullet;
            public List<int> hitTags;            // 暂存的打击的鱼列表

            public BulletCache(int serverTag, int clientTag, BFLocalBulletBase bullet)
            {
                this.serverTag = serverTag;
                this.clientTag = clientTag;
                this.bullet = bullet;
                this.hitTags = null;
            }
        }

        public class ActData : ActionData
        {
            /// <summary>
            /// Flat and percent bonuses, with index 0 for bullet speed and 1 for range. They
            /// accumulate, so a buff that adds and later subtracts the same amount restores the
            /// original.
            /// </summary>
            protected float m_bulletSpdAdd;
            protected float m_bulletSpdAddPercent;
            protected float m_rangeAdd;
            protected float m_rangeAddPercent;

            protected SkillActFarAttBase m_info;
            protected BFFish m_fish;
            protected BFBulletCfgItem m_bulletCfg;
            protected List<BulletCache> m_bullets = new List<BulletCache>();

            public ActData(SkillActFarAttBase info, ISkillOwner skillOwner, ISkill skill)
                : base(info, skillOwner, skill)
            {
                this.m_info = info;
                this.mDuration = info.duration;
                this.mDelay = info.delay;

                FishSkillOwner fishSO = this.mOwner as FishSkillOwner;
                if (fishSO != null)
                {
                    this.m_fish = fishSO.fishItf as BFFish;
                }
                m_bulletCfg = BFCfgMgr.instance.bulletCfg.GetCfg(m_info.bulletId);
            }

            public float bulletSpd
            {
                get
                {
                    // The percent applies before the flat bonus: speed 10 with +0.2 and +3 gives
                    // 10*1.2+3 = 15.
                    return m_info.bulletSpeed * (1f + m_bulletSpdAddPercent) + m_bulletSpdAdd;
                }
            }

            public float attackRange
            {
                get
                {
                    return m_info.attackRange * (1f + m_rangeAddPercent) + m_rangeAdd;
                }
            }

            /// <summary>
            /// Indexes other than 0 and 1 are ignored.
            /// </summary>
            public override void AddParam(int i, float value)
            {
                if (i == 0)
                {
                    this.m_bulletSpdAdd += value;
                }
                else if (i == 1)
                {
                    this.m_rangeAdd += value;
                }
            }

            public override void AddParamPercent(int i, float percent)
            {
                if (i == 0)
                {
                    this.m_bulletSpdAddPercent += percent;
                }
                else if (i == 1)
                {
                    this.m_rangeAddPercent += percent;
                }
            }

            protected bool IsFishAlive()
            {
                return m_fish != null && !m_fish.isDestroyed && !m_fish.isDead;
            }

            protected GameObject CreateBulletObj()
            {
                if (m_bulletCfg == null)
                {
                    return null;
                }
                // Returns null when the bullet config was not found at construction or the prefab
                // fails to load; the new object is placed under the shared fish container.
                GameObject obj = ResourceManager.instance.Instantiate<GameObject>(m_bulletCfg.resId);
                if (obj == null)
                {
                    return null;
                }
                Transform bulletTrans = obj.transform;
                bulletTrans.SetParent(GlobalObjs.s_fishContainer.transform);
                return obj;
            }

            protected virtual void OnBulletHit(int serverTag, int clientTag, List<int> hitTags)
            {
                if (clientTag > 0)
                {
                    // A client tag with no cache entry drops the hit.
                    BulletCache cache = this.m_bullets.Find(t => t.clientTag == clientTag);
                    if (cache != null)
                    {
                        if (cache.serverTag > 0)
                        {
                            ProcessHitMsg(cache.serverTag, hitTags, cache);
                        }
                        else
                        {
                            if (cache.hitTags == null)
                            {
                                // Stores the caller's list itself, so later hits are appended into
                                // that same list object.
                                cache.hitTags = hitTags;
                            }
                            else
                            {
                                cache.hitTags.AddRange(hitTags);
                            }
                        }
                    }
                }
                else if (serverTag > 0)
                {
                    // Without a client tag, hits go straight out under the server tag; when
                    // neither tag is positive, the hit is dropped.
                    ProcessHitMsg(serverTag, hitTags, null);
                }
            }

            protected void SetBulletTag(int serverTag, int clientTag)
            {
                if (clientTag <= 0)
                {
                    return;
                }
                BulletCache cache = this.m_bullets.Find(t => t.clientTag == clientTag);
                if (cache == null)
                {
                    return;
                }
                // Buffered hits are flushed as soon as the server tag arrives; a tag that arrives
                // with no buffered hits is only recorded.
                cache.serverTag = serverTag;
                if (cache.hitTags != null && cache.hitTags.Count > 0)
                {
                    ProcessHitMsg(serverTag, cache.hitTags, cache);
                    cache.hitTags.Clear();
                }
            }

            /// <summary>
            /// The base version removes the cache after one report, so a cached bullet reports its
            /// hits only once through this path.
            /// </summary>
            protected virtual void ProcessHitMsg(int tagId, List<int> hitTags, BulletCache cache)
            {
                BFDataMgr.instance.SendBulletHitMsg(tagId, this.m_fish.tagId, hitTags.ToArray());
                ChaseTarget(hitTags);
                if (cache != null)
                {
                    this.m_bullets.Remove(cache);
                }
            }

            protected void ChaseTarget(List<int> hitTags)
            {
                BFFish chaseFish = null;
                BFWorld world = BFLogicMgr.instance.world;
                // Scans in order and chases the first hit fish that still exists and is alive; if
                // none qualifies, the owner does nothing.
                for (int i = 0, count = hitTags.Count; i < count; i++)
                {
                    int tag = hitTags[i];
                    BFFish hitFish = world.GetEntity(tag) as BFFish;
                    if (hitFish != null && !hitFish.isDestroyed && !hitFish.isDead)
                    {
                        chaseFish = hitFish;
                        break;
                    }
                }
                if (chaseFish != null)
                {
                    this.m_fish.AttackHit(chaseFish);
                }
            }
        }
    }
}
