/*
 * Drives the equipment refine screen, sitting between its view and the player's stored items.
 * preload loads two backgrounds. On the next frame it builds the material list and pushes the
 * target item to the view. GetListData fills mMaterialList and picks a default in mMaterialSerial,
 * which OnSelectMaterial can replace and OnRefine reads. OnRefine checks the material, the coins
 * and the material's rank before SendRefineOK hands both serials to the injected refine action.
 * The special refine takes its own path through RefineSp and a props repository. After a
 * successful refine the list is rebuilt from the player's updated items.
 */
#define ENABLE_LOG
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class EquipRefinePresenter
{
    private IEquipRefine view;
    private int mSerial;
    /// <summary>
    /// -1 means no material is chosen. OnRefine refuses to run while it holds this value.
    /// </summary>
    private int mMaterialSerial = -1;
    private List<ItemInfo> mMaterialList = new List<ItemInfo>();
    /// <summary>
    /// Called with the target serial, the material serial, a success action and a failure action.
    /// SendRefineOK does nothing while it is null.
    /// </summary>
    private Action<int, int, Action, Action> mRefineAct;
    /// <summary>
    /// Set by GetListData when a same-ID copy exists but is held by a team, so OnRefine can explain
    /// why no material is offered.
    /// </summary>
    private bool isTeamHasMaterial;

    public EquipRefinePresenter(IEquipRefine view, int serial, Action<int, int, Action, Action> refineAct)
    {
        this.view = view;
        this.mSerial = serial;
        this.mRefineAct = refineAct;
    }

    public IEnumerator preload()
    {
        var group = new CallbackGroup()
            .add(AssetLoader.loadUiBackground, "UI_bg_items", (Texture2D t) => t)
            .add(AssetLoader.loadUiBackground, "catalog_BG", (Texture2D t) => t)
            ;

        // The wait enumerator is stepped by hand and each of its yields is passed up, so the
        // caller's coroutine does not continue until both backgrounds have loaded.
        var wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }

        App.runAtNextFrame(delegate()
        {
            view.ChangeBackground("UI_bg_items", "catalog_BG");
            // GetListData runs before SetData so the list and the default material are rebuilt
            // before the view is refreshed.
            GetListData();
            ItemInfo item = DataStore.player.GetItemInfo(mSerial);
            view.SetData(item);
        });

    }

    private void GetListData()
    {
        // If the target serial is not found, the list stays empty and mMaterialSerial keeps its
        // previous value.
        mMaterialList.Clear();
        isTeamHasMaterial = false;
        ItemInfo item = DataStore.player.GetItemInfo(mSerial);
        if (item != null)
        {
            int materialID = DataStore.GetEqMaterialData(item.equipmentData.Kind, item.equipmentData.BaseRank);
            foreach (KeyValuePair<int, ItemInfo> pairs in DataStore.player.Items)
            {
                //守備隊里的不能強化
                if (pairs.Value.SubData.Holder > 0)
                {
                    // A held copy with the same ID is only recorded and never offered. The target
                    // itself is excluded by its serial.
                    if (pairs.Value.ID == item.ID && pairs.Key != mSerial)
                    {
                        isTeamHasMaterial = true;
                    }
                    continue;
                }
                //用來強化用的
                if (pairs.Value.ID == materialID)
                {
                    // Any free item with the material ID qualifies, whatever its rank value.
                    mMaterialList.Add(pairs.Value);
                    continue;
                }
                //如果是相同ID的，強化過的低於其等級，可以用來強化
                if (pairs.Value.ID == item.ID && pairs.Key != mSerial)
                {
                    // Example: a target at +3 accepts free copies at +3 or +2, but not at +5.
                    if (pairs.Value.SubData.RankValue <= item.SubData.RankValue)
                    {
                        mMaterialList.Add(pairs.Value);
                    }
                }
            }

            // After sorting with SortEquipmentWorst, the first entry becomes the default material.
            // An empty list leaves -1.
            mMaterialList.Sort(CardDataController.SortEquipmentWorst);
            if (mMaterialList.Count > 0)
            {
                mMaterialSerial = mMaterialList[0].Serial;
            }
            else
            {
                mMaterialSerial = -1;
            }
        }
    }

    public void OnSelectMaterial()
    {
        // The refine UI stays hidden while the picker is open. Either delegate shows it again and
        // refreshes the view from the stored item.
        view.SetUIActive(false);
        MaterialList.CreateShowData(mMaterialList, delegate(int serial)
        {
            mMaterialSerial = serial;
            view.SetUIActive(true);
            ItemInfo item = DataStore.player.GetItemInfo(mSerial);
            view.SetData(item);
        }, delegate()
        {
            // The second delegate clears the choice, so OnRefine then fails until a material is
            // picked again.
            mMaterialSerial = -1;
            view.SetUIActive(true);
            ItemInfo item = DataStore.player.GetItemInfo(mSerial);
            view.SetData(item);
        });
    }

    public void OnRefine()
    {
        // Checks run in this order: a material is chosen, the coins cover the cost, then a refined
        // material needs confirmation.
        if (mMaterialSerial == -1)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            if (isTeamHasMaterial)
            {
                CentralMsg.ShowMsg(GlobalString.Text_EquipRefineMaterialInTeam);
            }
            else
            {
                CentralMsg.ShowMsg(GlobalString.Text_NoMaterial);
            }
            return;
        }

        ItemInfo item = DataStore.player.GetItemInfo(mSerial);

        // The cost depends on the target's base rank and its current rank value.
        int money = DataStore.GetEquipRefineCost(item.equipmentData.BaseRank, item.SubData.RankValue);
        if (DataStore.player.GameCoin < money)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string str = GlobalString.Button_JumpTo;
            // The OK button of this box opens the game coin exchange page.
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, str);
            return;
        }

        ItemInfo item2 = DataStore.player.GetItemInfo(mMaterialSerial);
        // A material whose rank value is above zero sends the request only after the player
        // confirms in the box.
        if (item2.SubData.RankValue > 0)
        {
            SimpleMsgBox.ShowMsg(GlobalString.Text_CheckEquipRefineMaterialMsg, SendRefineOK, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty);
            return;
        }

        SendRefineOK();
    }

    private void SendRefineOK()
    {
        ItemInfo info = DataStore.player.GetItemInfo(mSerial);
        // The button stays disabled until the success animation ends or the failure action runs,
        // which blocks repeated requests.
        view.SetRefineBtnEnable(false);

        // Battle power is read before the request so the gain can be shown. For example, 1200
        // before and 1350 after shows 150.
        int oldBattleVal = CardDataController.GetEquipmentHoderBattlePower(info);

        App.playSound(AudioBox.instance.Magic02Sound);
        if (mRefineAct != null)
        {
            mRefineAct(mSerial, mMaterialSerial, delegate()
            {
                int newBattleVal = CardDataController.GetEquipmentHoderBattlePower(DataStore.player.GetItemInfo(mSerial));

                newBattleVal -= oldBattleVal;

                // The end action runs when the animation finishes. It shows the gain, re-enables
                // the button, resets the material and rebuilds the list before refreshing the
                // view.
                EquipmentCommonAni.CreateShowData(info.equipmentData.BaseRank, ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, GlobalString.EquipmentRefineSuccess, delegate()
                {
                    BattlePowerValueUI.ShowMsg(newBattleVal);
                    view.SetRefineBtnEnable(true);
                    mMaterialSerial = -1;
                    GetListData();
                    view.SetData(info);
                }, EquipmentCommonAni.EffectKind.Refine);

            }
            , delegate()
            {
                view.SetRefineBtnEnable(true);
            }
            );
        }
    }

    public void OnRefineSp()
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        // The third argument comes from the view's check for this serial. RefineSpAct is passed as
        // the confirm callback.
        RefineSp.CreateShowData(mSerial, false, view.CheckRefineSpBtnEnable(mSerial), RefineSpAct, null);
    }

    private void GoToExchangeMoney()
    {
        MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }

    private void RefineSpAct(int serial)
    {

        ItemInfo item = DataStore.player.GetItemInfo(serial);

        // A special refine needs the item to exist, its rank value to have reached RankValueLimit,
        // and a non-zero RankUpNextID.
        if (item == null || item.SubData.RankValue < CardDataController.RankValueLimit(item.equipmentData) || item.equipmentData.RankUpNextID == 0)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        // The coin check uses a fixed rank value of 9 rather than the item's current one.
        if (DataStore.player.GameCoin < DataStore.GetEquipRefineCost(item.equipmentData.BaseRank, 9))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string str = GlobalString.Button_JumpTo;
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, str);
            return;
        }

        if (!DataStore.CheckPropEnough(item.equipmentData.RankUpProp))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterial);
            return;
        }

        App.playSound(AudioBox.instance.Magic01Sound);
        // The ID is captured before the request so the marquee reports the ID the item had before
        // the call.
        int OldID = item.ID;

        IPropsRepository PropsRepository = new PropsRepository();

        int oldBattleVal = CardDataController.GetEquipmentHoderBattlePower(item);

        PropsRepository.SetEquipmentRefineSp(serial, delegate()
        {
            int id = OldID;
            MarqueeView.AddMarqueeMySelf(MarqueeType.EquipRankUp, 0, id);
            ItemInfo info3 = DataStore.player.GetItemInfo(serial);

            // The gain is passed as the before-exit action, so it appears once the effect has
            // finished playing.
            int newBattleVal = CardDataController.GetEquipmentHoderBattlePower(info3);

            newBattleVal -= oldBattleVal;


            // The special refine passes no end action, so the animation stays open. The rank-up
            // screen on top (the refine screen closed before it) closes when the player leaves it,
            // either through the hint button or the OK button.
            EquipmentCommonAni.CreateShowData(info3.equipmentData.BaseRank, ResourceMgr.IconKind.IK_PROP, info3.itemData.Icon, GlobalString.EquipmentGodSuccess, null, EquipmentCommonAni.EffectKind.RefineSp, delegate()
            {
                ViewManager.instance.PopView();
                ItemHintView.CreateShowData(serial);
            }, delegate()
            {
                ViewManager.instance.PopView();
            }, delegate()
            {
                BattlePowerValueUI.ShowMsg(newBattleVal);
            });
        }
        );
    }

    public void OnHint()
    {
        ItemHintView.CreateShowData(mSerial);
    }

    public void ShowPageAni()
    {
        // Passes the current material serial, which is -1 when none is chosen.
        view.SetPageAni(mMaterialSerial);
    }
}
