/*
 * Keeps a search circle around the king fish, gathers the live fish inside it and picks one of
 * them each frame as the AI's target. The constructor sizes the circle from the first far-attack
 * skill's range and registers a collider whose enter and exit callbacks add and remove fish in
 * m_list. Update moves the circle, removes dead fish, selects a target and updates the aiming
 * point, in that order. OnTouchEnemy locks a target, which holds until it dies or ClearTarget is
 * called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 搜索敌人用控制器
// 在怪物周围建立一个搜索圆形，在其中选取一个合适的目标
public class BFSearchEnemyCtrler
{
	private BFKingFish m_king = null;
	private List<BFFish> m_list = null;
	private BFFish m_target = null;
	/// <summary>
	/// While true, SelectTarget keeps m_target and ignores m_list until that fish dies.
	/// </summary>
	private bool m_lockTarget = false; // 是否会锁定 point

	#region 搜索范围碰撞体
	private Transform m_circleTrans = null;
	private BFSearchAimingPoint m_point = null;

	private void CreateSearchCircle()
	{
		// With no far-attack skill or action, no circle, collider or aiming point is created, so
		// m_list stays empty and the null checks elsewhere skip the circle and point.
		var skillDataLs = m_king.skillOwner.GetSkillDataLs(SkillType1.FarAtt);
		if (skillDataLs == null || skillDataLs.Count == 0)
			return;

		var farAttData = skillDataLs[0].GetFarAttAction();
		if (farAttData == null)
			return;
		
		var originRadius = farAttData.attackRange;
		// For example, an attackRange of 9 gives a radius of 6, used for both the particle's scale
		// and the collider radius.
		float radius = originRadius * 2f / 3f; // 只对原始配置的远程技能距离生效
		
		var go = ParticleManager.instance.PlayParticle(ParticleType.EnemySearchRange);
		this.m_circleTrans = go.transform;
		this.m_circleTrans.localEulerAngles = Vector3.zero;
		this.m_circleTrans.localScale = Vector3.one * radius;
		BFColliderMgr.instance.AddCol(BFColLayerType.SelfSearchCircle_OtherFish, true, m_king.tagId, m_circleTrans, radius, false, null, CollisionEnter, CollisionExit);
		m_point = new BFSearchAimingPoint(m_king, radius);
	}

	private void CollisionEnter(List<BFColliderMgr.Collider> cols)
	{
		if (cols == null || cols.Count == 0)
			return;

		for (int i = 0, iMax = cols.Count; i < iMax; i++)
		{
			BFFish enemyFish = GetEnemyFish(cols[i]);
			if (enemyFish == null)
				continue;

            // A fish reported as entering more than once is still listed only once.
            if (!m_list.Contains(enemyFish))
            {
                m_list.Add(enemyFish);
            }				
		}
	}

	private void CollisionExit(List<BFColliderMgr.Collider> cols)
	{
		if (cols == null || cols.Count == 0)
			return;

		for (int i = 0, iMax = cols.Count; i < iMax; i++)
		{
			BFFish enemyFish = GetEnemyFish(cols[i]);
			// A fish that died before leaving is filtered out here and stays listed until
			// RemoveNullFish drops it.
			if (enemyFish == null)
				continue;

			if (m_list.Contains(enemyFish))
			{
				m_list.Remove(enemyFish);
			}
		}
	}

	private BFFish GetEnemyFish(BFColliderMgr.Collider col)
	{
		if (col == null)
			return null;

		BFFish fish = BFLogicMgr.instance.world.GetEntity(col.tag) as BFFish;
		// Unknown tags, dead entities and FollowGroup fish give null, so they never enter m_list.
		if (!BFCommon.IsEntityAlive(fish) || fish.type == BFEntityType.FollowGroup)
			return null;
		return fish;
	}

	private void UpdateCirclePos()
	{
		if (m_circleTrans != null)
		{
			m_circleTrans.position = m_king.moveNow.pos;
		}
	}
	#endregion

	#region 选取目标
	// 清理无效引用
	private void RemoveNullFish()
	{
		// Runs before SelectTarget so that selection never sees a dead fish.
		m_list.RemoveAll((BFFish fish) =>
		{
			return !BFCommon.IsEntityAlive(fish);
		});
	}

	private void SelectTarget()
	{
		if (m_lockTarget)
		{
			// Unlocking returns without choosing anything, so normal selection resumes on the next
			// Update.
			if (!BFCommon.IsEntityAlive(m_target))
			{
				m_king.ai.SetVar("TOUCH_TARGET", null);
				m_lockTarget = false;
			}
			return;
		}

		// The current target is kept while it is still in range and still attacking.
		if (m_list.Contains(m_target) && IsFishAttackMe(m_target))
			return;

		BFFish newTarget = SelectFishAttackMe();
		if (newTarget != null)
		{
			ChangeSearchTarget(newTarget);
			return;
		}
		
		// Gives null on an empty list, which clears the target through ChangeSearchTarget.
		newTarget = SelectFishNearest();
		ChangeSearchTarget(newTarget);
	}

	// 攻击自己的目标鱼
	private BFFish SelectFishAttackMe()
	{
		// Takes the first match in list order, not the nearest one.
		for (int i = 0, iMax = m_list.Count; i < iMax; i++)
		{
			BFFish fish = m_list[i];
			if (IsFishAttackMe(fish))
				return fish;
		}
		return null;
	}

	private bool IsFishAttackMe(BFFish fish)
	{
		if (BFCommon.IsEntityAlive(fish))
		{
			int targetTag = fish.fightCtrler.tagIAttack; // target
			if (targetTag > 0)
			{
				BFFish targetFish = BFLogicMgr.instance.world.GetEntity(targetTag) as BFFish;
				if (targetFish != null && targetFish.isPlayerSelf)
				{
					return true;
				}
			}
		}
		return false;
	}

	// 最近的目标鱼类
	private BFFish SelectFishNearest()
	{
		if (m_list.Count == 0)
			return null;

		BFFish result = null;
		Vector3 pos = m_king.moveNow.pos;
		// Squared distances are compared: fish at squared distances 25 and 9 give the one at 9. A
		// fish 1000 or more away is never picked.
		float dis = 1000000f;

		for (int i = 0, iMax = m_list.Count; i < iMax; i++)
		{
			BFFish fish = m_list[i];
			float d = (fish.moveNow.pos - pos).sqrMagnitude;
			if (d < dis)
			{
				dis = d;
				result = fish;
			}
		}
		return result;
	}
		
	private void ChangeSearchTarget(BFFish fish)
	{
		// The AI and the point are told only when the target changes, so reselecting the same fish
		// each frame does nothing.
		if (fish != m_target)
		{
			m_target = fish;
			m_king.ai.SetVar("TEMPORARY_TARGET", fish);
			if (m_point != null)
			{
				m_point.SetTarget(fish, false);
			}
		}
	}
	#endregion

	#region 瞄准点点
	private void UpdatePoint()
	{
		if (m_point != null)
		{
			m_point.Update();
		}
	}

	#endregion
    public BFSearchEnemyCtrler(BFKingFish king)
    {
		this.m_king = king;
		this.m_list = new List<BFFish>();
		CreateSearchCircle();
    }

	public void Destroy()
	{
		if (m_circleTrans != null)
		{
			// The collider is unregistered before its transform's object is destroyed.
			BFColliderMgr.instance.RemoveCol(BFColLayerType.SelfSearchCircle_OtherFish, true, m_circleTrans);
			GameObject.Destroy(m_circleTrans.gameObject);
		}

		if (m_point != null)
		{
			m_point.Destroy();
		}
    }

    public void ClearTarget()
    {
        this.m_list.Clear();
        if (m_lockTarget)
            m_king.ai.SetVar("TOUCH_TARGET", null);
        m_lockTarget = false;
        ChangeSearchTarget(null);
    }

	public void Update()
	{
		UpdateCirclePos();
		RemoveNullFish();
		SelectTarget();
		UpdatePoint();
	}

	public void OnTouchEnemy(BFFish target)
	{
		if (!m_lockTarget)
		{
			m_lockTarget = true;
			// TEMPORARY_TARGET is cleared only when the lock starts; later touches just replace
			// the target.
			m_king.ai.SetVar("TEMPORARY_TARGET", null); // 需要清掉 ai 的临时目标
		}

		m_target = target;
		m_king.ai.SetVar("TOUCH_TARGET", target);

		if (m_point != null)
		{
			m_point.SetTarget(target, true);
		}
	}
}
