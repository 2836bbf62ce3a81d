/*
 * Counts how often each object has been passed to Inc, tracking up to maxCount distinct objects by
 * reference. Inc returns the count before incrementing, so the first call for an object returns 0
 * and the next returns 1.
 */
using System;

namespace CSkill {
	/// <summary>
    /// 计算技能连续施放次数
    /// </summary>
    public class SkillRunCounter {
        int mCount;
        int mMaxCount;
        Item[] mArr;
        public SkillRunCounter(int maxCount = 10) {
            this.mArr = new Item[maxCount];
            this.mMaxCount = maxCount;
            this.mCount = 0;
        }
        public int Inc(object obj) {
            int index = this.IndexOf(obj);
            if (index == -1) {
                this.mCount = this.mCount + 1;
                // When the table is full, a new object takes the last slot and restarts at 0; with
                // maxCount 10, an eleventh distinct object replaces the tenth.
                if (this.mCount > this.mMaxCount) {
                    this.mCount = this.mMaxCount;
                }
                index = this.mCount - 1;
                if (this.mArr[index] == null) {
                    this.mArr[index] = new Item();
                }
                this.mArr[index].count = 0;
            }
            Item item = this.mArr[index];
            item.obj = obj;
            int val = item.count;
            item.count++;
            return val;
        }

        private int IndexOf(object obj) {
            for (int i = 0; i < this.mCount; i++) {
                Item item = this.mArr[i];
                if (item.obj == obj) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Item objects stay allocated for reuse; only counts and the used length reset.
        /// </summary>
        public void Clear() {
            for (int i = 0; i < this.mCount; i++) {
                Item item = this.mArr[i];
                item.count = 0;
            }
            this.mCount = 0;
        }

        class Item {
            public object obj;
            public int count;
        }
    }
}
