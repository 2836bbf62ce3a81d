/*
 * Lets plain C# objects behave like MonoBehaviours without being Unity components. Each MonoBhvSim
 * is paired with a nested MonoBhvSimItem, which the MonoBhvSimGameObject container creates. The
 * item holds the enabled flag, the per-frame update delegate, a lazily created timer and the
 * coroutine list. The script forwards Invoke, coroutine and enabled calls to its item, and the
 * container drives the item every frame, which in turn calls the script's virtual lifecycle
 * methods.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

//MonoBehavior 模拟器类
//
//是无法继承unity里的MonoBehavior，
//因为无法自己new MonoBehavior出来
//MonoBhvSimGameObject模拟
//
//继承于这个类的原因是，
//它本身只是个接口，没实际占用很多资源，
//可有可无，新建子类手动继承这个类
//================================================================
public class MonoBhvSim
{
    //类似MonoBehavior的内容
    protected bool m_isDestroy = false;    
    /// <summary>
    /// Set by _OnAdd_ and cleared by Destory; enabled, Invoke, CancelInvoke and the coroutine
    /// members all read it, so they need the script to be attached.
    /// </summary>
    private MonoBhvSimItem m_item;
    public string name = string.Empty;

    /// <summary>
    /// Order matters: disabling first lets OnDisable run while the item still exists, then the item
    /// leaves the container so it gets no more frame calls, and only then does OnDestroy run and
    /// the item get dropped.
    /// </summary>
    public virtual void Destory()
    {
        enabled = false;
        m_item.ctn_.RemoveMonoBhvSim(m_item);
        this.OnDestroy();
        this.m_isDestroy = true;
        this.m_item = null;
    }

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }

    protected virtual void LateUpdate()
    {

    }

    protected virtual void OnDestroy()
    {
        m_isDestroy = true;
    }

    public bool isDestroy
    {
        get
        {
            return m_isDestroy;
        }
    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void OnEnable()
    {

    }

    public GameObject gameObject;
    public Transform transform;

    /// <summary>
    /// Called by MonoBhvSimItem.Init before Awake, so gameObject and transform are already set
    /// inside Awake.
    /// </summary>
    public virtual void _OnAdd_(MonoBhvSimItem item_, GameObject gameObject_, Transform transform_)
    {
        this.m_item = item_;
        this.gameObject = gameObject_;
        this.transform = transform_;
    }

    #region mono impliment

    public void CancelInvoke()
    {
        m_item.CancelInvoke();
    }

    public void Invoke(Action method, float time)
    {
        m_item.Invoke(method, time);
    }

    public void StopAllCoroutines()
    {
        m_item.StopAllCoroutines();
    }

    public void StartCoroutine(IEnumerator routine)
    {
        m_item.StartCoroutine(routine);
    }

    #endregion

    public bool enabled
    {
        get
        {
            return m_item.enabled;
        }
        set
        {
            // Hooks fire only on a real change; the item starts disabled, so the true assigned in
            // Init raises OnEnable, while repeating the same value does nothing.
            if (m_item.enabled != value)
            {
                m_item.enabled = value;
                if(m_item.enabled)
                {
                    OnEnable();
                }
                else
                {
                    OnDisable();
                }                
            }
        }
    }

    public class MonoBhvSimItem
    {
        public MonoBhvSim script_;

        private Action update_fun_;

        public bool enabled;
        public MonoBhvSimGameObject ctn_;

        public MonoBhvSimTimer timer_;
        public List<IEnumerator> ls_coroutine_;
        public void Init(MonoBhvSim script, MonoBhvSimGameObject ctn, Transform trs)
        {
            script_ = script;
            ctn_ = ctn;
            // Until the script has started, the delegate points at the private Start below, which
            // runs the script's Start once and then switches itself to the script's Update.
            update_fun_ = Start;

            script_._OnAdd_(this, ctn_.gameObject, trs);
            script.Awake();
            script.enabled = true;

        }


        public void Update()
        {
            update_fun_();
            if (timer_ != null)
            {
                timer_.Update(Time.deltaTime);
            }

            if (ls_coroutine_ != null)
            {
                RunCoroutine();
            }
        }

        public void LateUpdate()
        {
            script_.LateUpdate();
        }



        /// <summary>
        /// Queued by the container through MonoBhvSimStart; whichever of this and the private Start
        /// runs first calls the script's Start and swaps update_fun_ to the script's Update, so the
        /// other path is not taken.
        /// </summary>
        public void CallStart()
        {
            script_.Start();
            update_fun_ = script_.Update;
        }

        void Start()
        {
            script_.Start();
            update_fun_ = script_.Update;
            script_.Update();
        }

        public void CancelInvoke()
        {
            if (timer_ != null)
            {
                timer_.Clear();
            }
        }

        public void Invoke(Action method, float time)
        {
            if (timer_ == null)
            {
                timer_ = new MonoBhvSimTimer();
            }

            timer_.Invoke(method, time);
        }

        public void StopAllCoroutines()
        {
            if (ls_coroutine_ != null)
            {
                ls_coroutine_.Clear();
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (ls_coroutine_ == null)
            {
                ls_coroutine_ = new List<IEnumerator>();
            }
            ls_coroutine_.Add(routine);

        }

        void RunCoroutine()
        {
            // Walks backwards so RemoveAt does not shift entries still to visit. Every routine
            // advances one step per frame and the yielded value is not inspected; a routine that
            // finishes or throws is removed, with the exception logged.
            for (int i = ls_coroutine_.Count - 1; i >= 0; i--)
            {
                var item = ls_coroutine_[i];
                bool bMoveNext = false;

                try
                {
                    bMoveNext = !item.MoveNext();
                }
                catch (Exception e)
                {
                    GameLogger.LogException(e);
                    bMoveNext = true;
                }

                if (bMoveNext)
                {
                    ls_coroutine_.RemoveAt(i);
                    continue;
                }
            }
        }

    }

}
