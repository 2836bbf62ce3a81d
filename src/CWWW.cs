/*
 * Downloads a list of packages to disk one after another. It resumes partly written files with an
 * HTTP range request and checks each finished file against its expected MD5. Startup calls
 * download for the current index, which skips a file whose copy on disk already matches; otherwise
 * request opens the response and starts one worker thread. That thread reads into the file, and at
 * end of stream downloadEnd verifies it and goes on through downloadNext, which calls download
 * again on the same thread. Failures go through downloadError and rerequest, and the caller polls
 * isDone, currentByte, isError and index.
 */
using UnityEngine;
using System;
using System.Net;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using UpdateOnline;
using System.Collections.Generic;
/// <summary>
/// 断点续传下载类
/// </summary>
public class CWWW
{
    /// <summary>
    /// Position in m_infos of the file being handled; it reaches m_infos.Count once every file has
    /// ended, which is what isDone checks.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Retries used for the current file; downloadNext resets it to zero for each new file.
    /// </summary>
    private int m_tryCount;
    /// <summary>
    /// Bytes returned by the last read; zero means end of stream for isEof.
    /// </summary>
    private int m_readSize;
    /// <summary>
    /// Bytes on disk for each file, indexed like m_infos; currentByte sums it, so a resumed file
    /// also counts the bytes it already had.
    /// </summary>
    private long[] m_downloadSize;
    private byte[] m_buffer;

    /// <summary>
    /// 线程初始化.
    /// </summary>
    private Thread m_thread = null;

    /// <summary>
    /// Written by the worker thread and read through isDone and isError by whoever polls this
    /// object.
    /// </summary>
    private State_E m_state;

    /// <summary>
    /// File being written and HTTP stream being read; request replaces both, and completion, error
    /// and Destroy close them.
    /// </summary>
    private Stream m_fs;
    private Stream m_ns;

    private PackageInfo m_curInfo;

    private List<PackageInfo> m_infos;

    /// <summary>
    /// 请求
    /// </summary>
    private HttpWebRequest m_request;

    /// <summary>
    /// Holds the status from a WebException caught in download; download resets it to OK for each
    /// file, and failures during retries leave it unchanged.
    /// </summary>
    private System.Net.HttpStatusCode m_statusCode;
    private const int MAX_TRY_TIME = 2;

    public CWWW(List<PackageInfo> infos)
    {
        m_index = 0;
        m_tryCount = 0;
        m_thread = null;
        m_infos = infos;
        m_state = State_E.None;
        // Each read pulls at most 8192 bytes.
        m_buffer = new byte[1024 * 8];
        
        // With a null list the size array stays null; Startup then ends at once and currentByte
        // returns 0.
        if(null != m_infos)
        {
            m_downloadSize = new long[m_infos.Count];
        }
        Debug.Log("cwww cstr");
    }

    /// <summary>
    /// 开始下载
    /// </summary>
    public void Startup()
    {       
        // A null or empty list finishes immediately: state End with no files makes isDone true.
        if(null == m_infos|| m_infos.Count==0)
        {
            m_state = State_E.End;
            return;
        }
        // Calling Startup again after every file is done only logs an error.
        if(m_index>=m_infos.Count)
        {
            Debug.LogError("www index error.");
            return;
        }
        this.download(m_infos[m_index]);
    }

    /// <summary>
    /// 停止下载并释放资源.
    /// </summary>
    public void Destroy()
    {
        // isDone turns true from this only when m_index has already reached the end of the list;
        // stopping partway leaves it false.
        m_state = State_E.End;

        // Cleared before the streams close, so the read that their closing breaks is not retried.
        if (null != m_thread)
        {
            // The download loop ends once the field is cleared.
            m_thread = null;
        }

        if (null != m_ns)
        {
            m_ns.Close();
        }

        if (null != m_fs)
        {
            m_fs.Close();
        }
    }
    private void download(PackageInfo info)
    {
        try
        {
            m_statusCode = System.Net.HttpStatusCode.OK;
            m_state = State_E.None;
            m_curInfo = info;
            // A copy on disk with the expected MD5 counts as fully downloaded and is skipped; any
            // other copy goes on to request, which may resume it.
            if(System.IO.File.Exists(m_curInfo.saveFullPath))
            {
                string md5 = UpdateOnline.Util.GetMD5FromFile(m_curInfo.saveFullPath);  
                if(md5.Equals(m_curInfo.md5))
                {
                    m_state = State_E.End;
                    // Counts the whole expected size, so currentByte includes skipped files.
                    m_downloadSize[m_index] = m_curInfo.size;
                    Debug.Log("file had exist, " + m_curInfo.saveFullPath);
                    // Skipping recurses through downloadNext back into download, so a run of
                    // matching files is walked in one call chain.
                    this.downloadNext();
                    return;
                }
                else 
                {
                    Debug.Log(string.Format("maybe not finish, MD5 not equal, server:{0}, client:{1}.", m_curInfo.md5, md5));                 
                }
            }
            this.request();

        }
        catch(Exception ex)
        {
            // Only an HTTP error response yields a status code; other exceptions leave it OK.
            WebException webEx = ex as WebException;
            if(null != webEx && null!= webEx.Response)
            {
                HttpWebResponse response = webEx.Response as HttpWebResponse;
                if(null!=response)
                {
                    m_statusCode = response.StatusCode;
                }
            }
            this.downloadError(ex);
        }
    }

