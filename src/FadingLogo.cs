using UnityEngine;
using System.Collections;

public class FadingLogo : MonoBehaviour
{
	public TweenAlpha	tweener;

	// Use this for initialization
	void Start()
	{
		
		#if UNITY_ANDROID
		AlmeRexUtil.runOnUiThread(
		()=>{
			new AndroidJavaClass("android.os.AsyncTask");
			Partytrack.start(0, "PARTYTRACK_APP_KEY");
			}
		);	
		#endif
		
		FB.Init(()=>{
			if(FB.IsInitialized == true){
				FB.ActivateApp();
			}
			App.changeScene( "Login");
		});
	}
	
	IEnumerator ChangeToLogin()
	{
		yield return new WaitForSeconds(2.0f);
		TweenAlpha.Begin(gameObject, 1.5f, 0f);
		App.changeScene("Login");
	}
}
