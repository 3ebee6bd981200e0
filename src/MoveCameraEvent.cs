using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows another block for the step's time (with its sound), then goes on. Nothing lasting, so a
/// replay on reload skips it.
/// </summary>
public class MoveCameraEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public MoveCameraEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		if (!presenter.canPlaySound)
			return;
		view.MoveCamera(npcEvent.moveCamera.block, npcEvent.moveCamera.time);
		view.PlaySound(npcEvent.moveCamera.sound);
		App.startCoroutine(waitEnd(npcEvent.moveCamera.time));
	}

	private IEnumerator waitEnd(float time)
	{
		yield return new WaitForSeconds(time);
		if (OnEnd != null)
			OnEnd();
	}
}
