/*
 * Holds the skills attached to one entity and routes frame updates, events and skill actions to
 * them. Skills are added by id through CSkillMgr, with at most one SkillData per id, and are kept
 * in the order added. Update, DispatchMessage, AddAndRunSkill and GetSkillData walk the list with
 * mIsInForeachEvent set, so a Remove issued meanwhile is queued in mListToRemove and applied by
 * CheckRemove after the walk. mCurEvent is a single CEventInfo refilled before each delivery, so a
 * skill that keeps a reference to it sees it change on the next event.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using CSkill;

namespace CSkill
{
    #region 技能持有者  
    public class SkillOwner : System.IDisposable, ISkillOwner {        
        /// <summary>
        /// Owned skills in the order added; positions shift when RawRemove deletes an entry.
        /// </summary>
        protected List<SkillData>mSkillDataLs;
        /// <summary>
        /// Reused for every emitted event instead of allocating one per call.
        /// </summary>
        protected CEventInfo mCurEvent;
        protected EntityType mEntityType;
        protected object mObj;
        
        /// <summary>
        /// True while a loop over mSkillDataLs runs; Remove then queues the id instead of deleting,
        /// which would shift indices under the loop.
        /// </summary>
        protected bool mIsInForeachEvent;
        /// <summary>
        /// Created on the first deferred removal and cleared after CheckRemove drains it; if it
        /// holds an id twice, the second RawRemove finds nothing and returns.
        /// </summary>
        protected List<int> mListToRemove;        
        public SkillOwner(EntityType entityType, object obj)
        {
            this.mEntityType = entityType;
            this.mObj = obj;
            this.mSkillDataLs = new List<SkillData>();           
            this.mCurEvent = new CEventInfo();      
        }

        /// <summary>
        /// Concatenates each owned skill's asset list in skill order; duplicates across skills are
        /// kept.
        /// </summary>
        public ArrayList GetAssets(){
            ArrayList result = new ArrayList();
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                ArrayList list = data.info.GetAssets();
                result.AddRange(list);
            }            
            return result;
        }

        /// <summary>
        /// Ids are copied first because each direct removal shrinks mSkillDataLs and an index loop
        /// over it would skip entries; if a loop is running, the removals are only queued.
        /// </summary>
        public void Dispose()
        {
            List<int> ls = new List<int>();
            for (int i = 0, icnt=mSkillDataLs.Count;i < icnt; i++)
            {
                ls.Add(mSkillDataLs[i].skillId);
            }
            for (int i = 0, icnt = ls.Count; i < icnt; i++)
            {
                Remove(ls[i]);
            }
        }
        public void Update()
        {
            //更新状态           
            float deltaTime = UnityEngine.Time.deltaTime;
            // The count is read once before the loop, so a skill added during an update is first
            // updated on the next frame.
            this.mIsInForeachEvent = true;
            for (int i = 0, icnt=mSkillDataLs.Count;i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                data.Update(deltaTime);
            }
            this.mIsInForeachEvent = false;
            this.CheckRemove();
        }
        /// <summary>
        /// Sends the event to every owned skill with this owner as source; the extra payload is
        /// null here.
        /// </summary>
        public virtual void EmitEvent(CEvent eventType, EntityType toType, object toObj)
        {
            this.mCurEvent.Set(eventType, this.mEntityType, toType, this.mObj, toObj, null);
            this.DispatchMessage(eventType, this.mCurEvent);
        }

        /// <summary>
        /// Returns null both for an id unknown to CSkillMgr and for an id already owned; only a new
        /// SkillData is appended.
        /// </summary>
        public virtual SkillData AddSkill(int skillId, int lv)
        {
            SkillInfo info = CSkillMgr.instance.FindSkillById(skillId);
            if (info == null)
            {
                return null;
            }
			// 同一个技能只执行一次
            if (this.IndexOfSkill(skillId) >= 0)
            {
                return null;
            }
            SkillData data = new SkillData(info, lv, this);
            this.mSkillDataLs.Add(data);
            return data;
        }

        public void AddAndRunSkillLs(List<int> skillIdLs, int lv, CEvent eventType, EntityType toType, object toObj)
        {
            for (int i = 0; i < skillIdLs.Count; i++)
            {
                this.AddAndRunSkill(skillIdLs[i], lv, eventType, toType, toObj);
            }
        }
        /// <summary>
        /// Unlike EmitEvent, the event reaches only the skill with this id. If the skill already
        /// exists, it takes the new level first: owning skill 5 at level 1, a call with id 5 and lv
        /// 3 sets level 3, then delivers the event. For an id unknown to CSkillMgr nothing matches
        /// and no event is sent.
        /// </summary>
        public void AddAndRunSkill(int skillId, int lv, CEvent eventType, EntityType toType, object toObj)
        {
            SkillData addData = this.AddSkill(skillId,lv);
            bool wasInForeach = this.mIsInForeachEvent;
            this.mIsInForeachEvent = true;
            for (int i = 0, icnt=mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                if (data.skillId == skillId)
                {
                    //已有技能则使用新的lv更新
                    if (addData == null)
                    {
                        data.level = lv;
                    }
                    this.mCurEvent.Set(eventType, this.mEntityType, toType, this.mObj, toObj, null);
                    data.OnEvent(this.mCurEvent);
                }
            }
            // The previous flag is restored, so a call made from inside another loop leaves its
            // removals queued for that loop's CheckRemove.
            this.mIsInForeachEvent = wasInForeach;
            if (!wasInForeach)
            {
                this.CheckRemove();
            }
        }
        public SkillData GetSkillData(int skillId)
        {
            SkillData result = null;
            // The flag is set but no CheckRemove follows; queued ids wait until the next call that
            // runs CheckRemove. The previous flag value is restored, so an enclosing loop keeps
            // deferring removals.
            bool wasInForeach = this.mIsInForeachEvent;
            this.mIsInForeachEvent = true;
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                if (data.skillId == skillId)
                {
                    result = data;
                    break;
                }
            }
            this.mIsInForeachEvent = wasInForeach;
            return result;
        }
        public List<SkillData> GetSkillDataLs()
        {
            // Returns the live list, not a copy; changes made by the caller alter this owner's
            // skills.
            return mSkillDataLs;
        }
        /// <summary>
        /// Filters through SkillData.ContainsEffType; a new list is built on each call.
        /// </summary>
        public List<SkillData> GetSkillDataLs(CSkill.ActionType type)
        {
            List<SkillData> result = new List<SkillData>();
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];                
                if (data.ContainsEffType(type))
                {
                    result.Add(data);
                }
            }
            return result;
        }
        public List<SkillData> GetSkillDataLs(SkillType1 type)
        {
            List<SkillData> result = new List<SkillData>();
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                if (data.info.skillType == type)
                {
                    result.Add(data);
                }
            }
            return result;
        }
        public List<SkillData> GetSkillDataLs(SkillType2 type) {
            List<SkillData> result = new List<SkillData>();
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++) {
                SkillData data = this.mSkillDataLs[i];
                if (data.info.skillType2 == type) {
                    result.Add(data);
                }
            }
            return result;
        }
        public bool ContainSkillType(SkillType1 skillType)
        {
            for (int i = 0, icnt = mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                if (data.info.skillType == skillType)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Ids that are not owned are ignored.
        /// </summary>
        public void SetSkillLv(int skillId, int lv)
        {
            int index = IndexOfSkill(skillId);
            if (index == -1) return;
            mSkillDataLs[index].level = lv;
        }
        public void Remove(int skillId)
        {
            // Deferring keeps list indices stable for the loop in progress; the queued id is
            // removed by the next CheckRemove.
            if (this.mIsInForeachEvent)
            {
                if (null == this.mListToRemove)
                {
                    this.mListToRemove = new List<int>();
                }
                this.mListToRemove.Add(skillId);                
            }
            else
            {
                this.RawRemove(skillId);
            }
        }
        protected virtual void RawRemove(int skillId)
        {
            int index = this.IndexOfSkill(skillId);
            if (index == -1)
            {
                return;
            }
            // The skill is disposed before its entry leaves the list.
            this.mSkillDataLs[index].Dispose();
            this.mSkillDataLs.RemoveAt(index);
        }
        /// <summary>
        /// Linear search returning -1 when absent; the first match is the only one, because
        /// AddSkill rejects duplicate ids.
        /// </summary>
        protected int IndexOfSkill(int skillId)
        {
            for (int i = 0, icnt = this.mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                if (data.skillId == skillId)
                {
                    return i;
                }
            }
            return -1;
        }
        protected void DispatchMessage(CEvent eventType, object obj)
        {
            CEventInfo info = (CEventInfo)obj;
            // Sets the flag to false afterwards and applies queued removals at once.
            this.mIsInForeachEvent = true;
            for (int i = 0, icnt = this.mSkillDataLs.Count; i < icnt; i++)
            {
                SkillData data = this.mSkillDataLs[i];
                data.OnEvent(info);
            }
            this.mIsInForeachEvent = false;
            this.CheckRemove();
        }
        protected void CheckRemove()
        {
            if (null != this.mListToRemove)
            {
                if (this.mListToRemove.Count > 0)
                {
                    // The count is read on each pass instead of being cached.
                    for (int i = 0; i < this.mListToRemove.Count; i++)
                    {
                        this.RawRemove(this.mListToRemove[i]);
                    }
                    this.mListToRemove.Clear();
                }
            }
        }

        //技能开火，发射...
        public void RunSkill(BFSyncData.SkillAction act, EntityType toType, object toObj)
        {
            SkillData skilldata = this.GetSkillData(act.skillId);
            if (skilldata != null)
            {
                this.mCurEvent.Set(CEvent.kNone, this.mEntityType, toType, this.mObj, toObj, act);
                // act.actId is one-based and Run takes a zero-based index, so actId 1 runs action
                // 0; act also rides along as the event's payload.
                skilldata.Run(this.mCurEvent, act.actId - 1);
            }
        }
        public void EndSkill(int skillId,int actId)
        {
            SkillData skilldata = this.GetSkillData(skillId);
            if (skilldata != null)
            {
                skilldata.End(actId - 1);
            }
        }
        public void SkillHit(int skillId, int actId, params object[] param)
        {
            SkillData skilldata = this.GetSkillData(skillId);
            if (skilldata != null)
            {
                skilldata.Hit(actId - 1, param);
            }
        }
        /// <summary>
        /// Empty in this class; a derived class supplies the request.
        /// </summary>
        public virtual void ReqSkill(int skillId, int localTag, params object[] param) { 
            //客户端发送技能请求，由派生类实现
        }
    };
    #endregion 
}
