/*
 * In-stage pause menu that shows volume sliders, the stage name, and the cards and items gained so
 * far. Awake and OnDestroy keep the static instance pointing at the live menu. CreateUI uses it to
 * avoid a second copy, and DestroyUI uses it to remove the menu. Start fills the sliders and
 * label, then builds one card entry per gained partner and one item entry per item with a positive
 * net count. Exit asks for confirmation, and on OK gives up and finishes the stage before
 * destroying the menu; cancel and close destroy it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayMenuUI : MonoBehaviour 
{
	#region unity inspector param
	public UISlider		musicSlider;
	public UISlider		soundSlider;

	public AudioClip ExitBtnClip;
	public AudioClip CloseBtnClip;
	public AudioClip QuitWavClip;

    public UILabel stageNameLabel;

    public UIScrollView myCardScrollView;
    public UIGrid myCardGrid;

    public UIScrollView myItemScrollView;
    public UIGrid myItemGrid;
	#endregion
	
	#region static play menu ui interface
	static private PlayMenuUI instance = null;
	#endregion

    #region interface
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
    #endregion


    #region monobehaviour func
    // Use this for initialization
    void Start () 
	{
		musicSlider.value = App.bgmVolume;
		soundSlider.value = App.soundVolume;

        if(MapPlayCommonDefine.StaticDatas.questStageData != null)
        {
            stageNameLabel.text = MapPlayCommonDefine.StaticDatas.questStageData.Name;
        }

        LoadGotCards();
        LoadGotItems();
    }
	#endregion

	#region static func
	/// <summary>
	/// Does nothing while a menu already exists. Falls back to "UI Root" when no root is given, and
	/// does not return the new component.
	/// </summary>
	static public void CreateUI(GameObject inputRoot)
	{
		if(instance != null)
		{
			return;
		}
		GameObject root = inputRoot;
		if(root == null)
		{
			root = GameObject.Find("UI Root");
		}

		GameObject prefab = Resources.Load<GameObject>("UI/Menu/PlayMenuUI"); 
		if(prefab == null)
		{
			Util.LogError("could not load PlayMenuUI prefab");
			return;
		}
		GameObject go = NGUITools.AddChild(root, prefab);
		if(go == null)
		{
			Util.LogError("could not instantiate PlayMenuUI view");
			return;
		}
	}

	static public void DestroyUI()
	{
		if(instance != null)
		{
			GameObject.Destroy(instance.gameObject);
		}
	}
	#endregion
	
	#region sy normal method
	public void OnExitBtnClicked()
	{
		App.playSound(ExitBtnClip);

		SimpleMsgBox.ShowMsg(GlobalString.Text_ExitMapWarning, DoExit, DoCancel, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
	}

	void DoExit()
	{
		// Stops if the menu is already gone, since OnDestroy clears instance.
		if( instance == null || gameObject == null )
		{
			return;
		}

		App.playSound(QuitWavClip);

		// FinishStage and the destroy wait for GiveUpStage's callback, so the menu stays up until
		// giving up completes.
		PlayDataMgr.Instance.GiveUpStage(() =>
        {
            PlayDataMgr.Instance.FinishStage(null);
            GameObject.Destroy(gameObject);
        });
	}

	void DoCancel()
	{
		// Cancelling the exit prompt also closes the menu.
		GameObject.Destroy(gameObject);
	}

	public void OnCloseBtnClicked()
	{
		App.playSound(CloseBtnClip);

		GameObject.Destroy(gameObject);
	}
	#endregion

	#region BGM volume control
	public void OnMusicVolumeChanged(float value)
	{
		App.bgmVolume = value;
	}
	
	public void OnSoundVolumeChanged(float value)
	{
		App.soundVolume = value;
	}
	#endregion

    #region obtained cards
    /// <summary>
    /// Partner IDs with no card data are skipped. The grid reposition and scroll reset run only
    /// when the list is non-empty.
    /// </summary>
    public void LoadGotCards()
    {
        List<int> gotPartners = PlayDataMgr.Instance.gotPartnerIDs;
        if(gotPartners.Count > 0)
        {
            for(int i=0; i < gotPartners.Count; ++i)
            {
                CardData cData = DataStore.GetCardData(gotPartners[i]);
                if(cData != null)
                {
                    GameObject cardObj = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
                    GameObject cardGo = NGUITools.AddChild(myCardGrid.gameObject, cardObj);
                    CharacterItemObjController itemCtrl = cardGo.GetComponent<CharacterItemObjController>();
                    itemCtrl.OnRoleSelected += ShowCardDetail;
                    itemCtrl.SetCardData(cData);
                }
            }

            myCardGrid.repositionNow = true;
            myCardScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// The detail view uses the card ID from the clicked object's controller, not the RoleData
    /// passed in.
    /// </summary>
    private void ShowCardDetail(RoleData data, GameObject g)
    {
        CharacterItemObjController controller = g.GetComponent<CharacterItemObjController>();
        if(controller != null)
        {
            CardDetailHint.CreateShowDataByID(controller.GetMyCardData().ID);
        }
    }
    #endregion

    #region obtained items
    /// <summary>
    /// Nets additions against deletions per item ID. For example, adding 3 and then 2 of item 5
    /// gives 5, and deleting 4 then leaves 1. Deleting 5 or more removes the entry. Deletions for
    /// an item never added are ignored. Grid order follows dictionary enumeration.
    /// </summary>
    public void LoadGotItems()
    {
        Dictionary<int, int> resultGetItems = new Dictionary<int, int>();

        PlayDataMgr.Instance.addItemsList.ForEach(data =>
        {
            int existValue = 0;
            if(resultGetItems.TryGetValue(data.item, out existValue))
            {
                existValue += data.amount;
                // Remove followed by Add just replaces the stored count with the new sum.
                resultGetItems.Remove(data.item);
                resultGetItems.Add(data.item, existValue);
            }
            else
            {
                resultGetItems.Add(data.item, data.amount);
            }
        });

        PlayDataMgr.Instance.delItemsList.ForEach(data =>
        {
            int existValue = 0;
            if(resultGetItems.TryGetValue(data.item, out existValue ))
            {
                resultGetItems.Remove(data.item);
                existValue -= data.amount;
                // Counts of zero or less are dropped, so no entry ever shows a zero or negative
                // number.
                if(existValue > 0)
                {
                    resultGetItems.Add(data.item, existValue);
                }
            }
        });

        if(resultGetItems.Count > 0)
        {
            foreach(KeyValuePair<int,int> item in resultGetItems)
            {
                ItemObjViewController controller = ItemObjViewController.CreateUI(myItemGrid.gameObject);
                controller.SetItemID(item.Key);
                controller.SetItemNumber(item.Value);
            }

            myItemGrid.repositionNow = true;
            myItemScrollView.ResetPosition();
        }
    }
    #endregion
}
