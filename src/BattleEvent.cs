using System;
using System.Collections.Generic;

/// <summary>
/// Starts a battle with the stage's event enemies the step names (indexes into EventEnemys, -1
/// empty). The event goes on after the battle, when the map comes back (StaticDatas.npcEventID).
/// </summary>
public class BattleEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public BattleEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		// A replay on reload (nothing played live yet) does not fight the battle again.
		if (!presenter.canPlaySound)
			return;
		List<MapPlayCommonDefine.EnemyData> enemys = new List<MapPlayCommonDefine.EnemyData>();
		foreach (int index in npcEvent.eventEnemys)
		{
			if (index >= 0)
				enemys.Add(PlayDataMgr.Instance.GetEventEnemyData(index));
		}
		if (enemys.Count == 0)
		{
			if (OnEnd != null)
				OnEnd();
			return;
		}
		PlayDataMgr.Instance.CreateEnemyRoleDatas(enemys);
		presenter.StartEventEnemyBattle();
	}
}
