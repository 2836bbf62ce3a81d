/*
 * Edible entity of type Energy that keeps the food item config given to Init.
 */
using UnityEngine;


public class BFEnergy : BFEdible
{
    private BFFishFoodItemCfg m_cfg;

    public BFEnergy(Transform trans, int tagId, int subId)
        : base(trans, tagId, subId)
    {
        m_type = BFEntityType.Energy;
    }

    public void Init(BFFishFoodItemCfg cfg)
    {
        m_cfg = cfg;
    }
}
