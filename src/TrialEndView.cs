/*
 * Result panel for the end of a trial run. It shows today's top floor, the given rank and the
 * remaining daily tries, and onChanged keeps the tries label current. Pressing OK destroys the
 * panel and switches to the Main scene UI on the contest trial page. If tries remain, it then
 * opens the stage selection again.
 */
using UnityEngine;
public class TrialEndView : MonoBehaviour {
	public UILabel TitleLabel1;
	public UILabel TitleLabel2;
	public UILabel TitleLabel3;
	public GameObject OkBtn;
	public AudioClip OkSoundClip;
	void Awake()
	{
		UIEventListener.Get (OkBtn).onClick += OnClickOk;
		DataStore.player.onChanged += UpdateData;
	}

	void UpdateData()
	{
		TitleLabel3.text = string.Format (GlobalString.TrialDailyCount,DataStore.player.InfiniteBattleRemainContines);
	}

	void Start () {
		
	}
	void OnDestroy()
	{
		DataStore.player.onChanged -= UpdateData;
	}
	void OnClickOk(GameObject g)
	{
		App.playSound (OkSoundClip);
		Object.Destroy (this.gameObject);
		// This runs after the scene UI change and reads the static TrialMainView.StageLv last set
		// by the main panel.
		App.changeSceneUI ("Main", ()=>{
			MainUI.ChangePage(MainFuncKind.Contest);
			ContestView.SetFunc(ContestKind.Trial);
			if(DataStore.player.InfiniteBattleRemainContines >0)
			{
				TrialSelectView.Create(TrialMainView.StageLv);
			}
		});
	}
	public void SetData(int nowRank)
	{
		TitleLabel1.text = string.Format (GlobalString.TrialTodayFloor ,DataStore.player.InfiniteBattleTopFloor);
		if(nowRank==999)
		{
			TitleLabel2.text = string.Format(GlobalString.TrialNowRank,nowRank);
		}
		else
		{
			TitleLabel2.text = string.Format(GlobalString.TrialNowRank,nowRank);
		}
		TitleLabel3.text = string.Format (GlobalString.TrialDailyCount ,DataStore.player.InfiniteBattleRemainContines);
	}
}
