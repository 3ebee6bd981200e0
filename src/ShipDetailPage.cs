/*
 * Fills a ship detail panel from a ShipData and the ship's level. CreateShowData instantiates the
 * prefab under "UI Root" on every call, without caching. ShowDetail sets the lock masks, skill
 * icons and per-level attribute bonuses, then selects the first ship skill and the first base
 * skill. Four buttons switch which ship skill or base skill is described. SelSkill reads the
 * stored ShipData, so ShowDetail must run before any button is clicked.
 */
using UnityEngine;

public class ShipDetailPage : MonoBehaviour
{
	public UITexture [] 	shipSkillIcons;
	public UISprite []		shipSkillFrameSp;
	public UISprite []		shipSkillProperty;
	public UILabel			shipSkillNames;			//the focused skill's name
	public UILabel			shipSkillInfos;			//the focused skill's infomation
	public UILabel			shipSkillLearnLv;		//the focused skill's learned level
	public GameObject		shipSkillBlackMask;		//shown while the skill is still locked by level
	public UILabel []		jobAttributeInfos;		//the infomation at the bottom left of the panel
	public UILabel			shipBaseSkillLearn;		//the focused basic skill's learned level
	public UILabel			shipBaseSkillInfo;		//the focused basic skill's infomation
	public GameObject  	    baseSkillBlackMask1;	//shown while the skill is still locked by level
	public GameObject  	    baseSkillBlackMask2;	//shown while the skill is still locked by level, one mask per button

	public GameObject  	    skillBtn1;
	public GameObject  	    skillBtn2;

	public GameObject []	skillFrameTweens;
	public UISprite []		skillFrames;

	public GameObject  	    baseSkillBtn1;
	public GameObject  	    baseSkillBtn2;

	public GameObject []	baseSkillFrameTweens;
	public UISprite []		baseSkillFrames;

	private ShipData m_CurrentShipData;

	View myView;

	void Start ()
	{
		UIEventListener.Get(skillBtn1).onClick = OnSkillBtn1Clicked;
		UIEventListener.Get(skillBtn2).onClick = OnSkillBtn2Clicked;
		UIEventListener.Get(baseSkillBtn1).onClick = OnBaseSkillBtn1Clicked;
		UIEventListener.Get(baseSkillBtn2).onClick = OnBaseSkillBtn2Clicked;

		myView = new View(gameObject, GlobalString.Text_ShipDetail);
	}

	void Update ()
	{
	}

	public static ShipDetailPage CreateShowData()
	{
		GameObject uiRoot = GameObject.Find("UI Root");
		GameObject detailUIPrefab = Resources.Load<GameObject>("UI/ShipUI/DetailPage");
		GameObject detailUIRoot = NGUITools.AddChild(uiRoot, detailUIPrefab);
		ShipDetailPage detailPage = detailUIRoot.GetComponent<ShipDetailPage>();
		return detailPage;
	}

	public void ShowDetail(
		ShipData	currentShipData,
		int			currentLV
		){
		m_CurrentShipData = currentShipData;	
		gameObject.SetActive(true);
		// Lock thresholds match the learn levels shown by SelSkill and SelBaseSkill. At level 6
		// the ship skill and the second base skill are masked, but the first base skill is not.
		if(currentLV  < 10)
		{
			shipSkillBlackMask.SetActive(true);
		}
		else
		{
			shipSkillBlackMask.SetActive(false);
		}

		if(currentLV < 5)
		{
			baseSkillBlackMask1.SetActive(true);
		}
		else
		{
			baseSkillBlackMask1.SetActive(false);
		}	

		if(currentLV < 7)
		{
			baseSkillBlackMask2.SetActive(true);
		}
		else
		{
			baseSkillBlackMask2.SetActive(false);
		}
		
		// UI arrays are indexed by skill position, so each must be at least as long as SkillIDs.
		for(int i = 0 ; i < currentShipData.SkillIDs.Length ; i++ )
		{
			SkillTableData skillData = DataStore.GetSkillTableData(currentShipData.SkillIDs[i]);
			shipSkillFrameSp[i].color = CardDataController.GetSkillPropertyColor(skillData.Property);
			CardDataController.SetSkillPropertySp(skillData.Property, shipSkillProperty[i]);

			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, skillData.Icon, shipSkillIcons[i]);
		}

