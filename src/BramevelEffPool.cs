/*
 * Pools small effects loaded from Resources under "common/coinsystem/", with every instance
 * parented to the main camera. getObj finds a pooled instance by its clone name or loads a new
 * one, and gives it this pool through bramevel_AutoDestructPoolObj. That component later returns
 * it through clear, which deactivates it and adds it back to the list.
 */
using UnityEngine;
using System.Collections.Generic;
//小特效
public class BramevelEffPool : MonoBehaviour {

    private List<GameObject> EffPool = new List<GameObject>();

    /// <summary>
    /// Preloading returns null if the resource is missing. Otherwise it creates an inactive
    /// instance and pools it.
    /// </summary>
    public GameObject initObj(string name, Vector3 pos)
    {
        var obj = Resources.Load("common/coinsystem/" + name) as GameObject;
        if (null == obj)
        {
            return null;
        }
        var eff = GameObject.Instantiate(obj) as GameObject;
        eff.transform.parent = Camera.main.transform;
        eff.transform.position = pos;
        eff.SetActive(false);
        EffPool.Add(eff);
        return eff;
    }


    public GameObject getObj(string name, Vector3 pos)
    {
        GameObject gameObject = null;
        // Instantiate names copies "<prefab>(Clone)", so the path is stripped to match. For
        // example, "fx/SFX_A" gives "SFX_A(Clone)".
        string cloneName = name.Substring(name.LastIndexOf('/') + 1) + "(Clone)";
        int idx = EffPool.FindIndex(e => e.name == cloneName);
        if (idx >= 0)
        {
            gameObject = EffPool[idx];
            EffPool.RemoveAt(idx);
            gameObject.transform.position = pos;
            bramevel_AutoDestructPoolObj lak = gameObject.GetComponent<bramevel_AutoDestructPoolObj>();
            // The prefab must carry bramevel_AutoDestructPoolObj, which hands the object back through
            // clear.
            lak.LEP = this;
            gameObject.SetActive(true);
        }
        else
        {
            // A new instance is not added to the list here; it joins only when clear hands it
            // back. If the resource is missing, null is returned.
            var obj = Resources.Load("common/coinsystem/" + name) as GameObject;
            if (null != obj)
            {
                gameObject = GameObject.Instantiate(obj) as GameObject;
                gameObject.transform.parent = Camera.main.transform;    
                gameObject.transform.position = pos;
                bramevel_AutoDestructPoolObj lak = gameObject.GetComponent<bramevel_AutoDestructPoolObj>();
                lak.LEP = this;
            }
        }
        return gameObject;
    }

    public void clear(GameObject refobj)
    {
        coinfuntion(refobj);
        refobj.SetActive(false);
        EffPool.Add(refobj);
    }

    /// <summary>
    /// Override point that runs before a returned effect is deactivated and pooled.
    /// </summary>
    public virtual void coinfuntion(GameObject refobj)
    {
    }
} 
