/*
 * Turns an NGUI panel into a soft-clipped scroll area and wires drag input to it.
 * CreateClipAndDrag sets the panel's clip region and adds a BaseScrollView. SetDragRange then
 * gives a target object a trigger collider and a UIDragScrollView bound to that scroll view, so
 * dragging the target scrolls the panel.
 */
using UnityEngine;

public class NGUIClipAndDragManager
{
	/// <summary>
	/// Defaults the content pivot to Top and the clip softness to 5 by 5.
	/// </summary>
	public static BaseScrollView CreateClipAndDrag(GameObject dragPanel, Vector4 DragCenterAndRange, UIScrollView.Movement moveDiract)
	{
		return CreateClipAndDrag(dragPanel, DragCenterAndRange, moveDiract, UIWidget.Pivot.Top, new Vector2(5f, 5f));
	}

	public static BaseScrollView CreateClipAndDrag(GameObject dragPanel, Vector4 DragCenterAndRange, UIScrollView.Movement moveDiract, UIWidget.Pivot pivot, Vector2 clipSoftness)
	{
		// Requires dragPanel to already carry a UIPanel. The Vector4 is the clip center x and y
		// followed by width and height.
		UIPanel panel = dragPanel.GetComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = DragCenterAndRange;
		panel.clipSoftness = clipSoftness;
		BaseScrollView scrollView = dragPanel.AddComponent<BaseScrollView>();
		scrollView.movement = moveDiract;
        scrollView.contentPivot = pivot;
		// Fixed wheel and momentum tuning is applied to every scroll view made here.
		scrollView.scrollWheelFactor = 5.0f;
		scrollView.momentumAmount = 45;

		return scrollView;
	}

	public static void SetDragRange(GameObject target, UIScrollView scrollView, Vector3 boxCenter, Vector3 boxSize)
	{
		BoxCollider boxCol = target.GetComponent<BoxCollider>();
		if (boxCol == null)
		{
			boxCol = target.AddComponent<BoxCollider>();
		}
		boxCol.isTrigger = true;
		boxCol.center = boxCenter;
		boxCol.size = boxSize;

		// An existing UIDragScrollView is left untouched, so its scrollView is not retargeted. The
		// collider, by contrast, is reused and resized on every call.
		if (target.GetComponent<UIDragScrollView>() == null)
		{
			UIDragScrollView dragView = target.AddComponent<UIDragScrollView>();
			dragView.scrollView = scrollView;
		}
	}
}
