/*
 * Plays a particle and moves it from a start point to a fish, calling back on arrival. Play
 * attaches this component to the particle object, and Init fixes the start point. Each Update
 * lerps toward the fish's current position, so the path follows a moving target.
 */
using UnityEngine;

public class BFParticleFlytoFishAni : MonoBehaviour
{
    Transform m_trans;
    Vector3 m_startPos;
    BFFish m_targetFish;

    DelegateFunc m_callback;
    float m_timer;

    public static void Play(int particleId,
                            Vector3 startPos, BFFish targetFish,
                            DelegateFunc callback)
    {
        GameObject go = ParticleManager.instance.PlayParticle(particleId);
        if (go == null)
        {
            return;
        }
        BFParticleFlytoFishAni ani = go.AddComponent<BFParticleFlytoFishAni>();
        ani.Init(startPos, targetFish, callback);
    }

    public void Init(Vector3 startPos, BFFish targetFish, DelegateFunc callback)
    {
        m_trans = transform;
        m_trans.position = startPos;

        m_startPos = startPos;
        m_targetFish = targetFish;
        m_callback = callback;

        m_timer = 0;
    }

    void Update()
    {
        // If the target is missing or dead, the particle is removed without calling back.
        if (m_targetFish == null || m_targetFish.isDead)
        {
            Destroy(gameObject);
            return;
        }

        m_timer += Time.deltaTime;
        Vector3 targetPos = m_targetFish.moveNow.pos;
        // Lerp clamps the timer to 0..1, so the flight takes one second; for example, at 0.5 the
        // particle sits halfway to where the fish is now.
        m_trans.position = Vector3.Lerp(m_startPos, targetPos, m_timer);

        if (m_timer >= 1)
        {
            if (m_callback != null)
            {
                m_callback();
            }
            Destroy(gameObject);
        }
    }
}
