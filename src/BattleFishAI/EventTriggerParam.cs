/*
 * Typed parameter objects for event trigger conditions. Each subclass reports its kind through
 * type and copies its own fields in Clone, so callers can switch on type and cast to read the
 * fields. The base class reports None and clones to a new empty base object.
 */
using UnityEngine;

namespace BattleFishAI
{
    //事件触发条件参数
    public class BFEventTriggerParam 
    {
        public enum Type
        {
            None = 0,
            Time = 1,  //在某时间上
            RangeTime = 2,  //在某时间上 或者 在 某时间范围内
            MinMaxFloat = 3,//最小到最大值
            Int = 4,    //int
        }

        public BFEventTriggerParam()
        {

        }

        public virtual Type type
        {
            get
            {
                return Type.None;
            }
        }

        /// <summary>
        /// Each override returns a new object of its own subclass with its value fields copied, so
        /// changing the copy leaves the original as it was.
        /// </summary>
        public virtual BFEventTriggerParam Clone()
        {
            return new BFEventTriggerParam();
        }
    }

    public class BFEventTriggerParam_Time : BFEventTriggerParam
    {
        public float time;
        public bool loop;

        public override Type type
        {
            get
            {
                return Type.Time;
            }
        }

        public override BFEventTriggerParam Clone()
        {
            return new BFEventTriggerParam_Time() { time = this.time, loop = this.loop };
        }
    }

    public class BFEventTriggerParam_RangeTime : BFEventTriggerParam
    {
        public float time1;
        public float time2;
        /// <summary>
        /// time1 and time2 are kept as given; nothing here orders them.
        /// </summary>
        public bool loop;

        public override Type type
        {
            get
            {
                return Type.RangeTime;
            }
        }

        public override BFEventTriggerParam Clone()
        {
            return new BFEventTriggerParam_RangeTime() { time1 = this.time1, time2 = this.time2, loop = this.loop };
        }
    }

    public class BFEventTriggerParam_MinMaxFloat : BFEventTriggerParam
    {
        public float min;
        /// <summary>
        /// min and max are stored as given, with no check that min is below max.
        /// </summary>
        public float max;

        public override Type type
        {
            get
            {
                return Type.MinMaxFloat;
            }
        }

        public override BFEventTriggerParam Clone()
        {
            return new BFEventTriggerParam_MinMaxFloat() { min = this.min, max = this.max };
        }
    }

    public class BFEventTriggerParam_Int : BFEventTriggerParam
    {
        public int tag;

        public override Type type
        {
            get
            {
                return Type.Int;
            }
        }

        public override BFEventTriggerParam Clone()
        {
            return new BFEventTriggerParam_Int() { tag = this.tag };
        }
    }
}
