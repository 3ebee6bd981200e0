/*
 * Shows a text message on the label. After the given delay, it moves the label 100 units up over 3
 * seconds and fades it out over 3.5 seconds. When the fade ends, it destroys the whole object.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GotEffectMsgController : MonoBehaviour {
	public UILabel msgLabel;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void ShowMsg(string msg, float delay)
	{	
		msgLabel.text = msg;
		Vector3 movePosition = msgLabel.transform.localPosition;
		movePosition.y += 100;
		// 坐标动画
		TweenParms parms = new TweenParms()
			.Prop("localPosition", movePosition)
			.Delay(delay);
		// Alpha动画, 动画结束时销毁对象
		TweenParms alphaParms = new TweenParms()
			.Prop("alpha", 0f)
			.Delay(delay)
			.OnComplete(delegate() {
				Destroy(gameObject);
			});
		// 动画播放
		HOTween.To(msgLabel.transform, 3f, parms);
		HOTween.To(msgLabel, 3.5f, alphaParms);
	}
}
