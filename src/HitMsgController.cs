/*
 * Pops up a damage, miss or recovery number over a hit target. Each public Show method sets the
 * label's text and colour, and turns the background sprite on only for the explosive hit. It then
 * shakes the object and scales the label up from 1. ScaleTo also destroys the object 0.4 seconds
 * later, so a popup lives for one message.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HitMsgController : MonoBehaviour {

	///////////////////////////////////////////////////////////////////////////////////////
	// 变量
	public UILabel myMsgLabel;				// 伤害数值标签
	public SpriteRenderer mySpriteRenderer;	// 背景
	/// <summary>
	/// These are the target label scales for ordinary hits; ShowHurt picks one of the six at
	/// random.
	/// </summary>
	private static float[] scaleTargets = new float[6];

	// 构造
	private HitMsgController() {
		// Each new instance refills the shared static array with the same six values.
		scaleTargets[0] = 1.2f;
		scaleTargets[1] = 1.5f;
		scaleTargets[2] = 1.8f;
		scaleTargets[3] = 2.1f;
		scaleTargets[4] = 2.3f;
		scaleTargets[5] = 2.5f;

	}

	///////////////////////////////////////////////////////////////////////////////////////
	// 方法
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	// 暴击打开或关闭
	private void ShowCritical(bool isCritical)
	{
		myMsgLabel.gameObject.SetActive(true);
		if(isCritical)
		{
			mySpriteRenderer.gameObject.SetActive(true);
		}
		else
		{
			mySpriteRenderer.gameObject.SetActive(false);
		}
	}

	// 震动效果
	void Shake()
	{
		Vector3 movePosition = transform.localPosition;
		movePosition.y += 50;
		// 坐标动画
		TweenParms parms = new TweenParms()
			.Prop("localPosition", movePosition)
			;
		// Runs a 0.3-second shake on the object's localPosition, using a point 50 units above it.
		HOTween.Shake(transform, 0.3f, parms, 0.1f, 0.12f);
	}
	private void ScaleTo(float scaleVal)
	{
		// Resetting the scale to 1 first makes every popup grow from the same size, for example
		// from 1 to 1.5 over 0.3 seconds.
		myMsgLabel.transform.localScale = Vector3.one;

		TweenParms parms = new TweenParms()
			.Prop("localScale", new Vector3(scaleVal,scaleVal, 1));
		HOTween.To(myMsgLabel.transform, 0.3f, parms);

		// The 0.4-second delay leaves 0.1 seconds after the scale tween before the object is
		// removed.
		Destroy(gameObject, 0.4f);
	}
	public void ShowMiss()
	{
		myMsgLabel.text = "Miss";
		ShowCritical(false);
		Shake();
		ScaleTo(1.5f);
	}
	public void ShowHurt(int hitValue)
	{
		myMsgLabel.color = Color.white;
		// Damage is shown negated, so a hit of 35 reads -35; the recovery methods show the value
		// as it is.
		myMsgLabel.text = (-hitValue).ToString();
		ShowCritical(false);
		Shake();
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to 5,
		// matching the six entries.
		int tempIndex = Random.Range(0,6);
		ScaleTo(scaleTargets[tempIndex]);
	}
	public void ShowExplosiveHurt(int hitValue)
	{
		myMsgLabel.color = Color.red;
		myMsgLabel.text = (-hitValue).ToString();
		myMsgLabel.transform.localScale.Set(1.5f,1.5f,1);
		ShowCritical(true);
		Shake();
		ScaleTo(1.5f);
	}
	public void ShowPosionHurt(int hitValue)
	{
		//:purple
		myMsgLabel.color = new Color(0.5529412F, 0.2196078F, 0.6980392F);
		myMsgLabel.text = (-hitValue).ToString();
		ShowCritical(false);
		Shake();
		ScaleTo(1.5f);

	}
	
	public void ShowRecoverHP(int hitValue)
	{
		myMsgLabel.color = Color.green;
		myMsgLabel.text = hitValue.ToString();
		ShowCritical(false);
		Shake();
		ScaleTo(1.5f);
	}
	public void ShowRecoverMP(int hitValue)
	{
		myMsgLabel.color = new Color(0.33f, 0.75f, .9f);
		myMsgLabel.text = hitValue.ToString();
		ShowCritical(false);
		Shake();
		ScaleTo(1.5f);
	}
}
