/*
 * Sends a burst of coin particles from this object to the world point aimpos. While
 * globalspeedcurve gives a weight of 0.3 or less, the coins are scattered in a box around the
 * emitter and bob up and down. Once the weight rises above 0.3, each coin steers toward the target
 * and turns to face it on screen. A coin counts as arrived when it comes close or passes the
 * target, and onCoinMoveEnd fires once all coinnumber coins have arrived. A caller must set the
 * public fields and then call start(), which resets all per-run state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(ParticleSystem))]
public class BramevelCoinParticle : MonoBehaviour
{
	/// <summary>
	/// Direction from the emitter to the target, taken in start(). A coin whose offset to aimpos
	/// points against it (dot product &lt;= 0) has flown past the target.
	/// </summary>
	Vector3 noteDir = Vector3.zero;
	bool isInitCoinPos = true;
	/// <summary>
	/// Rest positions chosen on the first idle frame, indexed by particle slot, and used as the
	/// base for bobbing on later frames.
	/// </summary>
	List<Vector3> mNotePos = new List<Vector3> ();
    public Action<GameObject> onCoinMoveEnd;
    public ParticleSystem m_System;

	private ParticleSystem.Particle[] m_Particles; 
    public float m_Drift = 1.5f;
    public int coinnumber;
    /// <summary>
    /// Counts coins on their first arrival and is compared with coinnumber to detect the end of the
    /// run.
    /// </summary>
    int pathovernum = 0;
    public float startlife = 1f;
    public float globalspeed = 0.5f;
    public Vector3 aimpos;
    Vector3 spos;
    public Vector3 cubesize = Vector3.one;
    public float ptsize = 1f;
    float angle;
    int numParticlesAlive;
    public AnimationCurve globalspeedcurve;
    public AnimationCurve pingpongcurve,pingpongspeedcurve;
    /// <summary>
    /// The three values below are sampled from the curves at the start of every Update.
    /// </summary>
    float weight;
    float pingpong;
    float pingpong2;
    public BramevelEffPool LEP;

	void Awake()
	{
        for (int i = 0; i < 3; i++)//预加载粒子
        {
            LEP.initObj("SFX_A", aimpos);
        }

        if (m_System == null)
        {
            m_System = GetComponent<ParticleSystem>();
        }

        // maxParticles is set to coinnumber so that the buffer allocated below is exactly large
        // enough to read every coin back.
        m_System.maxParticles = coinnumber;
        m_System.Emit(coinnumber);

        if (m_Particles == null || m_Particles.Length < m_System.maxParticles)
            m_Particles = new ParticleSystem.Particle[m_System.maxParticles];

        // The target's screen position is the origin for each coin's on-screen facing angle.
        spos = Camera.main.WorldToScreenPoint(aimpos);
	}

    /// <summary>
    /// The order matters: Clear empties the system before Emit, so each run has exactly coinnumber
    /// fresh particles. The renderer stays hidden until the first idle frame of Update turns it
    /// back on. callbackbool re-arms the end callback.
    /// </summary>
    public void start()
    {
        pathovernum = 0;
        isInitCoinPos = true;
        mNotePos.Clear();
        noteDir = aimpos - transform.position;
        spos = Camera.main.WorldToScreenPoint(aimpos);
        dtime = 0f;
        dtime2 = 0f;
        weight = 0;
        pingpong = 0;
        pingpong2 = 0;
        m_System.GetComponent<Renderer>().enabled = false;

        m_System.Clear();
        m_System.startLifetime = startlife;
        m_System.maxParticles = coinnumber;
        m_System.startSize = ptsize;
        m_System.Emit(coinnumber);
        m_Particles = new ParticleSystem.Particle[m_System.maxParticles];
        m_System.Play();
        callbackbool = true;
    }
    void OnEnable()
    {
        dtime = 0f;
        dtime2 = 0f;
    }
    float dtime = 0;
    float dtime2 = 0;
    bool callbackbool;
	void Update()
	{
        // The curves are sampled before the timers advance, so the first frame reads each curve at
        // time 0.
        weight = globalspeedcurve.Evaluate(dtime);
        pingpong = pingpongcurve.Evaluate(dtime);
        pingpong2 = pingpongspeedcurve.Evaluate(dtime);
        dtime += Time.deltaTime;
        // The bob timer runs at a rate set by pingpongspeedcurve, so the bobbing can speed up or
        // slow down over a run.
        dtime2 += Time.deltaTime * pingpong2;
        numParticlesAlive = m_System.GetParticles(m_Particles);
        // The weight picks the phase. For example, 0.2 keeps the coins bobbing in place, while 0.5
        // moves them toward the target at half the speed a weight of 1 gives.
        if (weight > 0.3f)
        {
            Vector3 offset = Vector3.zero;
            for (int i = 0; i < numParticlesAlive; i++)
            {
                offset = aimpos - m_Particles[i].position;
                // Arrival means the coin is within about 0.316 units of the target (squared
                // distance under 0.1), or it has crossed the target along noteDir.
                if ((offset.sqrMagnitude < 0.1f) || (Vector3.Dot(offset, noteDir) <= 0))
                {
                    bool firstArrival = m_Particles[i].startSize != 0.01f;
                    // Only slots 0 to 2 play the hit effect, so at most three effects play per
                    // run.
                    if (i < 3 && firstArrival)
                    {
                        LEP.getObj("SFX_A", aimpos);
                    }
                    // Arrived coins are shrunk, not removed; the shrunk size marks them so each
                    // is counted once.
                    m_Particles[i].startSize = 0.01f;

                    if (firstArrival) pathovernum++;
                    // The callback runs only when a handler is set. It then clears the counter and
                    // callbackbool, so it fires once per start().
                    if (pathovernum >= coinnumber)
                    {
                        if (callbackbool)
                        {
                            if (onCoinMoveEnd != null)
                            {
                                pathovernum = 0;
                                callbackbool = false;
                                onCoinMoveEnd(gameObject);
                            }
                        }
                    }
                }
                else
                {
                    _expectrotation = Quaternion.identity;
                    aimO = Vector3.Normalize(offset);
                    if (aimO != Vector3.zero)
                    {
                        _expectrotation = Quaternion.LookRotation(aimO, Vector3.up);
                    }
                    // A unit vector toward the target, scaled by m_Drift.
                    moveDistance = _expectrotation * Vector3.forward * m_Drift;
                    // The step blends half the particle's velocity with half the drift vector and
                    // is applied per frame. For example, with zero velocity, m_Drift 1.5, weight 1
                    // and globalspeed 0.5, the step is 0.75*1*0.5*0.8 = 0.3 units toward the
                    // target.
                    m_Particles[i].position += (m_Particles[i].velocity * 0.5f + moveDistance*0.5f) * weight * globalspeed * 0.8f;
                    spp = Camera.main.WorldToScreenPoint(m_Particles[i].position);
                    float newAngle = spp.x - spos.x;
                    // Converts the screen-space slope from the target to the coin into degrees,
                    // with y negated. Atan only covers -90 to 90, so the sign of dx picks ±90. For
                    // example, a coin level with the target and to its right gives atan(0)+90 =
                    // 90.
                    angle = 57.2957795f * Mathf.Atan((spp.y - spos.y)/ newAngle * -1);
                    if (newAngle < 0)
                    {
                        angle = angle - 90;
                    }
                    else
                    {
                        angle = angle + 90;
                    }
                }
                // Arrived coins skip the branch above and take the angle left in the field from
                // the last coin that was processed.
                m_Particles[i].rotation = angle;
            }
        }
        else
        {
            m_System.GetComponent<Renderer>().enabled = true;
            SetCoinPos(pingpong);
        }
        // Only the first numParticlesAlive entries are written back.
        m_System.SetParticles(m_Particles, numParticlesAlive);
	}
	/// <summary>
	/// On the first call, each coin gets a random spot in a box of ±cubesize around the emitter. On
	/// later calls, each coin bobs vertically from that spot.
	/// </summary>
	void SetCoinPos(float pingpong)
	{
        if (isInitCoinPos)
        {
            isInitCoinPos = false;
            for (int i = 0; i < numParticlesAlive; i++)
            {
                float setx, sety, setz;
                // A component that is zero or negative is used as a fixed offset instead of a
                // random range.
                if (cubesize.x > 0)
                {
                    setx = UnityEngine.Random.Range(-cubesize.x, cubesize.x);
                }
                else
                {
                    setx = cubesize.x;
                }
                if (cubesize.y > 0)
                {
                    sety = UnityEngine.Random.Range(-cubesize.y, cubesize.y);
                }
                else
                {
                    sety = cubesize.y;
                }
                if (cubesize.z > 0)
                {
                    setz = UnityEngine.Random.Range(-cubesize.z, cubesize.z);
                }
                else
                {
                    setz = cubesize.z;
                }
                offset.x = setx;
                offset.y = sety;
                offset.z = setz;
                pos = transform.position + offset;
                m_Particles[i].position = pos;
                mNotePos.Add(pos);
            }
        }
        else
        {
            for (int i = 0; i < numParticlesAlive; i++)
            {
                // The list is indexed by slot, so this expects no more alive particles than were
                // recorded on the first call.
                pos = mNotePos[i];
                float setx = pos.x;
                float sety = (Mathf.Abs(pos.y - transform.position.y));
                // Mathf.PingPong returns a value between 0 and pingpong. For example, a coin 1
                // unit above the emitter with dtime2 0.5 and pingpong 2 gives PingPong(1.5, 2) =
                // 1.5, which moves it to pos.y + 1.5*cubesize.y.
                sety = pos.y + (Mathf.PingPong(dtime2 + sety, pingpong))* cubesize.y;
                float setz = pos.z;
                offset.x = setx;
                offset.y = sety;
                offset.z = setz;
                m_Particles[i].position = offset;
            }
        }
	}
	
    /// <summary>
    /// These scratch fields are reused by every loop iteration.
    /// </summary>
    Vector3 offset;
    Vector3 pos;
    Quaternion _expectrotation;
    Vector3 moveDistance;
    Vector3 aimO;
    Vector3 spp;
}
