/*
 * Lets the player pick a camera distance on a slider that maps 0..1 to 40..55, snapping to three
 * stops. The choice is applied only when the component is destroyed. The label text is the shared
 * state: OnDragFinish writes the snapped distance there and UpdateLogicView parses it back, so
 * SetUi must run before destruction.
 */
using UnityEngine;
using LuaFramework;

public class BFCamDistAdjustView : MonoBehaviour
{
    private UISlider m_slider;
    private UILabel m_valueLbl;

    private const float kValueMin = 40.0f;
    private const float kValueRange = 15.0f;

    public void SetUi(UISlider slider, UILabel valueLbl)
    {
        m_slider = slider;
        m_valueLbl = valueLbl;

        float camdist = BFCommon.fishDepthToCam;
        m_valueLbl.text = camdist.ToString();
        // Maps the distance into slider range, e.g. 47.5 gives (47.5 - 40) / 15 = 0.5.
        m_slider.value = (camdist - kValueMin) / kValueRange;
        m_slider.onDragFinished = new UIProgressBar.OnDragFinished(OnDragFinish);
    }

    public void OnDestroy()
    {
        UpdateLogicView();
    }


    private void UpdateLogicView()
    {
        float dist = float.Parse(m_valueLbl.text);
        // The label holds a distance relative to the fish depth, so the fish depth is added before
        // comparing with the stored camera depth.
        dist += BFCommon.fishPosDepth;
        if (BFCommon.cameraPosDepth != dist)
        {
            BFCommon.cameraPosDepth = dist;

            Transform camRoot = GlobalObjs.s_camRoot.transform;
            Vector3 pos = camRoot.position;
            pos.x = dist;
            camRoot.position = pos;

            // Border bounds are recomputed after the camera moves, then every border view in the
            // game panel resizes its sprite to match.
            BFLogicMgr.instance.camCtrler.CalculateBoarder();
            var borders = GlobalObjs.s_gamePanel.GetComponentsInChildren<BFBorderView>();
            for(int i = 0, max = borders.Length; i < max; i++)
            {
                borders[i].UpdateSpriteSize();
            }


            var param = new SpObject(SpObject.ArgType.Table, "cmd", string.Empty);
            ClientNet.instance.Send("gm", param);
            Util.DumpObject(param);

            GameLogger.LogYellow("UpdateCamDist -- " + dist);
        }
    }

    private void OnDragFinish()
    {
        float value = m_slider.value;
        // Snaps to thirds: 0.7 becomes 1 (55), 0.4 becomes 0.5 (47.5) and 0.2 becomes 0 (40).
        if (value > 0.666f)
        {
            value = 1;
        }
        else if (value > 0.333f)
        {
            value = 0.5f;
        }
        else
        {
            value = 0;
        }

        m_slider.value = value;
        float dist = kValueMin + m_slider.value * kValueRange;
        // Truncates toward zero at three decimals, e.g. 47.51239 becomes 47.512.
        dist = (int)(dist * 1000) * 0.001f;
        m_valueLbl.text = dist.ToString();
    }
}
