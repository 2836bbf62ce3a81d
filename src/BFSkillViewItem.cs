/*
 * Drives one skill button. Init stores the skill data, caches the local player's king and copies
 * the charge count and refill time; InitUI then binds the prefab slot widgets and draws the charge
 * separators. Each frame OnUpdate follows the skill's totalTimes and timesLeft: each spent charge
 * it sees removes one segment of the fill sprite, the sprite refills at one segment per m_fillCd
 * seconds, and the separators are rebuilt when the total changes. A release shorter than
 * kTipsAppearDelay on a ready skill requests the skill and plays its sound; subclasses override
 * InitUI, OnBtnPress, ReqSkill and OnUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFSkillViewItem : MonoBehaviour
{
    //--------------------------------------------
    // protected member
    //--------------------------------------------
    protected BFKingFish m_king;                    // 技能属于谁
    protected CSkill.SkillData m_skillData;
    protected int m_totalNums;                      // 总次数
    protected float m_fillCd;                       // 回复cd
    protected int m_numsLeft;                       // 次数剩余
    protected bool m_btnPressed;                    // 按钮按下
    protected float m_btnPressedTime;               // 按下的时间
    protected float m_fillAmountPerTimes;           // 每一条的变化程度

    // 资源
    protected PrefabSlot m_slot;
    protected UIButtonEx m_btn;
    protected UISprite m_icon;                      // 技能图标
    protected UISprite m_iconGrey;                  // 技能变灰
    protected UILabel m_nameLbl;                    // 技能名

    // 技能cd
    protected GameObject m_fillParticle;            // 填充特效
    protected UISprite m_numsPercent;               // 次数百分比
    protected GameObject m_segmentItem;             // 用来显示分割符
    protected List<GameObject> m_segmentList = new List<GameObject>();  // 生成的分割符
    /// <summary>
    /// Used both as the delay before press tips appear and as the cutoff between a tap that fires
    /// and a hold that only shows tips.
    /// </summary>
    protected float kTipsAppearDelay = 0.5f;

    //------------------------------------------
    // public member
    //------------------------------------------
    public void Init(CSkill.SkillData skillData)
    {
        m_skillData = skillData;
        // Requires a local player to exist when Init runs.
        m_king = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
        m_fillCd = m_skillData.info.fillCd;
        m_totalNums = m_skillData.info.fillNum;
        m_numsLeft = m_totalNums;
        // Example: 3 charges give 0.333 per segment; with 0 charges the float division gives
        // infinity instead of throwing.
        m_fillAmountPerTimes = 1f / m_totalNums;
        InitUI();
    }

    //----------------------------------------------
    // protected member
    //----------------------------------------------
    protected virtual void InitUI()
    {
        m_slot = gameObject.GetComponent<PrefabSlot>();
        m_icon = m_slot.GetObj<UISprite>("icon");
        m_icon.gameObject.SetActive(true);
        m_icon.spriteName = m_skillData.info.spriteName;
        m_iconGrey = m_slot.GetObj<UISprite>("icon_grey");
        m_iconGrey.spriteName = m_skillData.info.spriteName;
        m_numsPercent = m_slot.GetObj<UISprite>("fill_num");
        m_numsPercent.fillAmount = 1f;
        m_nameLbl = m_slot.GetObj<UILabel>("name");
        m_nameLbl.text = m_skillData.info.name;
        m_fillParticle = m_slot.GetObj("fill_particle") as GameObject;
        m_segmentItem = m_slot.GetObj("segment") as GameObject;
        m_segmentItem.SetActive(false);

        // 技能按钮
        m_btn = m_slot.GetObj<UIButtonEx>("btn");
        m_btn.audioType = BtnAudioType.Btn_Audio_None;
        m_btn.onBtnPress = OnBtnPress;

        string desc = m_skillData.GetDesc();
        if (!string.IsNullOrEmpty(desc))
        {
            // Tips are added only when the skill has a description.
            LuaCall.CallFunc("LuaCommonUi.AddPressTips", gameObject, string.Empty, desc, kTipsAppearDelay);
        }
        CreateSegments();
    }

    // 默认按钮按压检测
    protected virtual void OnBtnPress(GameObject target, bool isPressed, Vector2 pos)
    {
        // A press resets the hold timer, and OnUpdate advances it while held. Example: release
        // after 0.3 s on a ready skill fires; release after 0.7 s does nothing.
        m_btnPressed = isPressed;
        if (isPressed)
        {
            m_btnPressedTime = 0f;
        }
        else if (m_btnPressedTime < kTipsAppearDelay && m_skillData.IsTrigger())
        {
            ReqSkill();
            PlayAudio();
        }
    }

    protected virtual void ReqSkill()
    {
        m_skillData.TriggerSkill();
    }

    protected virtual void PlayAudio()
    {
        if (!string.IsNullOrEmpty(m_skillData.info.audio))
        {
            AudioManager.instance.Play(m_skillData.info.audio);
        }
    }

    //----------------------------------------------
    // private member
    //----------------------------------------------
    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
        if (m_skillData == null)
            return;

        // 次数改变
        int totalNum = m_skillData.totalTimes;
        // A new total changes the segment size and the separator layout.
        if (m_totalNums != totalNum)
        {
            m_totalNums = totalNum;
            m_fillAmountPerTimes = 1f / m_totalNums;
            CreateSegments();
        }

        // 剩余次数改变
        int timesLeft = m_skillData.timesLeft;
        if (m_numsLeft != timesLeft)
        {
            // Removes exactly one segment per change it sees, however large the drop.
            if (timesLeft < m_numsLeft)
            {
                m_numsPercent.fillAmount -= m_fillAmountPerTimes;
            }
            else if (timesLeft == m_skillData.totalTimes)
            {
                // 满一条
                ShowFillParticle();
            }
            // Recorded for every change, so a rise short of full only updates the count.
            m_numsLeft = timesLeft;
        }

        // Example: fillCd 3 and 3 charges give 0.111 of fill per second, one segment per 3 s; Min
        // clamps the fill at 1.
        if (m_numsPercent.fillAmount < 1)
        {
            float amount = m_numsPercent.fillAmount;
            amount = Mathf.Min(amount + Time.deltaTime * m_fillAmountPerTimes / m_fillCd, 1f);
            m_numsPercent.fillAmount = amount;
        }

        if (m_btnPressed)
        {
            m_btnPressedTime += Time.deltaTime;
        }
    }

    protected virtual void OnDestroy() { }

    /// <summary>
    /// One charge or fewer gets no separators, and this early return leaves any earlier separators
    /// in place.
    /// </summary>
    protected void CreateSegments()
    {
        if (m_totalNums <= 1)
            return;
        if (m_segmentItem == null)
            return;

        foreach (var item in m_segmentList)
        {
            Destroy(item);
        }
        // Example: 4 charges give 90° per separator, placed at 90, 180, 270 and 360 degrees.
        var per = 360f / m_totalNums;
        for (int i = 0; i < m_totalNums; i++)
        {
            var item = GameObject.Instantiate(m_segmentItem) as GameObject;
            item.SetActive(true);
            Transform trans = item.transform;
            // Sharing the template's parent and a zero local position makes every separator rotate
            // about the same centre.
            trans.parent = m_segmentItem.transform.parent;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.localEulerAngles = new Vector3(0, 0, (i + 1) * per);
            m_segmentList.Add(item);
        }
    }

    protected void ShowFillParticle()
    {
        if (m_fillParticle != null)
        {
            // Turning the object off and then on restarts the effect even if it is still playing.
            m_fillParticle.SetActive(false);
            m_fillParticle.SetActive(true);
        }
    }
}
