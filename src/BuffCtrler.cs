/*
 * Keeps the active buffs of one owner. Add merges a new buff into an existing one with the same
 * type and overlay rule, or otherwise starts it. OnUpdate ticks every buff and then removes those
 * that asked to leave during the tick. Removals requested mid-tick are queued so the list keeps
 * its indices while it is walked. Removal calls OnStop before the buff is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffCtrler {
	private List<Buff> m_buffList;
	private List<Buff> m_removeBuffList;
	private bool m_isInForeachEvent;
	private object m_obj = null;
	public BuffCtrler(object obj) {
		m_obj = obj;
		m_buffList = new List<Buff>();
		m_removeBuffList = new List<Buff>();
		m_isInForeachEvent = false;
	}

	public void Add(Buff buff) {
		if (buff == null) {
			return;
		}
		AddTrue(buff);
	}

	public void Remove(int tagId) {
		Buff buff = GetBuffByTagId(tagId);
		if (buff != null) {
			this.Remove(buff);
		}
	}

	public void Remove(Buff buff) {
		// While UpdateBuff is iterating, removal is deferred to CheckRemoveBuff.
		if (m_isInForeachEvent) {
			m_removeBuffList.Add(buff);
		}
		else {
			RemoveTrue(buff);
		}
	}

	public void RemoveAll() {
		// Copies the list first, because Remove may shrink m_buffList at once when no update is
		// running.
		List<Buff> buffList = new List<Buff>();
		int count = m_buffList.Count;
		for (int i = 0; i < count; ++i) {
			buffList.Add(m_buffList[i]);
		}
		
		count = buffList.Count;
		for (int i = 0; i < count; ++i) {
			Remove(buffList[i]);
		}
	}

	public void OnUpdate() {
		UpdateBuff();
		CheckRemoveBuff();
	}

	private void UpdateBuff() {
		// count is fixed before the loop, so buffs added by an OnUpdate call are first updated on
		// the next tick.
		int count = m_buffList.Count;
		if (count > 0) {
			m_isInForeachEvent = true;
			for (int i = 0; i < count; ++i) {
				m_buffList[i].OnUpdate();
			}
			m_isInForeachEvent = false;
		}
	}

	private void CheckRemoveBuff() {
		for (int i = 0; i < m_removeBuffList.Count; ++i) {
			RemoveTrue(m_removeBuffList[i]);
		}
		m_removeBuffList.Clear();
	}

	protected void AddTrue(Buff buff) {
		BFBuffCfg.Item buffCfg = buff.buffCfg;
		// A match needs both the same type and the same rule, so buffs of one type with different
		// rules coexist.
		Buff oldBuff = GetBuffByType(buffCfg.type, buffCfg.rule);

		if (oldBuff != null) {
			MergeBuff(oldBuff, buff);
		}
		else {
			AddNewBuff(buff);
		}
	}

	private void AddNewBuff(Buff buff) {
		m_buffList.Add(buff);
		buff.OnStart();
	}

	private void RemoveTrue(Buff buff) {
		int index = IndexOfBuff(buff);
		// Unknown or already removed buffs are ignored, so duplicate queue entries are harmless.
		if (index == -1) {
			return;
		}
		buff.OnStop();
		m_buffList.RemoveAt(index);
		buff = null;
	}

	private int IndexOfBuff(Buff buff) {
		for (int i = 0; i < m_buffList.Count; ++i) {
			if (m_buffList[i] == buff) {
				return i;
			}
		}
		return -1;
	}

	protected void MergeBuff(Buff oldBuff, Buff newBuff) {
		BFBuffCfg.Item newBuffcfg = newBuff.buffCfg;
		switch (newBuffcfg.rule) {
			// Add stacks the new buff as a separate entry.
			case BuffOverlayRule.Add:
				AddNewBuff(newBuff);
				break;
			case BuffOverlayRule.RefreshTime:
				oldBuff.ResetDuration();
				break;
			case BuffOverlayRule.Replace:
				// Inside an update this removal is queued, so the old and new buffs coexist until
				// CheckRemoveBuff runs.
				Remove(oldBuff);
				AddNewBuff(newBuff);
				break;
			case BuffOverlayRule.NotReplace:
				break;
			case BuffOverlayRule.AddTime:
				// AddDuration ignores this when the old buff's duration is zero or negative.
				oldBuff.AddDuration(newBuffcfg.duration);
				break;
		}
	}

	protected Buff GetBuffByType(BuffType type, BuffOverlayRule rule) {
		for (int i = 0; i < m_buffList.Count; ++i) {
			Buff buff = m_buffList[i];
			if (buff.buffCfg.type == type && buff.buffCfg.rule == rule) {
				return buff;
			}
		}
		return null;
	}

	protected Buff GetBuffByTagId(int TagId) {
		for (int i = 0; i < m_buffList.Count; ++i) {
			Buff buff = m_buffList[i];
			if (buff.tagId == TagId) {
				return buff;
			}
		}
		return null;
	}

	public void Dispose()
	{
		RemoveAll();
	}
}
