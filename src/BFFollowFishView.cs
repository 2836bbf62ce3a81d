/*
 * Follower-fish HUD with a count label, its limit, and two gene bars: one toward the next follower
 * and one toward the next follower level. Dispatcher events drive it. Follower births and deaths
 * recount the focused player's followers through the fishNum property, which animates the label
 * and switches bars when the count reaches the limit. Gene updates go to whichever bar is active.
 * The owner must call Update each frame and call OnDestroy to unregister the four handlers.
 */
using UnityEngine;

public class BFFollowFishView
{
    private int m_fishId;
    private int m_fishNum;
    private int m_fishLimit;
    /// <summary>
    /// True once the follower count reaches the limit; gene updates then feed the level-up bar
    /// instead of the next-fish bar.
    /// </summary>
    private bool m_reachLimit;

    private int m_curGene;
    private int m_nextFishGene;
    /// <summary>
    /// Gene needed for the next follower level, read from the fish level config.
    /// </summary>
    private int m_nextLvGene;

    private BFFishGeneView m_nextFishGeneView;
    private BFFishGeneView m_nextLvGeneView;

    private UILabel m_numLbl;
    private UILabel m_numLimitLbl;

    public BFFollowFishView(GameObject parent)
    {
        var slot = parent.GetComponent<PrefabSlot>();
        m_numLbl = slot.GetObj<UILabel>("cur_num");
        m_numLimitLbl = slot.GetObj<UILabel>("num_limit");

        var slider = slot.GetObj<UISlider>("new_fish_progress");
        var particle = slot.GetObj("new_fish_particle") as GameObject;
        m_nextFishGeneView = new BFFishGeneView(slider, particle);

        slider = slot.GetObj<UISlider>("lv_up_progress");
        // The level-up bar gets no particle, so ShowParticle does nothing for it.
        m_nextLvGeneView = new BFFishGeneView(slider, null);

        EventDispatcher.instance.Regist("BF_FOCUSED_PLAYER_CHANGE", OnFocusedPlayerChange);
        EventDispatcher.instance.Regist("BF_ENTITY_EVENT", OnFishNumChange);
        EventDispatcher.instance.Regist("ON_PLAYER_GENE_UPDATE", OnGeneChange);
        EventDispatcher.instance.Regist("ON_FOLLOW_FISH_LEVEL_UP", OnLevelUp);

        InitFishNumAndLimit();
        InitFishGene();
        // The setter only redraws the label on a change, so a starting count of 0 would otherwise
        // leave the label unset.
        UpdateNumLbl();
    }

    public void Update()
    {
        m_nextFishGeneView.Update();
        m_nextLvGeneView.Update();
    }

    public void OnDestroy()
    {
        EventDispatcher.instance.UnRegist("BF_FOCUSED_PLAYER_CHANGE", OnFocusedPlayerChange);
        EventDispatcher.instance.UnRegist("BF_ENTITY_EVENT", OnFishNumChange);
        EventDispatcher.instance.UnRegist("ON_PLAYER_GENE_UPDATE", OnGeneChange);
        EventDispatcher.instance.UnRegist("ON_FOLLOW_FISH_LEVEL_UP", OnLevelUp);
    }

    private void InitFishNumAndLimit()
    {
        // The count uses the focused player, while the gene configs come from the local player.
        var king = BFLogicMgr.instance.playCtrler.focusedPlayer.kingFish;
        int num = 0;
        var groups = king.groups;
        // A null group list counts as zero followers.
        if (groups != null)
        {
            for (int i = 0, max = groups.Count; i < max; i++)
            {
                var fishes = groups[i].followFishes;
                if (fishes != null)
                {
                    num += fishes.Count;
                }
            }
        }
        m_fishLimit = king.cfg.followFishNum;
        fishNum = num;

        // The limit is drawn as "/N" beside the count.
        m_numLimitLbl.text = string.Format("/{0}", m_fishLimit);
    }

    private void InitFishGene()
    {
        var cfg = BFLogicMgr.instance.playCtrler.localPlayer.kingFish.cfg;
        m_fishId = cfg.followFishId;

        // Level 1 of the follower's config gives the gene for a new follower, and level 2 gives
        // the gene for the next level; both bars start at 0.
        var itemCur = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_fishId, 1);
        m_nextFishGene = itemCur.gene;
        m_nextFishGeneView.Init(0, m_nextFishGene);

