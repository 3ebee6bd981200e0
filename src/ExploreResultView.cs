/*
 * Shows the plain explore result popup with exp, coin and a title chosen by the result kind. The
 * panel closes itself: Awake starts a fade that ends in the same path as the OK button, which runs
 * onOk and destroys the panel.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class ExploreResultView : MonoBehaviour
{
	public UILabel ExpLabel;
	public UILabel CoinLabel;
	public UILabel TitleLabel;
	public GameObject OkBtn;

	private ExploreResultKind exploreResultKind = ExploreResultKind.Regular;

	private static ExploreResultView instance = null;
	private Action onOk;

	/// <summary>
	/// Creates the panel lazily under UI Root and returns null if the root or the prefab is
	/// missing.
	/// </summary>
	private static ExploreResultView Instance
	{
		get
		{
			if( instance == null )
			{
				GameObject parent = GameObject.Find("UI Root");
				if( parent == null )
				{
					Util.LogError("UI Root not found.");
					return null;
				}
				GameObject prefab = Resources.Load("UI/Explore/ExploreResultPanel") as GameObject;
				if( prefab == null )
				{
					Util.LogError("could not load ExploreResultPanel prefab");
					return null;
				}
				GameObject go = NGUITools.AddChild(parent, prefab);
				instance = go.GetComponent<ExploreResultView>();
			}
			return instance;
		}
	}

	public static ExploreResultView Create(ExploreResultKind kind, ExploreExpCoin ec, Action onOk = null)
	{
		Instance.ExpLabel.text = ec.Exp.ToString();
		Instance.CoinLabel.text = ec.Coin.ToString();
		Instance.SetExploreResultKind(kind);

		Instance.onOk = onOk;

		return Instance;
	}

	private void SetExploreResultKind(ExploreResultKind kind)
	{
		string title = string.Empty;

		switch( kind )
		{
		case ExploreResultKind.Regular:
			title = GlobalString.ExploreRegular;
			break;
		
		case ExploreResultKind.Big:
			title = GlobalString.ExploreBig;
			break;
		
		case ExploreResultKind.Super:
			title = GlobalString.ExploreSuper;
			break;
		
		case ExploreResultKind.SuperBig:
			title = GlobalString.ExploreSuperBig;
			break;
		}
		
		// A kind not handled above leaves the title empty.
		TitleLabel.text = title;
	}

	private void Awake()
	{
		instance = this;
		
		UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;
		// Waits 1 second, then fades alpha to 0 over 0.5 seconds and closes, so the popup lasts
		// about 1.5 seconds. Awake runs when AddChild instantiates the prefab, before Create
		// assigns onOk, but the callback is read only when the tween completes.
		HOTween.To(GetComponent<UIPanel>(), 0.5f, new TweenParms().Prop("alpha", 0f).Delay(1f).OnComplete(() => {
			OnClickOkBtn(gameObject);
		}));
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	private void OnClickOkBtn(GameObject g)
	{
		if(onOk != null)
		{
			onOk();	
		}
		
		instance = null;
		Destroy(gameObject);
	}
}
