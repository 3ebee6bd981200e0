/*
 * Shows the units that gained levels. CreateUI instantiates the list prefab under a given parent,
 * falling back to "UI Root". LoadAllLevelUpCardInfos adds one LevelUpCardItem row for each entry
 * in PlayDataMgr's level-up list and totals the fighting-point change. It then shows that total
 * through BattlePowerValueUI. The OK button hides the list and raises OnOKEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpCardItem : MonoBehaviour
{
	public UITexture	myIcon;
	public UISprite		myIconFrame;
	public UILabel		oldLV;
	public UILabel		newLV;
	public UILabel		oldHP;
	public UILabel		newHP;
	public UILabel		oldMP;
	public UILabel		newMP;
	public UILabel		oldSTR;
	public UILabel		newSTR;
	public UILabel		oldINT;
	public UILabel		newINT;
	public UILabel		oldAGI;
	public UILabel		newAGI;
	public UILabel		newSKillLabel;
	public GameObject	newSkillSprite;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Fills one row. The icon and frame come from the new card data, and each stat label pair
	/// shows the old and new totals side by side.
	/// </summary>
	public void SetData( BattlePlayCommonDefine.LevelUpCardChgInfo data )
	{
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.newCardInfo.data.RoleTextureName, myIcon);

		CardDataController.SetFrame(eFrameSpKind.card, data.newCardInfo.data.Rank, myIconFrame);
		
		oldLV.text					= data.oldCardInfo.Lv.ToString();
		newLV.text					= data.newCardInfo.Lv.ToString();
		
		oldHP.text					= data.oldCardInfo.TotalValues.iHP.ToString();
		newHP.text					= data.newCardInfo.TotalValues.iHP.ToString();
		
		oldMP.text					= data.oldCardInfo.TotalValues.iMP.ToString();
		newMP.text					= data.newCardInfo.TotalValues.iMP.ToString();
		
		oldSTR.text					= data.oldCardInfo.TotalValues.iStr.ToString();
		newSTR.text					= data.newCardInfo.TotalValues.iStr.ToString();
		
		oldINT.text					= data.oldCardInfo.TotalValues.iInt.ToString();
		newINT.text					= data.newCardInfo.TotalValues.iInt.ToString();
		
		oldAGI.text					= data.oldCardInfo.TotalValues.iAgi.ToString();
		newAGI.text					= data.newCardInfo.TotalValues.iAgi.ToString();
		
		// The new-skill marker appears only when the learned count grew. It names the last learned
		// skill; going from 2 to 3 skills shows the skill at index 2, so only one is named even if
		// several were learned.
		if(data.newCardInfo.LearnedSkillCount > data.oldCardInfo.LearnedSkillCount){
			newSkillSprite.SetActive(true);
			newSKillLabel.gameObject.SetActive(true);
			SkillTableData tmpSkillData			= data.newCardInfo.GetLearnedSkill(data.newCardInfo.LearnedSkillCount - 1);
			newSKillLabel.text						= string.Format (GlobalString.Symbol_SquareBrackets, tmpSkillData.Name);

		}else{
			newSkillSprite.SetActive(false);
			newSKillLabel.gameObject.SetActive(false);
		}
	}
}

public class LevelUpCardData
{
	public int		CardSerial;
	public int		oldLV;		//更新前のLV
	public int		newLV;		//更新後のLV
}

public class LevelUpCardUI : MonoBehaviour
{
	public event DelegateDefine.DelegateVoidReturnVoid	OnOKEvent	;

	public UIScrollView		myScrollView;
	public UIGrid			myGrid;
	public GameObject		myOKBtn;

	public AudioClip		OkSoundClip;

	// Use this for initialization
	void Start()
	{
		// The OK handler is assigned in Start, so clicks before the first frame are not handled.
		UIEventListener.Get(myOKBtn).onClick	= OnOkBtnClicked;
	}
	

	public static LevelUpCardUI CreateUI( GameObject inputParent = null )
	{
		GameObject		root				= inputParent;
		// Without a given parent, the list is placed under the scene's "UI Root". Each failure
		// step logs and returns null.
		if(root == null){
			root = GameObject.Find("UI Root");
		}
		if(root == null){
			Util.Log("Can't find UIRoot");
			return null;
		}
		
		GameObject itemPrefab				= Resources.Load<GameObject>("UI/MapPlay/LevelUpCardListUI");
		if(itemPrefab == null){
			Util.Log("Can't load LevelUpCardListUI");
			return null;
		}
		
		GameObject tmpObj					= NGUITools.AddChild( root , itemPrefab );
		if(tmpObj == null){
			Util.Log("Can't Instantiate LevelUpCardListUI");
			return null;
		}
		// AddChild places the child at the parent's origin, so the prefab's own local position is
		// copied back to keep its authored offset.
		tmpObj.transform.localPosition = itemPrefab.transform.localPosition;

		LevelUpCardUI tmpCmp					= tmpObj.GetComponent<LevelUpCardUI>();

		return tmpCmp;
	}

	public void LoadAllLevelUpCardInfos()
	{
		int tmpBeforeFightingPoint				= 0;
		int tmpAfterFightingPoint				= 0;

		List<BattlePlayCommonDefine.LevelUpCardChgInfo>	tmpLVUpCardList	= PlayDataMgr.Instance.levelUpCardList;

		GameObject itemPrefab				= Resources.Load<GameObject>("UI/MapPlay/LevelUpCardItem");

		foreach(BattlePlayCommonDefine.LevelUpCardChgInfo tmpInfo in tmpLVUpCardList){
			GameObject tmpObj					= NGUITools.AddChild( myGrid.gameObject , itemPrefab );
			LevelUpCardItem tmpItem				= tmpObj.GetComponent<LevelUpCardItem>();
			
			tmpItem.SetData( tmpInfo );

			// Sums run over every changed card. For example, cards going 1200→1300 and 800→850
			// give 2000 before and 2150 after.
			tmpBeforeFightingPoint += tmpInfo.oldCardInfo.FightingPoint;
			tmpAfterFightingPoint += tmpInfo.newCardInfo.FightingPoint;
		}

		// The scroll view is reset only after all rows exist, so its bounds include them.
		myScrollView.ResetPosition();

		// Only the difference is shown; the example above displays 150.
		BattlePowerValueUI.ShowMsg(tmpAfterFightingPoint - tmpBeforeFightingPoint);
	}

	void OnOkBtnClicked(GameObject obj)
	{
		App.playSound( OkSoundClip );
		// The list is deactivated, not destroyed, before handlers run, so a handler sees it
		// already hidden.
		gameObject.SetActive(false);
		if(OnOKEvent != null){
			OnOKEvent();
		}
	}
}
