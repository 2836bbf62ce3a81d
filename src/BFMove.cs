/*
 * Base class for one movement mode of an IBFDynamic entity; subclasses override Init, Update,
 * OnRestart and OnInterrupted, and BFMoveCtrler runs them, switching away once finish is true.
 */
using UnityEngine;

public class BFMove
{
    public bool finish;
    public BFMoveType type;
    public MoveDriveType driveType = MoveDriveType.ClientDrive;
    protected IBFDynamic m_itf;
    protected RegisterFunc m_onFinish;

    public BFMove(IBFDynamic itf)
    {
        m_itf = itf;
        finish = false;
    }

    public virtual void Init(RegisterFunc onFinish, params object[] param)
    {
        m_onFinish = onFinish;
    }

    public virtual void UpdateParam(params object[] param)
    {
    }

    public virtual void Update()
    {

    }

    public virtual void OnRestart()
    {
    }

    public virtual void OnInterrupted()
    {
    }

    protected virtual void OnMoveStart()
    {
        m_itf.OnMoveEvent(BFMoveEvent.MoveStart);
    }

    protected virtual void OnMoveStop()
    {
        m_itf.OnMoveEvent(BFMoveEvent.MoveStop);
    }

    protected virtual void ActiveLocalSpdSync(bool active)
    {
        if (active)
        {
            m_itf.speedCtrler.SetState(BFSpeedCtrler.State.Keep);
        }
        else
        {
            m_itf.speedCtrler.SetState(BFSpeedCtrler.State.None);
        }
    }

    /// <summary>
    /// Marks the move finished before invoking the callback, so the controller replaces it on its
    /// next check; the callback receives whatever arguments the subclass passes.
    /// </summary>
    protected virtual void EmitOnFinish(params object[] param)
    {
        finish = true;
        if (m_onFinish != null)
        {
            m_onFinish(param);
        }
    }
}
