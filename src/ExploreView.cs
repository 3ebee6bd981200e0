/*
 * Town explore hub, built as a lazily created singleton panel. Its function buttons report their
 * ExploreType kind through OnFunc to an ExplorePresenter and then hide the panel. The presenter
 * also receives each player data change until the panel is destroyed. On show, the panel reloads
 * the village background and the town music. It can also reveal the myst button with a smoke
 * effect and a reminder badge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ExploreView : MonoBehaviour, IExploreView
{
	public List<GameObject> FuncBtns;
	public UILabel TownName;
	public UILabel ExploreApLabel;
	public UILabel TimeLabel;
	public GameObject SmokeAni;
	public GameObject MystSprite;
	public GameObject MystRemind;

	private IView view = null;
	private ExplorePresenter presenter;

	private NewbieObject _newbieObject;

	public event Action<ExploreFuncKind> OnFunc;

	AudioClip bgm = null;

	#region Instance
	
	private static ExploreView mInstance = null;
	/// <summary>
	/// Returns null if UI Root, the prefab or the new instance is missing.
	/// </summary>
	public static ExploreView instance
	{
		get
		{
			if(mInstance == null)
			{
				GameObject parent = GameObject.Find("UI Root");
				if(parent == null)
				{
					Util.LogError("UI Root not found.");
					return null;
				}
				GameObject prefab = Resources.Load("UI/Explore/ExplorePanel") as GameObject;
				if(prefab == null)
				{
					Util.LogError("could not load ExplorePanel prefab");
					return null;
				}
				GameObject go = NGUITools.AddChild(parent, prefab);
				if(go == null)
				{
					Util.LogError("could not instantiate ExplorePanel view");
					return null;
				}
				
				mInstance = go.GetComponent<ExploreView>();
			}
			
			return mInstance;
		}
	}
	
	public static GameObject Create()
	{
		return ExploreView.instance.gameObject;
	}
	#endregion
	
	private void Awake()
	{
		for (int i = 0;i < FuncBtns.Count;i++)
		{
			UIEventListener.Get(FuncBtns[i]).onClick = Func;
		}
		
		presenter = new ExplorePresenter(this);
		
		// Uses assignment, not +=, so the presenter is the only handler.
		OnFunc = presenter.OnFunc;
		
		SetWeater();
		view = new View(gameObject, GlobalString.ExploreTitle, null, preload());
		view.OnShow += OnShow;
		
		// Removed again in OnDestroy, so the presenter stops receiving changes after the panel is
		// gone.
		DataStore.player.onChanged += presenter.UpdateData;
		
		_newbieObject = gameObject.GetComponent<NewbieObject>();
	}

	private void OnShow()
	{
		gameObject.SetActive(true);

		UITexture ut = MainUI.instance.Background.GetComponent<UITexture>();

		AssetLoader.loadUiBackground("BG_VILLAGE", (texture) => {
			if (ut)
				ut.mainTexture = texture;
		});

		if (bgm != null)
			App.playMusic(bgm);
	}
	
	private void Start()
	{
		if (NewbieView.CheckNewbieTown(eNewbieChapter.NBS_TOWN_SYSTEM_EXPLORE))
		{
			NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI, _newbieObject, false, false);
		}
	}
	
	private void OnDestroy()
	{
		DataStore.player.onChanged -= presenter.UpdateData;
	}
	
	private IEnumerator preload()
	{
		bool musicLoaded = false;

		string bgmStr = "Town";
		// When App.CheckMusic reports true, nothing is loaded and bgm stays null, so OnShow does
		// not restart the music.
		if (App.CheckMusic(bgmStr))
			yield break;

		AssetLoader.loadMusic(bgmStr, (clip) => {
			bgm = clip;
			musicLoaded = true;
		});
		
		while( !musicLoaded )
		{
			yield return null;
		}

		if (bgm != null)
			App.playMusic(bgm);
	}
	
	private void Func(GameObject g)
	{
		if(g && OnFunc != null)
		{
			App.playSound(AudioBox.instance.Btn01Sound);

			// Buttons without an ExploreType only play the sound and keep the panel open.
			ExploreType t = g.GetComponent<ExploreType>();
			
			if(t)
			{
				OnFunc(t.explore);
				gameObject.SetActive(false);
			}
		}
	}

	public void ShowSmokeAni()
	{
		StartCoroutine(DisplaySmokeAni());
	}

	IEnumerator DisplaySmokeAni()
	{
		MystSprite.SetActive(false);
		SmokeAni.SetActive(true);
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(SmokeAni, 1f, 0f);
		// FuncBtns[2] is the button revealed here and in ShowMystBtn; the smoke fade-out and the
		// button fade-in run over the same second.
		TweenAlpha.Begin(FuncBtns[2], 1f, 1f);
	}

	public void ShowMystBtn()
	{
		MystSprite.SetActive(false);
		FuncBtns[2].SetActive(true);
		NGUITools.SetActive(MystRemind, false);
		if( RemindManager.instance.CheckTownRemind() )
		{
			NGUITools.SetActive(MystRemind, true);
		}
	}

	public void SetExploreAp(int ap)
	{
		ExploreApLabel.text = string.Format( GlobalString.EexploreAp,
		                                    ap,
		                                    DataStore.player.MaxEP );
	}
	
	long lastApRefillSeconds = -1;
	private void LateUpdate()
	{
		PlayerInfo player = DataStore.player;
		int CurrentAp = player.ExploreAP;
		long epRefillSeconds = player.epRefillSeconds;
		// The AP and time labels are refreshed only when the refill time changes, not every frame.
		if( lastApRefillSeconds != epRefillSeconds )
		{
			lastApRefillSeconds = epRefillSeconds;
			SetExploreAp( DataStore.player.ExploreAP);
			if( epRefillSeconds < 0 )
			{
				TimeLabel.text = string.Format( GlobalString.EexploreApRecoverTime, 0, 0 );
			}
			else
			{
				// Seconds left in the current recovery interval, split into minutes and seconds.
				long remain = epRefillSeconds % DataStore.serverConfig.ExploreApRecoverTime;
				TimeLabel.text = string.Format( GlobalString.EexploreApRecoverTime, remain / 60, remain % 60 );
			}
		}
	}

	private void SetWeater()
	{
		int weater = DataStore.GetConstantTabData(29);
		// A table value of 0 means no weather view is added.
		if (weater == 0)
			return;


		WeatherView.CreateWeatherView(gameObject, weater, WeatherUIKind.NormalUI);
	}
}
