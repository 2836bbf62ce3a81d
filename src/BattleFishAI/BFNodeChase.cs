/*
 * Chases and attacks the fish the player has focused, for the player's own follow fish with auto
 * fight off. OnStart accepts the focus passed in through the owner, registers its two triggers,
 * gathers skill lists and calls Chase. Chase picks a target, chase type and skill and sets a Chase
 * movement whose completion callback calls Chase again. The loop ends when no target is found,
 * when the fish strays too far from its king or when AttackBackEnd arrives. OnStop then clears the
 * shared variables, the movement and the triggers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleFishAI
{
    // 追击节点
    internal class BFNodeChase : Node
    {
        IBFFishNodeOwner m_owner;
        BFFollowGroup m_fish;
        BFKingFish m_king;

        //目标
        BFFish m_target;

        // the radius to find target
        float m_searchRadiusSqrt;
        // the radius to cancel chase
        float m_maxAwayDistSqrt;

        //技能数据
        List<CSkill.SkillData> m_farAttSlills;
        /// <summary>
        /// These lists are filled by InitSkillInfo; the range helpers read them, so target finding
        /// relies on OnStart having got past its early exits.
        /// </summary>
        List<CSkill.SkillData> m_norAttSkills;
        /// <summary>
        /// Maps each buff skill to the first positive move-speed value among its buffs; a skill
        /// with none is left out.
        /// </summary>
        Dictionary<CSkill.SkillData, float> m_spdAddSkills;

        CSkill.SkillData m_curSkillData;
        /// <summary>
        /// Set during target finding to NorAtt, FarAtt or Chase; GetChaseDist and the Chase
        /// movement read it.
        /// </summary>
        ChaseType m_chaseType;
        float m_attRange;

        float m_farAttMaxChaseDistSqrt;

        EventTrigger m_focusTrigger;
        EventTrigger m_moveBackTrigger;

        public BFNodeChase(IBFFishNodeOwner owner)
        {
            isNeedToUpdate = true;
            m_owner = owner;
            m_fish = owner.fishItf as BFFollowGroup;
            m_king=m_fish.king;
            BFFollowGroupCfgItem cfg = BFCfgMgr.instance.followGroupCfg.GetCfg(m_fish.subId);

            float searchRadius = cfg.searchRadius;
            m_searchRadiusSqrt = searchRadius * searchRadius;

            float maxAwayDist = cfg.maxAwayDist;
            // Stored squared so OnUpdate can compare it with sqrMagnitude; for example maxAwayDist
            // 8 is stored as 64.
            m_maxAwayDistSqrt = maxAwayDist * maxAwayDist;

            // Both triggers point back at this node, so their events arrive in OnEvent; they are
            // registered in OnStart and removed in OnStop.
            m_focusTrigger = new EventTrigger();
            m_focusTrigger.eventType = (int)BFEntityEventType.CheckAttTarget;
            m_focusTrigger.node = this;

            m_moveBackTrigger = new EventTrigger();
            m_moveBackTrigger.eventType = (int)BFEntityEventType.AttackBackEnd;
            m_moveBackTrigger.node = this;
        }

        // 事件被触发
        public override void OnEvent(int cmd,object param,object triggerParam)
        {
            // AttackBackEnd ends the chase; CheckAttTarget restarts Chase only when the new focus
            // is accepted, and otherwise the current chase goes on.
            if (cmd == (int)BFEntityEventType.AttackBackEnd)
            {
                OnStop();
            }
            else if (cmd == (int)BFEntityEventType.CheckAttTarget)
            {
                bool isNewTarget = IfFocusNewTarget(cmd, param);
                if (isNewTarget)
                {
                    Chase();
                }
            }
        }

        public override void OnStart()
        {
            mRunState = NodeRunState.Running;

            // 如鱼不是玩家自己的鱼或该鱼开启了自动战斗，则结束该节点
            if (!m_fish.isPlayerSelf || m_fish.isAutoFight)
            {
                OnStop();
                return;
            }

            //匹配用户锁定的新目标，如果目标一致则不变更目标，如果目标不同，则锁定用户选择的新目标
            bool isNT=IfFocusNewTarget(m_owner.passEventType, m_owner.passParam);
            if(!isNT)//如果选中的敌人鱼不合法效果，则结束节点
            {
                OnStop();
                return;
            }
            // 注册关注新目标事件和打退结束事件
            m_owner.RegisterEventTrigger(m_focusTrigger);
            m_owner.RegisterEventTrigger(m_moveBackTrigger);
            
            // 初始化鱼技能数据
            InitSkillInfo();

            //开始追击
            Chase();
        }
        
        // 初始化鱼技能数据
        private void InitSkillInfo()
        {
            var skillOwner = m_fish.skillOwner;
            //获取鱼技能
            //远距技能
            m_farAttSlills = skillOwner.GetSkillDataLs(SkillType1.FarAtt);
            m_norAttSkills = skillOwner.GetSkillDataLs(SkillType1.NorAtt);

            //buff技能
            m_spdAddSkills = new Dictionary<CSkill.SkillData, float>();
            var skills = skillOwner.GetSkillDataLs(SkillType1.Buffer);
            // Each buff skill is checked through its Buffer action, and the inner loop stops at
            // the first positive value, so each skill is added once.
            for (int i = 0, imax = skills.Count; i < imax; ++i)
            {
                var skillData = skills[i];
                var act = skillData.GetAction(CSkill.ActionType.Buffer);

                var info = act.info;
                for (int j = 0, jmax = info.buffs.Count; j < jmax; ++j)
                {
                    float value = GetAddSpdBuffValue(info.buffs[j]);
                    if (value > 0.0f)
                    {
                        m_spdAddSkills.Add(skillData, value);
                        break;
                    }
                }
            }
        }

        // 获得buff的加速属性值
        private float GetAddSpdBuffValue(int buffId)
        {
            // Only a MoveSpeed buff with a positive value counts; a missing config or any other
            // attribute gives 0, which InitSkillInfo reads as "no speed buff".
            BFBuffCfg.Item cfg = BFCfgMgr.instance.buffCfg.GetCfg(buffId);
            if (cfg != null && cfg.atrType == SyncAtrType.MoveSpeed && cfg.atrValue > 0.0f)
            {
                return cfg.atrValue;
            }
            return 0.0f;
        }


        // 节点停止时 清除追击目标并注销事件
        public override void OnStop()
        {
            // Reached from early exits in OnStart and Chase as well as from events and OnUpdate,
            // so it can run before any skill data or movement has been set.
            base.OnStop();
            //清除chase目标
            m_fish.ai.SetVar(BFAIVar.CHASE_TARGET, null);
            //移除追击运动
            m_fish.moveCtrler.RemoveMovement(BFMoveType.Chase);
            m_owner.UnregisterEventTrigger(m_focusTrigger);
            m_owner.UnregisterEventTrigger(m_moveBackTrigger);
            // Clearing the focus makes the next CheckAttTarget count as new, even for the same target.
            m_owner.SetVar(BFAIVar.CUR_ATT_TARGET_INFO, null);
            // m_target is kept after its effect is hidden, and the next Chase hides the effect
            // again before it picks.
            if(m_target!=null)
                m_target.particleCtrler.HideSlectEff();
        }

        public override void OnUpdate()
        {
            // With no king there is no distance limit, and only the other stop paths can end the
            // chase.
            Vector3 myPos = m_fish.moveNow.pos;
            //如果自己与 自己的国王鱼之间的距离 大于 cfg指定的取消追击最大距离
            if (m_king != null && (myPos - m_king.moveNow.pos).sqrMagnitude > m_maxAwayDistSqrt)
            {
                OnStop();
            }
        }
        
        // 判断是否要关注新目标，返回true代表不同
        protected bool IfFocusNewTarget(int eventType, object param)
        {
            // On acceptance the focus is stored as CUR_ATT_TARGET_INFO before returning, so
            // FindTarget reads the new focus.
            if (eventType == (int)BFEntityEventType.CheckAttTarget)
            {
                object[] p_arr = param as object[];
                //先判断参数是否合法
                if (p_arr == null || p_arr.Length < 1)
                {
                    return false;
                }

                BFTargetFocusInfo newFocus = p_arr[0] as BFTargetFocusInfo;
                bool res=CheckIfReplaceTarget(newFocus);
                if(res)
                {
                    //设置AI当前攻击目标为 玩家选中的目标
                    m_owner.SetVar(BFAIVar.CUR_ATT_TARGET_INFO, newFocus);
                    return true;
                }
            }

            return false;
        }

        //是否刷新目标 true代表要刷新
        protected bool CheckIfReplaceTarget(BFTargetFocusInfo newFocus)
        {
            // A live new focus is accepted when nothing is stored yet, or when its type is None or
            // matches the stored type and its target differs. For example, with the old focus on
            // fish A of type T, fish B of type T is accepted, fish A again is rejected, and fish B
            // under another non-None type is rejected.
            if (newFocus == null)
            {
                return false;
            }

            //鱼不合法 即不存在或死亡
            if (!IsFishAlive(newFocus.target))
            {
                return false;
            }

            //老目标
            BFTargetFocusInfo oldFocus = m_owner.GetVar(BFAIVar.CUR_ATT_TARGET_INFO) as BFTargetFocusInfo;
            //没有老目标
            if (oldFocus == null)
            {
                return true;
            }
            //类型为None 或与老目标类型相同
            if (newFocus.type == BFTargetFocusInfo.Type.None || newFocus.type == oldFocus.type)
            {
                //目标不同则刷新
                if (newFocus.target != oldFocus.target)
                {
                    return true;
                }
            }

            return false;
        }

        //判断鱼是否合法 即存在且未死亡
        private bool IsFishAlive(BFFish fish)
        {
            return fish != null && !fish.isDead && !fish.isDestroyed;
        }

        //追击流程 在节点启动 及关注新目标时 调用此方法
        //设置移动方式为追击类型 并设置一个追击结束时的回调函数去重复调用自己 直到找不到攻击目标 停止节点 Onstop()
        private void Chase()
        {
            //隐藏前一个目标的选中效果
            if(m_target!=null)
                m_target.particleCtrler.HideSlectEff();

            //根据当前设置的攻击目标 分情况计算 出最终要攻击的目标和攻击类型
            m_target = FindTarget();
            //找不到攻击目标 直接结束节点
            if (m_target == null)
            {
                OnStop();
                return;
            }
            //设置当前AI 追击对象为 寻找到的目标鱼
            m_fish.ai.SetVar(BFAIVar.CHASE_TARGET, m_target);

            // The fish's index under its king goes to the movement, or 0 when there is no king.
            int index = m_king != null ? m_king.GetIndex(m_fish) : 0;
            //设置追击运动
            m_fish.moveCtrler.SetMovement(BFMoveType.Chase, ChaseEnd,
                m_target, m_curSkillData, GetChaseDist(m_target), m_chaseType ,index);
        }
        //追击结束时的回调函数
        private void ChaseEnd(params object[] param)
        {
            // Each finished movement reruns the whole choice, so target, chase type and skill are
            // picked again every round; for example a normal skill that can trigger again turns
            // the next round from Chase into NorAtt.
            Chase();
        }

        //计算要攻击的目标
        private BFFish FindTarget()
        {
            // Tries the focus in normal range, then in far range, then as a speed-buff chase; only
            // the focused fish can be returned, and null comes back when it is gone or dead or
            // when none of the three applies.
            BFFish targ = null;
            //获取玩家当前锁定的目标
            BFTargetFocusInfo focusInfo = m_owner.GetVar(BFAIVar.CUR_ATT_TARGET_INFO) as BFTargetFocusInfo;
            if (focusInfo != null)
            {
                BFFish focusTarget = focusInfo.target;
                //如果目标存在并且没有死亡
                if (IsFishAlive(focusTarget))
                {
                    //在攻击范围内寻找目标
                    targ = GetAttTarget(focusTarget);
                    //攻击范围内没有 则按追击类型寻找目标
                    if (targ == null)
                    {
                        m_chaseType = ChaseType.Chase;
                        targ = GetChaseTarget(focusTarget);
                    }
                }
            }

            return targ;
        }

        //计算攻击目标
        private BFFish GetAttTarget(BFFish focusTarget)
        {
            //先在常规攻击范围内寻找目标
            BFFish targ = GetTargetInNorAttRange(focusTarget);
            //常规攻击范围内没有 则在远距攻击范围内寻找
            if (targ == null)
            {
                targ = GetTargetInFarAttRange(focusTarget);
                if (targ != null)
                {
                    m_chaseType = ChaseType.FarAtt;
                }
            }
            //目标在常规攻击范围内
            else
            {
                m_chaseType = ChaseType.NorAtt;
            }
            return targ;
        }

        //在远距攻击范围内寻找目标
        private BFFish GetTargetInFarAttRange(BFFish focusTarget)
        {
            // Also sets m_curSkillData to the first triggerable far skill with a positive range;
            // the range stays in m_attRange for GetChaseDist.
            m_attRange = GetFarAttRange();
            if (m_attRange > 0.0f)
            {
                return GetTargetInAttRange(focusTarget, m_attRange * m_attRange);
            }

            return null;
        }

        //获取远距攻击范围
        private float GetFarAttRange()
        {
            float range = 0.0f;
            // A triggerable skill whose range is 0 is passed over, and the loop goes on to the
            // next one.
            for (int i = 0, imax = m_farAttSlills.Count; i < imax; ++i)
            {
                var skill = m_farAttSlills[i];
                //技能可触发
                if (skill.IsTrigger())
                {
                    range = GetFarAttRange(skill);
                    if (range > 0.0f)
                    {
                        m_curSkillData = skill;
                        break;
                    }
                }
            }

            return range;
        }

        //获得技能Action的攻击范围
        private float GetFarAttRange(CSkill.SkillData skill)
        {
            // The first of these action types the skill has decides the range; a skill with none
            // of them gives 0.
            var act = skill.GetAction(CSkill.ActionType.FarAtt) as CSkill.SkillActFarAttBase.ActData;
            if (act != null) return act.attackRange;

            var act1 = skill.GetAction(CSkill.ActionType.FarAttPoint) as CSkill.SkillActFarAttBase.ActData;
            if (act1 != null) return act1.attackRange;

            var act2 = skill.GetAction(CSkill.ActionType.FarAttTrace) as CSkill.SkillActFarAttBase.ActData;
            if (act2 != null) return act2.attackRange;

            var act3 = skill.GetAction(CSkill.ActionType.FarAttCycle) as CSkill.SkillActFarAttBase.ActData;
            if (act3 != null) return act3.attackRange;

            return 0.0f;
        }

        //常规攻击范围内寻找目标
        private BFFish GetTargetInNorAttRange(BFFish focusTarget)
        {
            if (NorAttCanTrigger())
            {
                // Normal range is body contact: the two radii added, then squared; for example
                // radii 1.5 and 0.5 give 2, compared against 4.
                float rangeSqrt = focusTarget.radius + m_fish.radius;
                rangeSqrt *= rangeSqrt;
                return GetTargetInAttRange(focusTarget, rangeSqrt);
            }

            return null;
        }

        //是否能触发常规攻击 方便上层方法判断
        private bool NorAttCanTrigger()
        {
            // The first triggerable normal skill becomes m_curSkillData; with none, normal range
            // is not tested.
            for (int i = 0, imax = m_norAttSkills.Count; i < imax; ++i)
            {
                var skill = m_norAttSkills[i];
                //技能可触发
                if (skill.IsTrigger())
                {
                    m_curSkillData = skill;
                    return true;
                }
            }
            return false;
        }

        //在攻击范围内获取攻击目标
        private BFFish GetTargetInAttRange(BFFish focusTarget, float rangeSqrt)
        {
            if (IsInAttRange(focusTarget, rangeSqrt))
            {
                return focusTarget;
            }
            return null;
        }

        //玩家锁定目标的位置是否在 自己的攻击范围内
        private bool IsInAttRange(BFFish focusTarget,float rangeSqrt)
        {
            Vector3 focusPos = focusTarget.moveNow.pos;
            // rangeSqrt must already be squared; the test uses <=, so a distance exactly at the
            // limit counts as in range.
            return (focusPos - m_fish.moveNow.pos).sqrMagnitude <= rangeSqrt;
        }

        //追击时可找到的目标
        private BFFish GetChaseTarget(BFFish focusTarget)
        {
            Vector3 myPos = m_fish.moveNow.pos;
            Vector3 focusPos = focusTarget.moveNow.pos;
            Vector3 tagDir = myPos - focusPos;

            //是否有可触发的加速技能
            foreach (var data in m_spdAddSkills)
            {
                // The first triggerable speed-buff skill met while going through the table is
                // used; with none, null is returned and Chase stops the node.
                if (data.Key.IsTrigger())
                {
                    m_curSkillData = data.Key;
                    return focusTarget;
                }
            }
            return null;
        }

        //返回攻击距离
        private float GetChaseDist(BFFish target)
        {
            // Far attacks stop at half the far range, for example range 10 gives 5; normal attacks
            // and plain chases pass 0.
            float dist = 0.0f;
            if (m_chaseType == ChaseType.FarAtt)
            {
                dist = m_attRange * 0.5f;
            }

            return dist;
        }
    }

}
