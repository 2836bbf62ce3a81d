/*
 * Smooths a mover's local speed toward its synced speed and holds back sharp turns until the mover
 * has stopped. Acce raises the local speed to the synced speed and then switches to Keep. Slow
 * brings the speed down to zero, applies the pending direction and then switches to Acce, or to
 * Keep if that direction is zero. Keep moves the speed toward the synced value from either side.
 * InitStart must be called before SetMoveVect or Update.
 */
using UnityEngine;

public class BFSpeedCtrler
{
	public enum State
	{
		None,
		Keep,
		Slow,// 转弯
		Acce,// 加速
	}
	private IBFDynamic m_itf = null;

	private float m_timer = 0f;
	/// <summary>
	/// The step per frame is this value times deltaTime. For example, 160 × 0.02 gives 3.2.
	/// </summary>
	private float m_accFactor = 80f * 2;

	private Vector2 m_vectTo = Vector2.zero;
	private Vector2 m_vectNow = Vector2.zero;
	private State m_state = State.None;
	
	public BFSpeedCtrler ()
	{
	}

	private float variation
	{
		get
		{
			return m_accFactor * Time.deltaTime;
		}
	}

	public Vector2 vectNow
	{
		get
		{
			return m_vectNow;
		}
		set
		{
			m_vectNow = value;
		}
	}

	private float localSpd
	{
		get
		{
			return m_itf.localSpeed;
		}
		set
		{
			m_itf.localSpeed = value;
		}
	}

	private float serverSpd
	{
		get
		{
			return m_itf.syncSpeed;
		}
		set
		{
			m_itf.syncSpeed = value;
		}
	}

	public void InitStart(IBFDynamic itf)
	{
		m_itf = itf;
		m_state = State.Keep;
	}
	
	public void SetMoveVect(Vector2 vect)
	{
		if (m_vectNow != vect)
		{
			// Starting from rest, the new direction is applied at once and acceleration begins.
			if (m_vectNow == Vector2.zero)
			{
				if (m_state != State.Acce)
				{
					m_vectNow = vect;
					m_state = State.Acce;
					m_timer = 0f;
				}
			}
			else
			{
				if (localSpd > 0f && m_state != State.Slow)
				{
					// From (1,0), a move to (0,1) is 90°, so the mover slows down. A move to (1,1)
					// is exactly 45°, so it is applied at once.
					if (Vector3.Angle(m_vectNow, vect) > 45f)
					{
						m_state = State.Slow;
						m_timer = 0f;
					}
					else
					{
						m_vectNow = vect;
					}
				}
			}
		}

		// Always records the latest request. While in Slow, only this field changes, and SpdSlow
		// applies it once the speed reaches zero.
		m_vectTo = vect;
		if (m_state == State.Slow)
		{
			// 水平方向反转
			if (m_vectNow.x * vect.x < 0f)
			{
				m_itf.OnMoveEvent(BFMoveEvent.MoveFlip);
			}
		}
	}

	public void Update()
	{
		switch (m_state)
		{
		case State.Acce:
			SpdAcc();
			break;
		case State.Slow:
			SpdSlow();
			break;
		case State.Keep:
			SpdKeep();
			break;
		}
	}

	private void SpdAcc()
	{
		if (localSpd < serverSpd)
		{
			localSpd += variation;

			if (localSpd >= serverSpd)
			{
				localSpd = serverSpd;
				m_state = State.Keep;
			}
		}
	}

	private void SpdSlow()
	{
		if (localSpd > 0f)
		{
			localSpd -= variation;

			if (localSpd <= 0f)
			{
				localSpd = 0f;
				m_vectNow = m_vectTo;
				if (m_vectTo == Vector2.zero)
				{
					m_state = State.Keep;
				}
				else
				{
					m_state = State.Acce;
					m_timer = 0f;
				}
			}
		}
	}

	// 追求和服务器同步
	private void SpdKeep()
	{
		if (localSpd != serverSpd)
		{
			if (localSpd < serverSpd)
			{
				localSpd += variation;
				// The value is clamped so the speed never overshoots. For example, local 5 and
				// synced 6 with a step of 3.2 gives 8.2, which becomes 6.
				if (localSpd >= serverSpd)
				{
					localSpd = serverSpd;
				}
			}
			else
			{
				localSpd -= variation;
				if (localSpd <= serverSpd)
				{
					localSpd = serverSpd;
				}
			}
		}
	}
	
	public void SetState(BFSpeedCtrler.State state)
	{
		m_state = state;
	}
}
