using UnityEngine;

public class BFFishUICtrler
{
    /// <summary>
    /// Set in InitStart and read every frame by UpdatePivotPos for the fish's current move
    /// position.
    /// </summary>
    protected IBFFish m_itf;
    protected PrefabSlot m_uiSlot;
    /// <summary>
    /// Null until the root getter is first read; Update and Destroy check it instead of reading
    /// root.
    /// </summary>
    protected Transform m_root;
    /// <summary>
    /// Assigned in CreateRootPanel; UpdatePivotPos converts NGUI world points into this panel's
    /// local space.
    /// </summary>
    protected Transform m_parentPanel;
    protected Transform m_fishUiHips;
    protected Transform m_dialogueUIHips;
    /// <summary>
    /// Offset from the fish's transform to its "UI" child, captured once in InitStart and added to
    /// the live move position each frame, so later changes of that child's offset are not followed.
    /// </summary>
    protected Vector3 m_hipsOffsetPos;
    protected Transform m_uiObjTrans;
    /// <summary>
    /// Layer of the instantiated prefab at creation time, reapplied by ResetLayer.
    /// </summary>
    protected int m_layer;
    protected UIWidget m_widget;
    protected BFFishScoreView m_scoreView;
    protected BFFishHpView m_hpView;
    protected BFFishExpView m_expView;
    protected BFFishAtrUpView m_atrUpView;
    protected BFPassiveSkillSelectView m_skillSelectView;

    /// <summary>
    /// Lazily creates the root and caches its UIWidget for SetAlpha, then anchors it once; any
    /// read, including SetActive's, creates it.
    /// </summary>
    public Transform root
    {
        get
        {
            if (m_root == null)
            {
                m_root = CreateRootPanel();
                if (m_root != null)
                {
                    m_widget = m_root.GetComponent<UIWidget>();
                    UpdatePivotPos();
                }
            }
            return m_root;
        }
    }
    public Transform dialogueUIHips { get { return m_dialogueUIHips; } }
    public PrefabSlot uiSlot { get { return m_uiSlot; } }

