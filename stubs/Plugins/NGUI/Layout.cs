// Part of the NGUI stand-in: grids, tables, scroll views, wrapped lists, centring and the panel spring.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;
	[NonSerialized] bool mReposition;

	/// Lays the children out in the next Update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	internal static List<Transform> Children(Transform parent, bool hideInactive, Sorting sorting)
	{
		var list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			var t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
		}
		// A stable sort, so that equal keys keep the hierarchy's order. NGUI's string.Compare gives a hyphen no weight, so
		// rows named 0, -1, -2 keep that order.
		if (sorting == Sorting.Alphabetic) return list.OrderBy(t => t.name.Replace("-", ""), StringComparer.Ordinal).ToList();
		if (sorting == Sorting.Horizontal) return list.OrderBy(t => t.localPosition.x).ToList();
		if (sorting == Sorting.Vertical) return list.OrderByDescending(t => t.localPosition.y).ToList();
		return list;
	}

	/// The children the grid lays out, in layout order.
	public List<Transform> GetChildList() { return Children(transform, hideInactive, sorting); }

	public Transform GetChild(int index)
	{
		var list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	/// Places the children cell by cell from the grid's origin (x to the right, y downwards), maxPerLine to a line,
	/// then shifts them all so that the pivot's corner of the block sits at the origin.
	public virtual void Reposition()
	{
		mReposition = false;
		var list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (var t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			maxX = Math.Max(maxX, x);
			maxY = Math.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			var po = NGUIGeometry.PivotOffset(pivot);
			int across = arrangement == Arrangement.Horizontal ? maxX : maxY, down = arrangement == Arrangement.Horizontal ? maxY : maxX;
			float fx = NGUIGeometry.Lerp(0f, across * cellWidth, po.x), fy = NGUIGeometry.Lerp(-down * cellHeight, 0f, po.y);
			foreach (var t in list) t.localPosition = t.localPosition - new Vector3(fx, fy, 0f);
		}
		if (onReposition != null) onReposition();
	}
}

/// Lays its children out in rows of columns cells, each cell as large as the widgets of its child.
public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }

	public int columns;
	public Direction direction = Direction.Down;
	public UIGrid.Sorting sorting = UIGrid.Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	[NonSerialized] bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void LateUpdate()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList() { return UIGrid.Children(transform, hideInactive, sorting); }

	public void Reposition()
	{
		mReposition = false;
		var list = GetChildList();
		int perRow = columns > 0 ? columns : Math.Max(list.Count, 1);
		var mins = new Vector2[list.Count];
		var sizes = new Vector2[list.Count];
		var columnWidth = new float[perRow];
		var rowHeight = new float[(list.Count + perRow - 1) / perRow];
		for (int i = 0; i < list.Count; i++)
		{
			Vector2 min, max;
			NGUIGeometry.WidgetBounds(list[i], list[i], !hideInactive, out min, out max);
			var scale = list[i].localScale;
			mins[i] = new Vector2(min.x * scale.x, min.y * scale.y);
			sizes[i] = new Vector2((max.x - min.x) * scale.x, (max.y - min.y) * scale.y);
			columnWidth[i % perRow] = Math.Max(columnWidth[i % perRow], sizes[i].x);
			rowHeight[i / perRow] = Math.Max(rowHeight[i / perRow], sizes[i].y);
		}
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < list.Count; i++)
		{
			int column = i % perRow;
			float left = xOffset + padding.x;
			float y = direction == Direction.Down ? -yOffset - padding.y - (mins[i].y + sizes[i].y) : yOffset + padding.y - mins[i].y;
			list[i].localPosition = new Vector3(left - mins[i].x, y, list[i].localPosition.z);
			xOffset += columnWidth[column] + padding.x * 2f;
			if (column == perRow - 1) { xOffset = 0f; yOffset += rowHeight[i / perRow] + padding.y * 2f; }
		}
		if (onReposition != null) onReposition();
	}
}

