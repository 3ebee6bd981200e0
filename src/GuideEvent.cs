using System;

/// <summary>
/// Shows a tutorial guide; the guide view's tap or swipe (its OnSceneEvent) goes on to the next
/// step. Nothing lasting, so a replay on reload skips it.
/// </summary>
public class GuideEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public GuideEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		if (!presenter.canPlaySound)
			return;
		guideView.Show(true, npcEvent.guideEvent);
	}
}
