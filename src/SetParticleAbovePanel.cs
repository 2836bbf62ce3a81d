/*
 * At start, if target has a UIPanel, passes this object, the panel and renderOffset to
 * UnityUtils.ChangeParticleRenderQueue; otherwise it does nothing.
 */
using UnityEngine;

public class SetParticleAbovePanel : MonoBehaviour
{
    public GameObject target;
    public int renderOffset = 1;

    void Start()
    {
        if (target == null) return;

        UIPanel targetpanel = target.GetComponent<UIPanel>();
        if (targetpanel == null) return;

        UnityUtils.ChangeParticleRenderQueue(gameObject, targetpanel, false, renderOffset);
    }
}