/// Moves its panel's content: the panel's transform moves and its clip offset moves back, so the visible region stays
/// where it is. Dragging goes press, drag, release (Press(true), Drag(), Press(false)), as UIDragScrollView relays them.
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	[NonSerialized] bool mPressed, mDragStarted;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	bool Bounds(out Vector2 min, out Vector2 max)
	{
		return NGUIGeometry.WidgetBounds(transform, transform, false, out min, out max) && min.x != max.x && min.y != max.y;
	}

	/// False when disableDragIfFits is set and the content fits inside the visible region.
	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Vector2 min, max;
			if (panel == null || !Bounds(out min, out max)) return false;
			var clip = panel.finalClipRegion;
			return canMoveHorizontally && max.x - min.x > clip.z + 0.001f || canMoveVertically && max.y - min.y > clip.w + 0.001f;
		}
	}

	void DisableSpring()
	{
		var spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
	}

	/// Moves the content so that its top left corner meets the top left corner of the visible region.
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this) || panel == null) return;
		mDragStarted = false;
		DisableSpring();
		Vector2 min, max;
		if (!Bounds(out min, out max)) return;
		var clip = panel.finalClipRegion;
		float ox = min.x + clip.z * 0.5f, oy = max.y - clip.w * 0.5f;
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		var p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	public void Press(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		if (pressed)
		{
			mDragStarted = false;
			mPressed = shouldMove;
			if (mPressed) DisableSpring();
			return;
		}
		if (!mPressed) return;
		mPressed = false;
		if (restrictWithinPanel) RestrictWithinBounds(false);
		if (mDragStarted && onDragFinished != null) onDragFinished();
		mDragStarted = false;
	}

	/// Moves the content by the current touch's delta along the scroll view's movement.
	public void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !mPressed) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		var delta = UICamera.currentTouch.delta;
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}

	/// Springs the content back inside a clipped panel: content that fits rests against the top left, larger content
	/// leaves no gap at either edge.
	internal bool RestrictWithinBounds(bool instant)
	{
		var p = panel;
		Vector2 min, max;
		if (p == null || !p.hasClipping || !Bounds(out min, out max)) return false;
		var clip = p.finalClipRegion;
		float left = clip.x - clip.z * 0.5f, right = clip.x + clip.z * 0.5f, bottom = clip.y - clip.w * 0.5f, top = clip.y + clip.w * 0.5f;
		float dx = max.x - min.x <= clip.z ? left - min.x : min.x > left ? left - min.x : max.x < right ? right - max.x : 0f;
		float dy = max.y - min.y <= clip.w ? top - max.y : max.y < top ? top - max.y : min.y > bottom ? bottom - min.y : 0f;
		var offset = new Vector3(canMoveHorizontally ? dx : 0f, canMoveVertically ? dy : 0f, 0f);
		if (offset.sqrMagnitude <= 0.1f) return false;
		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}
}

/// Relays presses and drags on its object to the scroll view above it.
public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;
	[NonSerialized] bool mAutoFind;

	public UIScrollView scrollView { get { return mScroll; } set { mScroll = value; mAutoFind = false; } }

	void OnEnable() { FindScrollView(); }

	void FindScrollView()
	{
		var found = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll == null || mAutoFind && found != mScroll)
		{
			mScroll = found;
			mAutoFind = true;
		}
	}

	void OnPress(bool pressed)
	{
		if (mAutoFind || mScroll == null) FindScrollView();
		if (mScroll && enabled && NGUITools.GetActive(gameObject)) mScroll.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		UICamera.currentTouch.delta = delta;
		if (mScroll && NGUITools.GetActive(this)) mScroll.Drag();
	}
}

