/*
 * Drives the equipment level-up screen for the one item whose serial is given at construction.
 * Each request re-reads the item from the player store and validates it through CheckCanLvUp. It
 * then asks the repository to do the upgrade. The repository's callback records the change in
 * battle power, stops any effect still playing and starts a new level-up effect on the view. The
 * view reports each level step and the end of the effect back through DoEffectPerLvUpAct and
 * DoEffectEndAct, which redraw the item.
 */
using System;
using UnityEngine;

public class EquipLvUpPresenter
{
    IPropsRepository repository;
	IEquipLvUp view;
    /// <summary>
    /// Change in holder battle power across the latest completed level-up; stays 0 until a
    /// repository callback has run, and is the value DoBattlePowerAct displays.
    /// </summary>
    int changeBattlePowerValue;
    /// <summary>
    /// Convenience constructor that supplies a new PropsRepository as the repository.
    /// </summary>
    public EquipLvUpPresenter(IEquipLvUp view, int serial) : this(view, new PropsRepository(), serial)
	{
	}
    /// <summary>
    /// Serial of the upgraded item; every lookup here re-reads the item by this serial instead of
    /// caching it.
    /// </summary>
    int mSerial = -1;
	public EquipLvUpPresenter(IEquipLvUp view, IPropsRepository repository, int serial)
	{
		this.view = view;
		this.repository = repository;
        mSerial = serial;
    }

    public void OnShow()
    {
        SetData();
    }
    public void SetData()
    {
        ItemInfo itemInfo = DataStore.player.GetItemInfo(mSerial);
        // A missing item leaves the view as it was.
        if (itemInfo == null)
            return;
        view.SetData(itemInfo);

    }

    public void DoHint()
    {
        ItemHintView.CreateShowData(mSerial);
    }

    public void DoLvUp()
    {
        ItemInfo info = DataStore.player.GetItemInfo(mSerial);
        int cost = DataStore.GetEquipLvUpCost(info.SubData.Level, info.equipmentData.BaseRank);
        // isFirst is true here, so a coin shortage yields code 4 and the dialog offering a jump to
        // the exchange page, not the plain message.
        bool isCan = ShowMsgCanLvUp(info, cost, true);
        if (!isCan)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        App.playSound(AudioBox.instance.Magic01Sound);
        view.SetNewbieLockBtn();
        ushort befLv = info.SubData.Level;
        // Captured before the request so the callback can subtract it from the power recomputed on
        // the freshly read item.
        int oldVal = CardDataController.GetEquipmentHoderBattlePower(info);
        repository.SetEquipmentLvUp(mSerial, false, (cost2, step) =>
        {
            changeBattlePowerValue = CardDataController.GetEquipmentHoderBattlePower(DataStore.player.GetItemInfo(mSerial));
            changeBattlePowerValue -= oldVal;
            // An effect still playing is stopped and the view redrawn first, so the new effect
            // starts from current data.
            if(view.GetIsPlayingEffect())
            {
                DoSkipLvUp();
            }
            view.StartEquipmentLvUpEffect(GetParamArrayData(befLv, info.SubData.RankValue ,step));
        });
    }

    /// <summary>
    /// Sums the levels gained per step: for befLv 10 and step {1, 2}, AddLv is 3 and AfLv is 13. A
    /// null or empty array yields a default parameter object with BefLv left unset.
    /// </summary>
    EffectLvUpParam GetParamArrayData(ushort befLv, byte rankValue, ushort[] step)
    {
        if (step == null || step.Length == 0)
            return new EffectLvUpParam();

        EffectLvUpParam returnValue;
        returnValue = new EffectLvUpParam ();

        returnValue.BefLv = befLv;

        for (int i = 0; i < step.Length;++i )
        {
            returnValue.AddLv += step[i];
        }
        returnValue.AfLv = (ushort)(befLv + returnValue.AddLv);

        return returnValue;
    }

