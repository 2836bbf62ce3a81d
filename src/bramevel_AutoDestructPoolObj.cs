using UnityEngine;
#if UNITY_5_3 || UNITY_5_3_OR_NEWER
#endif


public class bramevel_AutoDestructPoolObj : MonoBehaviour
{
    private bool usekey;
    public BramevelEffPool LEP;
    public float delaytime = 0.8f;
	private void Awake()
	{
        usekey = true;
        delaytime = 0.8f;
	}
    void OnEnable()
    {
        usekey = true;
        delaytime = 0.8f;
    }
    void Update()
    {
        if (delaytime>0f&&usekey)
        {
            delaytime -= Time.deltaTime;
        }
        else
        {
            if (LEP)
            {
                LEP.clear(gameObject);
            }
            usekey = false;
        }
    }
}
