/*
 * Downloads one bundle over WebRequest into streamingAssets on a background thread, while Unity's
 * main thread reports progress and completion. StartUp creates a GameObject with this component
 * and Init copies the config. Unity then calls Start, which opens both streams and launches a
 * thread that copies 8 KB chunks until a read returns zero. The thread and Update share
 * m_curReadSize, m_isDone and m_threadBreak. Update reports progress each frame until m_isDone is
 * set, then calls the done callback and destroys the object. Errors also set m_isDone, so the done
 * callback runs after a failure too.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using UnityEngine;

public class ModuleDownload : MonoBehaviour {
    private WebRequest m_request;
    private string m_url;
    private string m_bundleName;
    /// <summary>
    /// Taken from the config and used only as the progress divisor in Update.
    /// </summary>
    private long m_totalSize;
    private Stream m_fs;
    private Stream m_ns;
    private Thread m_thread;
    private int m_readSize;
    private byte[] m_buffer;
    private bool m_isDone;
    private long m_curReadSize;
    private bool m_threadBreak;

    private Action m_doneCb;
    private Action<float> m_progressUpdate;

    public static void StartUp(ModuleDownloadCfgItem cfg,System.Action<float> progressUpdate, System.Action doneCb)
    {
        GameObject obj = new GameObject("ModuleDownload");
        ModuleDownload download = obj.AddComponent<ModuleDownload>();
        download.Init(cfg, progressUpdate, doneCb);
    }

    public void Init(ModuleDownloadCfgItem cfg, System.Action<float> progressUpdate, System.Action doneCb)
    {
        m_buffer = new byte[8192];
        m_curReadSize = 0;
        m_threadBreak = false;
        m_url = cfg.url;
        m_bundleName = cfg.bundleName;
        m_totalSize = cfg.size;

        m_progressUpdate = progressUpdate;
        m_doneCb = doneCb;
    }

    public void Start()
    {
        try
        {
            m_request = WebRequest.Create(m_url);
            // This runs on the main thread inside Start, so the frame blocks until the response
            // arrives.
            WebResponse re = m_request.GetResponse();
            m_ns = re.GetResponseStream();
            string savePath = Application.streamingAssetsPath + "/" + m_bundleName;
            GameLogger.Log("download savePath: " + savePath);
            // FileMode.Create overwrites any existing file with the same bundle name.
            m_fs = new FileStream(savePath, FileMode.Create);
        }
        catch (Exception e)
        {
            // The thread is never started, but m_isDone is now set, so the next Update calls the
            // done callback and destroys the object.
            this.downloadError(e);
            return;
        }

        if (m_thread == null) {
            m_thread = new Thread(this.downloadFunc);
            m_thread.Start();            
        }
    }

    private void downloadFunc() {
        Debug.Log("download thread start");
        while (true)
        {
            try
            {
                this.write2file();
                if (this.isEof())
                {
                    this.downloadEnd();
                    break;
                }
                else if (m_threadBreak) {
                    break;
                }
            }
            catch (Exception e)
            {
                this.downloadError(e);
                break;
            }
        }
        Debug.Log("download thread stop");
    }

    private void write2file()
    {
        // Read returns 0 only at the end of the stream, which is the signal isEof checks after
        // this call.
        m_readSize = m_ns.Read(m_buffer, 0, m_buffer.Length);
        m_curReadSize += m_readSize;
        if (m_readSize > 0)
        {
            m_fs.Write(m_buffer, 0, m_readSize);
            Thread.Sleep(0);
        }
    }

    private bool isEof()
    {
        return m_readSize == 0;
    }

    private void downloadEnd()
    {
        if (m_ns != null) m_ns.Close();
        if (m_fs != null) m_fs.Close();
        m_isDone = true;
    }

    private void downloadError(Exception ex)
    {
        this.logError(ex);
        if (m_ns != null) m_ns.Close();
        if (m_fs != null) m_fs.Close();
        m_isDone = true;
    }

    private void logError(Exception ex)
    {
        try
        {
            Debug.LogError(string.Format("download error, url:{0}, exp:{1} ", m_url, ex));
            Debug.LogError(Environment.StackTrace);
        }
        catch (Exception e)
        {
            Debug.LogError("log error");
            Debug.LogError(e.ToString());
        }
    }

    protected void Update()
    {
        if (m_isDone)
        {
            if (m_doneCb != null)
            {
                m_doneCb();
            }
            Destroy(gameObject);
        }
        else if(m_progressUpdate != null)
        {
            // For example, 16384 bytes read of a 65536-byte total reports 0.25.
            m_progressUpdate((float)((double)m_curReadSize / m_totalSize));
        }
    }

    protected void OnDestroy()
    {
        // The download thread sees this flag only after its current chunk, and then leaves its
        // loop.
        m_threadBreak = true;
    }
}
