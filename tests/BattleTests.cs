using UnityEngine;
using Xunit;
using static Game.Tests.Sp;
using static Game.Tests.Room;

namespace Game.Tests
{
    /// <summary>A battle entered from the program's start, in this process. The game's singletons live as long
    /// as the process, so these run in a test process of their own (README, .ci/run).</summary>
    public class BattleTests : ServerTest
    {
        public BattleTests() : base(7788) { m_server.StartUpdate(7789, 7790); }

        /// <summary>Follows a bullet until it is gone; true when it ended on the fish.</summary>
        private bool Flies(Component bullet, BFFish fish)
        {
            var last = bullet.transform.position;
            RunUntil(() => { if (bullet == null) return true; last = bullet.transform.position; return false; }, 3f);
            return bullet == null && (BFCommon.WorldPosToPlanePos(last) - fish.planePos).magnitude < 2f;
        }

        /// <summary>A finger put down at a place on the screen and lifted in the next frame.</summary>
        private static void Tap(Vector2 at)
        {
            Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Began });
            RunUntil(() => true);
            Input.SetTouches(new Touch { fingerId = 1, position = at, phase = TouchPhase.Ended });
            RunUntil(() => true);
            Input.SetTouches();
        }

        private static BFKingFish LocalKing()
        {
            var ctrler = BFLogicMgr.instance.playCtrler;
            return ctrler == null || ctrler.localPlayer == null ? null : ctrler.localPlayer.kingFish;
        }

        [Fact]
        public void ABattleEnteredFromTheStartPlaysThroughItsEntitiesSkillsAiAndViewsAndLeavesTheRoom()
        {
            // A device on which the game has not run before.
            Scene.NewDevice();
            GamePlayer.Scene.Load();
            Assert.True(RunUntil(() => LocalKing() != null && GlobalObjs.s_curMainPanel != null, 20f), string.Join("\n", Log));
            var king = LocalKing();
            // Auto fight stays locked for a new player's first 30 minutes: the lock shows the time left,
            // and its button asks the room for nothing.
            var autoFight = GlobalObjs.s_curMainPanel.transform.Find("autoFigh");
            Assert.True(autoFight.Find("lock_obj").gameObject.activeSelf);
            Assert.StartsWith("29:5", autoFight.Find("lock_obj/timer").GetComponent<UILabel>().text);
            UICamera.Click(autoFight.Find("btn_on").gameObject);
            Assert.False(RunUntil(() => king.isAutoFight, 0.5f));
            // The room's first frame brings the food of the food table, in a row to the king's right.
            Assert.True(RunUntil(() => BFLogicMgr.instance.world.GetEntityList().Exists(e => e.type == BFEntityType.FishFood), 3f));

            // With the king comes its school: a follow group holding one follow fish, which the group's AI
            // (ai.bundle/group) now and then sets wandering inside the group.
            Assert.True(RunUntil(() => king.groups.Count == 1 && king.groups[0].followFishes.Count == 1));
            var school = king.groups[0];
            Assert.True(RunUntil(() => school.followFishes[0].moveCtrler.curMove is BFMoveFishWander, 3f));

            // Another player's king comes in a room frame, and the room's moves drive it (ServerDrive).
            Arrives(900, BFEntityType.KingFish, 900, new Vector2(14, 0), "playerinfo", T("openid", "other", "nickname", "other", "color_id", 1));
            BFKingFish other = null;
            Assert.True(RunUntil(() => (other = BFLogicMgr.instance.world.GetEntity(900) as BFKingFish) != null));
            Assert.IsType<BFMoveServerDrive>(other.moveCtrler.curMove);
            // It starts eating where its path crosses the food row (x = 10), as the food's collider meets it.
            var states = new System.Collections.Generic.List<string>();
            for (float x = 14; x >= 10.35f; x -= 0.4f)
            {
                Jump(900, new Vector2(x, 0));
                RunUntil(() => false, 0.1f);
                states.Add(other.aniCtrler.curStateName);
            }
            Assert.True(Mathf.Abs(other.planePos.x - 10.4f) < 0.5f, "other at " + other.planePos);
            Assert.Equal("Idle", states[0]);
            Assert.Contains("EatStart", states);
            // Then the room puts it within the king's reach.
            Jump(900, new Vector2(6, 3));
            Assert.True(RunUntil(() => (other.planePos - new Vector2(6, 3)).magnitude < 0.1f));

            // Hit by the other king (the room's AttHit), the king's school chases it and throws its boomerang
            // (FarAttCycle), which flies out, comes back to the school, and hits the other king.
            ProtocolProcessor.Dispatch(Frame("attacks", A(T("refid", 5000, "skill_id", 1, "action_id", 1, "attacker_refid", 900,
                "attacked_refid", king.tagId, "status", (int)BFFishState.AttHit, "trigger_type", 1))));
            Assert.True(RunUntil(() => school.moveCtrler.curMove is BFMoveChase));
            Assert.True(RunUntil(() => Object.FindObjectOfType<BFLocalBulletCycle>() != null));
            Assert.True(RunUntil(() => other.fightCtrler.tagAttackMe == school.tagId, 3f));

            // The king's skills from its config are on the main panel's buttons. The shot fires at the
            // fish that its search circle found, and the bullet ends on the other king; the room's start of
            // the skill spends a charge, its end (AttBack) brings the king back to Idle, and the room takes
            // the other king's HP down.
            var skills = GlobalObjs.s_curMainPanel.transform.Find("skill");
            Assert.IsType<BFSkillViewItemAtt>(skills.Find("skill_1").GetComponent<BFSkillViewItem>());
            Assert.Equal("blink", skills.Find("skill_2/name").GetComponent<UILabel>().text);
            var shot = king.skillOwner.GetSkillData(1);
            Assert.True(RunUntil(() => king.ai.GetVar(BFAIVar.SEARCH_TARGET) == other));
            var flying = new System.Collections.Generic.List<BFLocalBulletNormal>(Object.FindObjectsOfType<BFLocalBulletNormal>());
            UICamera.Click(skills.Find("skill_1/btn").gameObject);
            BFLocalBulletNormal bullet = null;
            Assert.True(RunUntil(() => (bullet = System.Array.Find(Object.FindObjectsOfType<BFLocalBulletNormal>(),
                b => !flying.Contains(b) && (b.transform.position - king.trans.position).magnitude < 1.5f)) != null));
            Assert.True(Flies(bullet, other));
            Assert.True(RunUntil(() => shot.timesLeft == 2));
            // Its button shows the spent charge: a third of the ring is gone, and fills again over fill_cd.
            var ring = skills.Find("skill_1/fill_num").GetComponent<UISprite>();
            Assert.True(ring.fillAmount < 0.9f, ring.fillAmount.ToString());
            Assert.True(RunUntil(() => king.state == BFFishState.Idle));
            ProtocolProcessor.Dispatch(Frame("attrs", A(T("refid", 900, "attrs", A(T("type", (int)SyncAtrType.HpMax, "value", 100), T("type", (int)SyncAtrType.Hp, "value", 40))))));
            Assert.True(RunUntil(() => other.hp == 40));

            // The homing shot follows the other king and ends on it.
            Assert.IsType<BFSkillViewItemFarAttTrace>(skills.Find("skill_4").GetComponent<BFSkillViewItem>());
            UICamera.Click(skills.Find("skill_4/btn").gameObject);
            BFLocalBulletTrace homing = null;
            Assert.True(RunUntil(() => (homing = Object.FindObjectOfType<BFLocalBulletTrace>()) != null));
            Assert.True(Flies(homing, other));

            // The bite (NorAtt) shows its effect on the king; the room's verdict that it hit shows the hit on
            // the other king.
            Assert.IsType<BFSkillViewItemNorAtt>(skills.Find("skill_5").GetComponent<BFSkillViewItem>());
            int kingFx = king.hips.childCount, otherFx = other.hips.childCount;
            UICamera.Click(skills.Find("skill_5/btn").gameObject);
            Assert.True(RunUntil(() => king.hips.childCount == kingFx + 1));
            ProtocolProcessor.Dispatch(Frame("attacks", A(T("refid", 5100, "skill_id", 11, "action_id", 1, "attacker_refid", king.tagId,
                "attacked_refid", 900, "status", (int)BFFishState.AttHit, "trigger_type", 1))));
            Assert.True(RunUntil(() => other.hips.childCount == otherFx + 1));

            // A tap on the other king makes it the king's target, and the king fires its first skill, the
            // shot, at it.
            Assert.True(RunUntil(() => shot.IsTrigger()));
            var tapAt = (Vector2)BFCommon.cam.WorldToScreenPoint(other.trans.position);
            flying = new System.Collections.Generic.List<BFLocalBulletNormal>(Object.FindObjectsOfType<BFLocalBulletNormal>());
            Tap(tapAt);
            Assert.Same(other, king.ai.GetVar(BFAIVar.TOUCH_TARGET));
            Assert.True(RunUntil(() => (bullet = System.Array.Find(Object.FindObjectsOfType<BFLocalBulletNormal>(), b => !flying.Contains(b))) != null));
            Assert.True(Flies(bullet, other));

            // The blink: the room moves the king (a jump), and an effect shows where it left.
            var blink = king.skillOwner.GetSkillData(2);
            var leftFrom = king.trans.position;
            UICamera.Click(skills.Find("skill_2/btn").gameObject);
            Assert.True(RunUntil(() => blink.state == CSkill.CSkillState.Playing));
            var to = king.planePos + new Vector2(0, 5);
            // Right after a frame of the room's, so that the jump is read on its own.
            long frameNo = BFDataMgr.instance.serverFrame;
            RunUntil(() => BFDataMgr.instance.serverFrame != frameNo);
            Jump(king.tagId, to);
            Assert.True(RunUntil(() => king.planePos.y > to.y - 0.5f), king.planePos + " " + to);
            Assert.True(RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<ParticleSystem>(), p => (p.transform.position - leftFrom).magnitude < 0.1f)));

            // The haste hangs its effect on the king; the buff that the room then starts on it shows its own
            // effect and sound until the room ends it.
            int hung = king.hips.childCount;
            UICamera.Click(skills.Find("skill_3/btn").gameObject);
            Assert.True(RunUntil(() => king.hips.childCount == hung + 1));
            ProtocolProcessor.Dispatch(Frame("buffs", A(T("refid", king.tagId, "buff_id", 1, "status", (int)BFBuffStatus.Start, "buff_refid", 77))));
            Assert.True(RunUntil(() => king.hips.childCount == hung + 2));
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "fish_add_spd");
            ProtocolProcessor.Dispatch(Frame("buffs", A(T("refid", king.tagId, "buff_id", 1, "status", (int)BFBuffStatus.End, "buff_refid", 77))));
            Assert.True(RunUntil(() => king.hips.childCount == hung + 1));

            // Buffs of the other kinds, started and ended by the room: hiding, longer skill cooldowns, more
            // charges and a longer range for the shot, and a shield that shows on the king.
            int bare = king.hips.childCount;
            SpRpcResult Buffs(BFBuffStatus status) => Frame("buffs", A(System.Array.ConvertAll(new[] { 2, 3, 4, 5, 6 },
                id => T("refid", king.tagId, "buff_id", id, "status", (int)status, "buff_refid", 80 + id))));
            ProtocolProcessor.Dispatch(Buffs(BFBuffStatus.Start));
            Assert.True(RunUntil(() => king.isHidden && king.hips.childCount == bare + 1));
            Assert.Equal(new[] { 1.5f, 5f, 18f }, new[] { shot.totalCd, shot.totalTimes, shot.GetFarAttAction().attackRange });
            ProtocolProcessor.Dispatch(Buffs(BFBuffStatus.End));
            Assert.True(RunUntil(() => !king.isHidden && king.hips.childCount == bare));
            Assert.Equal(new[] { 0.5f, 3f, 12f }, new[] { shot.totalCd, shot.totalTimes, shot.GetFarAttAction().attackRange });

            // The dodge, a passive skill, steps the king aside from a bullet of the room's that comes at it.
            var at = king.planePos;
            Arrives(950, BFEntityType.Bullet, 900, at + new Vector2(4, 0));
            bool dodged = false;
            for (float x = 4; x >= -2 && !dodged; x -= 0.5f)
            {
                Jump(950, at + new Vector2(x, 0));
                dodged = RunUntil(() => king.moveCtrler.curMove is BFMoveDodge, 0.1f);
            }
            Assert.True(dodged);
            Assert.True(RunUntil(() => Mathf.Abs(king.planePos.y - at.y) > 1f), king.planePos + " from " + at);
            Assert.True(RunUntil(() => king.moveCtrler.curMove is BFMoveSelfKing));

            // A power-up that the room drops near the king blinks as its time runs out (from 70% of the 1 s
            // that the drop table gives it).
            Arrives(970, BFEntityType.BuffDrop, 0, king.planePos + new Vector2(3, 0));
            BFEntity drop = null;
            Assert.True(RunUntil(() => (drop = BFLogicMgr.instance.world.GetEntity(970)) != null));
            Assert.True(drop.trans.gameObject.activeSelf);
            Assert.True(RunUntil(() => !drop.trans.gameObject.activeSelf, 2f));
            Assert.True(RunUntil(() => drop.trans.gameObject.activeSelf, 2f));

            // A neutral monster of the room's has the HP of its table (300); killed by the room, it dies and
            // leaves the world shortly after.
            Arrives(980, BFEntityType.NeutralMonster, 0, king.planePos - new Vector2(0, 4));
            BFNeutralMonster monster = null;
            Assert.True(RunUntil(() => (monster = BFLogicMgr.instance.world.GetEntity(980) as BFNeutralMonster) != null));
            Assert.Equal(300, monster.hpMax);
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", 980, "status", (int)BFEntityStatus.Dead, "killer_refid", king.tagId))));
            Assert.True(RunUntil(() => monster.isDead && BFLogicMgr.instance.world.GetEntity(980) == null));

            // A power-up that the king picks up shows on the main panel's buff button; using it asks the
            // room, which starts the buff on the king, and the button is empty again.
            var buffSlot = GlobalObjs.s_curMainPanel.transform.Find("buffItem");
            var buffIcon = buffSlot.Find("icon").GetComponent<UISprite>();
            ProtocolProcessor.Dispatch(Frame("buffs", A(T("refid", king.tagId, "buff_id", 1, "status", (int)BFBuffStatus.Pickup))));
            Assert.True(RunUntil(() => buffIcon.gameObject.activeSelf));
            Assert.Equal("buff_speed", buffIcon.spriteName);
            Assert.Equal("speed up", buffSlot.Find("name").GetComponent<UILabel>().text);
            int worn = king.hips.childCount;
            UICamera.Click(buffSlot.Find("btn").gameObject);
            Assert.True(RunUntil(() => !buffIcon.gameObject.activeSelf && king.hips.childCount == worn + 1));

            // The room offers passive skills over the king's head; the pick is equipped by the room, and
            // the skill joins the king's skills and the main panel's passive slots.
            ProtocolProcessor.Dispatch(Frame("unlock_skills", T("refid", 60, "status", (int)PassiveSkillState.Unlocked, "skill_ids", new SpObject(SpObject.ArgType.Array, 7, 8))));
            PrefabSlot offer = null;
            Assert.True(RunUntil(() => (offer = System.Array.Find(Object.FindObjectsOfType<PrefabSlot>(), p => p.name == "choice2")) != null
                && offer.GetObj<UILabel>("name").text == "tough"));
            UICamera.Click(offer.GetObj<UIButtonEx>("btn").gameObject);
            Assert.True(RunUntil(() => king.skillOwner.GetSkillData(8) != null));
            var passive = GlobalObjs.s_curMainPanel.transform.Find("passiveSkill/slot1/name").GetComponent<UILabel>();
            Assert.True(RunUntil(() => passive.text == "tough"));

            // With the other king killed there is no target, and the lob (FarAttPoint) lands at its full range
            // straight ahead, where its blast shows.
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", 900, "status", (int)BFEntityStatus.Dead, "killer_refid", king.tagId))));
            Assert.True(RunUntil(() => other.isDead && king.ai.GetVar(BFAIVar.TOUCH_TARGET) == null && king.ai.GetVar(BFAIVar.SEARCH_TARGET) == null));
            Assert.IsType<BFSkillViewItemFarAttPoint>(skills.Find("skill_6").GetComponent<BFSkillViewItem>());
            var aim = king.moveNow.pos + king.moveNow.forward * 12;
            UICamera.Click(skills.Find("skill_6/btn").gameObject);
            Assert.True(RunUntil(() => Object.FindObjectOfType<BFLocalBulletPoint>() != null));
            Assert.True(RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<ParticleSystem>(), p => (p.transform.position - aim).magnitude < 0.5f)));

            // A tap on open water to the king's left fires the shot that way, and a marker shows where the
            // finger went down for a moment.
            Assert.True(RunUntil(() => shot.IsTrigger()));
            var water = (Vector2)BFCommon.cam.WorldToScreenPoint(BFCommon.PlanePosToWorldPos(king.planePos + new Vector2(-6, 0)));
            flying = new System.Collections.Generic.List<BFLocalBulletNormal>(Object.FindObjectsOfType<BFLocalBulletNormal>());
            Tap(water);
            var marker = GlobalObjs.s_curMainPanel.transform.Find("TouchPoint(Clone)");
            Assert.NotNull(marker);
            Assert.True(RunUntil(() => (bullet = System.Array.Find(Object.FindObjectsOfType<BFLocalBulletNormal>(), b => !flying.Contains(b))) != null));
            var shotFrom = BFCommon.WorldPosToPlanePos(bullet.transform.position);
            Assert.True(RunUntil(() => bullet != null && BFCommon.WorldPosToPlanePos(bullet.transform.position).x < shotFrom.x - 3));
            Assert.True(RunUntil(() => marker == null));

            var from = king.planePos;
            // The round's countdown starts from the room's left_time (720 s) and goes down a second at a time.
            var clock = NGUIUtil.FindUIObject<UILabel>(GlobalObjs.s_curMainPanel, "timesLabel");
            var start = System.TimeSpan.ParseExact(clock.text, @"mm\:ss", null).TotalSeconds;
            Assert.InRange(start, 660, 720);
            var cam = GlobalObjs.s_camRoot.transform;
            var camFrom = cam.position;
            // The mini map marks the king with its own dot.
            var dot = System.Array.Find(GlobalObjs.s_curMainPanel.GetComponentsInChildren<Transform>(), t => t.name == "self(Clone)");
            var dotFrom = dot.localPosition;

            // A finger put down on open water and dragged to the right, as the joystick reads it.
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(400, 300), phase = TouchPhase.Began });
            RunUntil(() => false, 0.2f);
            for (int i = 0; i < 90; i++)
            {
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(400 + 10 * i, 300), phase = TouchPhase.Moved });
                RunUntil(() => true);
                System.Threading.Thread.Sleep(28);
            }
            Assert.True(king.planePos.x > from.x + 1f, "king at " + king.planePos);
            Assert.True(king.planeRot.normalized.x > 0.9f, "heading " + king.planeRot);
            var left = System.TimeSpan.ParseExact(clock.text, @"mm\:ss", null).TotalSeconds;
            Assert.InRange(left, start - 10, start - 1);
            // The camera root follows the king across the plane and keeps its own depth.
            Assert.True(Mathf.Abs(cam.position.z - king.trans.position.z) < 1.5f && cam.position.z > camFrom.z + 1f, cam.position + " " + king.trans.position);
            Assert.Equal(camFrom.x, cam.position.x);
            Assert.True(dot.localPosition.x > dotFrom.x, dot.localPosition + " from " + dotFrom);
            Input.SetTouches();
            Assert.IsType<BFMoveSelfKing>(king.moveCtrler.curMove);

            // The room's verdicts come in its frames: the first food is eaten by the king, which gains
            // experience and score; then a kill notice shows the kill tip with both names.
            var food = BFLogicMgr.instance.world.GetEntityList().Find(e => e.type == BFEntityType.FishFood);
            int foodTag = food.tagId;
            var eaten = Frame("status", A(T("refid", foodTag, "status", (int)BFEntityStatus.Dead, "killer_refid", king.tagId)),
                "attrs", A(T("refid", king.tagId, "attrs", A(T("type", (int)SyncAtrType.Exp, "value", 5), T("type", (int)SyncAtrType.Score, "value", 1),
                    T("type", (int)SyncAtrType.Level, "value", 2), T("type", (int)SyncAtrType.HpMax, "value", 100), T("type", (int)SyncAtrType.Hp, "value", 60),
                    T("type", (int)SyncAtrType.Gene, "value", 5)))));
            ProtocolProcessor.Dispatch(eaten);
            Assert.True(RunUntil(() => king.exp == 5 && BFLogicMgr.instance.world.GetEntity(foodTag) == null));
            Assert.Equal(1, king.score);
            // The genes it gains fill the main panel's bar toward the next follow fish (5 of the 10 that
            // the level table asks for).
            var geneBar = GlobalObjs.s_curMainPanel.transform.Find("followFish/new_fish_progress").GetComponent<UISlider>();
            Assert.True(RunUntil(() => Mathf.Abs(geneBar.value - 0.5f) < 0.05f), geneBar.value.ToString());
            // The king's head-up view shows the new level, and its HP bar runs down to what is left.
            var fishUi = System.Array.Find(Object.FindObjectsOfType<PrefabSlot>(), p => p.GetObj("levelLabel") != null);
            Assert.True(RunUntil(() => fishUi.GetObj<UILabel>("levelLabel").text == "2"
                && Mathf.Abs(fishUi.GetObj<UISlider>("hpSlider").value - 0.6f) < 0.05f), fishUi.GetObj<UILabel>("levelLabel").text + " " + fishUi.GetObj<UISlider>("hpSlider").value);

            // Killed by the room, the king waits on the revive panel, whose button asks the room to
            // revive it (fishcome_role_revive) and closes the panel; the room's next frame brings it back.
            ProtocolProcessor.Dispatch(Frame("status", A(T("refid", king.tagId, "status", (int)BFEntityStatus.Dead, "killer_refid", 0))));
            Transform revive = null;
            Assert.True(RunUntil(() => king.isDead && (revive = GlobalObjs.s_curMainPanel.transform.Find("BFResurgence(Clone)")) != null));
            UICamera.Click(revive.GetComponent<PrefabSlot>().GetObj("button") as GameObject);
            Assert.True(RunUntil(() => revive == null && ServerLog.Contains("recv fishcome_role_revive")));
            Assert.True(RunUntil(() => !king.isDead));

            // A safe area shrinks from the whole map to the size the room gives, over the time it gives.
            var sizes = new System.Collections.Generic.List<Vector2>();
            MyEventHandler onArea = args => { sizes.Add((Vector2)args[1]); return null; };
            EventDispatcher.instance.Regist("BF_SAFE_AREA_UPDATE", onArea);
            ProtocolProcessor.Dispatch(Frame("safearea", A(T("refid", 1, "posx", 0, "posy", 0, "width", 40, "heigh", 20, "time", 1))));
            Assert.True(RunUntil(() => sizes.Count > 0 && sizes[sizes.Count - 1] == new Vector2(40, 20)), string.Join(" ", sizes) + string.Join("\n", Log.FindAll(l => l.Contains("xception"))));
            EventDispatcher.instance.UnRegist("BF_SAFE_AREA_UPDATE", onArea);
            Assert.True(sizes.Count > 10 && sizes[0].x < 100 && sizes[0].x > 40 && sizes[sizes.Count / 2].x < sizes[0].x);
            // With no time, the size the room gives holds at once.
            BFSafeArea area = null;
            MyEventHandler onSync = args => { area = (BFSafeArea)args[0]; return null; };
            EventDispatcher.instance.Regist("BF_SAFE_AREA_SYNC", onSync);
            ProtocolProcessor.Dispatch(Frame("safearea", A(T("refid", 1, "posx", 0, "posy", 0, "width", 30, "heigh", 10, "time", 0))));
            Assert.True(RunUntil(() => area != null));
            EventDispatcher.instance.UnRegist("BF_SAFE_AREA_SYNC", onSync);
            Assert.Equal(new Vector2(30, 10), area.curSize);

            // A finger lifted in the frame it went down on open water fires the shot too.
            Assert.True(RunUntil(() => shot.IsTrigger()));
            water = (Vector2)BFCommon.cam.WorldToScreenPoint(BFCommon.PlanePosToWorldPos(king.planePos + new Vector2(-6, 0)));
            flying = new System.Collections.Generic.List<BFLocalBulletNormal>(Object.FindObjectsOfType<BFLocalBulletNormal>());
            Input.SetTouches(new Touch { fingerId = 1, position = water, phase = TouchPhase.Ended });
            RunUntil(() => true);
            Input.SetTouches();
            Assert.True(RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<BFLocalBulletNormal>(), b => !flying.Contains(b))));

            ProtocolProcessor.Dispatch(Frame("killnotices", A(T("killer_nickname", "fin", "killer_baseid", 1, "dead_nickname", "gill", "dead_baseid", 1, "count", 1))));
            var killTips = GlobalObjs.s_curMainPanel.transform.Find("killTips");
            Assert.True(RunUntil(() => killTips.GetComponentInChildren<PrefabSlot>() != null));
            var tip = killTips.GetComponentInChildren<PrefabSlot>();
            Assert.Equal("fin", tip.GetObj<UILabel>("killerNick").text);
            Assert.Equal("gill", tip.GetObj<UILabel>("deadNick").text);
            Assert.Equal("head_1", tip.GetObj<UISprite>("killerPic").spriteName);

            // The back button (top left) opens the pause panel; its music slider sets the music volume,
            // and its exit button leaves the room, which closes the battle and keeps the volume.
            var panel = GlobalObjs.s_curMainPanel;
            Assert.True(UICamera.Click(new Vector3(50, 670)));
            RunUntil(() => false, 0.2f);
            var pause = panel.transform.Find("pause_Panel/BFPausePanel(Clone)").GetComponent<PrefabSlot>();
            pause.GetObj<OptionSettingSilder>("music").GetComponent<UISlider>().value = 0.25f;
            Assert.Equal(0.25f, AudioManager.instance.musicFactor);
            // The battle music (asked for by name, volume 0.8 in the audio table) follows the slider.
            var bgm = AudioManager.instance.GetBgmAudioCtrlerByIndex(0).audioSource;
            Assert.True(bgm.isPlaying);
            Assert.Equal("bgm_game", bgm.clip.name);
            Assert.Equal(0.2f, bgm.volume, 3);
            Assert.True(UICamera.Click(new Vector3(640, 160)));
            Assert.True(RunUntil(() => panel == null, 5f));
            Assert.Equal("0.25", GData.Get(GDataType.MusicVolume, ""));
            Assert.DoesNotContain(LogType.Exception, LogTypes);
            Assert.DoesNotContain(LogType.Error, LogTypes);
            // The game's own error log (GameLogger) writes tagged lines.
            var errors = Log.FindAll(l => l.Contains("LogError"));
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }
    }
}
