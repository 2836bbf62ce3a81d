/*
 * Tracks which fish are inside which reef and moves fish to or from the front drawing layer. On
 * every second FixedUpdate it swaps the current and previous tag→reef maps. It rebuilds the
 * current map from each visible reef's fish array, noting whether the player-focused fish is in a
 * reef and which one. CheckEntityStateChange brings newly entered fish forward only when they
 * share the player's reef, and resets fish that left. CheckSelfStateChange handles the player
 * entering or leaving a reef. InitStart must run before FixedUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BFReefCtrler
{
    private BFWorld m_world;
    private Hashtable m_entityCache;
    private Dictionary<int, int> m_curEntitySet;
    private Dictionary<int, int> m_lastEntitySet;
    private HashSet<int> m_frontFishSet;
    private int m_fixedUpdateCounter;

    private bool m_lastSelfInReef;
    private bool m_curSelfInReef;
    private int m_selfReefTagId;

    public BFReefCtrler() { }

    public void InitStart(BFWorld world)
    {
        m_world = world;
        m_curEntitySet = new Dictionary<int, int>();
        m_lastEntitySet = new Dictionary<int, int>();
        m_frontFishSet = new HashSet<int>();
        m_entityCache = new Hashtable();

        m_fixedUpdateCounter = 0;
    }

    public void FixedUpdate()
    {
        if (m_world == null) return;
        // 为什么要加这个优化？因为BFReef.ClearFishTransArr需要每帧执行取消引用
        if ((m_fixedUpdateCounter++) % 2 == 0) return;

        // Swapping reuses both dictionaries without allocating; afterwards the last map holds the
        // previous pass and the current map is empty.
        Dictionary<int, int> tmp = m_lastEntitySet;
        m_lastEntitySet = m_curEntitySet;
        m_curEntitySet = tmp;
        m_curEntitySet.Clear();

        m_lastSelfInReef = m_curSelfInReef;
        m_curSelfInReef = false;
        // m_selfReefTagId stays 0 unless a player-focused fish is found in a reef this pass.
        m_selfReefTagId = 0;

        IEnumerator itor = m_world.GetEnumerator(BFEntityType.Reef);
        while (itor.MoveNext())
        {
            BFReef reef = itor.Current as BFReef;
            if (!reef.isClientVisible) continue;
            int reefTagId = reef.tagId;
            Transform[] fishTransArr = reef.GetFishTransArr();
            if (fishTransArr != null)
            {
                for (int i = 0, count = fishTransArr.Length; i < count; i++)
                {
                    Transform t = fishTransArr[i];
                    BFEntity entity = GetEntiyByTransform(t);
                    if (entity != null)
                    {
                        // A fish listed by two reefs keeps the tag of the later reef in
                        // enumeration order.
                        m_curEntitySet[entity.tagId] = reefTagId;
                        BFFish fish = entity as BFFish;
                        if (fish != null && fish.isPlayerFocused)
                        {
                            m_curSelfInReef = true;
                            m_selfReefTagId = reefTagId;
                        }
                    }
                }
            }
            // Clearing after reading makes the next pass see only fresh collision results.
            reef.ClearFishTransArr();
        }
        
        CheckEntityStateChange();
        CheckSelfStateChange();
    }

    private BFEntity GetEntiyByTransform(Transform trans)
    {
        BFEntity entity = null;
        if (m_entityCache.ContainsKey(trans))
        {
            // Only found entities are cached, so a transform with no entity is looked up again
            // next time; the cache is emptied only by Destroy.
            entity = m_entityCache[trans] as BFEntity;
        }
        else
        {
            entity = m_world.GetEntityByTransform(trans);
            if (entity != null)
            {
                m_entityCache.Add(trans, entity);
            }
        }
        return entity;
    }

    private void CheckEntityStateChange()
    {
        if (m_lastEntitySet.Count == 0 && m_curEntitySet.Count == 0)
        {
            return;
        }
        // Fish that left are handled before fish that entered.
        foreach (var i in m_lastEntitySet)
        {
            int entityTagId = i.Key;
            if (!m_curEntitySet.ContainsKey(entityTagId))
            {
                NotifyEntityStateChanged(false, entityTagId);
            }
        }
        foreach (var item in m_curEntitySet)
        {
            int entityTagId = item.Key;
            if (!m_lastEntitySet.ContainsKey(entityTagId))
            {
                int reefTagId = item.Value;
                NotifyEntityStateChanged(true, entityTagId, reefTagId);
            }
        }
    }

    private void NotifyEntityStateChanged(bool inReef, int entityTagId, int reefTagId = 0)
    {
        BFFish entity = m_world.GetEntity(entityTagId) as BFFish;
        if (entity != null)
        {
            if (inReef)
            {
                // Fish entering any other reef are not brought forward. m_selfReefTagId is already
                // set for this pass, so fish entering together with the player are handled here.
                if (reefTagId == m_selfReefTagId)
                {
                    m_frontFishSet.Add(entityTagId);
                    entity.BringToFront();
                }
            }
            else
            {
                // Only fish that were brought forward earlier are reset, so each ResetToBack pairs
                // with a BringToFront.
                if (m_frontFishSet.Contains(entityTagId))
                {
                    m_frontFishSet.Remove(entityTagId);
                    entity.ResetToBack();
                }
            }
        }
    }

    private void CheckSelfStateChange()
    {
        // Nothing happens unless the player's in-reef flag changed since the last pass.
        if (m_lastSelfInReef == m_curSelfInReef) return;
        if (m_curSelfInReef)
        {
            foreach (var i in m_curEntitySet)
            {
                int entityTagId = i.Key;
                int reefTagId = i.Value;
                // When the player enters, fish already in that reef from earlier passes were not
                // reported as new, so they are brought forward here. Fish already in the front set
                // are skipped.
                if (reefTagId == m_selfReefTagId &&  !m_frontFishSet.Contains(entityTagId))
                {
                    BFFish entity = m_world.GetEntity(entityTagId) as BFFish;
                    if (entity != null)
                    {
                        m_frontFishSet.Add(entityTagId);
                        entity.BringToFront();
                    }
                }
            }
        }
        else
        {
            // On leaving, every front fish is reset and the set emptied, whatever reef it was in.
            foreach (var i in m_frontFishSet)
            {
                BFFish entity = m_world.GetEntity(i) as BFFish;
                if (entity != null)
                {
                    entity.ResetToBack();
                }
            }
            m_frontFishSet.Clear();
        }
    }

    public bool IsEntityInReef(int tagId)
    {
        // Before InitStart this returns false; afterwards it reflects the last completed pass.
        return m_curEntitySet != null ? m_curEntitySet.ContainsKey(tagId) : false;
    }

    public bool IsKingOrFollowFishInReef(int kingTagId)
    {
        if (IsEntityInReef(kingTagId))
        {
            return true;
        }
        if (m_world != null)
        {
            // A tag that is not a BFKingFish gives null, so only the king's own membership counts.
            BFKingFish king = m_world.GetEntity(kingTagId) as BFKingFish;
            if (IsFollowGroupsInReef(king))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsFollowGroupsInReef(BFKingFish king)
    {
        if (king != null)
        {
            List<BFFollowGroup> groups = king.groups;
            for (int j = 0, count2 = groups.Count; j < count2; j++)
            {
                if (IsFollowFishesInReef(groups[j]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool IsFollowFishesInReef(BFFollowGroup group)
    {
        if (group != null)
        {
            List<BFFollowFish> fishes = group.followFishes;
            for (int l = 0, count3 = fishes.Count; l < count3; l++)
            {
                if (IsEntityInReef(fishes[l].tagId))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Destroy()
    {
        m_lastEntitySet.Clear();
        m_curEntitySet.Clear();
        m_frontFishSet.Clear();
        m_entityCache.Clear();

        m_lastSelfInReef = false;
        m_curSelfInReef = false;
        m_selfReefTagId = 0;
    }
}
