/*
 * Gives each opened interface its own depth above a base value taken from its DepthLevel.
 * GetNextDepth keeps one static counter per level in m_depthDic, so every call returns a new,
 * higher offset. AdjustPanelDepth takes that offset and adds it to every UIPanel found by a
 * recursive walk of the GameObject's hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 每个界面的深度由界面树来动态分配
/// </summary>
/// //3D场景                      0-200
//Panel(e.g.日常界面。。)        201-500
//顶菜单                         501-800
//(主角信息面板、武器头像栏、技能栏)  801-1100
//黑色面板+底菜单               1101-1800
//功能按钮（e.g.技能按钮）      1801-2500
//UI滚动条                      2501-3199
//遥控摇杆                      3200-3500
//UI主要信息跟随特效            3501-3800
//一键领取                      3801-4300
//内部弹窗                      4301-4600
//通用弹窗                      4601-4900
//小提示                        4901-5200
//屏蔽层                        5201-5500
//强制新手引导                  5501-5800
//公告栏、错误码反馈Text、加载进度条界面  // GlobalMobileDefine.ERROR_START_DEPTH
//文字飘动                                // GlobalMobileDefine.ERROR_END_DEPTH
public class UIDepthMgr
{
    public static bool s_useUiDepthMgr = true;

    /// <summary>
    /// 配置的ZDepthCtrl深度
    /// </summary>
    public static Dictionary<DepthLevel, int> m_depthDic = new Dictionary<DepthLevel, int>();
    /// <summary>
    /// 设置Panel的深度
    /// </summary>
    /// <param name="go"></param>
    /// <param name="depthLvl"></param>
    public static void AdjustPanelDepth(GameObject go, DepthLevel depthLvl)
    {
        // Calling this moves the level's counter forward, so two windows opened at the same level
        // get different offsets.
        int deltaDepth = GetNextDepth(depthLvl);

        ArrayList panels = new ArrayList();
        // The walk includes the root object itself, and it visits children whether they are active
        // or not.
        GetComponentsInChildren<UIPanel>(go, ref panels);
        for (int i = 0, imax = panels.Count; i < imax; ++i)
        {
            (panels[i] as UIPanel).depth += deltaDepth;
        }
    }

    /// <summary>
    /// 设置向对于Panel的深度
    /// </summary>
    /// <param name="go"></param>
    /// <param name="depth"></param>
    public static void AdjustWidgetDepth(GameObject go, int depth)
    {
        // Passing true also returns widgets on inactive children.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; ++i)
        {
            // The amount is added to the current depth rather than assigned, so calling this twice
            // shifts the widgets twice.
            widgets[i].depth += depth;
        }
    }

    /// <summary>
    /// 递归寻找子节点target。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="coms"></param>
    public static void GetComponentsInChildren<T>(GameObject target, ref ArrayList coms)
    {
        T com = target.GetComponent<T>();

        if (com != null)
        {
            coms.Add(com);
        }

        Transform trans = target.transform;

        // Depth-first: the parent is added before its children, in child-index order.
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            GameObject childGO = trans.GetChild(i).gameObject;

            GetComponentsInChildren<T>(childGO, ref coms);
        }
    }

    /// <summary>
    /// 取得深度可用偏移值
    /// </summary>
    /// <param name="depthLvl"></param>
    /// <returns></returns>
    public static int GetNextDepth(DepthLevel depthLvl)
    {
        int depthStart = 0;

        // The returned start value is not used here; the call only checks whether the level has
        // been seen before.
        if (m_depthDic.TryGetValue(depthLvl, out depthStart))
        {
            // Increments the stored counter and returns the new value. For example, for a level
            // that casts to 500, the first call returns 501 and the next returns 502.
            return ++m_depthDic[depthLvl];
        }

        // The first request for a level seeds its counter one above the level's enum value.
        m_depthDic.Add(depthLvl, (int)depthLvl + 1);
        return (int)depthLvl + 1;
    }

}
