/*
 * Settings screen that ties two volume sliders and two notification toggles to App and Preferences
 * values, plus a third toggle that stores nothing. Create keeps one Instance and reuses it while
 * it exists. Awake loads the current values into the controls before adding the change handlers.
 * It then adds click handlers that play a check or erase sound based on the toggle's value.
 */
using UnityEngine;

public class SettingView : MonoBehaviour 
{
	public UISlider MusicScrollBar;
	public UISlider SoundScrollBar;
	public UIToggle APToggle;
	public UIToggle ExploreToggle;
	public UIToggle BattleToggle;

	IView view;

	private static SettingView Instance;

	public static SettingView Create()
	{
		if(Instance == null)
		{
			GameObject root = GameObject.Find("UI Root");
			if (root == null)
			{
				Util.LogError("UI Root not found.");
				return null;
			}
			GameObject prefab = Resources.Load("UI/Menu/SettingView") as GameObject; 
			if(prefab == null)
			{
				Util.LogError("could not load SettingView prefab");
				return null;
			}
			GameObject go = NGUITools.AddChild(root, prefab);
			if(go == null)
			{
				Util.LogError("could not instantiate SettingView");
				return null;
			}

			Instance = go.GetComponent<SettingView>();
		}

		return Instance;
	}

	void Awake()
	{
		view = new View(gameObject, GlobalString.Text_Setting);

		// The change handlers are not attached yet, so these first assignments cannot fire them.
		MusicScrollBar.value = App.bgmVolume;
		SoundScrollBar.value = App.soundVolume;
		
		EventDelegate.Add(MusicScrollBar.onChange, OnMusicScrollBarChange);
		EventDelegate.Add(SoundScrollBar.onChange, OnSoundScrollBarChange);

		APToggle.value = Preferences.isNotificationApOn;

		ExploreToggle.value = Preferences.isNotificationEpOn;

		EventDelegate.Add(APToggle.onChange, OnAPToggleChange);
		EventDelegate.Add(ExploreToggle.onChange, OnExploreToggleChange);
		// BattleToggle gets a handler, but its value is never loaded and OnBattleToggleChange is
		// empty, so it stores no setting.
		EventDelegate.Add(BattleToggle.onChange, OnBattleToggleChange);

		// Each toggle plays the check sound when its value is true and the erase sound when it is
		// false.
		UIEventListener.Get(APToggle.gameObject).onClick = delegate(GameObject isDown) 
		{
			if(APToggle.value)
			{
				App.playSound(AudioBox.instance.Check01Sound);
			}
			else
			{
				App.playSound(AudioBox.instance.Erase01Sound);
			}
		};

		UIEventListener.Get(ExploreToggle.gameObject).onClick = delegate(GameObject isDown)
		{
			if(ExploreToggle.value)
			{
				App.playSound(AudioBox.instance.Check01Sound);
			}
			else
			{
				App.playSound(AudioBox.instance.Erase01Sound);
			}
		};

		UIEventListener.Get(BattleToggle.gameObject).onClick = delegate(GameObject isDown)
		{
			if(BattleToggle.value)
			{
				App.playSound(AudioBox.instance.Check01Sound);
			}
			else
			{
				App.playSound(AudioBox.instance.Erase01Sound);
			}
		};
	}

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Slider values go straight to App on every change, with no separate save step.
	/// </summary>
	void OnMusicScrollBarChange()
	{
		App.bgmVolume = MusicScrollBar.value;
	}

	void OnSoundScrollBarChange()
	{
		App.soundVolume = SoundScrollBar.value;
	}

	void OnAPToggleChange()
	{
		Preferences.isNotificationApOn = APToggle.value;
	}

	void OnExploreToggleChange()
	{
		Preferences.isNotificationEpOn = ExploreToggle.value;
	}

	void OnBattleToggleChange()
	{
	}
}