    /// <summary>
    /// Returns with no UI when the hips have no "UI" child. King fish and neutral monsters get
    /// prefab 35019 with an HP bar; the local player's own follow fish get prefab 35229 with level
    /// markers; any other entity gets nothing here.
    /// </summary>
    public void InitStart(IBFFish itf)
    {
        m_itf = itf;
        m_fishUiHips = itf.hips.FindChild("UI");
        if (m_fishUiHips == null)
            return;

        bool isKingFish = BFCommon.IsKingFish(itf.type);
        bool isNeutralMonster = itf.type == BFEntityType.NeutralMonster;
        if (isKingFish || isNeutralMonster)
        {
            // Must be set before root is first read below, because the getter's UpdatePivotPos
            // uses this offset.
            m_hipsOffsetPos = m_fishUiHips.position - m_itf.trans.position;
            Vector3 posInScene = m_hipsOffsetPos + m_itf.moveNow.pos;
            // The absolute x of the world scale serves as the uniform fish scale, so mirroring
            // does not flip the placement.
            float fishScale = Mathf.Abs(m_fishUiHips.lossyScale.x);

            GameObject uiObj = NGUIUtil.InstantiateUI(35019, root.gameObject, Vector3.zero, Vector3.zero, Vector3.one);
            PrefabSlot uiSlot = uiObj.GetComponent<PrefabSlot>();

            m_uiObjTrans = uiObj.transform;
            m_layer = uiObj.layer;
            m_uiSlot = uiSlot;

            // head_top's local position, scaled by the fish and projected onto the plane, becomes
            // the UI object's offset inside the root, putting it above the head.
            GameObject nTop = NGUIUtil.FindGameObject(m_fishUiHips.gameObject, "head_top", false);
            Vector2 planePos = BFCommon.WorldPosToPlanePos(nTop.transform.localPosition * fishScale);
            var nguiTopPos = BFCommon.WorldSizeToNGUISize(planePos);
            m_uiObjTrans.localPosition = nguiTopPos;

            // Re-anchors the root even when it already existed, where the getter would not have
            // done so.
            UpdatePivotPos();

            UISlider sliderHp = uiSlot.GetObj<UISlider>("hpSlider");
            GameObject goHpGezi = uiSlot.GetObj("hp_gezi") as GameObject;
            m_hpView = new BFFishHpView(sliderHp, goHpGezi, m_itf.hp);
            m_hpView.SetProgress(1f);
            // Local team gets one fixed color and everyone else pure red; the same color tints the
            // experience bar background.
            Color fishColor = BFCommon.IsPlayerSelfTeam(m_itf.teamId) ? new Color(0, 0.874509823f, 1f, 1f) : new Color(1f, 0f, 0f, 1f);
            sliderHp.foregroundWidget.color = fishColor;

            if (isKingFish)
            {
                // Attribute and skill-select views exist only on the local player's own king fish.
                if(m_itf.isPlayerSelf)
                {
                    CreateAtrUpView(uiSlot);
                    CreateSkillSelectView(uiSlot);
                }

                // Nick, gender, city and designation need the player record; the experience view
                // and dialogue anchor are built either way.
                BFPlayer ply = BFLogicMgr.instance.playCtrler.GetPlayer(itf as BFKingFish);
                if (ply != null)
                {
                    var playerInfo = ply.info;
                    UILabel nickLabel = uiSlot.GetObj<UILabel>("nick");
                    nickLabel.text = playerInfo.nickName;
                    // The nick is recolored only for the local user's own player.
                    if (playerInfo.openId == MyInfoMgr.instance.openId)
                        nickLabel.color = new Color(0f, 1f, 0.91764706f, 1f);

                    //设置性别
                    UISprite sprGender = uiSlot.GetObj<UISprite>("gender");
                    // Every gender other than Male gets the second sprite.
                    string genderStr = playerInfo.gender == Gender_E.Male ? "icon_sex_male" : "icon_sex_famale";
                    sprGender.spriteName = genderStr;

                    //设置城市
                    UILabel cityLabel = uiSlot.GetObj<UILabel>("city");
                    // Province and city are joined with no separator.
                    cityLabel.text = playerInfo.province + playerInfo.city;

                    CreateDesignation(playerInfo.honorId, itf.isPlayerSelf, posInScene, fishScale, uiObj, itf.trans);
                }
                CreateExpView(uiSlot, fishColor);

                GameObject goDialogue = uiSlot.GetObj("dialogue") as GameObject;
                m_dialogueUIHips = goDialogue.transform;
            }
            else
            {
                // Neutral monsters hide the nick and dialogue, and m_dialogueUIHips stays null for
                // them.
                UILabel lb= uiSlot.GetObj<UILabel>("nick");
                lb.gameObject.SetActive(false);

                GameObject goDialogue = uiSlot.GetObj("dialogue") as GameObject;
                goDialogue.SetActive(false);
            }
        }
        else if (m_itf.isPlayerSelf && m_itf.type == BFEntityType.FollowFish)
        {
            m_hipsOffsetPos = m_fishUiHips.position - m_itf.trans.position;
            Vector3 posInScene = m_hipsOffsetPos + m_itf.moveNow.pos;
            float fishScale = Mathf.Abs(m_fishUiHips.lossyScale.x);

            GameObject uiObj = NGUIUtil.InstantiateUI(35229, root.gameObject, Vector3.zero, Vector3.zero, Vector3.one);
            PrefabSlot uiSlot = uiObj.GetComponent<PrefabSlot>();

            m_uiObjTrans = uiObj.transform;
            m_layer = uiObj.layer;
            m_uiSlot = uiSlot;

            GameObject nTop = NGUIUtil.FindGameObject(m_fishUiHips.gameObject, "head_top", false);
            Vector2 planePos = BFCommon.WorldPosToPlanePos(nTop.transform.localPosition * fishScale);
            var nguiTopPos = BFCommon.WorldSizeToNGUISize(planePos);
            m_uiObjTrans.localPosition = nguiTopPos;

            UpdatePivotPos();

            // Shows only the marker matching the fish's current level.
            UpdateFollowFishLevel();
        }
        
    }
    void CreateExpView(PrefabSlot uiSlot, Color color)
    {
        GameObject goExpConatiner = uiSlot.GetObj("expContainer") as GameObject;
        goExpConatiner.SetActive(true);
        UISlider sliderExp = uiSlot.GetObj<UISlider>("expSlider");
        UILabel levelLabel = uiSlot.GetObj<UILabel>("levelLabel");
        UISprite expColorBg = uiSlot.GetObj<UISprite>("expColorBg");

        expColorBg.color = color;
        m_expView = new BFFishExpView(sliderExp, levelLabel);
    }
    void CreateAtrUpView(PrefabSlot uiSlot)
    {
        UIWidget widgetAtr = uiSlot.GetObj<UIWidget>("atr");
        widgetAtr.gameObject.SetActive(true);
        UILabel labAtrType = uiSlot.GetObj<UILabel>("atr_type");
        UILabel labAtrValue = uiSlot.GetObj<UILabel>("atr_value");
        m_atrUpView = new BFFishAtrUpView(widgetAtr, labAtrType, labAtrValue);
    }
    void CreateSkillSelectView(PrefabSlot uiSlot)
    {
        UIWidget widgetSkill = uiSlot.GetObj<UIWidget>("skill");
        widgetSkill.gameObject.SetActive(true);

        m_skillSelectView = new BFPassiveSkillSelectView(widgetSkill, widgetSkill.GetComponentsInChildren<PrefabSlot>());
    }
    /// <summary>
    /// Returns at once for honor_id zero or below, and logs an error when the play controller,
    /// local player or its king fish is missing.
    /// </summary>
    void CreateDesignation(int honor_id, bool isPlayerSelf, Vector3 pos, float fishScale, GameObject parent, Transform fish_tran)
    {
        if (honor_id <= 0)
            return;

        var playerCtrler = BFLogicMgr.instance.playCtrler;
        if(playerCtrler == null || playerCtrler.localPlayer == null || playerCtrler.localPlayer.kingFish == null)
        {
            GameLogger.LogError("空的localPlayer");
            return;
        }

        Transform kingFishTrans = playerCtrler.localPlayer.kingFish.trans;
        if (kingFishTrans == null)
        {
            return;
        }
    }

