/*
 * Swims to one random point around a centre; the point is picked once in Init, and the inherited
 * Update moves there and stops.
 */
using UnityEngine;

public class BFMoveFishWander : BFMoveClientDrive
{
    private Vector3 m_centerPos;
    private float m_radius;

    public BFMoveFishWander(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.FishWander;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish);
        m_centerPos = (Vector3)param[0];
        m_radius = (float)param[1];

        Vector3 nextPos = RandomNextPos();
        SetNextTarget(nextPos);
    }

    /// <summary>
    /// param[0] is the centre and param[1] the half-width: y and z are each drawn from [-radius,
    /// radius] while x stays at the centre's x.
    /// </summary>
    private Vector3 RandomNextPos()
    {
        float yPos = Random.Range(-m_radius, m_radius);
        float zPos = Random.Range(-m_radius, m_radius);

        Vector3 targetPos = m_centerPos + new Vector3(0, yPos, zPos);

        return targetPos;
    }

    private void SetNextTarget(Vector3 targetPos)
    {
        BFClientMoveData target = m_itf.moveTarget;
        target.pos = targetPos;
        target.rot = targetPos - m_itf.moveNow.pos;
    }
}
