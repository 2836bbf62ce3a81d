/*
 * Shows a loading panel and runs a queue of steps one at a time, moving a progress bar as each
 * step completes. CreatePreloaderPanel builds the panel and attaches this component. Callers then
 * enqueue units and call CoStartActions, whose coroutine calls each unit's action and waits until
 * the unit is marked finished, then for its duration. After the last unit it destroys the panel's
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UpdateOnline;
/// <summary>
/// 资源下载器
/// </summary>
public class GamePreloader : MonoBehaviour
{
    private UILabel m_progressLbl;
    private UISlider m_progressSlider;
    private Queue<ActionUnit> m_actionQueue = new Queue<ActionUnit>();

    public static GamePreloader CreatePreloaderPanel(bool showProgress = true, bool showBgTexture = false)
    {
        GameObject go = CommonUi.CreatePanel(GlobalObjs.s_gamePanel, "PreloaderPanel", false);
        GamePreloader preloader = go.AddComponent<GamePreloader>();
        preloader.Init(showProgress, showBgTexture);
        return preloader;
    }

    /// <summary>
    /// For asynchronous steps: the action receives a callback, and the queue waits until that
    /// callback is invoked.
    /// </summary>
    public void EnqueueActionUnit(System.Action<System.Action> act, float duration = 0.01f)
    {
        ActionUnit actUnit = new ActionUnit();
        actUnit.act = () =>
        {
            act(() =>
            {
                actUnit.SetFinished(true);
            });
        };
        actUnit.duration = duration;
        EnqueueAction(actUnit);
    }

    /// <summary>
    /// For synchronous steps: the unit is marked finished in advance, so after calling it the queue
    /// waits only its duration.
    /// </summary>
    public void EnqueueActionUnit(System.Action act, float duration = 0.01f)
    {
        ActionUnit actUnit = new ActionUnit();
        actUnit.act = act;
        actUnit.duration = duration;
        actUnit.SetFinished(true);
        EnqueueAction(actUnit);
    }

    private void Init(bool showProgress, bool showBgTexture)
    {
        m_actionQueue.Clear();
        GameObject panel = ResourceManager.instance.Instantiate<GameObject>("UIPrefab/PreloadingPanel.prefab");
        panel.transform.SetParent(this.transform, false);
        PrefabSlot slot = panel.GetComponent<PrefabSlot>();
        // Stops any coroutine left from an earlier run before the UI is built again.
        StopAllCoroutines();
        SetUI(slot, showProgress, showBgTexture);
    }

    private void SetUI(PrefabSlot slot, bool showProgress, bool showBgTexture)
    {
        m_progressLbl = slot.GetObj("progressLbl") as UILabel;
        m_progressSlider = slot.GetObj("progressSlider") as UISlider;
        if (showProgress)
        {
            UpdateProgress(0);
        }
        else
        {
            m_progressLbl.gameObject.SetActive(false);
            m_progressSlider.gameObject.SetActive(false);
        }
        GameObject bgTexture = slot.GetObj("bgTexture") as GameObject;
        bgTexture.SetActive(showBgTexture);
    }

    private void UpdateProgress(float value)
    {
        if (null != m_progressSlider)
        {
            m_progressSlider.value = value;
        }
        if (null != m_progressLbl)
        {
            // Truncates, so 0.756 shows as 75%.
            m_progressLbl.text = (int)(value * 100) + "%";
        }
    }

    public void CoStartActions()
    {
        StartCoroutine(StartActions());
    }

    IEnumerator StartActions()
    {
        if (null == m_actionQueue)
            yield break;
        int i = 0;
        // The count is taken once; units enqueued after the coroutine starts are not run, and the
        // Clear below drops them.
        int cnt = m_actionQueue.Count;
        while (i < cnt)
        {
            ActionUnit actUnit = m_actionQueue.Dequeue();
            if (null != actUnit.act)
            {
                actUnit.act();
            }
            // Waits with no timeout; a unit whose finished flag never turns true holds the queue
            // here.
            while (!actUnit.finished)
            {
                yield return null;
            }
            yield return new WaitForSeconds(actUnit.duration);
            // Uses i before the increment, so with 4 units the bar shows 0, 0.25, 0.5 and 0.75,
            // and the panel is destroyed before it reaches 1.
            UpdateProgress((float)i / (float)cnt);
            i++;
            continue;
        }
        m_actionQueue.Clear();
        GameObject.Destroy(this.gameObject);
        yield break;
    }

    public void EnqueueAction(ActionUnit actUnit)
    {
        m_actionQueue.Enqueue(actUnit);
    }
}

public class ActionUnit
{
    public System.Action act;
    public float duration;
    public bool finished;
    
    public ActionUnit()
    {
        act = null;
        finished = false;
        duration = 0.01f;
    }
    public void SetFinished(bool value)
    {
        finished = value;
    }
}
