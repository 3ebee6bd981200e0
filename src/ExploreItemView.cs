using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// Popup shown when exploring finds an item: the exp and coins earned and the item with its
/// amount. While auto-exploring it carries the all-explore toggle, so the player can stop the loop
/// from here. Only one exists at a time, as with ExploreQuestView.
/// </summary>
public class ExploreItemView : MonoBehaviour
{
	public GameObject OkBtn;
	public GameObject AllExploreToggleObj;
	public GameObject ToggleObj;

	public UILabel ExpLabel;
	public UILabel CoinLabel;
	public UITexture ItemIcon;
	public UISprite ItemFrame;
	public UILabel ItemName;
	public UILabel AmountLabel;

	private Action onOk;
	private Action<bool> onToggle;
	private bool isToggle;
	private static ExploreItemView instance = null;

	/// <summary>
	/// Returns null if the UI root or prefab is missing.
	/// </summary>
	public static ExploreItemView Create(ExploreExpCoin ec, int itemID, int amount, Action OnOk = null, bool allExplore = false, Action<bool> OnToggle = null)
	{
		if( instance == null )
		{
			GameObject parent = GameObject.Find("UI Root");
			if( parent == null )
			{
				Util.LogError("UI Root not found.");
				return null;
			}
			GameObject prefab = Resources.Load("UI/Explore/ExploreItemPanel") as GameObject;
			if( prefab == null )
			{
				Util.LogError("could not load ExploreItemPanel prefab");
				return null;
			}
			GameObject go = NGUITools.AddChild(parent, prefab);
			instance = go.GetComponent<ExploreItemView>();
		}

		instance.ExpLabel.text = ec.Exp.ToString();
		instance.CoinLabel.text = ec.Coin.ToString();
		CardDataController.SetItemTextureWithFrame(itemID, instance.ItemIcon, instance.ItemFrame, instance.ItemName);
		instance.AmountLabel.text = "x" + amount;

		instance.onOk = OnOk;
		instance.onToggle = OnToggle;
		NGUITools.SetActive(instance.AllExploreToggleObj, allExplore);
		instance.SetToggle(allExplore);

		return instance;
	}

	// AutoEnd 에서만 씀. 총 몇초 끝나는지
	public ExploreItemView SetAutoEnd(float setTime)
	{
		EventDelegate.Add(GetComponentInChildren<TweenScale>().onFinished, () =>
		{
			HOTween.To(GetComponent<UIPanel>(), setTime, new TweenParms().Prop("alpha", 0f).Delay(0.5f).OnComplete(() => {
				if (this != null)
					OnClickOkBtn(gameObject);
			}));
		});

		return instance;
	}

	private void Awake()
	{
		UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;
		UIEventListener.Get(AllExploreToggleObj).onClick = OnClickToggle;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void SetToggle(bool b)
	{
		isToggle = b;
		NGUITools.SetActive(ToggleObj, b);
	}

	private void OnClickToggle(GameObject g)
	{
		SetToggle(!isToggle);
		if (onToggle != null)
			onToggle(isToggle);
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
}
