/*
 * Moves steadily along a fixed vector: each frame the target is reset to the current position plus
 * m_dodgeVect, so it is never reached and this class never finishes the move itself.
 */
using UnityEngine;

public class BFMoveDodge : BFMoveClientDrive
{

    private Vector3 m_dodgeVect;

    public BFMoveDodge(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.Dodge;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish);
        m_dodgeVect = (Vector3)param[0];
    }

    public override void Update()
    {
        BFClientMoveData target = m_itf.moveTarget;
        target.pos = m_itf.moveNow.pos + m_dodgeVect;
        target.rot = m_dodgeVect; 
        base.Update();
    }
}
