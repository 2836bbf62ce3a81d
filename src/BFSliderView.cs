/*
 * Draws the progress value of BFProgressView onto an NGUI slider.
 */
using UnityEngine;

public class BFSliderView : BFProgressView
{
    public UISlider slider;

    public BFSliderView(UISlider slider)
    {
        this.slider = slider;
    }

    protected override void UpdateProgressView()
    {
        slider.value = m_progressNow;
    }
}
