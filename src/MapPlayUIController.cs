/*
 * Runs the map-mode command bar. It shows reward counters and a message line, and lets the player
 * pick an item or skill, pick who uses it and whom it affects, then hands the finished command to
 * the map play controller. Start wires the button and sub-panel events. A private selection state
 * records which role-picking step the shared character list is serving, and the select and cancel
 * handlers branch on it. The command in myMapPlayController.m_currentCmdData is filled in steps
 * (action and ID, then target type, then target position), and DoActionCommand runs last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using BattlePlayCommonDefine;

public class MapPlayUIController : MonoBehaviour
{
	public MapPlayController myMapPlayController;

	public GameObject gotMoneyLabel;
	public GameObject gotExpLabel;
	public GameObject gotPartnerNumLabel;

	public GameObject menuButton;

	public UILabel msgLabel;

	public CharacterUIController characterUI;
	public MapPlayTargetUIController targetUI;
	public ItemUIController itemUI;
	public SkillUIController skillUI;

	public GameObject messageDialog;
	public GameObject msgOKBtn;
	public GameObject msgCancelBtn;

	public GameObject skillButton;
	public GameObject itemButton;
	public UILabel skillBtnLabel;
	public UILabel itemBtnLabel;

	public AudioClip MenuClip;
	
	public float msgDisplayTime = 2.0f;
	
	/// <summary>
	/// Role-picking steps for the shared character list; ST_MAX means no selection is in progress
	/// and is the starting value.
	/// </summary>
	private enum eSelRoleStates
	{
		ST_SEL_USE_SKILL_ROLE = 0,
		ST_SEL_SKILL_EFFECTED_ROLE,
		ST_SEL_ITEM_EFFECTED_ROLE,
		
		ST_MAX,
	}
	
	/// <summary>
	/// Read by the character select and cancel handlers and by skill cancel to decide what a pick
	/// or a cancel means.
	/// </summary>
	private eSelRoleStates _CurrentSelRoleState = eSelRoleStates.ST_MAX;

	/// <summary>
	/// Panels in the order they were opened, so Escape closes the newest first. characterUI, itemUI
	/// and skillUI are pushed here, and the stack is cleared whenever selection ends.
	/// </summary>
	private Stack<GameObject> UIObjects = new Stack<GameObject>();
	
	void Start ()
	{
		// The menu button is wired only when newbie equals 99; otherwise its parent is hidden.
		// Update checks the same condition for Escape.
		if (DataStore.player.newbie == 99) {
			UIEventListener.Get (menuButton).onClick = OnMenuButtonClick;
		} else {
			menuButton.transform.parent.gameObject.SetActive (false);
		}
		UIEventListener.Get (skillButton).onClick = OnSkillButtonClick;
		UIEventListener.Get (itemButton).onClick = OnItemButtonClick;
				
		UIEventListener.Get (msgOKBtn).onClick = OnClickOKUseSkillToAll;
		UIEventListener.Get (msgCancelBtn).onClick = OnClickCancelUseSkillToAll;

		itemUI.OnItemClicked += new DelegateDefine.DelegateUseItemReturnVoid (OnItemSelBtnClick);
		itemUI.OnCancelClicked += new DelegateDefine.DelegatGameObjReturnVoid (OnItemCancelBtnClick);
		itemUI.EnableFlash(false);
		
		characterUI.OnCancelSelCharacter += new DelegateDefine.DelegateVoidReturnVoid (OnCharacterCancelBtnClick);
		characterUI.OnSelCharacter += new DelegateDefine.DelegateRoleDataReturnVoid (OnCharacterSelBtnClick);
		
		skillUI.OnSkillCanceled += new DelegateDefine.DelegateVoidReturnVoid (OnSkillCancelBtnClick);
		skillUI.OnSkillSelected += new DelegateDefine.DelegateSkillItemDataReturnVoid (OnSkillSelBtnClick);
		// Fills the three reward labels from the PlayDataMgr totals as soon as the scene starts.
		SetHadGotRewards ();
	}
	
	private UIButton m_SkillBtn;
	private UIButton m_ItemBtn;
	/// <summary>
	/// Caches the UIButton components; either may be absent, which is why every use checks for
	/// null.
	/// </summary>
	void Awake ()
	{
		m_SkillBtn = skillButton.GetComponent<UIButton> ();
		m_ItemBtn = itemButton.GetComponent<UIButton> ();
	}
	
	/// <summary>
	/// When enabling, the item button always turns on, but the skill button depends on the current
	/// action role, so m_currentActionRoleData must be set before calling with true. When
	/// disabling, both labels go gray and both buttons are turned off.
	/// </summary>
	public void EnableMapPlayCommand (bool enable)
	{
		if (m_ItemBtn != null) {
			m_ItemBtn.isEnabled = enable;
		}
		if (enable) {
			itemBtnLabel.color = Color.white;
			RoleData roleData = myMapPlayController.m_currentActionRoleData;
			//If player has the SILENCE effect in his body, then he can't use skill to any body
			if (roleData.EffectExists (eEffectType.ET_SILENCE)) {
				skillBtnLabel.color = Color.gray;
				if (m_SkillBtn != null) {
					m_SkillBtn.isEnabled = false;
				}
			} else {
				skillBtnLabel.color = Color.white;
				if (m_SkillBtn != null) {
					m_SkillBtn.isEnabled = true;
				}
			}
		} else {
			skillBtnLabel.color = Color.gray;
			itemBtnLabel.color = Color.gray;
			if (m_SkillBtn != null) {
				m_SkillBtn.isEnabled = false;
			}
		}
	}

	void Update ()
	{
		// Escape acts only when newbie equals 99 and no story is playing. With an empty stack it
		// opens the play menu instead of closing a panel.
		if (Input.GetKeyDown (KeyCode.Escape) && DataStore.player.newbie == 99 && !StoryView.IsPlaying) {
			if (UIObjects.Count == 0) {
				OnMenu ();
			} else {
				// The popped object leaves the stack even if it has no IBackUI component to close.
				GameObject go = UIObjects.Pop ();
				IBackUI backUI = (go.GetComponent (typeof(IBackUI)) as IBackUI);
				if (backUI != null) {
					backUI.Close ();
				}
			}
		}
	}
	
	void OnDestroy ()
	{
        itemUI.OnItemClicked -= OnItemSelBtnClick;
        itemUI.OnCancelClicked -= OnItemCancelBtnClick;
	}
	
	public void SetHadGotRewards ()
	{
		SetGotMoney (PlayDataMgr.Instance.gotMoney);
		SetGotExp (PlayDataMgr.Instance.gotExp);
		SetGotPartner (PlayDataMgr.Instance.gotPartnerIDs.Count);
	}
	
	public void SetGotMoney (int iMoney)
	{
		gotMoneyLabel.GetComponent<UILabel> ().text = iMoney.ToString ();
	}
	
	private void SetGotExp (int iExp)
	{
		gotExpLabel.GetComponent<UILabel> ().text = iExp.ToString ();
	}
	
	private void SetGotPartner (int iNum)
	{
		gotPartnerNumLabel.GetComponent<UILabel> ().text = iNum.ToString ();
	}
	
	public void SetCurrentMessage (string sMsg)
	{
		if (msgLabel) {
			msgLabel.text = sMsg;
		}
	}
	
	/// <summary>
	/// Adds a newline only when the label already has text: "A" plus "B" gives "A\nB", while ""
	/// plus "B" gives "B". Unlike SetCurrentMessage, msgLabel is not null-checked here.
	/// </summary>
	public void AddCurrentMessage (string sMsg)
	{
		if (!IsCurrentMsgEmpty ()) {
			msgLabel.text += "\n";
		}
		msgLabel.text += sMsg;
	}
	
	public void ClearCurrentMessage ()
	{
		msgLabel.text = string.Empty;
	}
	
	public bool IsCurrentMsgEmpty ()
	{
		if (msgLabel.text.Length == 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds the character list from scratch for the chosen item. Returns false when the item
	/// data is missing or when no role qualifies. A Function value of 2 selects the MP bar, and any
	/// other value selects the HP bar.
	/// </summary>
	bool ShowItemTargetRoles ()
	{
		characterUI.ClearAllCharacterItems ();
		bool bHaveTarget = false;
		UseItemData data = PlayDataMgr.Instance.GetUseItemDataByID (myMapPlayController.m_currentCmdData.iActinoID);
		if(data == null)
		{
			Debug.LogError("Can't find useItemData id="+ myMapPlayController.m_currentCmdData.iActinoID);
			return false;
		}
		RoleData[] roleDatas = myMapPlayController.playerRoleDatas;
		for (uint i = 0; i < roleDatas.Length; i++) {
			RoleData role = roleDatas [i]; 
			if (role == null)
				continue;
			
			bool bCan = ItemEffectMgr.Instance.RoleCanBeItemTarget (role, data.itemInfoTabData);
			if (bCan) {
				bHaveTarget = true;
				if (data.itemInfoTabData.Function == 2) {
					characterUI.AddCharacter (role, CharacterItemObjController.eHPBarStyle.SHOW_MP);
				} else {
					characterUI.AddCharacter (role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
				}
			}
		}
		return bHaveTarget;
	}
	
	/// <summary>
	/// Lists only living roles that own at least one active skill whose Target is 0. It replaces
	/// the list wholesale through LoadRoleDatas rather than clearing and adding.
	/// </summary>
	bool ShowRolesWhoCanUseSkill ()
	{
		List<RoleData> roles = new List<RoleData>();
		foreach (RoleData role in myMapPlayController.playerRoleDatas) {
			if (role == null || role.HP <= 0) continue;
			bool bActiveSkillCanused = false;
			foreach (SkillTableData skillData in role.roleSkillDatas) {
                if (skillData.SkillType == SkillTableType.active && skillData.Target == 0) {
					bActiveSkillCanused = true;
					break;
				}
			}
			if (bActiveSkillCanused) {
				roles.Add (role);
			}
		}
		if (roles.Count > 0) {
			characterUI.LoadRoleDatas (Util.toArray (roles), CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shown beside the all-target confirmation dialog so the player can see the living team's HP
	/// before confirming.
	/// </summary>
	void ShowTeamStatus (bool show = false)
	{
		if (show) {
			List <RoleData> roles = new List <RoleData> ();
			foreach (RoleData role in myMapPlayController.playerRoleDatas) {
				if (role == null || role.HP <= 0)
					continue;

				roles.Add (role);
			}
			targetUI.LoadRoleDatas (Util.toArray (roles), CharacterItemObjController.eHPBarStyle.SHOW_HP);
			targetUI.Show (true);
		} else {
			targetUI.Show (false);
		}
	}

	bool ShowSkillTargetRoles ()
	{
		characterUI.ClearAllCharacterItems ();
		bool bHaveTarget = false;
		RoleData roleData = myMapPlayController.m_currentActionRoleData;
		// For skills, iActinoID is an index into the action role's roleSkillDatas
		// (OnSkillSelBtnClick sets it from data.pos); for items it is an item ID.
		SkillTableData data = roleData.roleSkillDatas [myMapPlayController.m_currentCmdData.iActinoID];
		RoleData[] roleDatas = myMapPlayController.playerRoleDatas;
		for (uint i = 0; i < roleDatas.Length; i++) {
			RoleData role = roleDatas [i]; 
			if (role == null)
				continue;
			
			bool bCan = RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget (role, data); 
			if (bCan) {
				bHaveTarget = true;
				characterUI.AddCharacter (role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
			}
		}
		return bHaveTarget;
	}
	
	/// <summary>
	/// The state is stored before branching, so a failed step still records which step it was. A
	/// failed step resets the command and returns without showing the list; a successful one falls
	/// through to show it.
	/// </summary>
	private void SetSelRoleState (eSelRoleStates state)
	{
		_CurrentSelRoleState = state;
		switch (state) {
		case eSelRoleStates.ST_SEL_USE_SKILL_ROLE:
		{
			if (ShowRolesWhoCanUseSkill ())
			{
				SetCurrentMessage(GlobalString.Msg_ChooseSkillUser);
				itemUI.ShowItemUI(false);
			}
			else
			{
				myMapPlayController.m_currentCmdData.Reset();
				SetCurrentMessage(GlobalString.Msg_NoSkillTarget);
				characterUI.Show(false);
				return;
			}
		}
			break;
		case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
		{
			if (ShowItemTargetRoles ()) {
				AddCurrentMessage (GlobalString.Msg_ChooseItemTarget);
			} else {
				myMapPlayController.m_currentCmdData.Reset();
				AddCurrentMessage(GlobalString.Msg_NotNeedUseItem);
				characterUI.Show(false);
				// When no role needs the item, control goes back to the item list so another item
				// can be picked, and the character panel is dropped from the stack.
				PopUIIfTop(characterUI.gameObject);
                itemUI.ShowItemUI(true);
				return;
			}
		}
			break;
		case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
		{
			if (ShowSkillTargetRoles ()) {
				AddCurrentMessage (GlobalString.Msg_ChooseSkillTarget);
			} else {
				myMapPlayController.m_currentCmdData.Reset();
				AddCurrentMessage(GlobalString.Msg_NoSkillTarget);
				characterUI.Show(false);
				// With no skill target, the whole panel stack is discarded rather than stepping
				// back.
				UIObjects.Clear();
				return;
			}
			break;
		}
		// Ends selection: hides the list and forgets every open panel.
		case eSelRoleStates.ST_MAX:
			characterUI.Show(false);
			UIObjects.Clear();
			return;
		}
		characterUI.Show (true);
		// Prevents pushing the character panel twice when a step re-enters while the list is
		// already on top.
		if (UIObjects.Count == 0 || UIObjects.Peek () != characterUI.gameObject) {
			UIObjects.Push (characterUI.gameObject);
		}
	}
	
	void OnMenu ()
	{
		App.playSound (MenuClip);
		PlayMenuUI.CreateUI(gameObject);
	}
	
	void OnMenuButtonClick (GameObject obj)
	{
		OnMenu();
	}
	
	void OnSkillButtonClick(GameObject obj)
	{
		itemUI.ShowItemUI(false);
		characterUI.Show(false);
		SetSelRoleState(eSelRoleStates.ST_SEL_USE_SKILL_ROLE);
	}
	
	void OnItemButtonClick(GameObject obj)
	{
		skillUI.Show (false);
		characterUI.Show(false);
		
		// Opens the item list only when items exist and mainPlayer is set; the main player's role
		// becomes the action role for items. With no mainPlayer, the only effect is hiding the
		// other panels.
		if (PlayDataMgr.Instance.playerItems.Count > 0)
		{
			if (myMapPlayController.mainPlayer != null)
			{
                RoleSettings settings = myMapPlayController.mainPlayer.GetComponent <RoleSettings> ();
                myMapPlayController.m_currentActionRoleData = settings.myRoleController.m_RoleData;
                if (myMapPlayController.m_currentActionRoleData == null)
                {
                    Debug.Log("OnItemButtonClick: Can't find the role data!");
                    return;
                }
		        itemUI.ShowItemUI(true);
		        SetCurrentMessage(GlobalString.Msg_ChooseItem);
			    UIObjects.Push(itemUI.gameObject);
			}
		}
		else
		{
			SetCurrentMessage(GlobalString.Msg_NoItme);
		}
	}
	
	/// <summary>
	/// Fills the command with the item ID, partner targeting and the use-item action, shows the
	/// item text, then moves to the target step, which appends its prompt under that text.
	/// </summary>
	void OnItemSelBtnClick (BattlePlayCommonDefine.UseItemData data)
	{
		myMapPlayController.m_currentCmdData.iActinoID = data.itemInfoTabData.ID;
		myMapPlayController.m_currentCmdData.eTargetType = eActionTargetType.AT_PARTNER;
		myMapPlayController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_USE_ITEM;
		
		ItemData itemData = DataStore.GetItemData(myMapPlayController.m_currentCmdData.iActinoID);
		string str = itemData.Name + "\n" + itemData.Explain;	
		SetCurrentMessage(str);
		
		SetSelRoleState(eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE);
	}
	
	void OnItemCancelBtnClick (GameObject obj)
	{
		itemUI.ShowItemUI(false);
		SetSelRoleState(eSelRoleStates.ST_MAX);
		ClearCurrentMessage();
	}
	
	/// <summary>
	/// In the item target step, cancel returns to the item list; in any other step, it ends
	/// selection entirely.
	/// </summary>
	void OnCharacterCancelBtnClick()
	{
		ClearCurrentMessage();
		switch (_CurrentSelRoleState)
		{
			case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
				itemUI.ShowItemUI(true);
				SetCurrentMessage(GlobalString.Msg_ChooseItem);
				PopUIIfTop(characterUI.gameObject);
				break;
			default:
				SetSelRoleState(eSelRoleStates.ST_MAX);
				break;
		}
	}
	
	/// <summary>
	/// The picked role's m_RolePos is used as an index into playerRoleDatas. In ST_MAX, a pick only
	/// hides the list.
	/// </summary>
	void OnCharacterSelBtnClick(RoleData data)
	{
		switch (_CurrentSelRoleState)
		{
		case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
			SelItemEfectedRole((int)data.m_RolePos);
			break;
		case eSelRoleStates.ST_SEL_USE_SKILL_ROLE:
			SelUseSkillRole((int)data.m_RolePos);
			break;
		case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
			SelSkillEffectedRole((int)data.m_RolePos);
			break;
		}
		characterUI.Show(false);
	}

	/// <summary>
	/// Selection ends, clearing the stack, before the command runs.
	/// </summary>
	void SelItemEfectedRole(int iSelIdx)
	{
		itemUI.ShowItemUI(false);
		SetSelRoleState(eSelRoleStates.ST_MAX);
		
		myMapPlayController.m_currentCmdData.iTargetPos = iSelIdx;
		UserSelActionCompleted();
	}
	
	/// <summary>
	/// The state stays ST_SEL_USE_SKILL_ROLE while the skill list is open, so skill cancel can
	/// return to the user list.
	/// </summary>
	void SelUseSkillRole(int iSelIdx)
	{
		myMapPlayController.m_currentActionRoleData = myMapPlayController.playerRoleDatas[iSelIdx];
		if (myMapPlayController.m_currentActionRoleData == null) {
			return;
		}
		skillUI.Show(true);
		skillUI.LoadAllSkillDatasForMapPlay(myMapPlayController.m_currentActionRoleData);
		SetCurrentMessage(GlobalString.Msg_ChooseSkill);
		UIObjects.Push(skillUI.gameObject);
	}

	void SelSkillEffectedRole(int iSelIdx)
	{
		SetSelRoleState(eSelRoleStates.ST_MAX);
		
		myMapPlayController.m_currentCmdData.iTargetPos = iSelIdx;
		UserSelActionCompleted();		
	}

	/// <summary>
	/// Confirms an all-target skill; a target position of -1 is the all-target marker also set in
	/// OnSkillSelBtnClick.
	/// </summary>
	void OnClickOKUseSkillToAll (GameObject obj)
	{
		messageDialog.SetActive(false);
		ShowTeamStatus (false);
		UIObjects.Clear();
		myMapPlayController.m_currentCmdData.iTargetPos = -1;
		UserSelActionCompleted();
	}

	/// <summary>
	/// Hides the dialog and forgets the panels; the command data and selection state are left as
	/// they were.
	/// </summary>
	void OnClickCancelUseSkillToAll (GameObject obj)
	{
		messageDialog.SetActive (false);
		ShowTeamStatus (false);
		UIObjects.Clear();
	}
	
	/// <summary>
	/// Resets the command and pops the skill panel if it is on top, then restores the prompt and
	/// list for the step in progress.
	/// </summary>
	void OnSkillCancelBtnClick()
	{
		myMapPlayController.m_currentCmdData.Reset();
		ClearCurrentMessage();
		PopUIIfTop(skillUI.gameObject);
		switch (_CurrentSelRoleState)
		{
		case eSelRoleStates.ST_SEL_USE_SKILL_ROLE:
			SetCurrentMessage(GlobalString.Msg_ChooseSkillUser);
			characterUI.Show(true);
			break;
		case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
			SetCurrentMessage(GlobalString.Msg_ChooseSkill);
			characterUI.Show(true);
			break;
		default:
			break;
		}
	}
	
	private void PopUIIfTop (GameObject go)
	{
		if (UIObjects.Count > 0 && UIObjects.Peek () == go) {
			UIObjects.Pop ();
		}
	}
	
	void UserSelActionCompleted()
	{
		// Hands over m_currentCmdData, which must already hold the action, ID, target type and
		// target position.
		myMapPlayController.DoActionCommand();
	}
	
	/// <summary>
	/// data.pos indexes the action role's roleSkillDatas. A "{0}" in SkillText is replaced with the
	/// skill intensity, so "Heals {0} HP" with intensity 30 shows "Heals 30 HP".
	/// </summary>
	void OnSkillSelBtnClick(BattlePlayCommonDefine.SkillItemData data)
	{
		RoleData roleData = myMapPlayController.m_currentActionRoleData;
		SkillTableData skillData = roleData.roleSkillDatas[data.pos];

		string sMsg = string.Empty;
		if (skillData.SkillText.Contains("{0}")) {
			sMsg = string.Format (GlobalString.Symbol_SquareBrackets, skillData.Name) + "\n" +
				string.Format (skillData.SkillText, roleData.m_CardInfo.GetSkillIntensity (data.pos));
		} else {
			sMsg = string.Format (GlobalString.Symbol_SquareBrackets, skillData.Name) + "\n" + skillData.SkillText;
		}
		SetCurrentMessage (sMsg);
		
		// With too little MP, the skill list stays open and the command is left untouched.
		if (skillData.MPCost > roleData.MP)
		{//Check the cost MP
			AddCurrentMessage(GlobalString.Msg_NotEnoughMP);
			return;
		}
		myMapPlayController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
		myMapPlayController.m_currentCmdData.iActinoID = data.pos;
		skillUI.Show(false);
		
		string szUsingSkillMsg = string.Empty;
        // Target 0 means partners; any other value means enemies.
        if (skillData.Target == 0)
		{
			//For partner
			myMapPlayController.m_currentCmdData.eTargetType = eActionTargetType.AT_PARTNER;
			szUsingSkillMsg = GlobalString.Msg_SureToUseSKillToAllPartners;
		}
		else
		{
			//For enemy
			myMapPlayController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;
			szUsingSkillMsg = GlobalString.Msg_SureToUseSKillToAllEnemys;
		}
        // All-target skills skip role picking and wait for the confirmation dialog; single-target
        // skills move on to choosing a role.
        if (skillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
		{
			//All teammates or enemys
			myMapPlayController.m_currentCmdData.iTargetPos = -1;	
			AddCurrentMessage(szUsingSkillMsg);
			messageDialog.SetActive(true);
			ShowTeamStatus (true);
		}
		else
		{
			SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
		}
	}
}
