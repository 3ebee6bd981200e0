/*
 * Reports clicks on a main-menu button: Awake hooks the object's own click, which plays a sound
 * and passes Kind to OnFunc when it is set.
 */
using UnityEngine;

public class MainFuncBtn : MonoBehaviour
{
	public MainFuncKind Kind;
	public System.Action<MainFuncKind> OnFunc = null;
	public GameObject Outline = null;
	
	void Awake() {
		UIEventListener.Get(this.gameObject).onClick = this.OnClickBtn;
	}
	
	void OnClickBtn(GameObject g) {
		App.playSound(AudioBox.instance.MainBtnSound);
		
		if( this.OnFunc != null ) { OnFunc(this.Kind); }
	}
	
	public void SetBtnEnable(bool isEnable) {
		Util.enableButton(this.gameObject, isEnable);
	}
}
