/*
 * Runs a modal download dialog whose main coroutine is stepped by hand from Update, so each
 * MoveNext is one frame and yielded values are ignored. The routine scales and fades the dialog in
 * and asks ArchiveProvider to download all archives. It tracks progress until completion, an error
 * cancel or a Cancel click, then waits for a confirming click or cancellation. Finally it fades
 * out and destroys its own GameObject. Clicks reach the routine only through a flag that is read
 * once and cleared.
 */
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DownloadDialog : MonoBehaviour
{
	public UIWidget dialog;
	public UILabel messageLabel;
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	public GameObject button;

	private Transform dialogTransform;
	private IEnumerator mainLogic;
	private bool _clicked = false;
	
	/// <summary>
	/// Reading consumes the click, so a click seen in waitDownload is not seen again by the wait in
	/// dialogLogic.
	/// </summary>
	private bool buttonClicked
	{
		get
		{
			if (_clicked)
			{
				_clicked = false;
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The dialog then runs by itself through Start and Update.
	/// </summary>
	public static DownloadDialog createDialog()
	{
		GameObject dialogPrefab = Resources.Load("UI/DownloadDialog/DownloadDialog") as GameObject;
		if (null == dialogPrefab)
		{
			Debug.LogError("could not load common dialog prefab");
		}
		
		GameObject gameDialog = LoadingTransition.createMessageBox(dialogPrefab);
		DownloadDialog com = Util.getComponent<DownloadDialog>(gameDialog);
		if (null == com)
		{
			Debug.LogError("could not get CommonDialog from object");
		}
		
		return com;
	}
	
	void Awake()
	{
		dialogTransform = dialog.transform;
		
		UIEventListener.Get(button).onClick = onButtonClick;
		
		// Starts invisible and at 0.01 scale so showDialog can tween alpha to 1 and scale to one.
		dialog.alpha = 0;
		dialogTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		dialog.cachedGameObject.SetActive(false);
		
		messageLabel.text = string.Empty;
		updateProgress(0);
	}
	
	void Start()
	{
		mainLogic = dialogLogic();
	}
	
	void Update()
	{
		advanceRoutine(mainLogic);
	}
	
	void onButtonClick(GameObject obj)
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		_clicked = true;
	}
	
	void updateProgress(float progress)
	{
		progressBar.value = progress;
		// Example: 0.456 shows 45%, since the cast truncates.
		progressLabel.text = (int)(progress * 100) + "%";
	}
	
	/// <summary>
	/// Advances the given routine by one step, mimicking the behavior of UnityEngine.MonoBehaviour.StartCoroutine().
	/// </summary>
	/// <param name="routine">The coroutine to advance.</param>
	/// <returns>True if the coroutine has not reached its end yet.</returns>
	private bool advanceRoutine(IEnumerator routine)
	{
		return routine.MoveNext();
	}
	
	private IEnumerator dialogLogic()
	{
		messageLabel.text = GlobalString.CheckingFiles;
		dialog.cachedGameObject.SetActive(true);
		
		Util.enableButton(button, false);
		button.GetComponentInChildren<UILabel>().text = StaticString.Cancel;
		IEnumerator cr = showDialog();
		while(cr.MoveNext())
			yield return null;
		
		ArchiveProvider.DownloadProgress downloadProgress = Singleton<ArchiveProvider>.instance.downloadAllArchives();
		Util.enableButton(button, true);
		if (null == downloadProgress) // no need to download anything
		{
			messageLabel.text = GlobalString.NoFileNeedToBeDownloaded;
			updateProgress(1f);
			button.GetComponentInChildren<UILabel>().text = StaticString.Ok;
		}
		else
		{
			//===============================
			// wait for complete or cancel
			IEnumerator downloadRoutine = waitDownload(downloadProgress);
			while (downloadRoutine.MoveNext())
			{
				yield return null;
			}
		}
		
		// With nothing downloaded, or after a completed download, this waits for a click. Once the
		// download reports cancelled, the loop exits at once.
		while((downloadProgress == null || !downloadProgress.cancelled) && !buttonClicked)
			yield return null;

		Util.enableButton(button, false);
		cr = hideDialog();
		while (cr.MoveNext())
			yield return null;
		
		NGUITools.DestroyImmediate(this.gameObject);
	}
	
	private IEnumerator showDialog()
	{
		HOTween.To(dialog, 0.3f, new TweenParms().
			Prop("alpha", 1f).
			UpdateType(UpdateType.TimeScaleIndependentUpdate).
			Ease(EaseType.EaseOutSine));
		
		Tweener tweener = HOTween.To(dialogTransform, 0.3f, new TweenParms().
			Prop("localScale", Vector3.one).
			Ease(EaseType.EaseOutBack).
			UpdateType(UpdateType.TimeScaleIndependentUpdate));
		
		while (!tweener.isComplete)
			yield return null;
	}
	
	private IEnumerator hideDialog()
	{
		HOTween.To(dialog, 0.3f, new TweenParms().
			Prop("alpha", 0f).
			UpdateType(UpdateType.TimeScaleIndependentUpdate).
			Ease(EaseType.EaseInSine));
		
		Tweener tweener = HOTween.To(dialogTransform, 0.3f, new TweenParms().
			Prop("localScale", Vector3.zero).
			Ease(EaseType.EaseInBack).
			UpdateType(UpdateType.TimeScaleIndependentUpdate));
		
		while (!tweener.isComplete)
			yield return null;
	}
	
	private IEnumerator waitDownload(ArchiveProvider.DownloadProgress downloadProgress)
	{
		AlmeRexUtil.avoidIdleTimer(true);
		
		updateProgress(downloadProgress.progress);
		downloadProgress.onProgress = updateProgress;
		// On error a message box offers two choices. OK passes true to the provider's callback.
		// Cancel cancels the download, disables the button and passes false.
		downloadProgress.onError = (callback) => {
			SimpleMsgBox.ShowMsg(GlobalString.DownloadErrorMessage, 
			                     ()=>{	callback(true);	},
			                     ()=>{
				downloadProgress.cancel();
				Util.enableButton(button, false);
				callback(false);
			},
			SimpleMsgBox.eMsgStyle.MS_OK_CANCEL,
			string.Empty, string.Empty, false);
		};
		
		// Unlike the hand-stepped routines, this runs under Unity's scheduler, so its
		// WaitForSeconds delays take effect. It is started by name so that StopCoroutine by name
		// can end it.
		StartCoroutine("scrollDownloadMessage");
		while (!downloadProgress.cancelled)
		{
			yield return null;
			// Completion is read from the bar that onProgress keeps updated, and requires exactly
			// 1.
			if (1f == progressBar.value)
			{
				messageLabel.text = GlobalString.DownloadCompleted;
				button.GetComponentInChildren<UILabel>().text = StaticString.Ok; 
				break;
			}
			if (buttonClicked)
			{
				Util.enableButton(button, true);
				downloadProgress.cancel();
				break;
			}
		}
		StopCoroutine("scrollDownloadMessage");
		AlmeRexUtil.avoidIdleTimer(false);
	}
	
	private IEnumerator scrollDownloadMessage()
	{
		char[] characters = "Downloading...".ToCharArray();
		string[] colors = new string[] {
			"[FFFF00]",
			"[FFFF40]",
			"[FFFF80]",
			"[FFFFD0]",
		};
		
		// Starting at -5 puts every letter out of colour range, so each sweep begins plain.
		int currentPos = -colors.Length - 1;
		
		while (true)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < characters.Length; ++i)
			{
				if (i == currentPos)
				{
					sb.Append("[b]")
						.Append(colors[0]).Append(characters[i])
						.Append("[-][/b]");
				}
				else
				{
					// Example with currentPos 2: letters 1 and 3 get FFFF40, letters 0 and 4 get
					// FFFF80, and letter 5 gets FFFFD0.
					int offset = Mathf.Abs(i - currentPos);
					if (offset < colors.Length)
					{
						sb.Append(colors[offset]).Append(characters[i]).Append("[-]");
					}
					else
						sb.Append(characters[i]);
				}
			}
			messageLabel.text = sb.ToString();
			// With 14 letters and 4 colours, the sweep runs positions -5 to 17 at 0.05 seconds
			// each, then resets and pauses one second.
			if (++currentPos > (characters.Length + colors.Length - 1))
			{
				currentPos = -colors.Length - 1;
				yield return new WaitForSeconds(1);
			}
			else 
				yield return new WaitForSeconds(0.05f);
		}
	}
}
