/*
 * Traced attack button. A tap uses the remembered touch target, else the nearest enemy in range,
 * else no target. A touch on a fish triggers at that fish and keeps it in m_targetFish.
 * AutoTraceTarget then triggers again whenever the skill is ready, until the fish is gone or dead,
 * the king dies, or it leaves range. The bullet-blast event hides the selection effect on the hit
 * fish.
 */
using UnityEngine;

// 远程追踪 Far Attack Trace
public class BFSkillViewItemFarAttTrace : BFSkillViewItemAtt
{
    protected CSkill.SkillActFarAttTrace.ActFarAttTraceData m_data;

    protected GameObject m_flyTips;
    protected BFFish m_targetFish;

    //----------------------------------------------
    // public member
    //----------------------------------------------
    protected override void InitUI()
    {
        base.InitUI();
        m_data = m_skillData.GetAction(CSkill.ActionType.FarAttTrace) as CSkill.SkillActFarAttTrace.ActFarAttTraceData;
        EventDispatcher.instance.Regist("ON_LOCAL_TRACE_BULLET_BLAST", OnBulletBlast);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.instance.UnRegist("ON_LOCAL_TRACE_BULLET_BLAST", OnBulletBlast);
    }

    protected override void ReqSkill()
    {
        var target = FindAttackTarget();
        if (target == null || target.isDead)
        {
            // Falls back to the nearest living-list enemy within attackRange.
            target = FindTraceTarget();
        }

        if (target == null || target.isDead)
        {
            m_skillData.TriggerSkill();
            return;
        }

        ShowSelectView(target.moveNow.pos, target, false);
        // When a target fish is passed, the position argument is Vector3.zero.
        m_skillData.TriggerSkill(Vector3.zero, target);
    }

    protected override object OnTouchFish(params object[] param)
    {
        if (!IfProcessTouch(param))
            return null;

        // Kept so AutoTraceTarget can keep triggering at this fish.
        m_targetFish = param[0] as BFFish;

        // 是否存在目标，播放动作中，不RPC给服务器
        if (m_targetFish == null || m_targetFish.isDestroyed)
        {
            // Only one tip at a time, as in the far-point button.
            if (m_flyTips == null)
            {
                m_flyTips = CommonUi.CreateFlyTips(I18NS.GetStr(20062));
            }
            return null;
        }


        Vector3 worldPos = (Vector3)param[1];
        ShowSelectView(worldPos, m_targetFish, false);
        m_skillData.TriggerSkill(worldPos, m_targetFish);
        return null;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // 掉帧不一致导致位置稍微一点偏移
        AutoTraceTarget();
    }

    protected object OnBulletBlast(params object[] param)
    {
        // 找到激光追踪的目标
        BFFish fish = (BFFish)param[0];
        // param[0] is the blasted fish; null does nothing.
        if (fish == null)
            return null;

        fish.particleCtrler.HideSlectEff();
        return null;
    }

    // 找到附近最近的目标
    private BFFish FindTraceTarget()
    {
        var fishList = BFLogicMgr.instance.world.GetEnemy();
        if (fishList == null)
            return null;

        BFFish target = null;
        var info = m_data;
        // Keeps the closest enemy within range. Example: range 5 (squared 25) with enemies at
        // squared distances 16 and 9 picks the one at 9; because disFinal > sqr is strict, an
        // enemy exactly at range is never picked.
        float dis = info.attackRange;
        float disFinal = dis * dis;
        Vector3 myPos = m_king.moveNow.pos;
        for (int i = 0, count = fishList.Count; i < count; i++ )
        {
            var item = fishList[i];
            Vector3 offset = item.moveNow.pos - myPos;
            float sqr = offset.sqrMagnitude;
            if (sqr <= dis * dis && disFinal > sqr)
            {
                disFinal = sqr;
                target = item;
            }
        }
        return target;
    }

    // 如果本来对目标有状态判断，下个点之前失效了则需要向服务器发送取消技能
    // 如果本来下个点没有目标，然后目标刷新在旁边了需要向服务器重新发送技能
    private void AutoTraceTarget()
    {
        // Nothing to do without a stored target.
        if(m_targetFish == null)
            return;

        if (m_targetFish.isDestroyed || m_targetFish.isDead || m_king.isDead)
        {
            m_targetFish = null;
            return;
        }

        // Not ready yet: the target is kept and checked again next frame.
        if (!m_skillData.IsTrigger())
        {
            return;
        }

        // A target beyond attackRange is dropped and not followed.
        if ((m_king.moveNow.pos - m_targetFish.moveNow.pos).sqrMagnitude > 
            Mathf.Pow(m_data.attackRange, 2))
        {
            m_targetFish = null;
            return;
        }

        m_skillData.TriggerSkill(Vector3.zero, m_targetFish);
    }
}
