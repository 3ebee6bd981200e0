/*
 * Drives the myst quest list. The constructor hooks the view's pick, back and show events. Init,
 * run as a coroutine, waits for the background, then sets up the view and lists the repository's
 * Explore quests.
 */
using System.Collections;

public class MystQuestPresenter
{
	private IQuestRepository repository;
	private IQuestView view;
	
	public MystQuestPresenter(IQuestView view, IQuestRepository repository)
	{
		this.view = view;
		this.view.OnPickQuest += PickQuest;
		this.view.OnBack += Back;
		this.view.OnShow += OnShowView;
		
		this.repository = repository;
	}
	
	public IEnumerator Init()
	{
		bool backgroundLoaded = false;

		AssetLoader.loadStageBackground("StageBGImage011", (texture) => {
			backgroundLoaded = true;
		});

		while( !backgroundLoaded )
		{
			yield return null;
		}
		
		// Waits one more frame after the background arrives before touching the view.
		yield return null;

		view.ShowPages(false);
		
		view.ClearQuests();
		
		view.ChangeBackground("StageBGImage011");
		view.SetTitle(GlobalString.ExploreMystQuest);
		
		view.ShowUIRoot();
		
		var list = repository.GetQuestStageDatas(
			QuestPageType.Explore, 0);
		
		if (list != null)
		{
			view.AddQuests(QuestPageType.Explore, list);
			
			view.ShowQuests();
		}
	}
	
	private void Back()
	{
		view.SetFromBg();
		view.Close();
	}
	
	private void PickQuest(int stageID)
	{
		view.HideBackTitle();
		view.HideQuests();
		
		// The stage detail opens only after the UI root has finished hiding.
		view.HideUIRoot(() => {
			QuestStageDetailView.Create(stageID);
		});
	}
	
	private void OnShowView()
	{
		view.ShowUIRoot();
		view.ShowQuests();
	}
}
