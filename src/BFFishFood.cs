/*
 * Edible entity of type FishFood that keeps the food item config passed to Init.
 */
using UnityEngine;


public class BFFishFood : BFEdible
{
    private BFFishFoodItemCfg m_cfg;

    public BFFishFood(Transform trans, int tagId, int subId)
        : base(trans, tagId, subId)
    {
        m_type = BFEntityType.FishFood;
    }

    public void Init(BFFishFoodItemCfg cfg)
    {
        m_cfg = cfg;
    }
}
