/*
 * Static wormhole entity; Init takes its radius from the config and multiplies its current local
 * scale by it.
 */
using UnityEngine;

public class BFWormhole : BFStatic
{
    private BFNeutralUnitItemCfg m_cfg;

    public BFWormhole(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.Wormhole;
    }

    public void Init(BFNeutralUnitItemCfg cfg)
    {
        m_cfg = cfg;
        m_radius = cfg.radius;
        m_trans.localScale = m_trans.localScale * m_radius;
    }
}
