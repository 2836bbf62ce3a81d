/*
 * Fires the king fish's first skill toward a position: Init finishes at once when there is no
 * skill or it cannot trigger, otherwise turns to face param[0] and triggers it, against the fish
 * in param[1] when given. The move then lasts 0.2 seconds of client-drive updates.
 */
using CSkill;
using UnityEngine;

public class BFMoveKingFire : BFMoveClientDrive
{
    private SkillData m_skillData;
    private float m_timer;

    public BFMoveKingFire(IBFDynamic itf) : base(itf)
    {
        type = BFMoveType.KingFire;
    }

    public override void Init(RegisterFunc onFinish, params object[] param)
    {
        base.Init(onFinish);

        BFFish fish = m_itf as BFFish;
        SkillOwner owner = fish.skillOwner;
        var dataLs = owner.GetSkillDataLs();
        if (dataLs == null || dataLs.Count == 0)
        {
            EmitOnFinish();
            return;
        }
        m_skillData = dataLs[0];
        if (!m_skillData.IsTrigger())
        {
            EmitOnFinish();
            return;
        }

        Vector3 targetPos = (Vector3)param[0];
        Vector3 dir = targetPos - m_itf.moveNow.pos;

        m_itf.moveTarget.rot = dir;
        // Sets the current rotation directly so the shot faces the target without waiting to turn.
        m_itf.moveNow.rot = BFCommon.GetLookRotation(dir);

        m_timer = 0.2f;

        if (param.Length > 1)
        {
            m_skillData.TriggerSkill(targetPos,(BFFish)param[1]);
        }
        else
        {
            m_skillData.TriggerSkill(targetPos);
        }
    }

    public override void OnInterrupted()
    {
        base.OnInterrupted();
        // Being interrupted ends the move immediately.
        EmitOnFinish();
    }

    public override void Update()
    {
        base.Update();

        m_timer -= Time.deltaTime;
        if(m_timer <= 0)
        {
            EmitOnFinish();
        }
    }
}
