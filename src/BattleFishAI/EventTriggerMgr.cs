/*
 * Routes integer event types to registered triggers. EventTriggerMgr keeps a list of triggers per
 * type plus optional EventDesc filters. EmitEvent calls OnTrigger on each chosen trigger, which
 * passes the type, the emitted param and the trigger's own eventParam to its node's OnEvent. A
 * type with no EventDesc reaches all of its triggers.
 */
using System.Collections.Generic;


namespace BattleFishAI
{
    // 事件触发器
    /*即监听某类型事件
     * 不要把EventCenter搞混了
     * EventCenter可以根据事件类型找到对应的事件触发器 根据自己的逻辑选择是否启动配置的Node节点
     */
    public class EventTrigger
    {
        public int eventType;
        public object eventParam;
        public Node node;

        public EventTrigger()
        {

        }

        // 事件到达
        public virtual void OnTrigger(object param)
        {
            node.OnEvent(eventType, param, eventParam);
        }
    }

    /*事件中心
     * 有事件类型 发射器 处理函数构成
     * 可添加事件及相应的触发器
     * 可根据事件类型处理并触发相应的节点
     */
    public class EventTriggerMgr
    {
        public class EventDesc
        {
            public int type;

            public EventDesc()
            {

            }

            /// <summary>
            /// The default accepts every trigger; being virtual, a subclass can filter triggers by
            /// the emitted param.
            /// </summary>
            public virtual bool TriggerCond(EventTrigger tri, object param)
            {
                return true;
            }
        }

        protected Dictionary<int, EventDesc> mDescTab;
        protected Dictionary<int, List<EventTrigger>> mTab = new Dictionary<int, List<EventTrigger>>();
        protected List<EventTrigger> mCacheEmitList = new List<EventTrigger>();

        /*初始化
         * 入参 Key EventId    EventDesc 包含事件Id  触发条件的函数
         */
        public EventTriggerMgr(Dictionary<int, EventDesc> descTab)
        {
            if (descTab == null)
            {
                descTab = new Dictionary<int, EventDesc>();
            }

            mDescTab = descTab;
        }

        //注册事件及相应的触发器  根据定义的Event类型添加不同的事件触发器 
        public void RegisterEventTrigger(EventTrigger trigger)
        {
            if (trigger == null)
            {
                return;
            }

            List<EventTrigger> ls = null;
            // The same trigger can be added twice and then fires twice per emit; each unregister
            // call removes one copy.
            if (!mTab.TryGetValue(trigger.eventType, out ls))
            {
                ls = new List<EventTrigger>();
                mTab.Add(trigger.eventType, ls);
            }

            ls.Add(trigger);
        }

        // 取消注册触发器
        public void UnregisterEventTrigger(EventTrigger trigger)
        {
            if (trigger == null)
            {
                return;
            }

            List<EventTrigger> ls = null;
            if (!mTab.TryGetValue(trigger.eventType, out ls))
            {
                return;
            }

            ls.Remove(trigger);
            // Empty lists are dropped, so EmitEvent returns at the first lookup for types with no
            // triggers.
            if (ls.Count == 0)
            {
                mTab.Remove(trigger.eventType);
            }
        }

        //注册一个事件  
        public void AddEventDesc(EventDesc desc)
        {
            // Dictionary.Add throws when a description for this type already exists.
            mDescTab.Add(desc.type, desc);
        }

        // 根据事件类型 处理并触发相应的节点
        public void EmitEvent(int type, object param)
        {
            // 根据事件类型找到对应的事件触发器
            List<EventTrigger> ls = null;
            if (!mTab.TryGetValue(type, out ls))
            {
                return;
            }
            // The shared cache is taken for this pass; an event emitted from inside a trigger
            // finds it taken and uses its own list.
            List<EventTrigger> emitList = mCacheEmitList ?? new List<EventTrigger>();
            mCacheEmitList = null;
            emitList.Clear();

            // 根据触发条件选择事件触发器，将满足条件的加入待做列表
            EventDesc eventDesc = null;
            // Triggers are copied before any of them fires, so callbacks that register or
            // unregister triggers do not disturb this pass; for example BFNodeChase removing both
            // its triggers from inside OnEvent.
            if (mDescTab.TryGetValue(type, out eventDesc))
            {
                for (int i = 0, imax = ls.Count; i < imax; ++i)
                {
                    EventTrigger tri = ls[i];
                    if (eventDesc.TriggerCond(tri, param))
                    {
                        emitList.Add(tri);
                    }
                }
            }
            else
            {
                emitList.AddRange(ls);
            }

            // 如果待做列表中存在触发器，则遍历对应的事件触发器
            for (int i = 0, imax = emitList.Count; i < imax; ++i)
            {
                var tri = emitList[i];
                tri.OnTrigger(param);
            }

            emitList.Clear();
            // A nested emit puts its own list in the slot when it ends, and the outer emit then
            // replaces it with its own list here.
            mCacheEmitList = emitList;
        }
    }
}