/// Reuses a few rows for a long list: rows that leave the visible region move to its other end, and onInitializeItem
/// tells the game which row now shows which entry (realIndex: the row's position over itemSize, so 0, -1, -2 ...
/// downwards in a vertical list). minIndex and maxIndex bound the entries when they differ.
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;
	[NonSerialized] UIPanel mPanel;
	[NonSerialized] UIScrollView mScroll;
	[NonSerialized] bool mHorizontal;
	[NonSerialized] bool mFirstTime = true;
	[NonSerialized] List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove += OnMove;
		mFirstTime = false;
	}

	void OnDestroy()
	{
		if (mPanel) mPanel.onClipMove -= OnMove;
	}

	void OnMove(UIPanel panel)
	{
		if (this && enabled) WrapContent();
	}

	bool CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null || mScroll.movement == UIScrollView.Movement.Unrestricted) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	/// Orders the rows by their position along the scroll direction, then lines them up from the start.
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		var rows = UIGrid.Children(transform, false, mHorizontal ? UIGrid.Sorting.Horizontal : UIGrid.Sorting.Vertical);
		mChildren = rows;
		ResetChildPositions();
	}

	/// Orders the rows by name, then lines them up from the start.
	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		mChildren = UIGrid.Children(transform, false, UIGrid.Sorting.Alphabetic);
		ResetChildPositions();
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			var t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// Moves the rows that fell more than half the block's length behind the visible region's centre to the front,
	/// where the entry range allows; with cullContent, rows outside the visible region (plus one row) are deactivated.
	public void WrapContent()
	{
		if (!CacheScrollView()) return;
		mChildren.RemoveAll(t => t == null);
		float extents = itemSize * mChildren.Count * 0.5f, ext2 = extents * 2f;
		var corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) corners[i] = transform.InverseTransformPoint(corners[i]);
		float center = mHorizontal ? (corners[0].x + corners[2].x) * 0.5f : (corners[0].y + corners[2].y) * 0.5f;
		float low = (mHorizontal ? corners[0].x : corners[0].y) - itemSize, high = (mHorizontal ? corners[2].x : corners[2].y) + itemSize;
		bool allWithinRange = true;
		for (int i = 0; i < mChildren.Count; i++)
		{
			var t = mChildren[i];
			var pos = t.localPosition;
			float distance = (mHorizontal ? pos.x : pos.y) - center;
			if (distance < -extents || distance > extents)
			{
				float shift = distance < -extents ? ext2 : -ext2;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				int realIndex = (int)Math.Round((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || minIndex <= realIndex && realIndex <= maxIndex)
				{
					t.localPosition = pos;
					UpdateItem(t, i);
				}
				else allWithinRange = false;
			}
			else if (mFirstTime) UpdateItem(t, i);
			if (cullContent)
			{
				float p = mHorizontal ? t.localPosition.x : t.localPosition.y;
				NGUITools.SetActive(t.gameObject, p > low && p < high, false);
			}
		}
		mScroll.restrictWithinPanel = !allWithinRange;
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		float position = mScroll.movement == UIScrollView.Movement.Vertical ? item.localPosition.y : item.localPosition.x;
		onInitializeItem(item.gameObject, index, (int)Math.Round(position / itemSize));
	}
}

/// Springs the scroll view above it so that a child sits at the centre of the visible region; a finished drag recentres
/// on the closest child.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
	[NonSerialized] UIScrollView mScrollView;
	[NonSerialized] GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }

	void OnEnable()
	{
		if (mScrollView) Recenter();
	}

	void OnDestroy()
	{
		if (mScrollView) mScrollView.onDragFinished -= OnDragFinished;
	}

	void OnDragFinished()
	{
		if (this && enabled) Recenter();
	}

	bool FindScrollView()
	{
		if (mScrollView) return true;
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (!mScrollView) return false;
		mScrollView.onDragFinished += OnDragFinished;
		return true;
	}

	Vector3 PanelCenter()
	{
		var corners = mScrollView.panel.worldCorners;
		return (corners[0] + corners[2]) * 0.5f;
	}

	/// Centres on the active child closest to the centre of the visible region; on any child, when a grid here keeps
	/// inactive children in their cells (hideInactive off).
	public void Recenter()
	{
		if (!FindScrollView() || mScrollView.panel == null || transform.childCount == 0) return;
		var center = PanelCenter();
		var grid = GetComponent<UIGrid>();
		bool everyCell = grid != null && !grid.hideInactive;
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			var t = transform.GetChild(i);
			if (!everyCell && !t.gameObject.activeInHierarchy) continue;
			float distance = (t.position - center).sqrMagnitude;
			if (distance < best) { best = distance; closest = t; }
		}
		CenterOn(closest, center);
	}

	public void CenterOn(Transform target)
	{
		if (FindScrollView() && mScrollView.panel != null) CenterOn(target, PanelCenter());
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		var panel = mScrollView != null ? mScrollView.panel : null;
		if (target != null && panel != null)
		{
			var panelTransform = panel.transform;
			mCenteredObject = target.gameObject;
			var offset = panelTransform.InverseTransformPoint(target.position) - panelTransform.InverseTransformPoint(panelCenter);
			if (!mScrollView.canMoveHorizontally) offset.x = 0f;
			if (!mScrollView.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			SpringPanel.Begin(panel.gameObject, panelTransform.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

/// Moves a panel towards target over (unscaled) game time, keeping its visible region in place through the clip
/// offset, and calls onFinished on arrival.
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		var panel = GetComponent<UIPanel>();
		var before = transform.localPosition;
		var after = NGUIGeometry.Lerp(before, target, NGUIGeometry.SpringFactor(strength, Time.unscaledDeltaTime));
		bool arrived = (after - target).sqrMagnitude < 0.01f;
		if (arrived)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
		if (arrived && onFinished != null) onFinished();
	}
}
