/*
 * Normal-attack joystick button whose range effect is created from m_rangeEffResId, attached to
 * the king and stretched to the attack range of the king's group config.
 */
using UnityEngine;

public class BFSkillViewItemNorAtt : BFSkillViewItemDrag
{
    private float m_directRange;

    protected override void InitUI()
    {
        base.InitUI();
        var group = m_king.GetGroupCfg();
        if (group != null)
        {
            // Stays 0 when there is no group config, and then the effect keeps its prefab size.
            m_directRange = group.attackRange;
        }
    }

    protected override void CreateRangeEff()
    {
        GameObject obj = ResourceManager.instance.Instantiate<GameObject>(m_rangeEffResId);
        if (obj != null)
        {
            m_rangeEffTrans = obj.transform;
            // Parented to the king so it moves with it, at zero local offset and rotation.
            m_rangeEffTrans.SetParent(m_king.trans);
            m_rangeEffTrans.localPosition = Vector3.zero;
            m_rangeEffTrans.localEulerAngles = Vector3.zero;

            // 根据技能配置的范围修改特效
            var slot = m_rangeEffTrans.GetComponent<PrefabSlot>();
            if (m_directRange != 0f)
            {
                // The effect prefab matches a range of 10. Example: range 15 stretches the
                // centre's x scale by 1.5 and pushes the right piece 5 world units forward.
                float rangeLimit = 10f;
                GameObject centerObj = slot.GetObj("center") as GameObject;
                var center = centerObj.transform;
                var scale = center.localScale;
                center.localScale = new Vector3(scale.x * m_directRange / rangeLimit, scale.y, scale.z);
                GameObject rightObj = slot.GetObj("right") as GameObject;
                var right = rightObj.transform;
                // Dividing by the lossy z scale turns the world-length difference into local
                // units.
                right.localPosition += new Vector3(0, 0, (m_directRange - rangeLimit) / m_rangeEffTrans.transform.lossyScale.z);
            }
        }
    }
}
