/*
 * Drives a crew placement screen for the player's current ship. mPos maps each display slot to a
 * team index, and mTeam maps each team index to a card id, where values above zero mean a crew
 * member. The constructor starts Init as a coroutine, so both arrays and the ship stay unset until
 * the background has loaded; OnShow, DoSetPos, DoSetJob and SendJob need Init to have finished.
 * Each move swaps entries in a local copy and redraws. SendJob pushes that copy to the repository
 * and reloads both arrays on success.
 */
using Holoville.HOTween;
using UnityEngine;
using System.Collections;

/// <summary>
/// 艦船配置presenter
/// </summary>
public class ShipJobPresenter {
    #region data

    /// <summary>
    /// 艦船職業＋なし
    /// </summary>
    private const string JOB_EMPTY_STR = "{0}+{1}%";

    /// <summary>
    /// 艦船職業名稱
    /// </summary>
    private const string JOB_CARD_STR = "[99DD00]{0}[-]";

    /// <summary>
    /// 艦船配置view
    /// </summary>
    private IShipJobUI view;

    /// <summary>
    /// 數據儲存庫
    /// </summary>
    private IShipJobRepository repository;

    /// <summary>
    /// 艦隊狀態的暫存格式
    /// </summary>
    private int[] mTeam;

    /// <summary>
    /// 艦隊位置的暫存格式
    /// </summary>
    private int[] mPos;

    /// <summary>
    /// 艦船資訊
    /// </summary>
    private ShipInfo mShipInfo;

    #endregion
    
    #region coustructor / methods

    /// <summary>
    /// Chains to the second constructor with a default repository.
    /// </summary>
    public ShipJobPresenter(IShipJobUI view) : this(view,new ShipJobRepository()){
    }

    public ShipJobPresenter(IShipJobUI view, IShipJobRepository repository) {
        this.view = view;
        this.repository = repository;
        // Returns before any data is loaded; the first SetData call comes at the end of Init.
        App.startCoroutine(Init());
    }

    public IEnumerator Init() {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("BG_for_UI", (texture) => {
            backgroundLoaded = true;
        });
        // Polls once per frame until the load callback sets the flag.
        while (!backgroundLoaded) {
            yield return null;
        }
        // 讀取並轉換艦隊陣式
        mTeam = repository.GetTeamFormat();

        // 讀取並轉換艦隊位置
        mPos = repository.GetPosFormat();
        // 讀取艦船資訊
        mShipInfo = DataStore.player.GetCurrentShip();

        SetData();
    }

    /// <summary>
    /// 根據現有艦隊狀態顯示艦船配置相關UI
    /// </summary>
    private void SetData() {
        // Each display slot i resolves in two steps. For example, with mPos = {2,0,1}, slot 0
        // shows the crew whose id is stored at mTeam[2].
        for (int i = 0; i < mPos.Length; i++) {
            // 取得此位置的艦隊編號
            int index = mTeam[mPos[i]];
            // 如果編號大於零,項目設置有艦員
            if (index > 0) {
                // 讀取艦員資訊
                CardInfo info = DataStore.player.GetCardInfo(index);
                // A positive id with no card renders blank, without the position bonus text an
                // empty slot gets.
                if (info == null) {
                    // 配置為空,設置無艦員名稱
                    view.SetFormatData(i, string.Empty, 0, string.Empty, string.Empty, false);
                } else {
                    // 設置艦員配置相關資訊
                    view.SetFormatData(i, info.data.RoleTextureName, info.data.Rank, string.Format("+{0}", info.RankValue),
                        string.Format(JOB_CARD_STR, info.GetShipDataTypeValue()), true);
                }
            }
            else {
                // 配置為空,設置無艦員名稱
                view.SetFormatData(i, string.Empty, 0, string.Empty, GetJobAddPercent(i), false);
            }
            // 設置枋位名稱
            view.SetJobTitleLbl(i, mPos[i]);
            // 設置層級
            view.SetOriginDepth(i);
        }
    }

