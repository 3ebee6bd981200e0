using System;

/// <summary>
/// Gives blocks their new exits (a gate opens), in the map data, on the small map and for the
/// block the party stands on. Lasting, so a replay on reload applies it again.
/// </summary>
public class ExitTriggerEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public ExitTriggerEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		foreach (ExitTrigger trigger in npcEvent.exitTriggers)
		{
			// block is (row, col), as HasExitTrigger of the small map reads it.
			int row = (int)trigger.block.x;
			int col = (int)trigger.block.y;
			repository.SetExit(row, col, trigger.exit);
			view.SetExit(row, col, trigger.exit);
		}
		if (OnEnd != null)
			OnEnd();
	}
}
