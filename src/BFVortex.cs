/*
 * Static vortex entity. Init takes its radius from the config and starts an endless rotation of
 * the first child, 1.2 s per turn. It also grows the object from zero to its original scale times
 * radius over 0.5 s. Die broadcasts BF_VORTEX_DISAPPEAR first. It then shrinks the vortex to zero
 * over 0.5 s before destroying it, or destroys it at once when the object is inactive.
 */
using UnityEngine;

public class BFVortex : BFStatic
{
    private const float ROTATE_DURATION_ONE_CIRCLE = 1.2f;
    private BFNeutralUnitItemCfg m_cfg;
    private Vector3 m_originScale;

    public BFVortex(Transform trans, int tagId, int subId) : base(trans, tagId, subId)
    {
        m_type = BFEntityType.Vortex;
        // The scale is captured at construction, so the appear tween always targets the original
        // scale times radius.
        m_originScale = m_trans.localScale;
    }

    public void Init(BFNeutralUnitItemCfg cfg)
    {
        m_cfg = cfg;
        m_radius = cfg.radius;
        PlayRotationAni();
        PlayAppearAni();
    }

    public void Die()
    {
        EventDispatcher.instance.DispatchEvent("BF_VORTEX_DISAPPEAR", this);
        // An inactive object would not run the tween, so its finish callback could not destroy the
        // entity.
        if (m_objActiveState)
        {
            PlayDisappearAni(DetroySelf);
        }
        else
        {
            DetroySelf();
        }
    }

    private void DetroySelf()
    {
        BFLogicMgr.instance.world.DestroyEntiry(this);
    }

    private void PlayRotationAni()
    {
        if (m_trans.childCount > 0)
        {
            GameObject go = m_trans.GetChild(0).gameObject;
            // The child spins a full 360 degrees about the x axis per cycle.
            NGUIUtil.LoopRotate(go, new Vector3(360f, 0f, 0f), new Vector3(0f, 0f, 0f), ROTATE_DURATION_ONE_CIRCLE);
        }
    }

    private void PlayAppearAni()
    {
        m_trans.localScale = Vector3.zero;
        TweenScale ts = TweenScale.Begin(m_trans.gameObject, 0.5f, m_originScale * m_radius);
        ts.method = UITweener.Method.EaseIn;
    }

    private void PlayDisappearAni(System.Action onFinish)
    {
        TweenScale ts = TweenScale.Begin(m_trans.gameObject, 0.5f, Vector3.zero);
        ts.method = UITweener.Method.EaseOut;
        ts.SetOnFinished(() => { onFinish(); });
    }
}
