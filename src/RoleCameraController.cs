/*
 * Moves a Unity camera's local position and changes its orthographic size with HOTween tweens, or
 * sets them instantly. Awake caches the Camera, and Init must run after it to record the size and
 * position that ResetRoleCamera later tweens back to; ResetOriginalPos can replace that position.
 * Each animated method starts its tween and passes HOTween's completion callback on to a matching
 * public event, raised only when it has subscribers. Shake tweens are kept in a list so they can
 * all be forced to finish at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class RoleCameraController : MonoBehaviour
{
	Camera m_Camera;
	/// <summary>
	/// Init overwrites this public default of 1. If Init never runs, a reset tweens the size to
	/// this value.
	/// </summary>
	public float m_originalSize = 1;
	Vector3 originalPosition = Vector3.zero;

	public event DelegateDefine.DelegateVoidReturnVoid OnMoveToTargetAndZoomInCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnResetRoleCameraCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnMoveToTargetCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnZoomInCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnMoveToPositionCompleted;
	public event DelegateDefine.DelegateVoidReturnVoid OnShakeCompleted;
	
	void Awake()
	{
		m_Camera = GetComponent<Camera>();
	}
	
	public void Init()
	{
		// Camera position and orthographic size
		m_originalSize = m_Camera.orthographicSize;
		originalPosition = transform.localPosition;
	}
	
	public void ResetOriginalPos(Vector3 pos)
	{
		originalPosition = pos;
	}
	
	/// <summary>
	/// The position and size tweens run side by side for 0.5 s. Only the size tween has the
	/// completion callback, so the event fires when the zoom ends. EaseOutBack overshoots the end
	/// value before it settles.
	/// </summary>
	public void MoveToTargetAndZoomIn(Transform target, float zoomInSize = 0.8f)
	{
		TweenParms parms1 = new TweenParms()
			.Ease(EaseType.EaseOutBack)
			.Prop("localPosition", target.localPosition);
		HOTween.To(transform, 0.5f, parms1);
		
		TweenParms parms2 = new TweenParms().Ease(EaseType.EaseOutBack)
			.OnComplete( MoveToTargetAndZoomInCompleted)
			.Prop("orthographicSize", zoomInSize);
		HOTween.To(m_Camera, 0.5f, parms2);
	}
	
	/// <summary>
	/// This works like MoveToTargetAndZoomIn but goes to a given position. It raises the same
	/// OnMoveToTargetAndZoomInCompleted event.
	/// </summary>
	public void MoveToPositionAndZoomIn(Vector3 pos, float zoomInSize)
	{
		TweenParms parms1 = new TweenParms()
			.Ease(EaseType.EaseOutBack)
			.Prop("localPosition", pos);
		HOTween.To(transform, 0.5f, parms1);
		
		TweenParms parms2 = new TweenParms().Ease(EaseType.EaseOutBack)
			.OnComplete(MoveToTargetAndZoomInCompleted)
			.Prop("orthographicSize", zoomInSize);
		HOTween.To(m_Camera, 0.5f, parms2);
	}
	
	void MoveToTargetAndZoomInCompleted()
	{
		if(OnMoveToTargetAndZoomInCompleted != null)
		{
			OnMoveToTargetAndZoomInCompleted();
		}
	}

	/// <summary>
	/// The target's localPosition is read once, when the tween is built. If the target moves later,
	/// the camera does not follow it.
	/// </summary>
	public void MoveToTarget(Transform target, EaseType moveType, float moveTime)
	{
		TweenParms parms = new TweenParms().Ease(moveType)
			.Prop("localPosition", target.localPosition)
			.OnComplete(MoveToTargetCompleted);
		HOTween.To(transform, moveTime, parms);
	}

	void MoveToTargetCompleted()
	{
		if(OnMoveToTargetCompleted != null)
		{
			OnMoveToTargetCompleted();
		}
	}

	public void MoveToPosition(Vector3 position, EaseType moveType, float moveTime)
	{
		TweenParms parms = new TweenParms().Ease(moveType)
			.Prop("localPosition", position)
			.OnComplete(MoveToPositionCompleted);
		HOTween.To(transform, moveTime, parms);
	}
	
	void MoveToPositionCompleted()
	{
		if(OnMoveToPositionCompleted != null)
		{
			OnMoveToPositionCompleted();
		}
	}
	
	/// <summary>
	/// This raises no event and does not stop tweens already running on localPosition.
	/// </summary>
	public void MoveToPositionInstantly(Vector3 position)
	{
		transform.localPosition = position;
	}

	public void ZoomInInstantly(float zoomInValue)
	{
		m_Camera.orthographicSize = zoomInValue;
	}

	public void ZoomIn(float zoomInValue, EaseType moveType, float moveTime)
	{
		TweenParms parms = new TweenParms().Ease(moveType).OnComplete(ZoomInCompleted)
			.Prop("orthographicSize", zoomInValue);
		HOTween.To(m_Camera, moveTime, parms);
	}
	
	public void SetCameraZoomTo(float size)
	{
		m_Camera.orthographicSize = size;
	}

	void ZoomInCompleted()
	{
		if(OnZoomInCompleted != null)
		{
			OnZoomInCompleted();
		}
	}
	
	
	/// <summary>
	/// The end values come from Init or ResetOriginalPos. Without either call, the camera goes to
	/// Vector3.zero and size 1.
	/// </summary>
	public void ResetRoleCamera(float moveTime = 0.5f,EaseType moveType = EaseType.EaseOutBack)
	{
		TweenParms parms1 = new TweenParms().Ease(moveType)
			.Prop("localPosition", originalPosition);
		HOTween.To(transform, moveTime, parms1);
		
		TweenParms parms2 = new TweenParms().Ease(moveType).OnComplete(ResetRoleCameraCompleted)
			.Prop("orthographicSize", m_originalSize);
		HOTween.To(m_Camera, moveTime, parms2);
	}

	void ResetRoleCameraCompleted()
	{
		if(OnResetRoleCameraCompleted != null)
		{
			OnResetRoleCameraCompleted();
		}
	}
	
	
	List<Tweener> shakeList = new List<Tweener>();
	/// <summary>
	/// The shift is added to the current position. For example, at (2,3,0) a shiftX of 0.5 and a
	/// shiftY of 0 shakes toward (2.5,3,0).
	/// </summary>
	public void ShakeCamera(float shiftX, float shiftY, float shakeTime)
	{
		Vector3 pos = transform.localPosition;
		pos.x += shiftX;
		pos.y += shiftY;
		TweenParms parms = new TweenParms().Prop("localPosition", pos)
			.OnComplete(ShakeCompleted);
		shakeList.Add(HOTween.Shake(transform, shakeTime, parms, 0.1f, 0.12f));
	}
	
	/// <summary>
	/// Each tracked shake is forced to its end. The list is then emptied, because shakes that
	/// finished on their own stay in it until this call.
	/// </summary>
	public void CompleteAllShakeEffect()
	{
		for(int i=0; i<shakeList.Count; i++)
		{
			shakeList[i].Complete();
		}
		shakeList.Clear();
	}
	
	void ShakeCompleted()
	{
		if(OnShakeCompleted != null)
		{
			OnShakeCompleted();
		}
	}
}
