/*
 * Presents the mail list in a wrapping NGUI scroll view whose rows are filled by a
 * MailBoxPresenter. CreateMailBox must run first because Start calls presenter.Init. It gets or
 * creates the single instance and binds the presenter's handlers to the OnSetData, OnRenewChild
 * and OnClaimAllClick events. Five rows are recycled by UIWrapContent, and each is filled through
 * OnSetData with its mail index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailBoxView : MonoBehaviour, IMailBoxView {
	const int LIST_CHILD_NUM = 5;
	public UITexture BgTexture = null;
	public UIButton ClaimAllBtnComp = null;
	public GameObject MailChildObj = null;
	public UIWrapContent WrapComp = null;
	public UIScrollView ScrollViewComp = null;
	public event System.Action OnClaimAllClick;
	public event System.Func<GameObject, bool> OnRenewChild;
	public event System.Action<GameObject, int> OnSetData;
	MailBoxPresenter presenter;
	IView view;
	BetterList<GameObject> childObjList = new BetterList<GameObject>();
	static MailBoxView mInstance = null;
	/// <summary>
	/// Lazily instantiates the prefab under the UI root on first access; OnDestroy clears it so the
	/// next access builds a new instance.
	/// </summary>
	static MailBoxView Instance {
		get{
			if(mInstance == null){
				var parent = GameObject.Find("UI Root");
				GameObject prefab = Resources.Load("UI/MailBox/MailBoxView") as GameObject;
				if(prefab == null) {
					Util.LogError("could not load MailBoxView prefab");
					return null;
				}

				var obj = NGUITools.AddChild(parent, prefab);
				if(obj == null) {
					Util.LogError("could not instantiate MailBoxView view");
					return null;
				}

				mInstance = obj.GetComponent<MailBoxView>();
			}
			return mInstance;
		}
	}
	
	void OnDestroy() {
		mInstance = null;
	}

	// Use this for initialization
	void Start () {

		WrapComp.onInitializeItem = delegate(GameObject obj, int wrapIndex, int realIndex) {
			// minIndex is 1 minus the mail count, so real indices run from 0 downward; with 3
			// mails they are 0, -1 and -2, which become mail indices 0, 1 and 2.
			realIndex = Mathf.Abs(realIndex);
			if(OnSetData != null) { OnSetData(obj, realIndex); }
		};
	
		view = new View(gameObject, string.Empty, null, presenter.Init());
		view.ShowSmallBtn(false);
	}

	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	public void SetTitle(string title)
	{
		view.HideBackTitle(() => {
			view.ShowBackTitle(title);
		});
	}

	public void CreateChild(List<MailInfo> mails){

		WrapComp.minIndex = 1 - mails.Count;
		ScrollViewComp.ResetPosition();
		for(int i=0; i<LIST_CHILD_NUM; i++){
			var child = NGUITools.AddChild(WrapComp.gameObject, MailChildObj);
			// Naming the rows 0 to 4 lets SortAlphabetically keep them in creation order.
			child.name = i.ToString();
			childObjList.Add(child);		

			if(OnSetData != null) { OnSetData(child, i); }
		}
		
		ScrollViewComp.ResetPosition();
		WrapComp.SortAlphabetically();
		
		// With fewer mails than the five rows, wrapping is turned off so rows are not recycled.
		if(mails.Count < LIST_CHILD_NUM){
			WrapComp.enabled = false;
		}
	}
	
	void CalculatePos (UIScrollView scrollview, UIWrapContent wrapContent,  BetterList<GameObject> list) {
		
		if (list.size == 0){ return ; }
		
		// Finds the highest row's local y, then scrolls vertically by the panel's clip offset y
		// minus that value.
		float moveDist = list[0].transform.localPosition.y;
		
		for (int i = 1; i < list.size; i++) {
			if(moveDist < list[i].transform.localPosition.y) {
				moveDist = list[i].transform.localPosition.y;
			}
		}
		
		float newClipY = ((scrollview.panel.clipOffset.y - moveDist) /wrapContent.itemSize) * wrapContent.itemSize;
		
		scrollview.MoveRelative(new Vector3(0f, newClipY, 0f));
	}
	
	public void RenewAllChild(List<MailInfo> mails)
	{
		int notExistChildNum = 0;
		// True when the list shrank: with 6 mails minIndex was -5, and 5 remaining mails give -4.
		bool before = WrapComp.minIndex < 1 - mails.Count;
		WrapComp.minIndex = 1 - mails.Count;

		for (int i = 0; i < childObjList.size; i++) {
			if(OnRenewChild != null) {
				if(!OnRenewChild(childObjList[i])) { notExistChildNum++; }
			}
		}
		
		// Repositions only when the list shrank and at least three rows report no data; with four
		// or fewer mails (minIndex of -3 or above) the scroll view is also reset.
		if(before && notExistChildNum >= 3) {
			CalculatePos(ScrollViewComp, WrapComp, childObjList);
			WrapComp.WrapContent();
			if(WrapComp.minIndex >= -3) {
				ScrollViewComp.ResetPosition();
			}
		}
	}

	public static void CreateMailBox(List<MailInfo> mails)
	{
		var inst = Instance;
		inst.presenter = new MailBoxPresenter (inst, mails);
		// Plain assignment replaces any handlers from an earlier call, so only the newest
		// presenter receives events.
		inst.OnClaimAllClick = new System.Action (inst.presenter.OnClaimAllClick);
		inst.OnSetData = new System.Action<UnityEngine.GameObject, int> (inst.presenter.OnSetData);
		inst.OnRenewChild = new System.Func<UnityEngine.GameObject, bool> (inst.presenter.OnRenewChild);
	}
	
	public void SetClaimAllBtnEnable(bool isEnable) {
		Util.enableButton(ClaimAllBtnComp.gameObject, isEnable);
	}
	
	public void DoClaimAllClick() {
		App.playSound(AudioBox.instance.Take01Sound);
		if(OnClaimAllClick!=null) {
			OnClaimAllClick();
		}
	}
}
