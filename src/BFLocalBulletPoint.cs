/*
 * Bullet with no collider and no hit callback. It moves straight to the end point, with speed as
 * progress per second, then blasts there.
 */
using UnityEngine;


public class BFLocalBulletPoint : BFLocalBulletBase
{
    public void Init(Vector3 startPos, Vector3 endPos, float speed, BFBulletCfgItem bulletCfg, int blastParticleId, float blastRadius, string blastAudio)
    {
        Init(startPos, endPos, speed, bulletCfg.radius, blastParticleId, blastRadius, null, blastAudio);
    }

    void Update()
    {
        m_timer += Time.deltaTime * m_speed;
        Vector3 pos = Vector3.Lerp(m_startPos, m_endPos, m_timer);
        m_trans.position = pos;
        if (m_timer >= 1)
        {
            DestroySelf();
        }
    }
}
