/*
 * Keeps one TCP connection at a time for sproto RPC. Connect starts an asynchronous connect whose
 * callback starts a background reader thread, and that thread splits the stream into
 * length-prefixed packages. Neither background path notifies anyone directly: each Posts a closure
 * to a locked queue that Update runs on the main thread, where packages are decoded and passed to
 * onRecv and state changes reach the listeners. A generation number, raised by each Connect and
 * Close, lets a closure tell whether its connection is still current and otherwise do nothing.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// One TCP connection speaking sproto RPC: each package goes with a two-byte big-endian length in
/// front. Connecting and receiving run in the background; Update hands state changes and received
/// messages over on the main thread.
/// </summary>
public class RemoteConnection
{
    /// <summary>
    /// Bytes sent and received by every connection since start.
    /// </summary>
    public static int sendCount;
    /// <summary>
    /// Both counts include the two length bytes of each package; recvCount is raised from the
    /// reader thread, hence Interlocked.
    /// </summary>
    public static int recvCount;

    private SpRpc m_rpc;
    private OnRecvData m_onRecv;
    private bool m_logPackages;
    private readonly List<INetStateListener> m_listeners = new List<INetStateListener>();
    private readonly Queue<Action> m_mainThread = new Queue<Action>();
    private TcpClient m_client;
    private NetworkStream m_stream;
    /// <summary>
    /// Raised by each Connect and Close; a closure posted under an older value is ignored when it
    /// runs.
    /// </summary>
    private int m_generation;

    /// <summary>
    /// s2c is the schema of the server's requests, c2s that of ours; header names the package
    /// header type. onRecv gets every message received.
    /// </summary>
    public void Initialize(string s2c, string c2s, string header, OnRecvData onRecv, bool logPackages)
    {
        m_rpc = new SpRpc(SpTypeManager.Import(s2c), SpTypeManager.Import(c2s), header);
        m_onRecv = onRecv;
        m_logPackages = logPackages;
    }

    public void AddNetStateListener(INetStateListener listener)
    {
        if (!m_listeners.Contains(listener))
        {
            m_listeners.Add(listener);
        }
    }

    public bool isConnect
    {
        // Becomes true only once the ConnectSuccess closure has run in Update, not when the socket
        // itself connects.
        get { return m_stream != null; }
    }

    public void Connect(string ip, int port, bool useSSL)
    {
        // Closing first raises the generation, so anything still queued or still arriving from a
        // previous connection is dropped.
        Close();
        int generation = ++m_generation;
        // Even ConnectStart is posted, so listeners hear of it on the next Update, before the
        // success or failure.
        Post(delegate { Notify(NetState.ConnectStart, ip + ":" + port); });
        TcpClient client = new TcpClient();
        m_client = client;
        AsyncCallback connected = delegate(IAsyncResult ar)
        {
            NetworkStream stream;
            try
            {
                client.EndConnect(ar);
                // Closed while connecting: the client is already disposed.
                stream = client.GetStream();
            }
            catch (Exception e)
            {
                Post(delegate
                {
                    if (generation != m_generation) return;
                    m_client = null;
                    Notify(NetState.ConnectFail, e.Message);
                });
                return;
            }
            Post(delegate
            {
                if (generation != m_generation) return;
                m_stream = stream;
                Notify(NetState.ConnectSuccess, null);
            });
            // The reader starts on the callback's thread without waiting for the main thread to
            // take the stream; each package it posts is still checked against the generation.
            Receive(client, stream, generation);
        };
        try
        {
            client.BeginConnect(ip, port, connected, null);
        }
        catch (Exception e)
        {
            // A missing or bad address fails the same way a refused connection does.
            Post(delegate
            {
                if (generation != m_generation) return;
                m_client = null;
                Notify(NetState.ConnectFail, e.Message);
            });
        }
    }

    private void Receive(TcpClient client, NetworkStream stream, int generation)
    {
        Thread t = new Thread(delegate()
        {
            byte[] head = new byte[2];
            try
            {
                while (true)
                {
                    if (!ReadAll(stream, head)) break;
                    // Length is big-endian: head 0x01 0x02 gives a 258-byte package; the largest
                    // possible is 65535.
                    byte[] package = new byte[(head[0] << 8) | head[1]];
                    if (!ReadAll(stream, package)) break;
                    Interlocked.Add(ref recvCount, package.Length + 2);
                    Post(delegate
                    {
                        // Checked per package, so packages read after a Close or reconnect are not
                        // decoded.
                        if (generation == m_generation) OnPackage(package);
                    });
                }
            }
            catch (Exception)
            {
            }
            // Reached on end of stream or on a read error, including when Close shuts the client;
            // the generation check keeps a Close from being reported as a Disconnect.
            Post(delegate
            {
                if (generation != m_generation) return;
                m_stream = null;
                m_client = null;
                Notify(NetState.Disconnect, null);
            });
        });
        t.IsBackground = true;
        t.Start();
    }

    private static bool ReadAll(NetworkStream stream, byte[] buf)
    {
        int read = 0;
        while (read < buf.Length)
        {
            int n = stream.Read(buf, read, buf.Length - read);
            // Read returns 0 once the peer has closed the connection; false then ends the reader
            // loop.
            if (n <= 0) return false;
            read += n;
        }
        return true;
    }

    private void OnPackage(byte[] package)
    {
        SpRpcResult result;
        try
        {
            result = m_rpc.Dispatch(package);
        }
        catch (Exception e)
        {
            GameLogger.LogError("RemoteConnection: bad package, " + e.Message);
            // An undecodable package is reported to listeners as Error, but the connection stays
            // open.
            Notify(NetState.Error, e.Message);
            return;
        }
        if (m_logPackages && result.Protocol != null)
        {
            GameLogger.Log("recv " + result.Op + " " + result.Protocol.Name);
        }
        if (m_onRecv != null)
        {
            m_onRecv(result);
        }
    }

    /// <summary>
    /// False when there is no connection or the protocol is not in the schema.
    /// </summary>
    public bool Send(string protoName, SpObject args)
    {
        if (m_stream == null)
        {
            GameLogger.LogError("RemoteConnection: not connected, can't send " + protoName);
            return false;
        }
        byte[] package;
        try
        {
            package = m_rpc.Request(protoName, args);
        }
        catch (ArgumentException e)
        {
            GameLogger.LogError("RemoteConnection: " + e.Message);
            return false;
        }
        byte[] frame = new byte[package.Length + 2];
        // High byte first, matching the reader: a 300-byte package gives 0x01 0x2C.
        frame[0] = (byte)(package.Length >> 8);
        frame[1] = (byte)package.Length;
        Array.Copy(package, 0, frame, 2, package.Length);
        try
        {
            m_stream.Write(frame, 0, frame.Length);
        }
        catch (Exception e)
        {
            GameLogger.LogError("RemoteConnection: send failed, " + e.Message);
            return false;
        }
        Interlocked.Add(ref sendCount, frame.Length);
        if (m_logPackages)
        {
            GameLogger.Log("send " + protoName);
        }
        return true;
    }

    /// <summary>
    /// Ends the connection without telling the listeners.
    /// </summary>
    public void Close()
    {
        m_generation++;
        if (m_client != null)
        {
            m_client.Close();
        }
        m_client = null;
        m_stream = null;
    }

    public void Update()
    {
        while (true)
        {
            Action a;
            lock (m_mainThread)
            {
                // Taking one closure at a time and running it outside the lock lets background
                // threads keep enqueuing meanwhile; closures posted during this loop run in the
                // same Update.
                if (m_mainThread.Count == 0) return;
                a = m_mainThread.Dequeue();
            }
            a();
        }
    }

    private void Post(Action a)
    {
        lock (m_mainThread)
        {
            m_mainThread.Enqueue(a);
        }
    }

    private void Notify(NetState state, object param)
    {
        // Iterates over a copy, so a listener may add listeners while being notified.
        foreach (INetStateListener l in m_listeners.ToArray())
        {
            l.OnNetStateChanged(state, param);
        }
    }

    /// <summary>
    /// Ends the connection and tells the listeners, as a drop does.
    /// </summary>
    public void Disconnect()
    {
        bool was = isConnect;
        Close();
        if (was)
        {
            Notify(NetState.Disconnect, null);
        }
    }
}
