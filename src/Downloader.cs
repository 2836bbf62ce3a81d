/*
 * Runs one download session as a single MonoBehaviour on its own GameObject. Startup hands the
 * packages to a CWWW object and starts it. Update then polls it every frame until it is done,
 * records Finish or ErrorQuit, lets DownloadDirectory.Save see that state and invokes the callback
 * once.
 */
using UnityEngine;
using System;

public class Downloader : MonoBehaviour {

	public enum State {
		None = 0,
		/// <summary>
		/// download files finished
		/// </summary>
		Finish = 1,
		AttemptIn = 2,
		ErrorQuit = 3,
	}

	static Downloader s_instance;
	State m_state = State.None;
	Action<State> m_callback = null;
	UpdateData m_updateData = null;
	CWWW	m_cwww	=	null;
	bool	m_needUpdate	=	false;
	
	public static Downloader Create() {
		// Later calls return the same instance, so only one Downloader exists at a time.
		if(s_instance==null) {
			var go = new GameObject("Downloader");
			s_instance = go.AddComponent<Downloader>();
		}
		return s_instance;
	}

	public static  void Dispose() {
		if(s_instance != null) {
			// Destroying the GameObject runs OnDestroy, which also destroys the CWWW.
			GameObject.Destroy(s_instance.gameObject);
			s_instance = null;
		}
	}

    void Awake() {
		m_needUpdate	=	false;
    }

    public void Startup(UpdateData udata, Action<State> callback) {
        m_state = State.None;
		m_updateData	=	udata;
		m_callback	=	callback;
		
		m_cwww	=	new CWWW(m_updateData.realUpdateInfos);
		StartDownLoad();
    }
	
	void StartDownLoad()
	{
		m_cwww.Startup();
		// Update does nothing until this flag is set, so it never touches m_cwww before Startup.
		m_needUpdate	=	true;
	}
	
	void OnDestroy()
	{
		if( m_cwww != null )
			m_cwww.Destroy();
		m_cwww	=	null;
	}
	
	void Update()
	{
		if( !m_needUpdate )
			return;
		
		if( !m_cwww.isDone ) //not done, update
		{
			updateDownloadProgress();
		}
		else if( !m_cwww.isError ) //done
		{
			// Clearing the flag before the callback makes it fire only once.
			m_needUpdate	=	false;
			onDownloadFinish( null );
		}
		else //error
		{
			// On error the callback is invoked with State.ErrorQuit.
			m_needUpdate	=	false;
			m_state = State.ErrorQuit;
			invokeCallback();
		}
	}

    void updateDownloadProgress() {

    }

    void onDownloadFinish(GameObject target) {
        m_state = State.Finish;
        invokeCallback();
    }

    void invokeCallback() {
        // Save runs before the callback, so the directory state is recorded before the caller
        // reacts.
        DownloadDirectory.Save(m_state);
        if (m_callback != null) {
            m_callback(m_state);
        }
    }
}
