/*
 * Base timed effect owned by a BuffCtrler. It records its start time in OnStart and destroys any
 * particle in OnStop. Once the configured duration has run out, it asks its controller to remove
 * it. A negative duration marks an effect that never expires by time.
 */
using UnityEngine;

public class Buff {
	protected BuffCtrler m_buffCtrler;
	protected BFBuffCfg.Item m_buffCfg;
	protected int m_tagId = 0;
	protected float m_startTime;
	protected float m_duration;
	protected GameObject m_particle;

	public Buff(BuffCtrler ctrler, BFBuffCfg.Item buffCfg, int tag) {
		m_buffCtrler = ctrler;
		m_buffCfg = buffCfg;
		m_tagId = tag;
		m_duration = m_buffCfg.duration;
	}
	public virtual void OnStart() {
		m_startTime = Time.time;
		ShowParticle ();
	}
	public virtual void OnUpdate() {
	}
	public virtual void OnStop() {
		if (m_particle != null) {
			GameObject.Destroy(m_particle);
		}
	}

	public void ResetDuration() {
		// Only positive durations are timed, so refreshing or extending a zero or negative
		// duration does nothing.
		if (m_duration > 0)
			m_startTime = Time.time;
	}
	
	public void AddDuration(float time) {
		if (m_duration > 0) {
			m_duration += time;
		}
	}

	public float GetDuration()
	{
		return m_duration;
	}

	protected void CheckTime() {
		if (m_duration < 0) {
			return;
		}
		
		// A zero duration passes at once, so such a buff is removed on its first CheckTime call.
		// The base OnUpdate does not call CheckTime; expiry happens only where a subclass does.
		if (Time.time - m_startTime >= m_duration) {
			// 计时满 去掉这个buff
			RemoveSelf();
		}
	}

	public void RemoveSelf()
	{
		if(m_buffCtrler!=null)
			m_buffCtrler.Remove (this);
	}

	protected virtual void ShowParticle()
	{
	}

	public BFBuffCfg.Item buffCfg
	{
		get {
			return m_buffCfg;
		}
	}

	public int tagId
	{
		get {
			return m_tagId;
		}
	}
}
