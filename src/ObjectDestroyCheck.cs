/*
 * Ties a target GameObject's lifetime to this component: disabling or destroying it destroys the
 * target, and destruction also raises onObjectDestroy.
 */
using UnityEngine;

public class ObjectDestroyCheck:MonoBehaviour
{
	GameObject mTargetObj;
	public System.Action onObjectDestroy ;

	public void InitObj( GameObject target )
	{
		mTargetObj = target ;
	}

	void OnDestroy()
	{
		if( mTargetObj != null )
			Destroy(mTargetObj) ;

		if( onObjectDestroy != null )
		{
			onObjectDestroy.Invoke() ;
		}
	}

	void OnDisable()
	{
		if( mTargetObj != null )
			Destroy(mTargetObj) ;
	}
}
