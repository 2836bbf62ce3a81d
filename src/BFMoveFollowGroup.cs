/*
 * Keeps a fish at a fixed offset from its group: each frame the offset is rotated by the group
 * transform and added to its position, and the client-drive Move steps toward that slot.
 */
using UnityEngine;

public class BFMoveFollowGroup : BFMoveClientDrive
{
    private IBFFish m_groupItf;
    private Transform m_groupTrans;
    private Vector3 m_offsetPos;

    private bool m_followRot;
    public BFMoveFollowGroup(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.FollowGroup;
    }

    /// <summary>
    /// param[0] is the group and param[1] the local offset; the group's sync speed becomes local
    /// speed and speed sync stays on, re-enabled by OnRestart after interruptions.
    /// </summary>
    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish, param);
        m_groupItf = param[0] as IBFFish;
        m_offsetPos = (Vector3)param[1];
        m_groupTrans = m_groupItf.trans;
        m_itf.localSpeed = m_itf.syncSpeed;
        ActiveLocalSpdSync(true);
    }

    public override void OnRestart()
    {
        base.OnRestart();
        ActiveLocalSpdSync(true);
    }

    public override void Update()
    {
        if(m_itf != null && m_groupTrans != null)
        {
            Vector3 offset = Quaternion.Euler(m_groupTrans.eulerAngles) * m_offsetPos;
            Vector3 targetPos = offset + m_groupTrans.position;

            BFClientMoveData target = m_itf.moveTarget;

            Vector3 dirPos =  targetPos - m_itf.moveNow.pos;//方向

            target.pos = targetPos;
            // && binds first: the fish copies the group's forward when m_followRot is set or when
            // both are stopped. Otherwise it turns halfway toward the slot direction whenever they
            // differ by more than 5 degrees.
            if(m_followRot|| m_groupItf.moveState == BFMoveState.Stop && m_itf.moveState == BFMoveState.Stop)
            {
                target.rot = m_groupItf.moveNow.forward;
            }
            else
            {
                if(Vector3.Angle(dirPos,target.rot) > 5f)
                {
                    target.rot = (dirPos + target.rot) * 0.5f;//不跟随父的朝向
                }
            }
            base.Move();
        }
    }

    public void ResetOffsetPos(Vector3 offsetPos)
    {
        m_offsetPos = offsetPos;
    }

    public void SetFollowRot(bool followRot)
    {
        m_followRot = followRot;
    }
}
