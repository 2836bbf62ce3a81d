/*
 * Plays a pop-in effect by tweening local scale over 0.8 seconds along a curve from 1 to 0.85 and
 * back, with an overshooting ease.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

//一种适用于界面弹出动画
public class UiAppear : MonoBehaviour 
{
	void Start()
	{
		Execute (gameObject);
	}
	
	public static void Execute(GameObject obj)
	{
		TweenParms tp = new TweenParms();
    	tp.Prop("localScale", new PlugVector3Path(AppearAniVector(), PathType.Curved));
		tp.Ease(EaseType.EaseOutBack);
        HOTween.To(obj.transform, 0.8f, tp);
	}
	
    static Vector3[] AppearAniVector(int direction = 1)
    {
        Vector3[] vectors = new Vector3[3];
		// A direction of -1 would mirror the x scale; Execute passes the default 1.
		vectors[0] = new Vector3(1 * direction, 1, 1);
		vectors[1] = new Vector3(0.85f * direction, 0.85f, 0.85f);
		vectors[2] = new Vector3(1 * direction, 1, 1);
		return vectors;
	}
}
