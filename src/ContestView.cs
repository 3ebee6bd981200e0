/*
 * Shows one contest panel, created on demand from a prefab under the scene's UI Root and cached in
 * a static field. Its buttons open the PVP or trial view once the player's level reaches a
 * threshold read from the constant table. Awake wires the buttons and builds the View with a
 * preload coroutine for the music. Opening a sub-view hides the buttons, and each show brings them
 * back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ContestView : MonoBehaviour
{
	const string bgmusic = "PVP";
	
	public List<ContestBtn> Btns;
	public GameObject RemindContestObj;
	
	// Called when update contest's btn
	public event Func<bool> OnUpdateContestBtn;
	
	public UILabel PvPCountDownLbl;
	
	// music
	AudioClip bgm;
	
	/// <summary>
	/// Each failed step logs and returns null without caching, so the next access tries again.
	/// </summary>
	static ContestView instance
	{
		get
		{
			if (mInstance == null)
			{
				// find template
				GameObject uiroot = GameObject.Find("UI Root");
				
				if (uiroot == null)
				{
					Util.LogError(uiroot + " not found.");
					return null;
				}
				
				// load prefab ang instantiate
				GameObject prefab = Resources.Load("UI/Contest/ContestPanel") as GameObject;
				
				if (prefab == null)
				{
					Util.LogError("could not load ContestPanel prefab");
					return null;
				}
				
				GameObject instobj = NGUITools.AddChild(uiroot, prefab);
				
				if (instobj == null)
				{
					Util.LogError("could not instantiate ContestPanel");
					return null;
				}
				
				// get component
				mInstance = instobj.GetComponent<ContestView>();
			}
			
			return mInstance;
		}
	}
	
	static ContestView mInstance;
	IView view;
	public static GameObject Create()
	{
		return instance.gameObject;
	}
	
	void Awake()
	{
		for(int i=0; i<Btns.Count; ++i)
		{
			Btns[i].OnSelect += OnClickBtn;
		}
		
		view = new View(gameObject, GlobalString.ContestView, null, preload());
		
		// This restores the buttons that OnClickBtn hid when it opened a sub-view.
		view.OnShow += ()=>{
			if(bgm != null && !App.CheckMusic(bgmusic))
				App.playMusic(bgm);
			
			for(int i=0;i<Btns.Count;++i)
			{
				Btns[i].gameObject.SetActive(true);
			}
		};
	}
	
	void Start()
	{
		CheckRemindPvp();
		SetPvPCountDown();
	}
	
	IEnumerator preload()
	{
		bool musicLoaded = false;
		
		// The callback sets the flag that the loop below polls once per step. A null clip still
		// ends the wait, but then no music plays.
		AssetLoader.loadMusic(bgmusic, (clip)=>{
			bgm = clip;
			musicLoaded = true;
		});
		
		while(!musicLoaded)
			yield return null;
		
		if(bgm != null)
			App.playMusic(bgm);
	}
	
	void OnDestroy()
	{
		mInstance = null;
	}
	
	void OnClickBtn(ContestKind kind)
	{
		// 判断等级
		PlayerInfo player = DataStore.player;
				
		switch(kind)
		{
	    case ContestKind.PVP:
			int pvpopenlevel = DataStore.GetConstantTabData(40);
		    // Below the threshold the method plays an error sound and returns early, so the
		    // buttons stay visible.
		    if((uint)player.Level >= pvpopenlevel)
			{
				GameObject o = PvpView.Create();
				o.GetComponent<PvpView>().OnUpdateContestView += CheckRemindPvp;
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				CentralMsg.ShowMsg(string.Format(GlobalString.Msg_OpenPVPSystem, pvpopenlevel));
				return;
			}
			break;
			
		case ContestKind.Trial:
			// 试炼.
			int trialopenlevel = DataStore.GetConstantTabData(41);
			if((uint)player.Level >= trialopenlevel)
			{
				TrialMainView.Create();
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				CentralMsg.ShowMsg(string.Format(GlobalString.Msg_OpenPVPSystem, trialopenlevel));
				return;
			}
			break;
		}
		
		for (int i = 0; i < Btns.Count; ++i)
		{
			Btns[i].gameObject.SetActive(false);
		}
		
		App.playSound(AudioBox.instance.Btn01Sound);
	}

	// Sometimes OnDestroy is not called on a GameObject that has been destroyed.  
	// This leaves its mInstance field 
	// dangling with a reference to a destroyed object.
	// OnEnable is always called, so we use it to set the static field. 
	void OnEnable()
	{
		mInstance = this;
	}
	
	public static void SetFunc(ContestKind kind)
	{
		instance.OnClickBtn(kind);
		App.runAtNextFrame(()=>{
			App.ChangingUI = false;
		});
	}
	
	void CheckRemindPvp()
	{
		NGUITools.SetActive(RemindContestObj, false);
		// With several subscribers, a multicast Func returns only the last handler's result.
		if(OnUpdateContestBtn != null && OnUpdateContestBtn())
			NGUITools.SetActive(RemindContestObj, true);
	}
	
	public void SetPvPCountDown()
	{
		DateTime time = Util.longToDateTime(DataStore.serverTime);
		// Example: Wednesday 10:00 gives day (7-3)%7 = 4 and hour 10. Sunday 21:00 gives day 0 and
		// hour -1, which becomes hour 22 and day -1, wrapped to 6.
		int day = (7 - (int)time.DayOfWeek)%7;
		int hour = 20 - time.Hour;
		
		if(hour <= 0)
		{
			hour += 23;
			--day;
			if(day < 0)
				day += 7;
		}
		
		PvPCountDownLbl.text = GlobalString.Text_ResetTime + string.Format(GlobalString.Text_TimeDayHour, day, hour);
	}
}