    /// <summary>
    /// Does nothing before the root exists; re-anchoring runs only while the root has children,
    /// such as the instantiated prefab.
    /// </summary>
    public void Update()
    {
        if (m_root == null)
            return;

        if(m_root.childCount > 0)
        {
            UpdatePivotPos();
        }
        if(m_hpView != null)
        {
            m_hpView.Update();
        }
        if (m_expView != null)
        {
            m_expView.Update();
        }
        if (m_atrUpView != null)
        {
            m_atrUpView.Update();
        }
        if (m_skillSelectView != null)
        {
            m_skillSelectView.Update();
        }
    }

    /// <summary>
    /// Destroying the root also removes the prefab beneath it; the two views are nulled so a
    /// repeated call skips them.
    /// </summary>
    public void Destroy()
    {
        if (m_root != null)
        {
            GameObject.Destroy(m_root.gameObject);
        }
        if(m_atrUpView != null)
        {
            m_atrUpView.Destroy();
            m_atrUpView = null;
        }
        if (m_skillSelectView != null)
        {
            m_skillSelectView.Destroy();
            m_skillSelectView = null;
        }
    }

    /// <summary>
    /// Skips when the fish has no UI hips or the game camera is missing; otherwise maps move
    /// position plus hips offset through the game camera to the screen, then through the NGUI
    /// camera into the parent panel.
    /// </summary>
    void UpdatePivotPos()
    {
        if (m_fishUiHips == null)
        {
            return;
        }

        if (BFCommon.cam == null)
        {
            return;
        }

        //血条始终在钳子上方
        Vector3 uiPosInScene = m_hipsOffsetPos + m_itf.moveNow.pos;
        Vector3 ngunPostoPoint = ScenePosToUIPos(uiPosInScene);

        m_root.localPosition = m_parentPanel.InverseTransformPoint(ngunPostoPoint);
    }

