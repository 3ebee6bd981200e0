// Part of the NGUI stand-in: the event camera, event listeners and the controls. There is no input device: the host
// delivers NGUI's messages itself (go.SendMessage("OnClick"), "OnPress" with true/false, "OnDrag" with a Vector2
// delta, "OnSubmit", "OnSelect" with true/false), as UICamera would deliver them to the object under the touch.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 delta;
	}

	/// The last raycast hit; the host sets it before a click whose receiver reads the touched point.
	public static RaycastHit lastHit;

	/// The touch being processed; its delta is the one an OnDrag message carries.
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

/// Forwards NGUI's messages on its object to delegates. A disabled collider on the object stops them, as it stops
/// UICamera's raycast.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;

	bool isColliderEnabled
	{
		get
		{
			var c = collider;
			return c == null || c.enabled;
		}
	}

	void OnClick() { if (isColliderEnabled && onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (isColliderEnabled && onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (isColliderEnabled && onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (isColliderEnabled && onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (isColliderEnabled && onSelect != null) onSelect(gameObject, selected); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }

	void OnDrag(Vector2 delta)
	{
		UICamera.currentTouch.delta = delta;
		if (onDrag != null) onDrag(gameObject, delta);
	}

	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// A button: a click runs onClick when the button is enabled. Disabling it disables its collider (the button itself when
/// it has none) and shows its widget in the disabled colour (grey); its sprite shows normalSprite.
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public float duration = 0.2f;
	[SerializeField] string mNormalSprite;
	[NonSerialized] bool mInitDone;
	[NonSerialized] Color mDefaultColor;

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		var widget = GetComponent<UIWidget>();
		mDefaultColor = widget != null ? widget.color : Color.white;
		var sprite = GetComponent<UISprite>();
		if (string.IsNullOrEmpty(mNormalSprite) && sprite != null) mNormalSprite = sprite.spriteName;
	}

	void Awake() { Init(); }

	public bool isEnabled
	{
		get
		{
			var c = collider;
			return enabled && (c == null || c.enabled);
		}
		set
		{
			if (isEnabled == value) return;
			var c = collider;
			if (c != null) c.enabled = value;
			else enabled = value;
			Init();
			var widget = GetComponent<UIWidget>();
			if (widget != null) widget.color = value ? mDefaultColor : Color.gray;
		}
	}

	public string normalSprite
	{
		get { Init(); return mNormalSprite; }
		set
		{
			Init();
			mNormalSprite = value;
			var sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

/// Sends functionName to target (its own object when none) on a click, with the clicked object as its parameter, as
/// NGUI's does; a disabled collider or button stops it.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		var c = collider;
		var button = GetComponent<UIButton>();
		if (enabled && (c == null || c.enabled) && (button == null || button.isEnabled) && !string.IsNullOrEmpty(functionName))
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// Scales its target (its own transform by default) up while pressed, over duration.
public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	[NonSerialized] bool mStarted;
	[NonSerialized] Vector3 mScale;

	void Start()
	{
		mStarted = true;
		mScale = transform.localScale;
	}

	void OnDisable()
	{
		if (!mStarted) return;
		var tween = GetComponent<TweenScale>();
		if (tween != null) { tween.value = mScale; tween.enabled = false; }
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) Start();
		TweenScale.Begin(gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
	}
}

/// A check box or, with a group number, a radio button. Clicking flips it (an active radio button stays on); a change
/// runs onChange with current set. A value set before Start is applied, with its onChange, at Start.
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (var other in list.ToArray())
				if (other != this && other.group == group) other.Set(false);
		mIsActive = state;
		if (EventDelegate.IsValid(onChange))
		{
			var before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}

/// A value from 0 to 1; a change runs onChange with current set, and Start runs it once.
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Math.Clamp(value, 0f, 1f);
			if (mValue == v) return;
			mValue = v;
			if (NGUITools.GetActive(this)) Notify();
		}
	}

	void Notify()
	{
		if (current != null || !EventDelegate.IsValid(onChange)) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	protected void Start() { Notify(); }
}

/// A progress bar that a drag moves: NGUI's takes the value from the touched point along its background widget, so
/// a drag along it moves the value by the drag's share of that widget's width.
public class UISlider : UIProgressBar
{
	void OnDrag(Vector2 delta) { value += delta.x / GetComponent<UIWidget>().width; }
}

/// A text field. The host types by setting value (which runs onChange) and submits by sending "OnSubmit" (which runs
/// onSubmit); the label shows the value, masked for passwords, or defaultText while the value is empty.
public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";
	[NonSerialized] string mDefaultText = "";
	[NonSerialized] bool mDoInit = true;
	[NonSerialized] bool mSelected;

	void Init()
	{
		if (!mDoInit || label == null) return;
		mDoInit = false;
		mDefaultText = label.text;
	}

	/// As NGUI's, Start leaves the label as it is (a placeholder may have written it); a change of value updates it.
	void Start()
	{
		Init();
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set
		{
			Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { Init(); return mValue; }
		set
		{
			Init();
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	void ExecuteOnChange()
	{
		if (current != null || !EventDelegate.IsValid(onChange)) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	public void UpdateLabel()
	{
		if (label == null) return;
		Init();
		if (string.IsNullOrEmpty(mValue)) label.text = mSelected ? "" : mDefaultText;
		else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}

	void OnSelect(bool isSelected)
	{
		mSelected = isSelected;
		UpdateLabel();
	}

	void OnSubmit()
	{
		if (!NGUITools.GetActive(this) || current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}
}

/// Dragged by the host's "OnDragStart", "OnDrag" (Vector2 delta) and "OnDragEnd" (or "OnPress" false) messages. While
/// it is dragged its collider and drag scroll view are off; on release its grid or table lays it out again.
public class UIDragDropItem : MonoBehaviour
{
	[NonSerialized] bool mDragging;

	void OnDragStart()
	{
		if (enabled && !mDragging) StartDragging();
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		if (!mDragging) StartDragging();
		OnDragDropMove(delta);
	}

	void OnDragEnd()
	{
		if (mDragging) StopDragging(null);
	}

	void OnPress(bool isPressed)
	{
		if (!isPressed && mDragging) StopDragging(null);
	}

	void StartDragging()
	{
		mDragging = true;
		OnDragDropStart();
	}

	void StopDragging(GameObject surface)
	{
		mDragging = false;
		OnDragDropRelease(surface);
	}

	protected virtual void OnDragDropStart()
	{
		var drag = GetComponent<UIDragScrollView>();
		if (drag != null) drag.enabled = false;
		if (collider != null) collider.enabled = false;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		transform.localPosition = transform.localPosition + (Vector3)delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		var drag = GetComponent<UIDragScrollView>();
		if (drag != null) drag.enabled = true;
		if (collider != null) collider.enabled = true;
		var parent = transform.parent;
		if (parent == null) return;
		var grid = parent.GetComponent<UIGrid>();
		if (grid != null) grid.repositionNow = true;
		var table = parent.GetComponent<UITable>();
		if (table != null) table.repositionNow = true;
	}
}
