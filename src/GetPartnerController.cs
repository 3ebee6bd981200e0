/*
 * Shows each partner in PlayDataMgr.Instance.currentGotPartnerIds in turn. For each id it sets the
 * message, loads the card texture and plays a sequence that fades the image in over one second and
 * out over one second, and the sequence's last callback moves on to the next id. When the list is
 * empty or used up, or an id has no card data, hadShowTotalPartners is set and
 * OnShowGetPartnerCompleted is raised. resetGetPartnerInfo must run before a new showing, because
 * currentShowIdx is kept between calls.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GetPartnerController : MonoBehaviour {

	public UITexture getPartnerImg;
    public BattleUIController myBattleUIController;

	public event DelegateDefine.DelegateVoidReturnVoid OnShowGetPartnerCompleted;

	private int currentShowIdx = 0;
	private Sequence alphaSeq;

	public bool hadShowTotalPartners{ get; private set; }


	// Use this for initialization
	void Start () {
		resetGetPartnerInfo();
	}

	public void resetGetPartnerInfo(){
		getPartnerImg.alpha = 0;
		hadShowTotalPartners = false;
		currentShowIdx = 0;
	}

	public void ShowGetPartner() {
		this.gameObject.SetActive (true);

		if(PlayDataMgr.Instance.currentGotPartnerIds.Count <= 0) {
			Debug.Log("Got no partner!");

			ShowGetPartnerCompleted();
		}
		else {
			// Shows the entry at currentShowIdx, which is 0 after a reset; only this first
			// sequence calls ShowNewbiePartnerMsg when its fade-in ends.
			int currentCharId = PlayDataMgr.Instance.currentGotPartnerIds[currentShowIdx];
			CardData currentCharData = DataStore.GetCardData(currentCharId);
			if(currentCharData == null) {
				Debug.LogError("Can't find this character's data id="+currentCharId);
				ShowGetPartnerCompleted();
				return;
			}
            myBattleUIController.SetCurrentMessage(string.Format(GlobalString.Msg_GotPartner, currentCharData.Name));
			AssetLoader.loadCardTexture(currentCharData.RoleTextureName, 
			(Texture2D texture)=>{
				// The texture arrives later through a callback, so the image may have been
				// destroyed by then; the check skips it in that case.
				if(getPartnerImg) {
					getPartnerImg.mainTexture = texture;
				}			
			});

			alphaSeq = new Sequence();
			TweenParms parms = new TweenParms()
				.Prop("alpha", 1f)
				.OnComplete(new TweenDelegate.TweenCallback(ShowNewbiePartnerMsg));
			alphaSeq.Append(HOTween.To(getPartnerImg, 1f, parms));

			parms = new TweenParms()
				.Prop("alpha", 0f)
				.OnComplete(new TweenDelegate.TweenCallback(ShowNextPartner));
			alphaSeq.Append(HOTween.To(getPartnerImg, 1f, parms));

            alphaSeq.Play();
		}
	}

	public void ShowNextPartner() {
		if(alphaSeq != null) {
            // The running sequence is stopped first, so calling this directly cuts short the
            // current fade.
            alphaSeq.Kill();
			alphaSeq = null;
		}

		currentShowIdx ++;
		if(currentShowIdx >= PlayDataMgr.Instance.currentGotPartnerIds.Count) {
			ShowGetPartnerCompleted();
		}
		else {
			int currentCharId = PlayDataMgr.Instance.currentGotPartnerIds[currentShowIdx];
			CardData currentCharData = DataStore.GetCardData(currentCharId);
			if(currentCharData == null) {
				Debug.LogError("Can't find this character's data id="+currentCharId);
				ShowGetPartnerCompleted();
				return;
			}
			myBattleUIController.SetCurrentMessage(string.Format(GlobalString.Msg_GotPartner, currentCharData.Name));
			AssetLoader.loadCardTexture(currentCharData.RoleTextureName, 
			(Texture2D texture)=>{
				if(getPartnerImg) {
					getPartnerImg.mainTexture = texture;
				}			
			});
			
			alphaSeq = new Sequence();
			TweenParms parms = new TweenParms()
				.Prop("alpha", 1f);
			alphaSeq.Append(HOTween.To(getPartnerImg, 1f, parms));
			
			parms = new TweenParms()
				.Prop("alpha", 0f)
				.OnComplete(new TweenDelegate.TweenCallback(ShowNextPartner));
			alphaSeq.Append(HOTween.To(getPartnerImg, 1f, parms));
            alphaSeq.Play();
		}
	}

	private void ShowNewbiePartnerMsg()
	{
		// When player.newbie equals 3 the sequence pauses after the fade-in while the newbie view
		// runs; ReplayNewbiePartnerAni resumes it under the same check.
		if(DataStore.player.newbie == 3)
		{
			alphaSeq.Pause();
			NewbieView.RunAndCheckNewbie(NewbieUIKind.BattleScene, null, false, false);
		}
	}

	public void ReplayNewbiePartnerAni()
	{
		if(DataStore.player.newbie == 3)
		{
			alphaSeq.Play();
		}
	}
	
	private void ShowGetPartnerCompleted() {
		hadShowTotalPartners = true;
		if(OnShowGetPartnerCompleted != null) {
			OnShowGetPartnerCompleted();
		}
	}
}
