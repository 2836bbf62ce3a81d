/*
 * Attack skill button: a touch on a fish, reported by ON_TOUCH_FISH as the fish and a world
 * position, moves the king in KingFire mode toward it, with joystick movement locked until that
 * movement calls back. Tapping the button attacks the remembered target or triggers with no
 * target. Touch markers made by ShowSelectView are kept in m_touchItems, moved every frame and
 * dropped once their UI object is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class BFSkillViewItemAtt : BFSkillViewItem
{
    protected List<BFTouchViewItem> m_touchItems = new List<BFTouchViewItem>();

    //----------------------------------------------
    // public member
    //----------------------------------------------
    protected override void InitUI()
    {
        base.InitUI();
        // Registered here and removed in OnDestroy, so each subscription lasts as long as the
        // component.
        EventDispatcher.instance.Regist("ON_TOUCH_FISH", OnTouchFish);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        UpdateTouchView();
    }

    protected override void OnDestroy()
    {
        EventDispatcher.instance.UnRegist("ON_TOUCH_FISH", OnTouchFish);
    }

    protected override void ReqSkill()
    {
        // With no live target the skill triggers without one.
        var target = FindAttackTarget();
        if (target == null || target.isDead)
        {
            m_skillData.TriggerSkill();
            return;
        }

        ShowSelectView(target.moveNow.pos, target, false);
        KingAutoAttack(target.moveNow.pos, target);
    }

    protected BFFish FindAttackTarget()
    {
        // TOUCH_TARGET wins; TEMPORARY_TARGET is used only when it is missing or dead, and the
        // result may still be null or dead.
        BFFish target = m_king.ai.GetVar("TOUCH_TARGET") as BFFish;
        if (target == null || target.isDead)
        {
            target = m_king.ai.GetVar("TEMPORARY_TARGET") as BFFish;
        }
        return target;
    }

    protected virtual object OnTouchFish(params object[] param)
    {
        if (!IfProcessTouch(param))
            return null;

        // param[0] is the touched fish, which may be null; param[1] is the touch point as a
        // Vector3.
        BFFish fish = param[0] as BFFish;
        Vector3 worldPos = (Vector3)param[1];

        KingAutoAttack(worldPos, fish);
        ShowSelectView(worldPos, fish, false);
        return null;
    }

    protected virtual bool IfProcessTouch(params object[] param)
    {
        // Touches are ignored unless the king is the local player's, is not auto-fighting and is
        // alive, the skill is ready, and the touched fish is not the player's own.
        if (!m_king.isPlayerSelf || m_king.isAutoFight || m_king.isDead)
            return false;

        if (!m_skillData.IsTrigger())
            return false;

        BFFish fish = param[0] as BFFish;
        if (fish != null && fish.isPlayerSelf)
            return false;

        return true;
    }

    protected virtual void KingAutoAttack(Vector3 touchPos, BFFish target)
    {
        // The lock is released only from the movement's completion callback.
        m_king.LockJoyStickMove(true);
        m_king.moveCtrler.SetMovement(BFMoveType.KingFire, (object[] pr) =>
        {
            m_king.LockJoyStickMove(false);
        }, touchPos, target);
    }

    /// <summary>
    /// 点击时出现的view
    /// </summary>
    /// <param name="touchWorldPos">触摸位置世界坐标</param>
    /// <param name="target">要选择的 </param>
    /// <param name="autoDestroy">自动消失 </param>
    protected GameObject ShowSelectView(Vector3 touchWorldPos, BFFish target, bool autoDestroy)
    {
        GameObject obj = null;
        // A marker is created only when there is no target fish; otherwise null is returned.
        if (target == null)
        {
            obj = NGUIUtil.InstantiateUI(35155, GlobalObjs.s_curMainPanel);
            NGUIUtil.WidgetAppear(obj, 0);
            m_touchItems.Add(new BFTouchViewItem(touchWorldPos, obj.transform));
        }
        return obj;
    }

    protected virtual void UpdateTouchView()
    {
        // Items whose UI transform has been destroyed test as null and are removed before
        // updating.
        m_touchItems.RemoveAll(t => t.uiTrans == null);

        int num = m_touchItems.Count;
        for (int i = 0; i < num; i++)
        {
            m_touchItems[i].Update();
        }
    }
}