    Vector3 ScenePosToUIPos(Vector3 pos)
    {
        Vector3 wrdPos = BFCommon.cam.WorldToScreenPoint(pos);
        // Screen depth is dropped to 0, so only screen x and y carry over into NGUI space.
        return GlobalObjs.s_nguiCam.ScreenToWorldPoint(new Vector3(wrdPos.x, wrdPos.y, 0));
    }

    /// <summary>
    /// Treats every slot item as a GameObject named by a level number; e.g. at level 3 only item
    /// "3" stays active, and with no match all are hidden.
    /// </summary>
    void UpdateFollowFishLevel()
    {
        if (m_itf == null || m_uiSlot == null || m_itf.type != BFEntityType.FollowFish)
            return;

        var objName = m_itf.level.ToString();

        for (int i = 0; i < m_uiSlot.items.Length; i++)
        {
            var item = m_uiSlot.items[i];
            var go = item.obj as GameObject;
            go.SetActive(item.name == objName);
        }
    }

    /// <summary>
    /// Sets m_parentPanel as a side effect, which UpdatePivotPos relies on.
    /// </summary>
    Transform CreateRootPanel()
    {
        m_parentPanel = GlobalObjs.s_gamePanel.transform;
        var go = CommonUi.CreateWidget(m_parentPanel.gameObject, "fishUI", Vector3.zero);
        return go.transform;
    }

    /// <summary>
    /// The max is checked first so the ratio matches it; e.g. 30 of 120 lerps the bar toward 0.25.
    /// </summary>
    public void UpdateHpView(int value, int valueMax)
    {
        if(m_hpView != null)
        {
            m_hpView.CheckIfHpMaxChanged(valueMax);
            m_hpView.LerpProgress((float)value / valueMax);
        }
    }

    public void UpdateExpView(int value)
    {
        if (m_expView != null)
        {
            m_expView.UpdateExp(value);
        }
    }

    /// <summary>
    /// Follow fish markers are refreshed even without an experience view; UpdateFollowFishLevel
    /// itself returns unless this is a follow fish with a slot.
    /// </summary>
    public void UpdateLevelView(int value)
    {
        if (m_expView != null)
        {
            m_expView.UpdateLevel(value);
        }
        UpdateFollowFishLevel();
    }

    public void ShowAtrUpView(int level, int type, int percent)
    {
        if(m_atrUpView != null)
        {
            m_atrUpView.UpdateAtr(level, type, percent);
        }
    }

    public void ShowSkillSelectView(BFSyncData.UnlcokSkill skill)
    {
        m_skillSelectView.Show(skill);
    }

    public void SetActive(bool active)
    {
        if (root.gameObject.activeSelf != active)
        {
            root.gameObject.SetActive(active);
        }
    }

    public void ShowHpSlider()
    {
    }

    /// <summary>
    /// m_widget is the root's widget, so the alpha applies to the whole overhead UI.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        if(m_widget != null)
        {
            m_widget.alpha = alpha;
        }
    }

    public void BringToFront()
    {
        if(m_uiObjTrans != null)
        {
            BFUtil.BringUIToFront(m_uiObjTrans);
        }
    }

    /// <summary>
    /// Reapplies the layer recorded when the prefab was instantiated, through changeAllDescendant.
    /// </summary>
    public void ResetLayer()
    {
        if (m_uiObjTrans != null)
        {
            //恢复图层
            m_uiObjTrans.changeAllDescendant(m_layer);
        }
    }
}
