using System;

/// <summary>
/// Replaces or removes tiles of the map (a door opens) and rebuilds it. Lasting, so a replay on
/// reload applies it again, without the sound.
/// </summary>
public class ReplaceTileEvent : INpcEventType
{
	public event Action OnEnd;

	private NpcEvent npcEvent;

	public ReplaceTileEvent(NpcEvent npcEvent)
	{
		this.npcEvent = npcEvent;
	}

	public void Execute(INpcEventView view, IGuideView guideView, INpcEventRepository repository, NpcEventPresenter presenter)
	{
		foreach (ReplaceTile replaceTile in npcEvent.replaceTiles)
		{
			// A removed tile is the empty tile, -1.
			int tile = replaceTile.type == ReplaceTileType.Remove ? -1 : replaceTile.tileID;
			view.ReplaceTile(replaceTile.layer, replaceTile.tile, tile, presenter.canPlaySound);
		}
		view.BuildMap();
		if (OnEnd != null)
			OnEnd();
	}
}
