/*
 * Turns an NGUI scroll view into a recycling list. A fixed pool of item objects, the visible count
 * plus three spares, sits in a UIGrid and is rebound to whatever part of the data list is in view.
 * One of the updateListData overloads must run first: it copies the data, builds the pool,
 * measures a cell from the created items, and derives the visible count and the clip-offset
 * thresholds. After that the drag and momentum handlers move one item from one end of the pool to
 * the other each time a threshold is crossed, then shift the thresholds by one cell. The append
 * calls extend the data and rebuild only while the pool is not yet full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseScrollView : UIScrollView
{
	/// <summary>
	/// Marker entry placed into the data list: index set true puts it at the front and false at the
	/// end. The item bound to that slot receives this object as its data.
	/// </summary>
	public class SpecItemVo
	{
		public System.Type itemType;

		public bool index;
	}

	public delegate void OnItemClickDelegate(GameObject sender, params object[] args);

	public delegate void OnUpdateItem(BaseScrollItem item);

	public BaseScrollView.OnItemClickDelegate OnItemClickHandler;

	public DelegateFunc onListDataUpdated;

	public BaseScrollView.OnUpdateItem onUpdateItem;

	/// <summary>
	/// Spare items kept beyond the visible count; the literal 3 in the pool-size and end checks
	/// below matches this value.
	/// </summary>
	public const int SPARE_ITEM_COUNT = 3;

	/// <summary>
	/// Pixels added to an item's width and height to get the grid cell size.
	/// </summary>
	public int Margin = 3;

	/// <summary>
	/// Clip offset that drag distance is measured from when counting steps; it is reset to the rest
	/// position each time scrolling stops.
	/// </summary>
	protected Vector2 m_normalOffset;

	/// <summary>
	/// Whole items that fit in the clip region. For example, a 500-high clip with 97-high items and
	/// Margin 3 gives 500 / 97 = 5.
	/// </summary>
	protected int m_visibleCount;

	protected bool m_isAddLis;

	/// <summary>
	/// Data index of the last item treated as visible; it starts at m_visibleCount - 1 and moves by
	/// one per recycle.
	/// </summary>
	protected int m_VisibleLastIndex;

	protected ArrayList m_dataList;

	private UIGrid m_grid;

	private List<GameObject> m_ItemList;

	/// <summary>
	/// True when the next fill should fade items in; a fill that starts with no items sets it.
	/// </summary>
	private bool m_playItemAnim = true;

	private int MaxPreLine;

	/// <summary>
	/// Cell size along the scroll axis, truncated to int, used as the recycle step.
	/// </summary>
	private int m_preTargetOffset;

	/// <summary>
	/// Crossing m_maxOffset recycles forward and crossing m_MinOffset recycles backward; both
	/// thresholds move by one cell per recycle.
	/// </summary>
	private Vector2 m_MinOffset;

	private Vector2 m_maxOffset;

	private Vector2 m_preStepOffset;

	private Vector3 m_positionCache;

	/// <summary>
	/// Clip offset seen at the previous drag event, compared with the current one to tell the
	/// scroll direction.
	/// </summary>
	private Vector2 m_tmpOffset;

	private System.Type _itemType;

	/// <summary>
	/// When set, newly created items start fully transparent.
	/// </summary>
	public bool hideWhenCreate;

	private BaseScrollView.SpecItemVo _specItem;

	public bool IsEndData
	{
		get
		{
			// True once the pool already reaches the last data entry; for example, 8 entries with
			// m_VisibleLastIndex 4 gives 4 + 3 >= 7.
			return this.m_VisibleLastIndex + 3 >= this.m_dataList.Count - 1;
		}
	}

	public UIGrid Grid
	{
		get
		{
			return this.m_grid;
		}
	}

	public List<GameObject> ItemList
	{
		get
		{
			// Built lazily from the grid's children the first time it is read.
			this.m_ItemList = ((this.m_ItemList != null) ? this.m_ItemList : this.GetAllListItem());
			return this.m_ItemList;
		}
	}

	/// <summary>
	/// Matches the grid arrangement to the scroll direction and caches the starting local position,
	/// which each rebuild restores because NGUI scrolling moves this transform.
	/// </summary>
	public override void onAwake()
	{
		if (null == this.m_grid)
		{
			this.m_grid = this.checkOrAddUIGrid();
			if (null != this.m_grid)
			{
				switch (base.movement)
				{
				case UIScrollView.Movement.Horizontal:
					this.m_grid.arrangement = UIGrid.Arrangement.Horizontal;
					break;
				case UIScrollView.Movement.Vertical:
					this.m_grid.arrangement = UIGrid.Arrangement.Vertical;
					break;
				}
			}
		}
		this.m_positionCache = base.transform.localPosition;
	}

	protected void addEventLis()
	{
		// Guarded by m_isAddLis so the handlers are hooked only once, although every rebuild calls
		// this.
		if (!this.m_isAddLis)
		{
			this.m_isAddLis = true;
			base.onDragStarted = (UIScrollView.OnDragNotification)Delegate.Combine(base.onDragStarted, new UIScrollView.OnDragNotification(delegate
			{
				this.m_tmpOffset = this.mPanel.clipOffset;
			}));
			// When motion stops, both offsets reset, so step counting restarts from the rest
			// position.
			base.onStoppedMoving = (UIScrollView.OnDragNotification)Delegate.Combine(base.onStoppedMoving, new UIScrollView.OnDragNotification(delegate
			{
				this.m_tmpOffset = this.mPanel.clipOffset;
				this.m_normalOffset = this.mPanel.clipOffset;
			}));
			// Recycling runs on momentum as well as drag, so items keep rebinding while the list
			// coasts.
			base.onDrag = (UIScrollView.OnDragNotification)Delegate.Combine(base.onDrag, new UIScrollView.OnDragNotification(this.resetItemPositionHandler));
			base.onMomentumMove = (UIScrollView.OnDragNotification)Delegate.Combine(base.onMomentumMove, new UIScrollView.OnDragNotification(this.resetItemPositionHandler));
		}
	}

	/// <summary>
	/// Recycles at most one item per call. Moving forward (clipOffset.y falling or x rising), it
	/// moves the first pooled item after the last and binds m_VisibleLastIndex + 4. Moving
	/// backward, it moves the last item before the first and binds m_VisibleLastIndex -
	/// m_visibleCount. With 5 visible and 8 pooled items holding data 0-7, a forward recycle binds
	/// data 8, and a backward recycle from there binds 5 - 5 = 0.
	/// </summary>
	private void resetItemPositionHandler()
	{
		int dataIndex = 0;
		bool needShift = false;
		int direction = 1;
		int removeIndex = 0;
		int anchorIndex = 0;
		bool isVertical = UIScrollView.Movement.Vertical == base.movement;
		Vector2 delta = this.mPanel.clipOffset - this.m_normalOffset;
		float distance = 0f;
		distance = ((!isVertical) ? Mathf.Abs(delta.x) : Mathf.Abs(delta.y));
		// Whole cells scrolled since m_normalOffset, truncated toward zero.
		int steps = (int)distance / this.m_preTargetOffset;
		if (this.mPanel.clipOffset.y < this.m_tmpOffset.y || this.mPanel.clipOffset.x > this.m_tmpOffset.x)
		{
			this.m_tmpOffset = this.mPanel.clipOffset;
			// No forward recycle once the pool already covers the last data entry.
			if (this.m_VisibleLastIndex + 3 >= this.m_dataList.Count - 1)
			{
				return;
			}
			steps--;
			// Recycle only past the threshold; with 100-pixel cells, a 500 clip and 5 visible
			// items, max.y starts at 500 - 700 = -200.
			if ((isVertical && this.mPanel.clipOffset.y < this.m_maxOffset.y) || (!isVertical && this.mPanel.clipOffset.x > this.m_maxOffset.x))
			{
				removeIndex = 0;
				anchorIndex = this.ItemList.Count - 1;
				dataIndex = this.m_VisibleLastIndex + 3 + 1;
				needShift = true;
			}
		}
		else if (this.mPanel.clipOffset.y > this.m_tmpOffset.y || this.mPanel.clipOffset.x < this.m_tmpOffset.x)
		{
			this.m_tmpOffset = this.mPanel.clipOffset;
			if ((isVertical && this.mPanel.clipOffset.y > this.m_MinOffset.y) || (!isVertical && this.mPanel.clipOffset.x < this.m_MinOffset.x))
			{
				direction = -1;
				steps -= direction;
				// Only after at least one forward recycle, so the bound data index never drops
				// below 0.
				if (steps > 0 && this.m_VisibleLastIndex + 1 > this.m_visibleCount)
				{
					removeIndex = this.ItemList.Count - 1;
					anchorIndex = 0;
					dataIndex = this.m_VisibleLastIndex - this.m_visibleCount;
					needShift = true;
				}
			}
		}
		if (needShift)
		{
			needShift = false;
			if (this.ItemList[removeIndex] != null)
			{
				// The grid's child list and ItemList are reordered together so their order stays
				// in step with the data order.
				this.m_grid.GetChildList().Remove(this.ItemList[removeIndex].transform);
				Vector3 localPosition = this.ItemList[anchorIndex].transform.localPosition;
				if (base.movement == UIScrollView.Movement.Vertical)
				{
					// Vertical lists grow downward, so a forward move lowers y; horizontal lists
					// grow rightward and raise x. The thresholds move by the same cell, so the
					// next recycle waits one more cell.
					localPosition.y -= (float)(direction * this.m_preTargetOffset);
					this.m_MinOffset.y -= (float)(direction * this.m_preTargetOffset);
					this.m_maxOffset.y -= (float)(direction * this.m_preTargetOffset);
				}
				else
				{
					localPosition.x += (float)(direction * this.m_preTargetOffset);
					this.m_MinOffset.x += (float)(direction * this.m_preTargetOffset);
					this.m_maxOffset.x += (float)(direction * this.m_preTargetOffset);
				}
				Transform itemTrans = this.ItemList[removeIndex].transform;
				this.ItemList.RemoveAt(removeIndex);
				if (direction == 1)
				{
					this.m_grid.GetChildList().Add(itemTrans);
					this.ItemList.Add(itemTrans.gameObject);
				}
				else
				{
					this.m_grid.GetChildList().Insert(anchorIndex, itemTrans);
					this.ItemList.Insert(anchorIndex, itemTrans.gameObject);
				}
				itemTrans.localPosition = localPosition;
				this.m_VisibleLastIndex += direction;
				BaseScrollItem component = itemTrans.gameObject.GetComponent<BaseScrollItem>();
				component.index = dataIndex;
				component.updateData(this.m_dataList[dataIndex]);
				if (this.onUpdateItem != null)
				{
					this.onUpdateItem(component);
				}
				if (base.movement == UIScrollView.Movement.Vertical)
				{
					// The reference offset moves by the counted steps, so later distances are
					// measured from the shifted layout.
					this.m_normalOffset.y = this.m_normalOffset.y - (float)(direction * steps * this.m_preTargetOffset);
				}
				else
				{
					this.m_normalOffset.x = this.m_normalOffset.x + (float)(direction * steps * this.m_preTargetOffset);
				}
			}
		}
	}

	/// <summary>
	/// Places the grid so the first item's edge meets the clip's top or left edge. Items are
	/// centre-pivoted, so a 500-high clip and a 100-high item give y = 200. The grid is then
	/// enabled at once when instant, otherwise after 0.01 seconds through DelayCallMgr.
	/// </summary>
	private void constrainToPanel(bool instant = false)
	{
		if (this.m_grid != null)
		{
			if (this.ItemList.Count > 0 && this.ItemList[0] != null)
			{
				BaseScrollItem component = this.ItemList[0].GetComponent<BaseScrollItem>();
				switch (base.movement)
				{
				case UIScrollView.Movement.Vertical:
				{
					float clipHeight = base.GetComponent<UIPanel>().baseClipRegion.w;
					this.m_grid.transform.localPosition = new Vector3(0f, (clipHeight - component.Height) / 2f, 0f);
					break;
				}
				case UIScrollView.Movement.Horizontal:
				{
					float clipWidth = base.GetComponent<UIPanel>().baseClipRegion.z;
					this.m_grid.transform.localPosition = new Vector3(-(clipWidth - component.Width) / 2f, 0f, 0f);
					break;
				}
				}
			}
			if (instant)
			{
				this.m_grid.enabled = true;
			}
			else
			{
				DelayCallMgr.Call(delegate
				{
					this.m_grid.enabled = true;
				}, 0.01f);
			}
		}
	}

	private void AddListItem(GameObject go)
	{
		NGUIClipAndDragManager.SetDragRange(go, this, Vector3.zero, Vector3.zero);
	}

	public List<GameObject> GetAllListItem()
	{
		// Rebuilds the cached item list from the grid's current child transforms; the list is
		// empty when there is no grid.
		this.m_ItemList = new List<GameObject>();
		if (this.m_grid != null)
		{
			foreach (Transform transform in this.m_grid.transform)
			{
				this.m_ItemList.Add(transform.gameObject);
			}
		}
		return this.m_ItemList;
	}

	/// <summary>
	/// Fades the items in one after another. Every item is first set transparent, with a UIWidget
	/// added if missing. After one frame, each item becomes opaque and runs NGUIUtil.WidgetAppear,
	/// 0.05 seconds apart. m_playItemAnim is cleared afterwards, so later rebuilds of a non-empty
	/// list skip the fade.
	/// </summary>
	private IEnumerator playItemsAnimation()
	{
		if (base.gameObject.activeInHierarchy)
		{
			int count = this.ItemList.Count;
			UIWidget[] widgets = new UIWidget[count];
			int i = 0;
			while (i < count)
			{
				GameObject item = this.ItemList[i];
				if (!(item == null))
				{
					UIWidget widget = item.GetComponent<UIWidget>();
					if (widget == null)
					{
						widget = item.AddComponent<UIWidget>();
					}
					widget.alpha = 0f;
					widgets[i] = widget;
				}
				i++;
			}
			yield return null;
			int j = 0;
			while (j < count)
			{
				if (widgets[j] != null && widgets[j].gameObject != null)
				{
					widgets[j].alpha = 1f;
					NGUIUtil.WidgetAppear(widgets[j].gameObject, 0f);
				}
				yield return new WaitForSeconds(0.05f);
				j++;
			}
		}
		this.m_playItemAnim = false;
		yield break;
	}

	private void OnDisable()
	{
		// Restores full alpha so that a fade stopped by disabling does not leave items invisible.
		if (this.ItemList != null)
		{
			int i = 0;
			int count = this.ItemList.Count;
			while (i < count)
			{
				GameObject gameObject = this.ItemList[i];
				if (!(gameObject == null))
				{
					UIWidget component = gameObject.GetComponent<UIWidget>();
					if (component != null)
					{
						component.alpha = 1f;
					}
				}
				i++;
			}
		}
	}

	public void updateListData<T>(IList dataList, bool useCoroutine = false) where T : BaseScrollItem
	{
		// Unity cannot start coroutines on inactive objects, so those take the synchronous path.
		// Otherwise any running fill or fade coroutine is stopped before the new fill starts.
		if (!base.gameObject.activeInHierarchy)
		{
			this.updateListDataWithoutCoroutine<T>(dataList);
		}
		else
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.updateListDataCoroutine<T>(dataList, useCoroutine));
		}
	}

	private IEnumerator updateListDataCoroutine<T>(IList dataList, bool useCoroutine) where T : BaseScrollItem
	{
		// Fills the pool in order. Up to three items are created first to measure the cell, and
		// the last one measured wins. Then the visible count, step and thresholds are derived and
		// the scroll position is reset. More items are created until visibleCount + 3 exist or the
		// data runs out. With useCoroutine, each creation waits 0.03 seconds.
		if (this.ItemList.Count == 0)
		{
			this.m_playItemAnim = true;
		}
		// The data is copied, so later changes to the caller's list do not reach the view; the
		// special entry is added only to the copy.
		this.m_dataList = new ArrayList(dataList);
		if (this.m_dataList == null)
		{
			yield break;
		}
		this._itemType = typeof(T);
		if (this._specItem != null && this.m_dataList != null)
		{
			if (this._specItem.index)
			{
				this.m_dataList.Insert(0, this._specItem);
			}
			else
			{
				this.m_dataList.Add(this._specItem);
			}
		}
		this.m_grid = this.checkOrAddUIGrid();
		switch (base.movement)
		{
		case UIScrollView.Movement.Horizontal:
			this.m_grid.arrangement = UIGrid.Arrangement.Horizontal;
			break;
		case UIScrollView.Movement.Vertical:
			this.m_grid.arrangement = UIGrid.Arrangement.Vertical;
			break;
		}
		// All old items are destroyed, so the pool is built from new objects on every fill.
		foreach (GameObject gameObject in this.ItemList)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		this.ItemList.Clear();
		int count = this.m_dataList.Count;
		int i = 0;
		while (i < 3)
		{
			if (i >= count)
			{
				break;
			}
			object data = this.m_dataList[i];
			BaseScrollItem goodsItem = this.initScrollItem<T>(i, this.m_grid.gameObject, data);
			this.m_grid.cellHeight = goodsItem.Height + this.Margin;
			this.m_grid.cellWidth = goodsItem.Width + this.Margin;
			if (useCoroutine)
			{
				yield return new WaitForSeconds(0.03f);
			}
			i++;
		}
		this.m_preStepOffset = new Vector2(this.m_grid.cellWidth, this.m_grid.cellHeight);
		if (base.movement == UIScrollView.Movement.Vertical)
		{
			// Cell size minus Margin is the item size, so visible items are counted without their
			// gap.
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.w / (int)(this.m_preStepOffset.y - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.y;
		}
		else
		{
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.z / (int)(this.m_preStepOffset.x - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.x;
		}
		this.m_VisibleLastIndex = this.m_visibleCount - 1;
		// Restoring the cached position and zeroing the clip offset makes each rebuild show the
		// list from its start, matching the fresh thresholds.
		base.transform.localPosition = this.m_positionCache;
		this.mPanel.clipOffset = new Vector2(0f, 0f);
		// With m_VisibleLastIndex just set to m_visibleCount - 1, the factor is always -1.5, so
		// the backward threshold is 1.5 cells: x = 150 and y = -150 for 100-pixel cells.
		this.m_MinOffset = new Vector2(Mathf.Abs(((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.x), ((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.y);
		// The forward threshold is the clip size minus visibleCount + 2 cells; for example, |500 -
		// 700| = 200 horizontally and -200 vertically.
		this.m_maxOffset = new Vector2(Mathf.Abs(this.mPanel.baseClipRegion.z - this.m_preStepOffset.x * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.x), this.mPanel.baseClipRegion.w - this.m_preStepOffset.y * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.y);
		while (i < this.m_visibleCount + 3)
		{
			if (i >= count)
			{
				break;
			}
			object data2 = this.m_dataList[i];
			this.initScrollItem<T>(i, this.m_grid.gameObject, data2);
			if (useCoroutine)
			{
				yield return new WaitForSeconds(0.03f);
			}
			i++;
		}
		while (i < this.ItemList.Count)
		{
			if (this.ItemList[i] != null)
			{
				UnityEngine.Object.Destroy(this.ItemList[i]);
			}
			this.ItemList.RemoveAt(i);
			i++;
		}
		this.addEventLis();
		// When the fade will play, the grid is enabled immediately instead of after the delay.
		this.constrainToPanel(this.m_playItemAnim);
		if (this.onListDataUpdated != null)
		{
			this.onListDataUpdated();
		}
		if (this.m_playItemAnim)
		{
			if (useCoroutine)
			{
				yield return base.StartCoroutine(this.playItemsAnimation());
			}
			else
			{
				base.StartCoroutine(this.playItemsAnimation());
			}
		}
		yield break;
	}

	/// <summary>
	/// Synchronous rebuild with the item type given at run time; unlike the generic path, it plays
	/// no fade and does not raise onListDataUpdated. It skips adding the special entry if the list
	/// already holds it, because the append and special-item paths here pass m_dataList itself.
	/// </summary>
	public void updateListData(IList dataList, System.Type type)
	{
		this._itemType = type;
		this.m_dataList = new ArrayList(dataList);
		if (this.m_dataList == null)
		{
			return;
		}
		if (this._specItem != null && this.m_dataList != null && !this.m_dataList.Contains(this._specItem))
		{
			if (this._specItem.index)
			{
				this.m_dataList.Insert(0, this._specItem);
			}
			else
			{
				this.m_dataList.Add(this._specItem);
			}
		}
		this.m_grid = this.checkOrAddUIGrid();
		switch (base.movement)
		{
		case UIScrollView.Movement.Horizontal:
			this.m_grid.arrangement = UIGrid.Arrangement.Horizontal;
			break;
		case UIScrollView.Movement.Vertical:
			this.m_grid.arrangement = UIGrid.Arrangement.Vertical;
			break;
		}
		foreach (GameObject obj in this.ItemList)
		{
			UnityEngine.Object.Destroy(obj);
		}
		this.ItemList.Clear();
		int count = this.m_dataList.Count;
		int i = 0;
		while (i < 3)
		{
			if (i >= count)
			{
				break;
			}
			object data = this.m_dataList[i];
			BaseScrollItem baseScrollItem = this.initScrollItem(i, this.m_grid.gameObject, data, type);
			this.m_grid.cellHeight = baseScrollItem.Height + this.Margin;
			this.m_grid.cellWidth = baseScrollItem.Width + this.Margin;
			i++;
		}
		this.m_preStepOffset = new Vector2(this.m_grid.cellWidth, this.m_grid.cellHeight);
		if (base.movement == UIScrollView.Movement.Vertical)
		{
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.w / (int)(this.m_preStepOffset.y - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.y;
		}
		else
		{
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.z / (int)(this.m_preStepOffset.x - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.x;
		}
		this.m_VisibleLastIndex = this.m_visibleCount - 1;
		base.transform.localPosition = this.m_positionCache;
		this.mPanel.clipOffset = new Vector2(0f, 0f);
		this.m_MinOffset = new Vector2(Mathf.Abs(((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.x), ((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.y);
		this.m_maxOffset = new Vector2(Mathf.Abs(this.mPanel.baseClipRegion.z - this.m_preStepOffset.x * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.x), this.mPanel.baseClipRegion.w - this.m_preStepOffset.y * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.y);
		while (i < this.m_visibleCount + 3)
		{
			if (i >= count)
			{
				break;
			}
			object data2 = this.m_dataList[i];
			this.initScrollItem(i, this.m_grid.gameObject, data2, type);
			i++;
		}
		while (i < this.ItemList.Count)
		{
			if (this.ItemList[i] != null)
			{
				UnityEngine.Object.Destroy(this.ItemList[i]);
			}
			this.ItemList.RemoveAt(i);
			i++;
		}
		this.addEventLis();
		this.constrainToPanel(false);
	}

	/// <summary>
	/// Same fill as the coroutine version, without the waits or the fade, for inactive objects.
	/// </summary>
	private void updateListDataWithoutCoroutine<T>(IList dataList) where T : BaseScrollItem
	{
		if (this.ItemList.Count == 0)
		{
			this.m_playItemAnim = true;
		}
		this.m_dataList = new ArrayList(dataList);
		if (this.m_dataList == null)
		{
			return;
		}
		this._itemType = typeof(T);
		if (this._specItem != null && this.m_dataList != null)
		{
			if (this._specItem.index)
			{
				this.m_dataList.Insert(0, this._specItem);
			}
			else
			{
				this.m_dataList.Add(this._specItem);
			}
		}
		this.m_grid = this.checkOrAddUIGrid();
		switch (base.movement)
		{
		case UIScrollView.Movement.Horizontal:
			this.m_grid.arrangement = UIGrid.Arrangement.Horizontal;
			break;
		case UIScrollView.Movement.Vertical:
			this.m_grid.arrangement = UIGrid.Arrangement.Vertical;
			break;
		}
		foreach (GameObject gameObject in this.ItemList)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		this.ItemList.Clear();
		int count = this.m_dataList.Count;
		int i = 0;
		while (i < 3)
		{
			if (i >= count)
			{
				break;
			}
			object data = this.m_dataList[i];
			BaseScrollItem baseScrollItem = this.initScrollItem<T>(i, this.m_grid.gameObject, data);
			this.m_grid.cellHeight = baseScrollItem.Height + this.Margin;
			this.m_grid.cellWidth = baseScrollItem.Width + this.Margin;
			i++;
		}
		this.m_preStepOffset = new Vector2(this.m_grid.cellWidth, this.m_grid.cellHeight);
		if (base.movement == UIScrollView.Movement.Vertical)
		{
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.w / (int)(this.m_preStepOffset.y - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.y;
		}
		else
		{
			this.m_visibleCount = (int)this.mPanel.baseClipRegion.z / (int)(this.m_preStepOffset.x - (float)this.Margin);
			this.m_preTargetOffset = (int)this.m_preStepOffset.x;
		}
		this.m_VisibleLastIndex = this.m_visibleCount - 1;
		base.transform.localPosition = this.m_positionCache;
		this.mPanel.clipOffset = new Vector2(0f, 0f);
		this.m_MinOffset = new Vector2(Mathf.Abs(((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.x), ((float)this.m_visibleCount - (float)this.m_VisibleLastIndex - 2.5f) * this.m_preStepOffset.y);
		this.m_maxOffset = new Vector2(Mathf.Abs(this.mPanel.baseClipRegion.z - this.m_preStepOffset.x * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.x), this.mPanel.baseClipRegion.w - this.m_preStepOffset.y * ((float)this.m_visibleCount + 1f) - this.m_preStepOffset.y);
		while (i < this.m_visibleCount + 3)
		{
			if (i >= count)
			{
				break;
			}
			object data2 = this.m_dataList[i];
			this.initScrollItem<T>(i, this.m_grid.gameObject, data2);
			i++;
		}
		while (i < this.ItemList.Count)
		{
			if (this.ItemList[i] != null)
			{
				UnityEngine.Object.Destroy(this.ItemList[i]);
			}
			this.ItemList.RemoveAt(i);
			i++;
		}
		this.addEventLis();
		this.constrainToPanel(this.m_playItemAnim);
		if (this.onListDataUpdated != null)
		{
			this.onListDataUpdated();
		}
	}

	protected UIGrid checkOrAddUIGrid()
	{
		// Uses the first UIGrid under this object, adding a child grid if none exists. It then
		// sets a top-left pivot, no sorting and skipping of inactive children, and hooks
		// OnGridRepositionhandler.
		UIGrid grid = null;
		grid = base.gameObject.GetComponentInChildren<UIGrid>();
		if (null == grid)
		{
			grid = NGUITools.AddChild<UIGrid>(base.gameObject);
		}
		if (null != grid)
		{
			grid.hideInactive = true;
			grid.keepWithinPanel = true;
			grid.sorting = UIGrid.Sorting.None;
			grid.pivot = UIWidget.Pivot.TopLeft;
			grid.onReposition += new UIGrid.OnReposition(this.OnGridRepositionhandler);
			grid.maxPerLine = this.MaxPreLine;
		}
		return grid;
	}

	/// <summary>
	/// Reuses the pooled item at index when one exists; otherwise it creates a centre-pivoted
	/// widget with a T component and appends it, so index must equal ItemList.Count for the new
	/// item to line up. Either way the item gets its index, click routing, name, drag registration
	/// and data, and then onUpdateItem runs.
	/// </summary>
	protected BaseScrollItem initScrollItem<T>(int index, GameObject parent, object data) where T : BaseScrollItem
	{
		BaseScrollItem component = null;
		int itemCount = (this.ItemList == null) ? 0 : this.ItemList.Count;
		if (index < itemCount && this.ItemList[index] != null)
		{
			this.ItemList[index].SetActive(true);
			component = this.ItemList[index].GetComponent<BaseScrollItem>();
		}
		else
		{
			GameObject gameObject = NGUIComponentFactory.createWidget(parent, "item", Vector3.zero, UIWidget.Pivot.Center, -1);
			if (this.hideWhenCreate)
			{
				gameObject.GetComponent<UIWidget>().alpha = 0f;
			}
			component = gameObject.AddComponent<T>();
			component.Init();
			this.ItemList.Add(component.gameObject);
		}
		component.index = index;
		component.OnItemClickHandler = new BaseScrollItem.OnItemClickDelegate(this.OnItemClick);
		component.gameObject.name = "scrollItem" + index;
		this.AddListItem(component.gameObject);
		component.updateData(data);
		if (this.onUpdateItem != null)
		{
			this.onUpdateItem(component);
		}
		return component;
	}

	/// <summary>
	/// Same as the generic version, with the component type given at run time; AddComponent(type)
	/// must yield a BaseScrollItem.
	/// </summary>
	protected BaseScrollItem initScrollItem(int index, GameObject parent, object data, System.Type type)
	{
		BaseScrollItem baseScrollItem;
		int itemCount = (this.ItemList == null) ? 0 : this.ItemList.Count;
		if (index < itemCount && this.ItemList[index] != null)
		{
			this.ItemList[index].SetActive(true);
			baseScrollItem = this.ItemList[index].GetComponent<BaseScrollItem>();
		}
		else
		{
			GameObject gameObject = NGUIComponentFactory.createWidget(parent, "item", Vector3.zero, UIWidget.Pivot.Center, -1);
			if (this.hideWhenCreate)
			{
				gameObject.GetComponent<UIWidget>().alpha = 0f;
			}
			baseScrollItem = (gameObject.AddComponent(type) as BaseScrollItem);
			baseScrollItem.Init();
			this.ItemList.Add(baseScrollItem.gameObject);
		}
		baseScrollItem.index = index;
		baseScrollItem.OnItemClickHandler = new BaseScrollItem.OnItemClickDelegate(this.OnItemClick);
		baseScrollItem.gameObject.name = "scrollItem" + index;
		this.AddListItem(baseScrollItem.gameObject);
		baseScrollItem.updateData(data);
		if (this.onUpdateItem != null)
		{
			this.onUpdateItem(baseScrollItem);
		}
		return baseScrollItem;
	}

	/// <summary>
	/// Forwards item clicks to the public handler when one is set.
	/// </summary>
	private void OnItemClick(GameObject sender, params object[] args)
	{
		if (this.OnItemClickHandler != null)
		{
			this.OnItemClickHandler(sender, args);
		}
	}

	/// <summary>
	/// The append calls need m_dataList from an earlier updateListData call.
	/// </summary>
	public void AppendDatas(IList datas)
	{
		int i = 0;
		int count = datas.Count;
		while (i < count)
		{
			this.m_dataList.Add(datas[i]);
			i++;
		}
		this.onDatasUpdate();
	}

	public void AppendDatas(object[] datas)
	{
		int i = 0;
		int count = datas.Length;
		while (i < count)
		{
			this.m_dataList.Add(datas[i]);
			i++;
		}
		this.onDatasUpdate();
	}

	public void AppendData(object data)
	{
		this.m_dataList.Add(data);
		this.onDatasUpdate();
	}

	protected void onDatasUpdate()
	{
		// Rebuilds only while the pool has fewer than visibleCount + 3 items and the data has more
		// entries than the pool; otherwise new entries are reached by recycling. A rebuild returns
		// the list to its start.
		if (this.ItemList.Count < this.m_visibleCount + 3 && this.ItemList.Count < this.m_dataList.Count)
		{
			if (this._specItem != null)
			{
				// Removed first because the rebuild adds the special entry back at its end of the
				// list.
				this.m_dataList.Remove(this._specItem);
			}
			this.updateListData(this.m_dataList, this._itemType);
		}
	}

	protected virtual void OnGridRepositionhandler()
	{
	}

	public void AddSpecItem(System.Type type, bool flag)
	{
		// If data is already loaded, the special entry is placed and the list rebuilt; otherwise
		// the next generic updateListData call places it.
		this._specItem = new BaseScrollView.SpecItemVo();
		this._specItem.itemType = type;
		this._specItem.index = flag;
		if (this.m_dataList != null)
		{
			if (flag)
			{
				this.m_dataList.Insert(0, this._specItem);
			}
			else
			{
				this.m_dataList.Add(this._specItem);
			}
			this.updateListData(this.m_dataList, this._itemType);
		}
	}

	private void OnEnable()
	{
	}
}
