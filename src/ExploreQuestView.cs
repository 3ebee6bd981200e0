/*
 * Shows the popup for an island found while exploring. Create builds one panel under UI Root or
 * reuses the current one, fills the exp, coin and quest name labels, and stores the two callbacks.
 * Each button plays a sound, runs its callback, clears the shared instance and destroys the panel.
 * SetAutoEnd can make the OK path run by itself once the opening scale tween ends.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class ExploreQuestView : MonoBehaviour
{
	public GameObject OkBtn;
	public GameObject StageBtn;

	public UILabel QuestName;
	public UILabel ExpLabel;
	public UILabel CoinLabel;

	private Action onOk;
	private Action onStage;
	private static ExploreQuestView instance = null;
	private int questID = 0;

	/// <summary>
	/// Returns null when UI Root or the prefab is missing. If a panel already exists, its labels
	/// and callbacks are overwritten.
	/// </summary>
	public static ExploreQuestView Create(ExploreExpCoin ec, int questID, Action OnOk = null, Action OnStage = null)
	{
		if( instance == null )
		{
			GameObject parent = GameObject.Find("UI Root");
			if( parent == null )
			{
				Util.LogError("UI Root not found.");
				return null;
			}
			GameObject prefab = Resources.Load("UI/Explore/ExploreQuestPanel") as GameObject;
			if( prefab == null )
			{
				Util.LogError("could not load ExploreQuestPanel prefab");
				return null;
			}
			GameObject go = NGUITools.AddChild(parent, prefab);
			instance = go.GetComponent<ExploreQuestView>();
		}


		instance.ExpLabel.text = ec.Exp.ToString();
		instance.CoinLabel.text = ec.Coin.ToString();

		instance.SetQuest(questID);

		instance.onOk = OnOk;
		instance.onStage = OnStage;

		return instance;
	}

	// AutoEnd 에서만 씀. 총 몇초 끝나는지
	public ExploreQuestView SetAutoEnd(float setTime)
	{
		EventDelegate.Add(GetComponentInChildren<TweenScale>().onFinished, () =>
		                  {
			// After a 0.5 second delay this fades the whole panel to alpha 0 over setTime, then
			// closes it as if OK were pressed, so the onOk callback still runs.
			HOTween.To(GetComponent<UIPanel>(), setTime, new TweenParms().Prop("alpha", 0f).Delay(0.5f).OnComplete(() => {
				OnClickOkBtn(gameObject);
			}));
		});

		return instance;
	}

	private void SetQuest(int questID)
	{
		this.questID = questID;

		QuestStageData qsd = DataStore.GetQuestStageData(questID);
		if( qsd != null )
		{
			QuestName.text = qsd.Name;
		}
		else
		{
			QuestName.text = string.Empty;
		}
	}

	private void Awake()
	{
		UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;
		UIEventListener.Get(StageBtn).onClick = OnClickStageBtn;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void OnClickOkBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.Sure01Sound);

		if(onOk != null)
		{
			onOk();
		}

		instance = null;
		Destroy(gameObject);
	}

	private void OnClickStageBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.Sure01Sound);

		if(onStage != null)
		{
			onStage();
		}

		instance = null;
		Destroy(gameObject);
	}
}
