/*
 * Extends the UIButton base so that press and click events reach assignable delegates, which
 * receive the button's cached GameObject, and so that clicks play a sound. OnClick drops the click
 * while more than one touch is raycasting; otherwise it runs the base click, then onBtnClick, then
 * the click audio, in that order. The static PlayButtonAudio maps each audio type to a sound file
 * and can be called without a button instance.
 */
using UnityEngine;
using System;
//增强型按钮，支持点击、按压回调及按钮音效
public class UIButtonEx : UIButton
{
    //可以通过挂在button组件后方的回调事件赋值
    public Action<GameObject> onBtnClick;//点击回调事件方法  

    public Action<GameObject, bool, Vector2> onBtnPress;//按压回调事件方法  
   
    /// <summary>
    /// Set in Awake and passed to both delegates as the sender.
    /// </summary>
    protected GameObject m_gameObject;

    public BtnAudioType audioType = BtnAudioType.Btn_Audio_Normal;
    protected void Awake()
    {
        m_gameObject = gameObject;
    }
    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (onBtnPress != null)
        {
            // Called on both press and release, with isPressed telling them apart and the mouse
            // position in screen pixels.
            onBtnPress(m_gameObject, isPressed, Input.mousePosition);
        }
    }
   
    protected override void OnClick()
    {

        //我们屏蔽了多按钮触控，所以会出现两个按钮同时按下的情况时，只有第一个有效。
        if (UICamera.touchCountRaycast > 1)
        {
            // Returning here skips the base click, the delegate and the sound.
            return;
        }
        base.OnClick();
        if (onBtnClick != null)
        {
            onBtnClick(m_gameObject);
        }
        PlayClickAudio();
    }

    void PlayClickAudio()
    {
        // Only Btn_Audio_Normal plays a sound here, so any other audioType leaves the click
        // silent.
        switch (audioType)
        {
            case BtnAudioType.Btn_Audio_Normal:
                //播放默认声音 
                AudioManager.instance.Play("button.ogg");
                break;
        }
    }
    public static void PlayButtonAudio(BtnAudioType btnAudioType)
    {
        switch (btnAudioType)
        {
            // Btn_Audio_None, and any type not listed, plays nothing; Normal, In and Tab share one
            // file.
            case BtnAudioType.Btn_Audio_None:
                break;
            case BtnAudioType.Btn_Audio_Normal:
                //播放默认声音
                AudioManager.instance.Play("sfx_ui_button_in.ogg");
                break;
            case BtnAudioType.Btn_Audio_In:
                //进入的声音
                AudioManager.instance.Play("sfx_ui_button_in.ogg");
                break;
            case BtnAudioType.Btn_Audio_PopupWnd:
                //面板弹出的声音
                AudioManager.instance.Play("sfx_ui_button_CPM.ogg");
                break;
            case BtnAudioType.Btn_Audio_Out:
                //关闭窗口的声音
                AudioManager.instance.Play("sfx_ui_button_out.ogg");
                break;
            case BtnAudioType.Btn_Audio_Award:
                //领奖的声音
                AudioManager.instance.Play("sfx_ui_button_inn_half.ogg");
                break;
            case BtnAudioType.Btn_Audio_Tab:
                AudioManager.instance.Play("sfx_ui_button_in.ogg");
                break;
            case BtnAudioType.Btn_Audio_SuccessTip:
                AudioManager.instance.Play("sfx_ui_button_success.ogg");
                break;
            case BtnAudioType.Btn_Audio_ErrorTip:
                AudioManager.instance.Play("sfx_ui_button_wrong.ogg");
                break;
        }
    }
}
