/*
 * Plays a fish leaving a wormhole with its group: Init snaps it to the group position, then for
 * m_duration seconds it follows a slot that eases from the group centre to a random offset, and
 * finishes after that.
 */
using UnityEngine;

public class BFMoveFollowOutWormhole : BFMoveClientDrive
{

    private Transform m_groupTrans;
    private float m_timer;
    private Vector3 m_startOffset;
    private Vector3 m_endOffset;
    private float m_duration = 1f;

    public BFMoveFollowOutWormhole(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.FollowLeaveWormhole;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish, param);

        BFFollowGroup group = param[0] as BFFollowGroup;
        m_groupTrans = group.trans;
        m_startOffset = Vector3.zero;
        float r = group.radius;

        // With r the group radius, the end offset in group space has z in [-0.2r, 0.8r], y in
        // [-0.8r, 0.8r] and x zero.
        float xPos = Random.Range(-0.2f, 0.8f) * r;
        float yPos = Random.Range(-0.8f, 0.8f) * r;

        m_endOffset = new Vector3(0, yPos, xPos);
        m_itf.SyncMoveByClient(new BFClientMoveData(group.moveNow.pos, Vector3.zero));
    }

    public override void Update()
    {
        if (m_groupTrans != null)
        {
            m_timer += Time.deltaTime;
            if (m_timer < m_duration)
            {
                // t squared eases in: halfway through the 1 second duration the offset has covered
                // a quarter of its way, so the fish spreads slowly at first and faster near the
                // end.
                float t = m_timer / m_duration;
                float tProper = LerpEaseIn(0f, 1f, t);
                Vector3 offset = m_startOffset + (m_endOffset - m_startOffset) * tProper;

                Vector3 offsetPos = Quaternion.Euler(m_groupTrans.eulerAngles) * offset;
                Vector3 targetPos = offsetPos + m_groupTrans.position;

                BFClientMoveData target = m_itf.moveTarget;

                Vector3 dirRot = targetPos - m_itf.moveNow.pos;//方向

                target.pos = targetPos;

                base.Move();
            }
            else
            {
                EmitOnFinish();
            }
        }
    }

    private static float LerpEaseIn(float a, float b, float t)
    {
        return a + t * t * (b - a);
    }
}
