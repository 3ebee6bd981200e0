using System;

/// <summary>
/// Fills a ClearRewardView with one stage tag's reward and claims it; onGetReward runs once the
/// server has granted it.
/// </summary>
public class ClearRewardPresenter
{
	private IClearRewardView view;
	private IClearRewardRepository repository;
	private int stageTagID;
	private Action onGetReward;

	public ClearRewardPresenter(IClearRewardView view, IClearRewardRepository repository, int stageTagID, Action onGetReward)
	{
		this.view = view;
		this.repository = repository;
		this.stageTagID = stageTagID;
		this.onGetReward = onGetReward;

		view.OnCheckGetReward += CheckGetReward;
		view.OnGetReward += GetReward;
		view.SetData(repository.GetRewardItems(stageTagID));
	}

	/// <summary>
	/// The reward can be claimed once the tag is cleared, and only once.
	/// </summary>
	void CheckGetReward()
	{
		view.EnableGetReward(repository.IsClear(stageTagID) && !repository.IsGetReward(stageTagID));
	}

	void GetReward()
	{
		if (!repository.IsClear(stageTagID) || repository.IsGetReward(stageTagID))
			return;
		App.playSound(AudioBox.instance.Sure01Sound);
		repository.GetReward(stageTagID, () =>
		{
			CheckGetReward();
			onGetReward.trigger();
		});
	}
}
