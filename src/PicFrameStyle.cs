/*
 * Plain data holder for an icon background sprite, a text background sprite and their colors.
 */
using UnityEngine;

public class PicFrameStyle
{
    public string iconBgSpr;
    public string textBgSpr;
    public Color textBgColor;
    public Color textEffectColor;
}