		// Bonus percent is addValueBase + AdditionValue * (level - 1). With base 5, addition 2 and
		// level 4 that is 5 + 2 * 3 = 11, shown as "+11%" after the effect name. Level 1 gives
		// just the base. An unlisted addType writes an empty string.
		for(int i = 0 ; currentShipData.posAddAttributes != null && i < currentShipData.posAddAttributes.Length ; i ++)
		{
			ShipPositionAddAttribute	currentAttributeTemplate = currentShipData.posAddAttributes[i];

			string currentShipAttribute = "";
			switch(currentAttributeTemplate.addType)
			{
				case eShipAddAttributeType.AABT_HP:
					currentShipAttribute = string.Format("{0}+{1}%" , GlobalString.Text_EffectHP, currentAttributeTemplate.addValueBase + currentShipData.AdditionValue * (currentLV-1)  );
					break;

				case eShipAddAttributeType.AABT_STR:
					currentShipAttribute = string.Format("{0}+{1}%" , GlobalString.Text_EffectStr, currentAttributeTemplate.addValueBase + currentShipData.AdditionValue * (currentLV-1)  );
					break;

				case eShipAddAttributeType.AABT_INT:
					currentShipAttribute = string.Format("{0}+{1}%" , GlobalString.Text_EffectInt, currentAttributeTemplate.addValueBase + currentShipData.AdditionValue * (currentLV-1) );
					break;

				case eShipAddAttributeType.AABT_AGI:
					currentShipAttribute = string.Format("{0}+{1}%" , GlobalString.Text_EffectSP14, currentAttributeTemplate.addValueBase + currentShipData.AdditionValue * (currentLV-1)  );
					break;
			}

			jobAttributeInfos[i].text =currentShipAttribute;
		}

		// Resets both selections to the first entry each time the panel is shown.
		SelSkill(1, skillBtn1);
		SelBaseSkill(1, baseSkillBtn1);
	}

	void OnSkillBtn1Clicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SelSkill(1, obj);
	}

	void OnSkillBtn2Clicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn02Sound);
		SelSkill(2, obj);
	}

	/// <summary>
	/// id is 1-based and maps to SkillIDs[id-1]; any id other than 1 is treated as the second
	/// skill. The chosen frame's tween is enabled and the other's is disabled with its alpha
	/// restored to 1. The learn level text is fixed at 1 or 10.
	/// </summary>
	void SelSkill(int id, GameObject obj)
	{
		SkillTableData  skillData = DataStore.GetSkillTableData(m_CurrentShipData.SkillIDs[id-1]);
		shipSkillNames.text = skillData.Name;
		shipSkillInfos.text = skillData.Intro;

		if(id == 1)
		{
			shipSkillLearnLv.text = string.Format(GlobalString.Text_LVLearned, 1);
			skillFrameTweens[0].SetActive(true);

			skillFrames[1].alpha = 1;
			skillFrameTweens[1].SetActive(false);
		}
		else
		{
			shipSkillLearnLv.text = string.Format(GlobalString.Text_LVLearned, 10);
			skillFrameTweens[1].SetActive(true);

			skillFrames[0].alpha = 1;
			skillFrameTweens[0].SetActive(false);
		}
	}


	void OnBaseSkillBtn1Clicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		SelBaseSkill(1, obj);
	}

	void OnBaseSkillBtn2Clicked(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		SelBaseSkill(2, obj);
	}

	/// <summary>
	/// Follows the same highlight pattern as SelSkill with fixed texts. Learn levels 5 and 7 match
	/// the mask thresholds in ShowDetail.
	/// </summary>
	void SelBaseSkill(int id, GameObject obj)
	{
		if(id == 1)
		{
			shipBaseSkillLearn.text = string.Format(GlobalString.Text_LVLearned, 5);
			shipBaseSkillInfo.text = GlobalString.Text_ShipBaseSkillInfo1;
			baseSkillFrameTweens[0].SetActive(true);

			baseSkillFrames[1].alpha = 1;
			baseSkillFrameTweens[1].SetActive(false);
		}
		else
		{
			shipBaseSkillLearn.text = string.Format(GlobalString.Text_LVLearned, 7);
			shipBaseSkillInfo.text = GlobalString.Text_ShipBaseSkillInfo2;
			baseSkillFrameTweens[1].SetActive(true);

			baseSkillFrames[0].alpha = 1;
			baseSkillFrameTweens[0].SetActive(false);
		}
	}
}
