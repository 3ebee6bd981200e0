/// <summary>
/// Factory that maps an NpcEvent's kind to the matching event object. Each of the seven handled
/// kinds gets a new instance wrapping the event, and any other kind returns null.
/// </summary>
public class NpcEventCreator {
    public static INpcEventType Create(NpcEvent npcEvent)
    {
		switch(npcEvent.EventKind)
		{
			case NpcEventKind.Talk://交谈
				return new NpcTalkEvent(npcEvent);
			case NpcEventKind.ExitTrigger://地图移动
				return new ExitTriggerEvent(npcEvent);
			case NpcEventKind.GetItem://物品
				return new GetItemEvent(npcEvent);
			case NpcEventKind.Battle://遭遇战斗
				return new BattleEvent(npcEvent);
			case NpcEventKind.MoveCamera:
				return new MoveCameraEvent(npcEvent);
			case NpcEventKind.ReplaceTile:
				return new ReplaceTileEvent(npcEvent);
			case NpcEventKind.Guide:
				return new GuideEvent(npcEvent);
		}

        return null;
    }
}
