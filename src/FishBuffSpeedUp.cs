/*
 * Speed-up buff that switches the animation speed state on at start and off at stop, and plays a
 * sound when the fish is the player's own king fish. It also keeps its particle from showing
 * mirrored.
 */
using UnityEngine;

public class FishBuffSpeedUp : FishBuff
{

    public FishBuffSpeedUp(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        UpdateDirection();
        if (this.m_itf.isPlayerSelf && this.m_itf.type == BFEntityType.KingFish)
        {
            AudioManager.instance.Play("fish_add_spd.ogg", false, false, 1, 1, true);
        }
        this.m_itf.aniCtrler.SpeedChange(1, null);
    }

    public override void OnUpdate()
    {
        UpdateDirection();
    }

    public override void OnStop()
    {
        base.OnStop();
        if (this.m_itf == null)
        {
            return;
        }
        this.m_itf.aniCtrler.SpeedChange(0, null);
    }

    protected void UpdateDirection()
    {
        if (this.m_particle != null)
        {
            Transform ptcTrans = this.m_particle.transform;
            Vector3 scale = ptcTrans.lossyScale;
            Vector3 pos = ptcTrans.localScale;
            // Flipping the local x scale whenever the world x scale is negative leaves the world x
            // scale non-negative after every update, undoing a mirrored parent.
            if (scale.x < 0)
            {
                pos.x *= -1;
            }
            ptcTrans.localScale = pos;
        }
    }
}
