/*
 * Singleton component that runs the game update in stages: check, then download, then install. The
 * checker is polled each frame while in the Check state, and the later stages report back through
 * callbacks. The exit callback receives true when the game should go on. Create, then Startup,
 * must be called in that order.
 */
using System;
using UnityEngine;
using UpdateOnline;

/// <summary>
/// 游戏总更新器，控制检查更新状态，下载状态，安装状态
/// </summary>
public class Updater : MonoBehaviour
{
    private static Updater s_instance = null;
    private Action<object> callbackFunc;//退出更新器时的回调
    private UpdateChecker m_checker;//版本更新检查器
    private State_E m_state = State_E.None;
    private static UpdateData s_data = null;
    private bool m_isUpdateBeforeLogin = false;
    private enum State_E
    {
        None,//未工作
        Check,//检查
        Download,//下载
        Install,//安装
    }
    public static bool isGoing
    {
        // True from Create until Dispose, whatever stage the update is in.
        get { return s_instance != null; }
    }
    //外界接口，创建
    public static Updater Create()
    {
        // Repeated calls return the same instance rather than creating a second GameObject.
        if (s_instance == null)
        {
            GameObject obj = new GameObject("Updater");
            s_instance = obj.AddComponent<Updater>();
        }
        return s_instance;
    }

    void Awake()
    {
        m_state = State_E.None;
        // Each new instance replaces the shared static data, so data always refers to the latest
        // Updater.
        s_data = new UpdateData();
        m_isUpdateBeforeLogin = false;
    }
    //外界接口，销毁
    public static void Dispose()
    {
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            // Clearing the reference makes isGoing false and lets Create build a fresh instance.
            s_instance = null;
        }
    }
    //外界接口，启动
    public void Startup(Action<object> callback)
    {
        callbackFunc = callback;
        m_state = State_E.Check;
        m_checker = new UpdateChecker();
        m_checker.Startup(s_data,onCheckComplete);
    }
    void Update()
    {
        // Only the Check stage needs polling; download and install advance through their own
        // callbacks.
        if (m_state == State_E.Check)
            m_checker.Update();
    }
    //检查完成后的回调
    private void onCheckComplete(object obj)
    {
        try
        {
            // A non-Result_E value throws here; the catch logs it and still invokes the callback
            // with true so the game proceeds.
            UpdateChecker.Result_E result = (UpdateChecker.Result_E)obj;
            switch (result)
            {
                case UpdateChecker.Result_E.CanDownload://可更新，有需要，直接退出去下载
                    {
                        m_state = State_E.Download;
                        Downloader downloader = Downloader.Create();
                        downloader.Startup(s_data, onDownloadComplete);
                    }
                    break;
                // CanInstall leaves the state as Check and invokes no callback.
                case UpdateChecker.Result_E.CanInstall://可安装，有需要
                    break;
                case UpdateChecker.Result_E.TryEnterGame://隐藏更新器界面，尝试进入游戏
                    invokeCallback(true);
                    break;
            }
        }
        catch (Exception ex)
        {
            GameLogger.LogError(ex);
            invokeCallback(true);
        }
    }
    //下载完成时的回调
    private void onDownloadComplete(Downloader.State state)
    {
        GameLogger.Log("downloadCallback, state:" + state);
        // ErrorQuit and AttemptIn neither install nor invoke the exit callback from here.
        if (state == Downloader.State.ErrorQuit)
        {//下载出错

        }
        else if (state != Downloader.State.AttemptIn)//下载完成
        {
            installApkOrRes();
        }
    }
    private void invokeCallback(bool obj)
    {
        if (callbackFunc != null)
        {
            callbackFunc(obj);
        }
    }
    private void installApkOrRes()
    {
        m_state = State_E.Install;
        Installer installer = new Installer();
        // Whatever the installer reports, the exit callback receives true.
        installer.Startup((isApk) =>
        {
            invokeCallback(true);
        }, m_isUpdateBeforeLogin);
    }

    /// <summary>
    /// 更新器的公共数据，包括是否完成等
    /// </summary>
    public static UpdateData data
    {
        // The same UpdateData instance is handed to the checker and the downloader, so it carries
        // their shared results.
        get { return s_data; }
    }
}