    /// <summary>
    ///取得配置加成繁體中文字串
    /// </summary>
    private string GetJobAddPercent(int idx) {
        if (mShipInfo == null) {
            return string.Empty;
        }
        // The bounds check uses the display index, and the attribute is then read at the mapped
        // team index.
        if (idx >= mShipInfo.shipData.posAddAttributes.Length) {
            return string.Empty;
        }
        idx = mPos[idx];
        ShipPositionAddAttribute posAttr = mShipInfo.shipData.posAddAttributes[idx];
        // An addType outside the four cases gives an empty label.
        string s = string.Empty;
        switch (posAttr.addType) {
            case eShipAddAttributeType.AABT_HP:
                // Bonus = addValueBase + AdditionValue × (Level − 1). For example, base 5,
                // AdditionValue 2 and level 3 give 9, shown as the stat label followed by "+9%".
                s = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectHP, posAttr.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;
            case eShipAddAttributeType.AABT_STR:
                s = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectStr, posAttr.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;
            case eShipAddAttributeType.AABT_INT:
                s = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectInt, posAttr.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;
            case eShipAddAttributeType.AABT_AGI:
                s = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectSP14, posAttr.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;
        }
        return s;
    }

    /// <summary>
    /// 顯示view時初始化Ui顯示
    /// </summary>
    public void OnShow()
    {
        SetData();
    }

    /// <summary>
    /// 設定艦隊位置
    /// </summary>
    /// <param name="targetPos"> 目標位置 </param>
    /// <param name="currentPos">暫存艦隊位置的Index</param>
    public void DoSetPos(int targetPos, int currentPos) {
        // 記錄位置
        int temp = mPos[targetPos];
        // Only the slot-to-team-index mapping is swapped. mTeam is untouched, so each crew member
        // stays with its team index and keeps its bonus.
        mPos[targetPos] = mPos[currentPos];
        mPos[currentPos] = temp;
        SetData();
    }

    /// <summary>
    /// 設定艦隊配置
    /// </summary>
    /// <param name="targetidx"> 目標艦隊狀態的Index</param>
    /// <param name="currentIdx">暫存艦隊狀態的Index</param>
    public void DoSetJob(int targetidx, int currentIdx) {
        // Both arguments arrive as display slots and are turned into team indices here.
        currentIdx = mPos[currentIdx];
        targetidx = mPos[targetidx];
      
        // Team index 0 must keep a crew member. A swap that would move an empty entry into index 0
        // is refused with a message.
        if ((currentIdx == 0 && mTeam[targetidx] == 0) || (targetidx == 0 && mTeam[currentIdx] == 0)) {
            CentralMsg.ShowMsg(GlobalString.Msg_LeaderJobIsEmpty);
            return;
        }
        // Power is measured before and after the swap so the change can be shown.
        int powerValue = GetTotalBattlePower();
        int temp = 0;
        // A non-positive entry moves as 0, so the swapped-out slot becomes plainly empty.
        if (mTeam[targetidx] > 0) {
            temp = mTeam[targetidx];
        }
        mTeam[targetidx] = mTeam[currentIdx];
        mTeam[currentIdx] = temp;
        int afterPower = GetTotalBattlePower();
        SetData();
        BattlePowerValueUI.ShowMsg(afterPower - powerValue);
    }

    /// <summary>
    /// 取得總戰力
    /// </summary>
    private int GetTotalBattlePower() {
        // With no ship, both readings are 0 and the shown change is 0.
        if (mShipInfo == null) {
            return 0;
        }
        int result = 0;
        for (int i = 0; i < mTeam.Length; i++) {
            if (mTeam[i] <= 0) {
                continue;
            }
            CardInfo crew = DataStore.player.GetCardInfo(mTeam[i]);
            if (crew != null) {
                // The team index i is passed as the position, so the same crew member can score
                // differently at another index.
                result += CardDataController.SimulateFightingPointForShipValues(crew, mShipInfo, i);
            }
        }
        return result;
    }

    /// <summary>
    /// 發送配置調動
    /// </summary>
    public void SendJob () {
        // On failure, the local edits stay in place. On success, the arrays are reloaded from the
        // repository, but the view is not redrawn here.
        repository.Send_ChangeJob(mTeam, mPos, (isSuccess) => {
            // 發送配置成功
            if (isSuccess)
            {
                // 更新暫存艦隊陣式
                mTeam = repository.GetTeamFormat();
                // 更新暫存艦隊位置
                mPos = repository.GetPosFormat();
            }
        });
    }

    #endregion
}
