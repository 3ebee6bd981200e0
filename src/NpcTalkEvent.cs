using System;

/// <summary>
/// Shows an NPC's line; a tap on the event view (OnSceneEvent) goes on to the next step.
/// </summary>
public class NpcTalkEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public NpcTalkEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		view.SetMessage(repository.GetTalkData(npcEvent.talkID), true);
	}
}