        itemCur = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_fishId, 2);
        m_nextLvGene = itemCur.gene;
        m_nextLvGeneView.Init(0, m_nextLvGene);
    }

    #region Event Process

    private object OnFocusedPlayerChange(params object[] param)
    {
        // Switching focus recounts followers and reloads both gene targets.
        InitFishNumAndLimit();
        InitFishGene();

        return null;
    }

    private object OnFishNumChange(params object[] param)
    {
        var type = (BFEntityEventType)param[0];
        switch (type)
        {
            case BFEntityEventType.FollowFishBornByFood:
                {
                    var fish = param[1] as BFFollowFish;
                    // Only followers of the focused player affect the count; a newly born fish
                    // also gets the fly-in effect.
                    if (fish != null && fish.isPlayerFocused)
                    {
                        ShowAppearAni(param);
                        UpdateFishNum();
                    }
                }
                break;

            case BFEntityEventType.FollowFishDeadByKilled:
                {
                    var fish = param[1] as BFFollowFish;
                    if (fish != null && fish.isPlayerFocused)
                    {
                        UpdateFishNum();
                    }
                }
                break;

            case BFEntityEventType.PlayerDie:
                {
                    var king = param[1] as BFKingFish;
                    if (king != null && king.isPlayerFocused)
                    {
                        // Setting the count to 0 through the property may already clear the limit;
                        // m_reachLimit is then forced false and both bars are emptied.
                        fishNum = 0;
                        m_reachLimit = false;
                        m_nextFishGeneView.UpdateGene(0);
                        m_nextLvGeneView.UpdateGene(0);
                    }
                }
                break;
        }

        return null;
    }

    private object OnGeneChange(params object[] param)
    {
        int gene = (int)param[0];

        // Repeated gene values are ignored. A new value goes to the next-fish bar below the limit
        // and to the level-up bar at the limit.
        if (m_curGene != gene)
        {
            m_curGene = gene;
            if (!m_reachLimit)
            {
                m_nextFishGeneView.UpdateGene(gene);
            }
            else
            {
                m_nextLvGeneView.UpdateGene(gene);
            }
        }

        return null;
    }

    private object OnLevelUp(params object[] param)
    {
        ShowLevelUpAni(param);
        UpdateNextLvlGene();
        return null;
    }

    private void UpdateNextLvlGene()
    {
        var kingFish = BFLogicMgr.instance.playCtrler.localPlayer.kingFish;
        var groups = kingFish.groups;
        if (groups.Count == 0)
        {
            return;
        }

        // The next-level target follows the lowest level over all groups, e.g. lowest levels 3 and
        // 2 give level 2 and the config for level 3. With no groups the target stays unchanged.
        int lvl = groups[0].GetLowestLevel();
        for (int i = 1, max = groups.Count; i < max; i++)
        {
            var group = groups[i];
            int l = group.GetLowestLevel();
            if (lvl > l)
            {
                lvl = l;
            }
        }

        var cfg = BFCfgMgr.instance.fishLevelCfg.GetCfg(m_fishId, lvl + 1);
        m_nextLvGene = cfg.gene;
        // Only stores the new maximum; the bar uses it at the next gene update.
        m_nextLvGeneView.UpdateValueMax(m_nextLvGene);
    }

    private void UpdateNumLbl()
    {
        m_numLbl.text = m_fishNum.ToString();
    }

    private void TweenScaleLbl()
    {
        // Scales the label up to 1.8 over 0.2 s, writes the new count at the peak, then scales it
        // back.
        TweenScale.Begin(m_numLbl.gameObject, 0.2f, Vector3.one * 1.8f).AddOnFinished(() =>
        {
            UpdateNumLbl();
            TweenScale.Begin(m_numLbl.gameObject, 0.2f, Vector3.one);
        });
    }

    private void UpdateFishNum()
    {
        int v = 0;
        // Recounts the focused player's followers; every group must have a non-null list here.
        var king = BFLogicMgr.instance.playCtrler.focusedPlayer.kingFish;
        var groups = king.groups;
        for (int i = 0, max = groups.Count; i < max; i++)
        {
            var group = groups[i];
            v += group.followFishes.Count;
        }
        fishNum = v;
    }

    private void ShowLevelUpAni(params object[] param)
    {
        // param[1] is expected to be the BFFollowFish that levelled up.
        var fish = param[1] as BFFollowFish;
        fish.LevelUpAni();
    }

    private void ShowAppearAni(params object[] param)
    {
        // The fly-in starts from the next-fish bar, converted from NGUI to world space; the fish's
        // appear animation is sent when it lands.
        Vector3 pos = BFCommon.NGUIPosToWorldPos(m_nextFishGeneView.slider.transform.position);
        var fish = param[1] as BFFollowFish;
        BFParticleFlytoFishAni.Play(35026, pos, fish, () =>
        {
            fish.SendAIEvent(BFEntityEventType.FollowFishAppearAni);
        });
    }
    #endregion

    private int fishNum
    {
        get
        {
            return m_fishNum;
        }
        set
        {
            if (m_fishNum != value)
            {
                // Increases animate the label; decreases update it at once.
                if (value > m_fishNum)
                {
                    m_fishNum = value;
                    TweenScaleLbl();
                }
                else
                {
                    m_fishNum = value;
                    UpdateNumLbl();
                }

                // With a limit of 5, going from 4 to 5 locks the next-fish bar; dropping back to 4
                // unlocks it and empties the level-up bar.
                bool reachLimit = m_fishNum >= m_fishLimit;
                if (m_reachLimit != reachLimit)
                {
                    m_reachLimit = reachLimit;
                    m_nextFishGeneView.UpdateLock(m_reachLimit);
                    if (!m_reachLimit)
                    {
                        m_nextLvGeneView.SetProgress(0);
                    }
                }
            }
        }
    }
}