    private void request()
    {
        m_readSize = 0;
        m_state = State_E.Begin;

        // ServerCertificateValidationCallback is a static, process-wide setting, so this callback
        // applies to every HTTPS request made through ServicePointManager from now on.
        ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        m_request = WebRequest.Create(m_curInfo.url) as HttpWebRequest;
        // 15000 ms, that is 15 seconds, for GetResponse.
        m_request.Timeout = 15000;
        Debug.Log("request savePath: "+m_curInfo.saveFullPath);
        // Resume: an existing partial file is reopened and the request asks only for the bytes
        // after its length. Example: expected size 1000 and 400 bytes on disk: the stream moves to
        // offset 400 and the range starts at 400.
        if (File.Exists(m_curInfo.saveFullPath))
        {                  
            this.m_fs = File.OpenWrite(m_curInfo.saveFullPath);
            // A file at or past the expected size whose MD5 did not match cannot be resumed, so it
            // is truncated and the range starts at 0.
            if(this.m_fs.Length>=m_curInfo.size)
            {
                Debug.LogError("request error.");
                this.m_fs.Close();
                this.m_fs = new FileStream(m_curInfo.saveFullPath, FileMode.Create);
            }

            // OpenWrite leaves the position at 0, so seeking Length from Current puts it at the
            // end of the file.
            this.m_fs.Seek(this.m_fs.Length, SeekOrigin.Current);
            // The long length is cast to int for this AddRange overload.
            this.m_request.AddRange((int)this.m_fs.Length);
        }
        HttpWebResponse response = this.m_request.GetResponse() as HttpWebResponse;
        
        Debug.Log("response.StatusCode: "+ response.StatusCode);
        // Anything other than 206 Partial Content, including a plain 200 when no range was sent,
        // means the body starts at byte 0, so the file is deleted and written from scratch.
        if(response.StatusCode!= HttpStatusCode.PartialContent)
        {
            if (File.Exists(m_curInfo.saveFullPath))
            {
                this.m_fs.Close();
                File.Delete(m_curInfo.saveFullPath);             
            }
            this.m_fs = new FileStream(m_curInfo.saveFullPath, FileMode.Create);
            Debug.Log("server not support partial content.");
        }
        // Restarts the count from what is really on disk, so a retry does not count the same bytes
        // twice.
        m_downloadSize[m_index] = this.m_fs.Length;

        this.m_ns = response.GetResponseStream();
        // .NET's HTTP response streams take no read timeout (the request's Timeout covers them); Mono's do.
        if (this.m_ns.CanTimeout) this.m_ns.ReadTimeout = 15000;

        Debug.Log("CWWW request start.");

        // The thread is created once; later files and retries normally reach request from inside
        // that thread's loop and reuse it.
        if (null == this.m_thread)
        {
            this.m_thread = new Thread(new ThreadStart(this.downloadFunc));
            this.m_thread.Start();
        }
    }
    
    /// <summary>
    /// Runs until isDone, or until m_thread is cleared (tries used up, or Destroy). A zero-byte
    /// read ends the file and triggers the MD5 check and the next file. Exceptions go to
    /// downloadError, which retries.
    /// </summary>
    private void downloadFunc()
    {
        Debug.Log("download thread start");

        while (this.m_thread != null)
        {
            try
            {               
                this.write2file();

                // Each pass reads one buffer. After a zero-byte read, downloadEnd verifies the
                // file and, through downloadNext, already opens the next file's response before
                // the loop goes on.
                if (this.isEof())
                {
                    this.downloadEnd();
                    // True here only after the last file; otherwise the loop keeps reading the
                    // next file's stream.
                    if(this.isDone)
                    {
                        break;
                    }                    
                }
            }
            catch (Exception ex)
            {
                // After Destroy the closed streams throw here: the thread ends without a retry.
                if (this.m_thread != null)
                {
                    this.downloadError(ex);
                }
            }
        }

        Debug.Log("download thread stop");
    }

    private bool isEof()
    {
        return this.m_readSize == 0;
    }

    private void write2file()
    {
        // Read blocks until data arrives or the stream ends, or throws when the 15 s ReadTimeout
        // runs out on streams that support it.
        this.m_readSize = this.m_ns.Read(this.m_buffer, 0, this.m_buffer.Length);
        if (this.m_readSize > 0)
        {
            this.m_fs.Write(this.m_buffer, 0, this.m_readSize);
            m_downloadSize[m_index] += this.m_readSize;
            // Sleep(0) hands the rest of the time slice to other ready threads between chunks.
            Thread.Sleep(0);
        }

    }

