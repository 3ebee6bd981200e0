/// <summary>
/// Binds an explore view to a repository, defaulting to a new ExploreRepository. The constructor
/// subscribes the view's AP setter to the repository's AP update event, then refreshes the view
/// once: it shows the myst button when any stage in the player's explore data is open, then pushes
/// the repository's explore AP. OnFunc opens the screen for the chosen function kind.
/// </summary>
public class ExplorePresenter
{
	// Member Variables----------------------------------------
	IExploreView view;
	IExploreRepository repository;
	bool showSmokeAni;

	// Methods ------------------------------------------------
	public ExplorePresenter(IExploreView view) : this(view, new ExploreRepository())  { }
	
	public ExplorePresenter(IExploreView view, IExploreRepository repository)
	{
        this.view = view;
        this.repository = repository;

		this.repository.OnUpdateExploreAp += view.SetExploreAp;

		Init();
	}

	void Init()
	{	
		UpdateData();
	}
	
	public void UpdateData()
	{
        if (DataStore.player.Explore.Stage.Count > 0)
        {
            foreach (var pair in DataStore.player.Explore.Stage)
            {
                if (DataStore.player.CheckExploreStageOpen(pair.Value))
                {
                    view.ShowMystBtn();
                    // Stops at the first open stage, so ShowMystBtn is called at most once per
                    // refresh.
                    break;
                }
            }
        }

		// Runs whether or not any stage is open.
		view.SetExploreAp(repository.GetExploreAP());
	}

	public void OnFunc(ExploreFuncKind kind)
	{
		switch (kind)
		{
			case ExploreFuncKind.Tavern:
				TavernView.Create();
				break;
			case ExploreFuncKind.EquipmentVendor:
                EquipVendorView.Create();
				break;
			case ExploreFuncKind.Myst:
				QuestView.CreateExploreQuestView();
                break;
            case ExploreFuncKind.Explore:
                ExploreSeaView.Create();
                break;
            // Any other kind opens nothing.
            default:
				break;
		}
	}
}
