/// <summary>
/// Supplies a recovery dialog with skill-point refill data: hint texts, the refills left today, the
/// amount restored and the store-coin cost. It also sends the reset request. Both the remaining
/// count and the cost build on the VIP-scaled daily limit from GetChargeCountMax. OnSendSuccess
/// fires only when the server reports success.
/// </summary>
public class RecoverSkillPointRepository : IRecoverDialogRepository {
    public event System.Action OnSendSuccess;

    public string GetChargeCountStr() {
        return GlobalString.SkillPointChargeHint;
    }

    public string GetChargeCountOverStr() {
        return GlobalString.OutOfSkillPointChargeCount;
    }

    public int GetChargeCount() {
        // Stored Times counts only if the last use falls on the server's current day of the year;
        // otherwise the full daily limit is available.
        if (DataStore.player.RecoverTimes.SkillPoint.LastUse == Util.longToDateTime(DataStore.serverTime).DayOfYear) {
            return DataStore.player.RecoverTimes.SkillPoint.Times;
        }
        return this.GetChargeCountMax();
    }

    public string GetRecoverValueStr() {
        return GlobalString.RecoverSkillPoint;
    }

    public int GetRecoverValue() {
        return DataStore.GetConstantTabData(81);
    }

    public int GetCost() {
        // Refills already used plus one: with a limit of 5 and 3 left, the index is 3; if the
        // table has no row for it, the highest row prices the refill.
        int quotaIndex = GetChargeCountMax() - GetChargeCount() + 1;
        var data = DataStore.GetRecoverData(quotaIndex);
        if (data == null) {
            data = DataStore.GetRecoverDataMax();
        }
        return data.SkillPoint;
    }

    public void SendOK() {
        ServerProxy.resetSkillPoint(result => {
            if (result == Result.SUCCESS) {
                if (OnSendSuccess != null) {
                    OnSendSuccess();
                }
            }
        });
    }

    public string GetNoCoinMsg() {
        // Shortfall shown to the player: a cost of 50 with 30 store coins gives 20.
        int short_coin = this.GetCost() - (int)DataStore.player.StoreCoin;
        return string.Format(GlobalString.RecoverBuyMsg, GlobalString.Text_SkillPoint, short_coin);
    }

    public string GetNoChargeCountMsg() {
        return string.Format(GlobalString.RecoverBuyVipMsg, GlobalString.Text_SkillPoint);
    }

    public bool HasOpenVip() {
        return DataStore.OpenVIP;
    }

    #region PRIVATE

    private int GetChargeCountMax() {
        int vip_lv = 0;
        if (DataStore.OpenVIP) {
            vip_lv = DataStore.player.VIPLv;
        } else {
            vip_lv = DataStore.GetNoVIPLv;
        }
        return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(83), 11, vip_lv);
    }

    #endregion
}
