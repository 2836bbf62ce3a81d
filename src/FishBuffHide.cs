/// <summary>
/// Hides the fish while the buff runs and shows it again on stop, after the base start and stop
/// steps.
/// </summary>
public class FishBuffHide : FishBuff
{
    public FishBuffHide(BuffCtrler ctrler, BFBuffCfg.Item cfg, int tag)
        : base(ctrler, cfg, tag)
    {
    }

    public override void OnStart()
    {
        base.OnStart();
        this.m_itf.Hide(true);
    }

    public override void OnStop()
    {
        base.OnStop();
        this.m_itf.Hide(false);
    }
}
