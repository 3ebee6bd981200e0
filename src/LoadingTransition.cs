/*
 * Runs a scene-change overlay that survives scene loads. Awake hides its parts and stores the
 * component in a static field that every static method relies on. StartTransition starts the
 * circle fade-in, flags a scene change and shows the next preloaded loading background. When that
 * fade finishes, the camera is cleared to solid black and the caller's callback runs.
 * EndTransition switches the camera to depth-only clearing and fades out, and on completion hides
 * the effect. ShowLoadingIcon shows the connecting icon with a hint during a scene change and the
 * plain loading icon otherwise.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingTransition : MonoBehaviour
{
	/// <summary>
	/// Every static method dereferences this, so Awake must have run on the persistent object
	/// first.
	/// </summary>
	private static LoadingTransition instance = null;

	public enum eLoadingAudioType
	{
		AUDIO_ENEMY_MEET,
		AUDIO_BOSS_MEET,
	}

	public CircleFadeInEffect	circleFadeIn;

	public GameObject	loadingIcon;			//!< 通信中であることを示すアイコン
	public GameObject	connectingIcon;			//!< シーン移動の際に表示されるアイコン

	public UnityEngine.Camera	cachedCamera;		//!< シーン移動時にclearFlagsの切り替えを行うカメラ

	public UIRoot root = null;

	private bool isChangeScene;		//!< シーン間移動のAPIの通信中かどうか

	public UILabel		LoadingHintLbl		= null;
	public UITexture	LoadingBg			= null;
	
	private List<Texture2D>	LoadingTexture	= new List<Texture2D>();
	private int				nowShowIdx		= 0;
	// Methods
	//

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		circleFadeIn.gameObject.SetActive(false);
		loadingIcon.SetActive(false);
		connectingIcon.SetActive(false);
		isChangeScene = false;
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static IEnumerator LoadChangeSceneBg()
	{
		instance.LoadingTexture.Clear();
		instance.nowShowIdx			= 0;
		// Five backgrounds named "Loading01" to "Loading05" are requested. Failed loads are
		// skipped, so Count can be below five, and textures are added in whatever order their
		// callbacks arrive.
		for(int i = 0 ; i < 5 ; i ++)
		{
			AssetLoader.loadUiBackground (string.Format ("Loading{0:00}", i + 1), t => {
				if(null != t)
				{
					instance.LoadingTexture.Add(t);
				}
			});
		}
		// A single yield returns without waiting for the loads to finish.
		yield return null;
	}

	/// <summary>
	/// シーン移動時の画面の遷移を始める
	/// </summary>
	/// <param name="callback">徐々に画面が見えない状態になったときに呼ばれるコールバック。明暗どちらも</param>
	public static void StartTransition(Action callback = null)
	{
		instance.fadeInTransition(callback);
		instance.isChangeScene		= true;

		if(instance.LoadingTexture.Count > 0)
		{
			// The index wraps around: with three textures the backgrounds cycle 0, 1, 2, 0, and so
			// on.
			instance.LoadingBg.mainTexture	= instance.LoadingTexture[instance.nowShowIdx++];
			if(instance.nowShowIdx >= instance.LoadingTexture.Count)
			{
				instance.nowShowIdx			= 0;
			}
		}
	}

	/// <summary>
	/// シーン移動時の画面の遷移を終える
	/// </summary>
	/// <param name="callback">徐々に画面が見えるようになったときに呼ばれるコールバック。明暗どちらも</param>
	public static void EndTransition(Action callback = null)
	{
		instance.fadeOutTransition(callback);
		instance.isChangeScene			= false;
	}

	/// <summary>
	/// Loadingを表示
	/// </summary>
	/// <param name="show">Show.</param>
	public static void ShowLoadingIcon(bool show = true )
	{
		//起動中はUI切り替えが出来ないので弾く
		if(App.ChangingUI == true)
		{
			return;
		}

		// Both icons are hidden first, so at most one shows, and show=false simply hides both.
		instance.connectingIcon.SetActive(false);
		instance.loadingIcon.SetActive(false);
		if(show)
		{
			if(instance.isChangeScene)
			{
				instance.connectingIcon.SetActive(true);
				LoadingHintData hintData		= DataStore.GetLoadingHintData();
				if(hintData != null)
				{
					instance.LoadingHintLbl.text = hintData.Text;
				}
			}
			else
			{
				instance.loadingIcon.SetActive(true);
			}
		}
	}


	public static GameObject createMessageBox(GameObject prefab)
	{
		GameObject go				= NGUITools.AddChild (instance.root.gameObject, prefab);
		NGUITools.SetLayer(go, instance.root.gameObject.layer);
		return go;
	}
	private void fadeInTransition(System.Action callback)
	{
		CircleFadin(callback);
	}

	private void fadeOutTransition(System.Action callback)
	{
		CircleFadOut(callback);
	}

	private void CircleFadin(Action callback)
	{
		// Each call replaces the finish handler, so only the most recent transition's callback
		// fires.
		circleFadeIn.OnCircleFadeInFinished = ()=>{
				onFaded(true,callback);
		};
		// Anchors are updated before activation so the overlay matches the current screen size.
		circleFadeIn.gameObject.GetComponent<UITexture>().UpdateAnchors();
		circleFadeIn.gameObject.SetActive(true);
		circleFadeIn.ShowFadeIn();
	}

	private void CircleFadOut(Action callback)
	{
		circleFadeIn.OnCircleFadeInFinished = ()=>{
				onFaded(false,callback);
		};
		// Depth-only clearing replaces the solid black set after the fade-in, so the new scene
		// shows through as the overlay fades out.
		cachedCamera.clearFlags = UnityEngine.CameraClearFlags.Depth;
		circleFadeIn.gameObject.SetActive(true);
		circleFadeIn.ShowFadeOut();
	}

	void onFaded(bool isFadeIn, Action callback)
	{
		// The handler is cleared before the caller's callback, so a callback that starts another
		// transition keeps its new handler.
		circleFadeIn.OnCircleFadeInFinished = null;
		
		if(isFadeIn)
		{
			cachedCamera.clearFlags = UnityEngine.CameraClearFlags.SolidColor;
			cachedCamera.backgroundColor = Color.black;
		}
		else
		{
			// Only after the fade-out is the effect hidden; after the fade-in it stays active to
			// cover the screen.
			circleFadeIn.gameObject.SetActive(false);
		}
		if(callback != null)
		{
			callback();
		}
	}
}
