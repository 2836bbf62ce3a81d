/*
 * Moves a group member to a point on its king's forward axis and finishes on arrival, also telling
 * its AI the attack-back ended.
 */
using UnityEngine;

public class BFMoveGroupAttackBack : BFMoveClientDrive
{

    private Vector3 m_originPos;
    private IBFFish m_kingItf;
    private float m_minDist;

    public BFMoveGroupAttackBack(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.GroupAttackBack;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish);
        m_kingItf = param[0] as IBFFish;
        // param[1] plus both radii, scaled by 0.95: 2 with radii 1 and 3 gives 5.7. The sign turns
        // negative unless the king's align type is Attack, placing the point behind the king.
        m_minDist = ((float)param[1] + m_itf.radius + m_kingItf.radius) * 0.95f;

        m_minDist *= (m_kingItf as BFKingFish).alignType == GroupAlignType.Attack ? 1 : -1;//瞭望的时候
    }

    public override void Update()
    {
        if (m_kingItf != null && !m_kingItf.isDestroyed)
        {
            BFClientMoveData target = m_itf.moveTarget;

            Vector3 kingPos = m_kingItf.moveNow.pos;
            Vector3 myPos = m_itf.moveNow.pos;

            Vector3 kingForward = m_kingItf.moveNow.forward;

            Vector3 dirRot = kingPos + kingForward * m_minDist; //方向

            dirRot = BFCommon.MakePosInMapZone(dirRot, m_itf.radius);

            target.pos = dirRot;
            target.rot = target.pos - myPos;

            // Finishes within about 0.32 units (squared distance below 0.1), but still moves this
            // frame.
            if ((dirRot - myPos).sqrMagnitude < 0.1f)
            {
                EmitOnFinish();
            }

            base.Move();
        }
    }

    protected override void EmitOnFinish(params object[] param)
    {
        base.EmitOnFinish(param);
        BFFish fish = m_itf as BFFish;
        if (fish != null) fish.SendAIEvent(BFEntityEventType.AttackBackEnd);
    }
}
