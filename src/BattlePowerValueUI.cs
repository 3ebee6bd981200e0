/*
 * Pops up a floating message for a change in battle power. ShowMsg places the prefab under the UI
 * Root and starts ShowLblEffect on the new instance. That coroutine fills and colors the label,
 * plays a scale tween, fades the label out and then destroys the popup. Each nonzero call makes
 * its own popup.
 */
using UnityEngine;
using System;
using System.Collections;

public class BattlePowerValueUI : MonoBehaviour {

	public UILabel InfoLbl;
	public TweenAlpha InfoTweenAlpah;
	public TweenScale InfoTweenScale;
	
	public static void ShowMsg(int value)
	{
		// A zero change shows nothing and loads no prefab.
		if(value == 0)
		{
			return;
		}
		GameObject NGUIObject = GameObject.Find("UI Root");
		GameObject loadedObject = Resources.Load("UI/BattlePowerValueUI/BattlePowerValueUI") as GameObject;
		if (loadedObject == null) 
		{
			Util.LogError("could not load card info prefab");
			return ;
		}
		GameObject instancedObject = NGUITools.AddChild (NGUIObject, loadedObject);
		if (instancedObject == null)
		{
			Util.LogError("could not instantiate card info view");
			return ;
		}
		BattlePowerValueUI obj = instancedObject.GetComponent<BattlePowerValueUI> ();
		obj.StartCoroutine(obj.ShowLblEffect(value));
	}

	void SetInfoLabel(int value)
	{
		// Positive values get an explicit plus sign and a gold color tag. Negative values keep
		// their own minus sign inside a red tag. Zero never reaches this method.
		if(value > 0) {
			String addValue = String.Format("+{0}", value);
			InfoLbl.text = String.Format ("[ffdd55]{0}[-]", string.Format(GlobalString.Text_BattlePowerValueChange, addValue));
		}
		else {
			InfoLbl.text = String.Format ("[ff3333]{0}[-]", string.Format(GlobalString.Text_BattlePowerValueChange, value));
		}
	}

	public IEnumerator ShowLblEffect(int value)
	{
		SetInfoLabel(value);
		InfoTweenAlpah.ResetToBeginning();
		InfoTweenScale.ResetToBeginning();
		InfoTweenScale.PlayForward();
		// Timeline: the scale tween plays at once, the fade starts after 1.5 s, and the object is
		// destroyed 0.8 s later, 2.3 s in all.
		yield return new WaitForSeconds(1.5f);
		InfoTweenAlpah.PlayForward();
		yield return new WaitForSeconds(0.8f);
		if(gameObject != null)
			Destroy(gameObject);
	}
}
