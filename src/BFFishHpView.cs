/*
 * HP bar that draws a divider for each block of BFParamCfg.HpPerSegment health along the slider.
 * Dividers are clones of a hidden template placed under the same parent. They are rebuilt only
 * when the maximum changes.
 */
using UnityEngine;
using System;

public class BFFishHpView :
    BFSliderView
{
    GameObject m_segmentPrefab;
    GameObject[] m_segmentObjs;
    int m_hpMax;

    float m_sliderLenth;

    const float k_leftOffset = 6.0f;

    public BFFishHpView(UISlider slider, GameObject segment, int hp) :
        base(slider)
    {
        m_segmentPrefab = segment;
        m_segmentPrefab.SetActive(false);

        // The usable length skips a left margin of 6 units, which is added back to each divider
        // position.
        m_sliderLenth = slider.foregroundWidget.width - k_leftOffset;
        CheckIfHpMaxChanged(hp);
    }

    public void CheckIfHpMaxChanged(int hpMax)
    {
        if (m_hpMax != hpMax)
        {
            m_hpMax = hpMax;
            CreateSegments();
        }
    }

    void CreateSegments()
    {
        // A non-positive maximum returns early and keeps any existing dividers.
        if (m_hpMax <= 0)
        {
            return;
        }
        if (m_segmentObjs != null)
        {
            for (int i = 0, len = m_segmentObjs.Length; i < len; i++)
            {
                UnityEngine.Object.Destroy(m_segmentObjs[i]);
            }
        }

        int posNum = m_hpMax / BFParamCfg.HpPerSegment;
        if (m_hpMax % BFParamCfg.HpPerSegment == 0)
        {
            // No divider sits at the bar's right end: with 100 per segment, 250 gives 2 dividers
            // and 300 gives 3 - 1 = 2.
            posNum -= 1;
        }
        m_segmentObjs = new GameObject[posNum];
        // Spacing per segment, e.g. a length of 200 and a max of 250 give 200 / 250 * 100 = 80
        // units.
        float offset = m_sliderLenth / m_hpMax * BFParamCfg.HpPerSegment;
        for (int i = 0; i < posNum; i++)
        {
            var go = UnityEngine.Object.Instantiate(m_segmentPrefab) as GameObject;
            go.SetActive(true);

            Transform trans = go.transform;
            trans.parent = m_segmentPrefab.transform.parent;
            trans.localEulerAngles = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.localPosition = new Vector3((i + 1) * offset + k_leftOffset, 0, 0);

            m_segmentObjs[i] = go;
        }
    }
}
