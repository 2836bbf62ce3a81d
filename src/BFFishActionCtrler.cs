/*
 * Runs a list of fish actions each frame, calling Update with the frame time on each unfinished
 * one and dropping any whose isFinish flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鱼行为控制器
/// </summary>
public class BFFishActionCtrler
{
    private IBFFish m_itf;
    private List<BFFishAction> m_actions;

    public BFFishActionCtrler(IBFFish itf)
    {
        m_itf = itf;
        m_actions = new List<BFFishAction>();
    }

    public void AddAction(BFFishAction act)
    {
        m_actions.Add(act);
    }

    public void Update()
    {
        for (int i = 0, length = m_actions.Count; i < length; i++)
        {
            BFFishAction action = m_actions[i];
            if (action.isFinish)
            {
                // Removing in place and then stepping i and length back keeps the next action from
                // being skipped; an action added during the loop waits for the next frame.
                m_actions.RemoveAt(i);
                i--; length--;
            }
            else
            {
                action.Update(Time.deltaTime);
            }
        }
    }

    public void Destroy()
    {
        m_actions.Clear();
    }
}
