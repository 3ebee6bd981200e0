using System;

/// <summary>
/// An NPC hands over the item of the NpcGet treasure spawn at getItem; the message waits for a tap.
/// An item already taken is not given again, so a replay on reload gives nothing.
/// </summary>
public class GetItemEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public GetItemEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		int x = (int)npcEvent.getItem.x;
		int y = (int)npcEvent.getItem.y;
		ItemGroup item = repository.GetTreasure(x, y);
		if (item.ID > 0 && repository.RemoveTreasure(x, y))
		{
			repository.AddItem(item.ID, item.Num);
			view.ShowGetItem(item.ID);
			ItemData data = DataStore.GetItemData(item.ID);
			if (data != null)
			{
				view.SetMessage(string.Format(GlobalString.GetItem, data.Name, item.Num), true);
				return;
			}
		}
		if (OnEnd != null)
			OnEnd();
	}
}