    private void downloadEnd()
    {
        this.m_state = State_E.End;

        if (null != this.m_ns)
        {
            this.m_ns.Close();
        }

        if (null != this.m_fs)
        {
            this.m_fs.Close();
        }
        Debug.Log("total: "+m_downloadSize[m_index] + " read: "+m_readSize);
        // The hash is taken after both streams are closed, so the whole file has been written.
        string md5 = UpdateOnline.Util.GetMD5FromFile(m_curInfo.saveFullPath);
        if(!md5.Equals(m_curInfo.md5))
        {
            Debug.LogError("server md5: "+m_curInfo.md5+" client md5: "+md5+" savePath: "+ m_curInfo.saveFullPath);
            // The exception goes back to downloadFunc's catch, which passes it to downloadError
            // and so to a retry of the same file.
            throw new CWWWDownloadException();
        }
        Debug.Log("download finish, " + m_curInfo.url);
        this.downloadNext();
    }

    /// <summary>
    /// 下一个文件下载
    /// </summary>
    private void downloadNext()
    {
        // When no file is left, m_index equals m_infos.Count and the state stays End from
        // downloadEnd or download, which makes isDone true.
        m_index++;
        m_tryCount = 0;
        if (m_index < m_infos.Count)
        {
            this.download(m_infos[m_index]);
        }
    }
    /// <summary>
    /// 下载错误.
    /// </summary>
    private void downloadError(Exception ex)
    {
        this.m_state = State_E.Error;     
          
        if (null != this.m_ns)
        {
            this.m_ns.Close();
        }
        if (null != this.m_fs)
        {
            this.m_fs.Close();
        }

        this.logError(ex);
        // Retrying starts only after both streams are closed, so request opens fresh ones.
        this.rerequest();
    }

    private void rerequest()
    {
        try
        {
            // With MAX_TRY_TIME 2, a file gets its first attempt plus two retries. After that the
            // thread's loop ends, and isDone reports true.
            if (m_tryCount < MAX_TRY_TIME)
            {
                Debug.Log("rerequest.");
                m_tryCount++;
                this.request();              
            }
            else if (null != m_thread)
            {
                Debug.Log("thread abort.");
                m_thread = null;
            }
        }
        catch(Exception ex)
        {
            // A failing retry feeds back into downloadError; each pass raises m_tryCount first, so
            // the recursion stops after MAX_TRY_TIME retries.
            this.downloadError(ex);
        }
    }

    private void logError(Exception ex)
    {
        // A failure while logging is caught, so the retry that follows in downloadError still
        // runs.
        try
        {
            Debug.LogError(string.Format("download error, url:{0}, exp:{1} ", this.m_curInfo.url,ex));
            Debug.LogError(Environment.StackTrace);
        }
        catch(Exception e)
        {
            Debug.LogError("log error");
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Accepts the server certificate when no error other than chain errors is reported. With chain
    /// errors, each chain status other than RevocationStatusUnknown rebuilds the chain with online
    /// revocation checks over the whole chain and a one-minute fetch timeout, and any failed build
    /// rejects it. Example: a chain whose only status is RevocationStatusUnknown is accepted.
    /// </summary>
    public bool MyRemoteCertificateValidationCallback(System.Object sender,X509Certificate certificate,X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
            
        bool isOk = true;
        // A name mismatch or a missing certificate rejects at once.
        if ((sslPolicyErrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != System.Net.Security.SslPolicyErrors.None)
        {
            return false;
        }
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None) 
        {
            for (int i = 0; i < chain.ChainStatus.Length; i++) 
            {
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build ((X509Certificate2)certificate);
                    if(!chainIsValid)
                    {
                        isOk = false;
                    }
                }
            }
        }
        return isOk;
    }

    /// <summary>
    /// Finished either when the current file has failed its last retry (Error with m_tryCount at
    /// MAX_TRY_TIME) or when every file has ended. A file that uses up its tries therefore stops
    /// the rest of the list.
    /// </summary>
    public bool isDone { get { return m_state == State_E.Error && m_tryCount >= MAX_TRY_TIME ||  ( m_state == State_E.End && (null == m_infos || m_index == m_infos.Count) ); } }

    /// <summary>
    /// 获得累计下载的字节数.
    /// </summary>
    public long currentByte 
    {   
        get 
        {
            long ret = 0;
            if(null == m_downloadSize)
            {
                return ret;
            }
            // Sums values the worker thread may still be updating, so the result is a snapshot of
            // progress.
            for(int i=0;i<m_downloadSize.Length;i++)
            {
                ret += m_downloadSize[i];
            }
            return ret; 
        } 
    }

    /// <summary>
    /// 获得是否有错误。
    /// </summary>
    public bool isError { get { return m_state == State_E.Error; } }

    /// <summary>
    /// 获得当前下载的文件的index.
    /// </summary>
    public int index { get { return m_index; } }

    /// <summary>
    /// None before a request, Begin while a response is read, End after a file completes or is
    /// skipped, Error after a failure.
    /// </summary>
    private enum State_E
    {
        None = 0,
        Begin,
        End,         
        Error,
    }

    public System.Net.HttpStatusCode statusCode { get { return m_statusCode; } }
}

/// <summary>
/// Thrown by downloadEnd when a finished file's MD5 differs from the expected one.
/// </summary>
public class CWWWDownloadException : Exception
{
    public CWWWDownloadException()
    {

    }
}
