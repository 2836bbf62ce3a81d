/*
 * Pools coin-burst effect objects loaded from Resources under COIN_RES_PATH. initObj creates an
 * inactive instance with only its target and coin count set. getObj reuses the oldest pooled
 * object, or makes a new one, then applies all settings and calls start(). When a burst ends,
 * onMoveEnd runs the coinfuntion hook, deactivates the object and returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
//宝箱金币特效
public class BramevelCoinPool
{
    public const string COIN_RES_PATH = "Res/Prefab/coin/";

    protected List<GameObject> coinPool = new List<GameObject>();

    public GameObject initObj(string name, Vector3 pos, Vector3 aimpos, int coinnum, float gspeed, float startlife, Vector3 offset, float coinsize)
    {
        var obj = Resources.Load(COIN_RES_PATH + name) as GameObject;
        var eff = GameObject.Instantiate(obj) as GameObject;
        eff.transform.position = pos;
        eff.SetActive(false);
        BramevelCoinParticle lcp = eff.GetComponent<BramevelCoinParticle>();
        lcp.onCoinMoveEnd = onMoveEnd;
        lcp.aimpos = aimpos;
        lcp.coinnumber = coinnum;
        coinPool.Add(eff);
        return eff;
    }


    /// <summary>
    /// The pool is taken from index 0 in order. name is used only when the pool is empty, so any
    /// pooled object is returned whatever prefab it came from.
    /// </summary>
    public GameObject getObj(string name, Vector3 startPos, Vector3 endPos, int coinnum, float gspeed, float startlife, Vector3 offset, float coinsize)
    {
        GameObject gameObject;
        if (coinPool.Count > 0)
        {
            gameObject = coinPool[0];
            coinPool.RemoveAt(0);
            gameObject.SetActive(true);
            BramevelCoinParticle lcp = gameObject.GetComponent<BramevelCoinParticle>();
            gameObject.transform.position = startPos;
            lcp.aimpos = endPos;
            lcp.cubesize = offset;
            lcp.ptsize = coinsize;
            lcp.coinnumber = coinnum;
            lcp.startlife = startlife;
            lcp.globalspeed = gspeed;
            lcp.start();
        }
        else
        {
            var obj = Resources.Load(COIN_RES_PATH + name) as GameObject;
            gameObject = GameObject.Instantiate(obj) as GameObject;
            gameObject.transform.position = startPos;
            BramevelCoinParticle lcp = gameObject.GetComponent<BramevelCoinParticle>();
            lcp.onCoinMoveEnd = onMoveEnd;
            lcp.aimpos = endPos;
            lcp.cubesize = offset;
            lcp.ptsize = coinsize;
            lcp.coinnumber = coinnum;
            lcp.startlife = startlife;
            lcp.globalspeed = gspeed;
            lcp.start();
       }
        return gameObject;
    }

    /// <summary>
    /// Clear only drops the references; the pooled objects stay in the scene.
    /// </summary>
    public void Clear()
    {
        coinPool.Clear();
    }

    private void onMoveEnd(GameObject refobj)
    {
        coinfuntion(refobj);
        refobj.SetActive(false);
        coinPool.Add(refobj);
    }
	
    /// <summary>
    /// Override point that runs before a finished object is deactivated and pooled.
    /// </summary>
    public virtual void coinfuntion(GameObject refobj)
    {
    }
}