    public void DoAutoLvUp()
    {
        ItemInfo info = DataStore.player.GetItemInfo(mSerial);
        int cost = DataStore.GetEquipLvUpCost(info.SubData.Level, info.equipmentData.BaseRank);
        bool isCan = ShowMsgCanLvUp(info, cost, true);
        if (!isCan)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        App.playSound(AudioBox.instance.Magic01Sound);
        ushort befLv = info.SubData.Level;
        int oldVal = CardDataController.GetEquipmentHoderBattlePower(info);
        // Same flow as DoLvUp, but passes true for the repository's auto flag and does not call
        // SetNewbieLockBtn.
        repository.SetEquipmentLvUp(mSerial, true, (cost2, step) =>
        {
            changeBattlePowerValue = CardDataController.GetEquipmentHoderBattlePower(DataStore.player.GetItemInfo(mSerial));
            changeBattlePowerValue -= oldVal;
            if (view.GetIsPlayingEffect())
            {
                DoSkipLvUp();
            }
            view.StartEquipmentLvUpEffect(GetParamArrayData(befLv, info.SubData.RankValue, step));
        });
    }

    /// <summary>
    /// Also called from the level-up callbacks when an effect is still running; it stops that
    /// effect and redraws the item at once.
    /// </summary>
    public void DoSkipLvUp()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        view.StopEquipmentLvUpEffect();
        view.SetEffectInvisible();
        SetData();
    }

    public void DoBattlePowerAct()
    {
        BattlePowerValueUI.ShowMsg(changeBattlePowerValue);
    }

    public void DoEffectEndAct()
    {
        // Clears the playing flag that the level-up callbacks check through GetIsPlayingEffect.
        view.SetIsPlayingEffect (false);
        SetData();
        view.SetNewbie();
    }

    public void DoEffectPerLvUpAct(EffectLvUpParam paramData)
    {
        ItemInfo itemInfo = DataStore.player.GetItemInfo(mSerial);
        // Skips the update when the item or its level data is missing.
        if (itemInfo == null || itemInfo.SubData == null)
            return;

        view.SetEffectDetailData(itemInfo, paramData);
        view.SetEffectInvisible();
    }

    /// <summary>
    /// Turns the CheckCanLvUp code into feedback: 1 returns true with no message, 2 to 5 show their
    /// message or dialog and return false, and any other code returns false silently.
    /// </summary>
    public bool ShowMsgCanLvUp(ItemInfo info,int cost, bool isFirst = false)
    {
        switch (CheckCanLvUp(info, cost, isFirst))
        {            
            case 1:
                return true;
            case 2:
                CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit12);
                break;
            case 3:
                CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit1);
                break;
            case 4:
                string middleBtnText = GlobalString.Button_JumpTo;
                // The OK action jumps to the coin exchange activity page.
                SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, new System.Action(GoToExchangeMoney), null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, middleBtnText);
                break;
            case 5:
                CentralMsg.ShowMsg(GlobalString.GameCoinNotEnough);
                break;
        }
        return false;
    }

    private void GoToExchangeMoney()
    {
        MainUI.ChangePage(global::MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }

    /// <summary>
    /// Returns 1 when the upgrade is allowed, otherwise the first failed check in order: 2 for the
    /// player-level cap, 3 for the item limit, 4 or 5 for too few coins depending on isFirst. For
    /// item level 30, player level 30 and LimitLv 50, the result is 2 whatever the coins.
    /// </summary>
    public int CheckCanLvUp(ItemInfo info, int cost, bool isFirst = false)
    {
        //Lv已達玩家上限
        if (info.SubData.Level >= DataStore.player.Level)
        {
            return 2;
        }
        //Lv已達上限
        if (info.SubData.Level >= info.equipmentData.LimitLv)
        {
            return 3;
        }
        //戰功不足
        if (DataStore.player.GameCoin < cost)
        {
            if(isFirst)
                return 4;
            else
                return 5;
        }
        return 1;
    }
}
