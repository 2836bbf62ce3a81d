/*
 * Unity component that hosts a list of MonoBhvSim scripts on one GameObject and drives them.
 * AddMonoBhvSim wraps each script in a MonoBhvSimItem, runs its Awake and OnEnable immediately,
 * and can queue its Start on a shared helper component. This component's own Update and LateUpdate
 * then forward to every enabled item. Get, GetOrAdd and the Instantiate helpers are the ways to
 * obtain a container for an object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//MonoBehavior的模拟器类，使用前请仔细阅读

//使用说明：
//假如要在脚本角色添加一个TestSim组件，操作如下：
//
//  MonoBhvSimGameObject ctn = MonoBhvSimGameObject.Get(gameObject);
//  ctn.AddBhvSim<TestSim>();


public class MonoBhvSimGameObject : MonoBehaviour
{
    protected Transform mTransfrom;
    protected List<MonoBhvSim.MonoBhvSimItem> ls_items = new List<MonoBhvSim.MonoBhvSimItem>();

    protected static GameObject start_game_obj;

    protected static MonoBhvSimStart start_game_obj_start = null;

    //和UnityEngine.GameObject类似的函数，功能略有差异
    //---------------------------------------------------
    public static MonoBhvSimGameObject Instantiate(GameObject perfab, Vector3 position, Quaternion rotation)
    {
        GameObject obj = UnityEngine.GameObject.Instantiate(perfab, position, rotation) as GameObject;
        MonoBhvSimGameObject ctn = obj.AddComponent<MonoBhvSimGameObject>();

        return ctn;
    }

    public static MonoBhvSimGameObject Instantiate(GameObject perfab)
    {
        GameObject obj = UnityEngine.GameObject.Instantiate(perfab) as GameObject;
        MonoBhvSimGameObject ctn = obj.AddComponent<MonoBhvSimGameObject>();

        return ctn;
    }

    public int layer
    {
        get { return gameObject.layer; }
        set { gameObject.layer = value; }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    /// <summary>
    /// Lazily creates one shared static GameObject with a MonoBhvSimStart on it; the queued actions
    /// run together in that helper's Start, after which the helper removes itself and the static is
    /// reset, so a later call creates a fresh helper.
    /// </summary>
    protected void AddStartFunc(Action start_func)
    {
        if (start_game_obj == null)
        {
            start_game_obj = new GameObject("start_game_obj");
        }

        if (start_game_obj_start == null)
        {
            start_game_obj_start = start_game_obj.AddComponent<MonoBhvSimStart>() as MonoBhvSimStart;
        }

        start_game_obj_start.AddStartFunc(start_func);
    }

    public static MonoBhvSimGameObject GetOrAdd(GameObject obj)
    {
        MonoBhvSimGameObject ctn = obj.GetComponent<MonoBhvSimGameObject>() as MonoBhvSimGameObject;
        if (null == ctn)
        {
            ctn = obj.AddComponent<MonoBhvSimGameObject>();
        }
        return ctn;
    }

    public static MonoBhvSimGameObject Get(GameObject obj)
    {
        return obj.GetComponent<MonoBhvSimGameObject>() as MonoBhvSimGameObject;
    }


    public T AddBhvSim<T>(bool is_add_start_func) where T : MonoBhvSim, new()
    {
        T s = new T();
        AddMonoBhvSim(s, is_add_start_func);

        return s;
    }

    /// <summary>
    /// Returns the first script, in insertion order, that is a T or derives from T; null when none
    /// matches.
    /// </summary>
    public T GetBhvSim<T>() where T : MonoBhvSim 
    {
        for (int i = 0, count = ls_items.Count; i < count; i++)
        {
            if (typeof(T).IsInstanceOfType(ls_items[i].script_))
            {
                return ls_items[i].script_ as T;
            }
        }

        return null;
    }

    public MonoBhvSim AddMonoBhvSim(MonoBhvSim s, bool is_add_start_func = true)
    {
        // Only the very same instance is rejected (logged, null returned); several scripts of one
        // type may still be added.
        for (int i = 0, count = ls_items.Count; i < count; i++)
        {
            if (ls_items[i].script_ == s)
            {
                GameLogger.LogError("AddMonoBhvSim: Add the same scrip");
                return null;
            }
        }

        MonoBhvSim.MonoBhvSimItem item = new MonoBhvSim.MonoBhvSimItem();
        // Init runs the script's Awake and OnEnable right here, before the item joins ls_items.
        item.Init(s, this, mTransfrom);
        if (is_add_start_func)
        {
            AddStartFunc(item.CallStart);
        }
        ls_items.Add(item);

        return s;
    }

    public void RemoveMonoBhvSim(MonoBhvSim.MonoBhvSimItem item)
    {
        ls_items.Remove(item);
    }
    
	protected void Awake () 
    {
        mTransfrom = gameObject.transform;
    }

    void Start()
    {

    }

    void Update()
    {
        // Iterates a snapshot so scripts may add or remove scripts during their Update; the
        // Contains check skips items removed earlier in the same pass, for example a script
        // destroyed by another script's Update.
        MonoBhvSim.MonoBhvSimItem[] items = ls_items.ToArray();
        for (int i = 0, count = items.Length; i < count; i++)
        {
            MonoBhvSim.MonoBhvSimItem item = items[i];
            if (item.enabled && ls_items.Contains(item))
            {
                item.Update();
            }
        }
    }

    void LateUpdate()
    {
        for (int i = 0, count = ls_items.Count; i < count; i++)
        {
            MonoBhvSim.MonoBhvSimItem item = ls_items[i];
            if (item.enabled)
            {
                item.LateUpdate();
            }
        }
    }

    /// <summary>
    /// Helper placed on the shared start object; its Start runs each queued action once, each in
    /// its own try/catch so one failing script does not stop the rest.
    /// </summary>
    protected class MonoBhvSimStart : MonoBehaviour
    {
        List<Action> list_func = new List<Action>();

        void Start()
        {
            for (int i = 0, count = list_func.Count; i < count; i++)
            {
                try
                {
                    list_func[i]();
                }
                catch (Exception e)
                {
                    GameLogger.LogException(e);
                }

            }

            UnityEngine.Object.Destroy(this);
            start_game_obj_start = null;
        }

        public void AddStartFunc(Action start_func)
        {
            list_func.Add(start_func);
        }

    }


}
