/*
 * Drives the ship screen: a ship list in myShipRoot, plus a panel that shows either an owned
 * ship's level, exp, board and upgrade buttons, or an unowned ship's unlock conditions and buy
 * button. CreateShowData keeps one instance and sets the static m_showMyShips flag. The preload
 * coroutine, handed to View in Awake, loads the background, effects and item icon, then fills the
 * list from that flag. Start wires the list callbacks and player-change refreshes. With fixToggle
 * on, each upgrade that ends through OnUpdateEffectEnd starts the next one, until items run out,
 * the ship reaches level 10 or the toggle is cleared.
 */
#define ENABLE_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipUI : MonoBehaviour {
    public UILabel shipName;
    public UITexture shipItemIcon;
    public UILabel shipItemNum;
    public UILabel lvLabel;
    public UISprite expBar;
    public UILabel expLabel;
    public GameObject boardBtn;
    public UIButton boardUIBtn;
    public UILabel borarBtnLabel;
    public GameObject updateBtn;
    public GameObject myShipInfo;
    public UILabel[] conditionLabels;
    public GameObject buyBtn;
    public UIButton buyUIBtn;
    public UILabel buyBtnLabel;
    public GameObject notMyShipInfo;
    public ShipRoot myShipRoot;
    public UIToggle fixToggle;
    public GameObject updateRemind;
    public GameObject buyBtnRemind;
    /// <summary>
    /// Taken from this same GameObject and passed to every newbie-guide run on this screen.
    /// </summary>
    private NewbieObject _newbieObject;
    /// <summary>
    /// Component on the latest upgrade effect; OnUpdateEffectEnd uses it to detach its own handler.
    /// </summary>
    private AnimFinishDestory myAnimFinishDestory;
    private UIButton updateUIBtn;

    private View view;

    /// <summary>
    /// Static, so it survives between openings; preload reads it to choose between the player's own
    /// ships and all ships.
    /// </summary>
    public static bool m_showMyShips;

    /// <summary>
    /// These prefabs are assigned by the LoadEffects callbacks and stay null until the preload
    /// group delivers them.
    /// </summary>
    private GameObject updateSuccessEffectPrefab;
    private GameObject updateSuccessEffect2Prefab;
    private GameObject updateSuccessEffect3Prefab;

    private GameObject buyShipSuccessEffectPrefab;

    private GameObject fxSuccess01EffectPrefab;
    private GameObject fxSuccess02EffectPrefab;
    private GameObject fxSuccess03EffectPrefab;
    private GameObject fxBuyBoat01EffectPrefab;

    /// <summary>
    /// The one cached screen instance that CreateShowData hands back.
    /// </summary>
    private static ShipUI m_controller;

    /// <summary>
    /// Starts at -1 until RecalculateShipItemNum runs; OnUpdateBtnClicked treats any value of 0 or
    /// below as having no items.
    /// </summary>
    private int totalShipItemNum = -1;

    static string UPDATE_SUCCESS_EFFECT_NAME = "UpdateSuccess";
    static string UPDATE_SUCCESS2_EFFECT_NAME = "UpdateSuccess2";
    static string UPDATE_SUCCESS3_EFFECT_NAME = "UpdateSuccess3";

    static string BUY_SHIP_SUCCESS_EFFECT_NAME = "BuyShipSuccess";

    static string FX_SUCCESS_01_EFFECT_NAME = "FX_Success_01";
    static string FX_SUCCESS_02_EFFECT_NAME = "FX_Success_02";
    static string FX_SUCCESS_03_EFFECT_NAME = "FX_Success_03";
    static string FX_BUY_BOAT_01_EFFECT_NAME = "FX_Buyboat_01";

    /// <summary>
    /// Fighting power captured before a board or upgrade request, so the gain can be shown once the
    /// request succeeds.
    /// </summary>
    int oldTotalFightingPoint;

	#region Unity LifeCycle
	
	void Awake()
    {
        updateUIBtn = updateBtn.GetComponent<UIButton>();
        UIEventListener.Get(fixToggle.gameObject).onClick += this.OnFixToggle;
        // The view receives the preload coroutine, and the screen becomes active only through the
        // OnShow handler.
        view = new View(this.gameObject, GlobalString.Button_Ship, null, preload());
        view.OnShow += OnShow;
        _newbieObject = this.gameObject.GetComponent<NewbieObject>();
	}

    /// <summary>
    /// Only plays a sound for the new state; the toggle's value itself is read later by
    /// OnUpdateEffectEnd to decide on auto-repeat.
    /// </summary>
    void OnFixToggle(GameObject g)
    {
        if (fixToggle.value) {
            App.playSound(AudioBox.instance.Check01Sound);
        } else {
            App.playSound(AudioBox.instance.Erase01Sound);
        }
    }

    void OnShow()
    {
        this.gameObject.SetActive(true);
        
    }
	
	
    /// <summary>
    /// Queues every load in one CallbackGroup and steps the wait enumerator by hand, re-yielding
    /// each value, so the caller's coroutine drives the whole wait.
    /// </summary>
    IEnumerator preload() 
    {
		CallbackGroup group = new CallbackGroup();	
		group.add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI", t=>t!=null);
        LoadEffects(group);

        ItemData itemData = DataStore.GetItemData(10503003);
        string itemPath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP,itemData.Icon);
        group.add<string, string, Texture2D>(AssetLoader.loadTexture, itemPath, itemData.Icon, t=>t!=null);

		var wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext()) {
			yield return wait.Current;
		}

		var controller = gameObject.getComponent<ShipUI>();
        if (controller != null)
		{
            // Because the choice is made only here, after the loads finish, m_showMyShips must be
            // set before preload runs.
            if (m_showMyShips)
            {
                controller.myShipRoot.LoadMyShipDatas();
            }
            else
            {
                controller.myShipRoot.LoadAllShipDatas();
            }
		}
        
    }

    void LoadEffects(CallbackGroup group)
    {
        //Effect
        group.add<string, GameObject>(AssetLoader.loadEffect, UPDATE_SUCCESS_EFFECT_NAME, obj => updateSuccessEffectPrefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, UPDATE_SUCCESS2_EFFECT_NAME, obj => updateSuccessEffect2Prefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, UPDATE_SUCCESS3_EFFECT_NAME, obj => updateSuccessEffect3Prefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, BUY_SHIP_SUCCESS_EFFECT_NAME, obj => buyShipSuccessEffectPrefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, FX_SUCCESS_01_EFFECT_NAME, obj => fxSuccess01EffectPrefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, FX_SUCCESS_02_EFFECT_NAME, obj => fxSuccess02EffectPrefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, FX_SUCCESS_03_EFFECT_NAME, obj => fxSuccess03EffectPrefab = obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, FX_BUY_BOAT_01_EFFECT_NAME, obj => fxBuyBoat01EffectPrefab = obj);
    }

    /// <summary>
    /// Loads the same item icon as preload, but registers it under the key "empty_item" rather than
    /// the icon name.
    /// </summary>
    public IEnumerator Init()
    {
        CallbackGroup group = new CallbackGroup();	
        ItemData itemData = DataStore.GetItemData(10503003);
        string itemPath = ResourceMgr.GetIconTexturePath(ResourceMgr.IconKind.IK_PROP, itemData.Icon);
        group.add<string, string, Texture2D>(AssetLoader.loadTexture, itemPath, "empty_item", texture=>texture != null);

        var wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
    }

    void Start()
    {
        // Only the date parts are compared, so a new server day triggers a request for ship items
        // first; the newbie guide then runs in the callback whatever the result.
        if (Util.longToDateTime(DataStore.serverTime).Date != DataStore.player.LastGotShipItemDateTime.Date)
        {
            DoInit();
            ServerProxy.requestShipUpdateItem(result =>
            {
                RunNewbie();
            });
        }
        else
        {
            DoInit();
            RunNewbie();
        }
    }

    /// <summary>
    /// Must run before the list raises its callbacks. The onChanged subscription made here is
    /// removed again in OnDestroy.
    /// </summary>
    void DoInit()
    {
        myShipRoot.onShipClickedCallBack = OnShipClicked;
        myShipRoot.onChangeShipCallBack = OnChangeShip;

        myShipRoot.setBackground("BG_for_UI");

        RecalculateShipItemNum();

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, 10503003, this.shipItemIcon);
        DataStore.player.onChanged += OnPlayerInfoChged;
    }

    void RunNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, false);
    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= OnPlayerInfoChged;
    }
    
    /// <summary>
    /// Any player change recounts items and redraws the centred ship's level and exp, which keeps
    /// the upgrade checks current.
    /// </summary>
    void OnPlayerInfoChged()
    {
        RecalculateShipItemNum();
        ResetCurrentShipLVAndExp();
	}
    
	#endregion


    /// <summary>
    /// A reused instance only gets the flag updated; nothing here reloads the list. Otherwise it
    /// instantiates the prefab under "UI Root" and returns null if loading or instantiation fails.
    /// </summary>
    public static ShipUI CreateShowData(bool showMyShips)
    {
        if (m_controller != null)
        {
            m_showMyShips = showMyShips;
            return m_controller;
        }
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject resObj = Resources.Load("UI/ShipUI/"+"ShipUI") as GameObject;
        if (resObj == null)
        {
            Util.LogError("could not load ShipUI prefab");
            return null;
        }

        GameObject dlgObj = NGUITools.AddChild(uiRoot, resObj);
        if (dlgObj == null)
        {
            Util.LogError("could not instantiate ShipUI");
            return null;
        }

        m_controller = dlgObj.GetComponent<ShipUI>();
        m_showMyShips = showMyShips;

        return m_controller;
    }

    void RecalculateShipItemNum()
    {
        // Sums every stack with the ID: stacks of 3 and 4 give 7.
        totalShipItemNum = 0;
        foreach (KeyValuePair<int, ItemInfo> item in DataStore.player.Items)
        {
            ItemInfo tempItem = item.Value;
            if (tempItem.ID == 10503003)
            {
                totalShipItemNum += tempItem.Num;
            }
        }
        this.shipItemNum.text = totalShipItemNum.ToString();
    }

    /// <summary>
    /// Whether the player owns the ship decides which panel is shown.
    /// </summary>
    void OnChangeShip(ShipData data)
    {
        if (DataStore.player.HasShip(data.ID))
        {
            ShowMyShipInfo(data);
        }
        else
        {
            ShowNotMyShipInfo(data);
        }
    }

    void ShowMyShipInfo(ShipData data)
    {
        this.notMyShipInfo.SetActive(false);
        this.myShipInfo.SetActive(true);

        PlayerInfo player = DataStore.player;
        ShipInfo shipInfo = player.GetShip(data.ID);
        ShowMyShipInfoBase(shipInfo, player);
        
    }

    /// <summary>
    /// Overload for a ShipInfo already in hand, such as the one returned by a purchase.
    /// </summary>
    void ShowMyShipInfo(ShipInfo shipInfo)
    {
        this.notMyShipInfo.SetActive(false);
        this.myShipInfo.SetActive(true);

        PlayerInfo player = DataStore.player;
        ShowMyShipInfoBase(shipInfo, player);
    }

    void ShowMyShipInfoBase(ShipInfo shipInfo, PlayerInfo player)
    {
        ReSetLVAndExp(shipInfo);
        // The active ship gets the unboard label and a disabled button, so boarding it again is
        // not possible from here.
        if (shipInfo.Index == player.ActiveShip)
        {
            this.borarBtnLabel.text = GlobalString.TextUnBoard;
            boardUIBtn.isEnabled = false;
        }
        else
        {
            this.borarBtnLabel.text = GlobalString.TextBoard;
            boardUIBtn.isEnabled = true;
        }

        checkUpdateRemind(shipInfo);
    }

    /// <summary>
    /// The exp table is indexed by level minus one: level 3 reads Exp[2]. From level 10 up it reads
    /// Exp[Level - 2] (Exp[8] at level 10) and sets Exp to that value, so the bar is full and the
    /// label reads n/n.
    /// </summary>
    void ReSetLVAndExp(ShipInfo shipInfo)
    {
        this.shipName.text = shipInfo.shipData.Name;

        lvLabel.text = shipInfo.Level.ToString();
        ShipExpData shipExpData = DataStore.GetShipExpData(shipInfo.shipData.ExpId);
        int nextLevelExp = shipInfo.Exp;
        if (shipInfo.Level < 10)
        {
            nextLevelExp = shipExpData.Exp[shipInfo.Level - 1];
        }
        else
        {
            nextLevelExp = shipExpData.Exp[shipInfo.Level - 2];
            shipInfo.Exp = nextLevelExp;
        }

        // The float casts avoid integer division, which would leave the bar at 0 until the level
        // is complete.
        expBar.fillAmount = (float)shipInfo.Exp / (float)nextLevelExp;
        expLabel.text = string.Format("{0}/{1}", shipInfo.Exp, nextLevelExp);
    }

    void ResetCurrentShipLVAndExp()
    {
        // The day's repair items can come before the ship list has centred a ship: nothing to refresh yet.
        if (myShipRoot.myCenterOnChild.centeredObject == null)
            return;
        ShipData currentData = myShipRoot.GetCurrentShipData();
        ShipInfo shipInfo = DataStore.player.GetShip(currentData.ID);
        // GetShip returns null for a ship the player does not own, and then nothing is redrawn.
        if (shipInfo != null)
        {
            ReSetLVAndExp(shipInfo);
        }
    }
    
    void ShowNotMyShipInfo(ShipData data)
    {
        this.myShipInfo.SetActive(false);
        this.notMyShipInfo.SetActive(true);

        this.shipName.text = data.Name;
        bool canBuy = true;
        // Labels beyond the ship's conditions are hidden: three labels and two conditions leave
        // the third hidden. A single failing condition turns its label red and blocks buying.
        for (int i = 0; i < conditionLabels.Length; ++i)
        {
            if (i < data.unlockConditions.Length)
            {
                conditionLabels[i].gameObject.SetActive(true);
                ShipUnlockCondition condition = data.unlockConditions[i];
                conditionLabels[i].text = GetUnLockConditionString(condition.ConditionID, condition.ConditionVal);
                if (CheckUnLockCondition(condition.ConditionID, condition.ConditionVal))
                {
                    conditionLabels[i].color = Color.green;
                }
                else
                {
                    conditionLabels[i].color = Color.red;
                    canBuy = false;
                }
            }
            else
            {
                conditionLabels[i].gameObject.SetActive(false);
            }
        }

        buyUIBtn.isEnabled = canBuy;
        if (canBuy)
        {
            buyBtnLabel.color = Color.white;
        }
        else
        {
            buyBtnLabel.color = Color.gray;
        }

        // The reminder is cleared first and shown again only when every condition is met.
        NGUITools.SetActive(buyBtnRemind, false);
        if (canBuy)
        {
            NGUITools.SetActive(buyBtnRemind, true);
        }
    }

    string GetUnLockConditionString(eUnlockConditionType conditionID, int conditionValue)
    {
        string conditionString = string.Empty;
        // A condition type not handled below yields an empty string.
        switch (conditionID)
        {
            case eUnlockConditionType.UCT_PLAYER_LEVEL:
                App.playSound(AudioBox.instance.Error01Sound);
                conditionString = string.Format(GlobalString.Text_LevelNeedsToBe, conditionValue);
                break;
            case eUnlockConditionType.UCT_GAME_COIN:
                conditionString = string.Format(GlobalString.Text_ConsumeCoin, GlobalString.GameCoin, conditionValue);
                break;
            case eUnlockConditionType.UCT_PIRVATE_COIN:
                conditionString = string.Format(GlobalString.Text_ConsumeCoin, GlobalString.PirateCoin, conditionValue);
                break;
            case eUnlockConditionType.UCT_CONSUME_ITEM:
                ItemData itemData = DataStore.GetItemData(conditionValue);
                conditionString = string.Format(GlobalString.Text_ConsumeItem, itemData.Name);
                break;
            case eUnlockConditionType.UCT_CLEAR_STAGE:
                QuestStageData questStageData = DataStore.GetQuestStageData(conditionValue);
                conditionString = string.Format(GlobalString.Text_ClearStage, questStageData.Name);
                break;
        }
        return conditionString;
    }

    /// <summary>
    /// Static, and shared with OnBuyBtnClicked. An item condition passes as soon as any stack with
    /// that ID exists, whatever its count; unhandled types fail.
    /// </summary>
    public static bool CheckUnLockCondition(eUnlockConditionType conditionID, int conditionValue)
    {
        bool canBuy = false;
        switch (conditionID)
        {
            case eUnlockConditionType.UCT_PLAYER_LEVEL:
                if (DataStore.player.Level >= conditionValue)
                {
                    canBuy = true;
                }
                break;
            case eUnlockConditionType.UCT_GAME_COIN:
                if (DataStore.player.GameCoin >= conditionValue)
                {
                    canBuy = true;
                }
                break;
            case eUnlockConditionType.UCT_PIRVATE_COIN:
                if (DataStore.player.PirateCoin >= conditionValue)
                {
                    canBuy = true;
                }
                break;
            case eUnlockConditionType.UCT_CONSUME_ITEM:
                foreach (KeyValuePair<int, ItemInfo> item in DataStore.player.Items)
                {
                    ItemInfo tempItem = item.Value;
                    if (tempItem.ID == conditionValue)
                    {
                        canBuy = true;
                        break;
                    }
                }
                break;
            case eUnlockConditionType.UCT_CLEAR_STAGE:
                canBuy = DataStore.player.HadClearedStage(conditionValue);
                break;
        }
        return canBuy;
    }

    void OnShipClicked(ShipData data)
    {
        ShipDetailPage shipDetail = ShipDetailPage.CreateShowData();
        ShipInfo shipInfo = DataStore.player.GetShip(data.ID);
        if (shipInfo != null)
        {
            // An unowned ship's details are shown at level 1.
            shipDetail.ShowDetail(data, shipInfo.Level);
        }
        else
        {
            shipDetail.ShowDetail(data, 1);
        }
    }

    //OnButtonClicked
    public void OnBoardBtnClicked(GameObject obj)
    {
        App.playSound(AudioBox.instance.Put01Sound);
        PlayerInfo info = DataStore.player;
        ShipData data = myShipRoot.GetCurrentShipData();
        // Only owned ships can be boarded; the button does nothing for any other ship.
        if (!info.HasShip(data.ID))
            return;

        oldTotalFightingPoint = info.TotalFightingPoint;
        ServerProxy.takeShip(data.ID, result =>
        {
            if (result == Result.SUCCESS)
            {
                borarBtnLabel.text = GlobalString.TextUnBoard;
                boardUIBtn.isEnabled = false;
                //show newbie
                if (NewbieView.Instance.Presenter.Chapter == 18)
                {
                    NewbieView.RenewChapterStep();
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, true);
                }

                int newPower = info.TotalFightingPoint;
                BattlePowerValueUI.ShowMsg(newPower - oldTotalFightingPoint);
            }
            else
            {
                Debug.Log("Error = " + result);
            }
        });
    }

    void ShowStorePage()
    {
        // Hides this screen before the store opens on its store tab.
        this.gameObject.SetActive(false);

        StoreView.Create(false);

        StoreView.Instance.DoStoreTab();
    }

    public void OnUpdateBtnClicked(GameObject obj)
    {
        // The obj argument is not read, which lets OnUpdateEffectEnd call this with null for
        // auto-repeat.
        if (this.totalShipItemNum <= 0)
        {
            //check if have ship repair item
            //show ok cancel msgbox to navigate to store
            App.playSound(AudioBox.instance.Error01Sound);
            SimpleMsgBox.ShowMsg(GlobalString.Msg_NotEnoughItems, ShowStorePage);
            return;
        }

        PlayerInfo player = DataStore.player;
        ShipData data = myShipRoot.GetCurrentShipData();
        ShipInfo myShip = player.GetShip(data.ID);
        if (myShip != null)
        {
            // Level 10 is the cap checked here; an unowned ship falls through the outer check and
            // nothing happens.
            if (myShip.Level == 10)
            {
                App.playSound(AudioBox.instance.Error01Sound);
                SimpleMsgBox.ShowMsg((object)GlobalString.Text_MaxLevel);
                return;
            }
            // The button stays disabled until the effect ends or the request fails; only an
            // unhandled failure goes through OnUpdateEffectEnd.
            if (updateUIBtn != null)
            {
                updateUIBtn.isEnabled = false;
            }
            App.playSound(AudioBox.instance.Magic01Sound);
            oldTotalFightingPoint = player.TotalFightingPoint;
            ServerProxy.refitShip(data.ID, (result, updateResult) =>
            {
                if (result == Result.SUCCESS)
                {
                    myShipRoot.PlayCurrentShipStrengthenSuccess();

                    //Show Fx Effect by Result
                    GameObject successEffectObj = null;

                    // Each result grade pairs a panel effect with a full-screen effect; only the
                    // panel effect is tracked for the end of the animation.
                    switch (updateResult)
                    {
                        case eSHIP_UPDATE_RESULT.SUCCESS:
                            successEffectObj = EffectManager.CreateEffect(this.updateSuccessEffectPrefab, myShipInfo,false);
                            EffectManager.CreateEffect(this.fxSuccess01EffectPrefab, this.gameObject);
                            break;

                        case eSHIP_UPDATE_RESULT.BIG_SUCCESS:
                            successEffectObj = EffectManager.CreateEffect(this.updateSuccessEffect2Prefab, myShipInfo, false);
                            EffectManager.CreateEffect(this.fxSuccess02EffectPrefab, this.gameObject);
                            break;

                        case eSHIP_UPDATE_RESULT.SUPER_SUCCESS:
                            successEffectObj = EffectManager.CreateEffect(this.updateSuccessEffect3Prefab, myShipInfo, false);
                            EffectManager.CreateEffect(this.fxSuccess03EffectPrefab, this.gameObject);
                            break;
                    }

                    if (successEffectObj != null)
                    {
                        // Subscribing here makes the end of the effect animation call
                        // OnUpdateEffectEnd, which re-enables the button and may start the next
                        // upgrade.
                        myAnimFinishDestory = successEffectObj.GetComponent<AnimFinishDestory>();
                        myAnimFinishDestory.OnEffectKilled += OnUpdateEffectEnd;
                    }

                    int newPower = DataStore.player.TotalFightingPoint;
                    BattlePowerValueUI.ShowMsg(newPower - oldTotalFightingPoint);

                    // Recomputed from myShip after the upgrade, so the reminder matches the new
                    // level.
                    checkUpdateRemind(myShip);
                }
                else if (result != Result.ERR_HANDLED)
                {
                    // Treated as the end of the effect: the button is re-enabled and, with the
                    // toggle on, the next attempt starts.
                    OnUpdateEffectEnd();
                }
                else if (updateUIBtn != null)
                {
                    updateUIBtn.isEnabled = true;
                }
            });
        }
    }

    /// <summary>
    /// Detaches from the stored effect component, then re-enables the button. While fixToggle is on
    /// it calls OnUpdateBtnClicked again, whose item and level checks end the chain.
    /// </summary>
    void OnUpdateEffectEnd()
    {
        if (myAnimFinishDestory != null) {
            myAnimFinishDestory.OnEffectKilled -= OnUpdateEffectEnd;
        }
        if (updateUIBtn != null)
        {
            updateUIBtn.isEnabled = true;
        }

        if (fixToggle.value) {
            OnUpdateBtnClicked(null);
        }
    }

    public void OnBuyBtnClicked()
    {
        App.playSound(AudioBox.instance.Buy01Sound);
        PlayerInfo player = DataStore.player;
        ShipData data = myShipRoot.GetCurrentShipData();
        
        // Every condition is checked first, so one unmet condition returns before anything is
        // deducted.
        foreach(ShipUnlockCondition condition in data.unlockConditions)
        {
            if (!CheckUnLockCondition(condition.ConditionID, condition.ConditionVal))
                return;
        }
        // The local deductions happen before the purchase request is sent.
        foreach (ShipUnlockCondition condition in data.unlockConditions)
        {
            ConsumeSomethingToBuyShip(condition.ConditionID, condition.ConditionVal);
        }
        

        ServerProxy.buyShip(data.ID, (result, resultValue) =>
        {
            if (result == Result.SUCCESS)
            {
                App.playSound(AudioBox.instance.Buy02Sound);
                // Without a returned ShipInfo the panel is not switched to the owned view.
                if (resultValue != null)
                {
                    ShowMyShipInfo(resultValue);
                }

                EffectManager.CreateEffect(this.buyShipSuccessEffectPrefab, myShipRoot.gameObject);
                EffectManager.CreateEffect(this.fxBuyBoat01EffectPrefab, this.gameObject);

                //show newbie
                if (NewbieView.Instance.Presenter.Chapter == 12)
                {
                    NewbieView.RenewChapterStep();
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.ShipSystemUI, _newbieObject, false, true);
                }
            }
            else if (result != Result.ERR_HANDLED)
            {
                //show error msg
                CentralMsg.ShowMsg(GlobalString.Text_BuyFailed);
            }
        });
    }

    /// <summary>
    /// Only coin and item conditions cost something: the coin amount is cast to uint, an item
    /// condition removes one unit of that item ID, and level or stage conditions take nothing.
    /// </summary>
    void ConsumeSomethingToBuyShip(eUnlockConditionType conditionID, int conditionValue)
    {
        PlayerInfo playerInfo = DataStore.player;
        switch (conditionID)
        {
            case eUnlockConditionType.UCT_GAME_COIN:
                playerInfo.MinusGameCoin((uint)conditionValue);
                break;

            case eUnlockConditionType.UCT_PIRVATE_COIN:
                playerInfo.MinusPirateCoin((uint)conditionValue);
                break;

            case eUnlockConditionType.UCT_CONSUME_ITEM:
                playerInfo.DelItemByID(conditionValue, 1);
                break;
        }
    }

    void checkUpdateRemind(ShipInfo shipInfo)
    {
        // Hidden first, then shown only if the ship can be upgraded.
        NGUITools.SetActive(updateRemind, false);
        if (RemindManager.instance.CheckBoatCanUpgrade(shipInfo, true))
        {
            NGUITools.SetActive(updateRemind, true);
        }
    }
}
