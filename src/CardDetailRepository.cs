/*
 * Supplies the card-detail presenter with data from the local player's team in DataStore and sends
 * team edits through ServerProxy. Team entries hold card serials, with 0 for an empty slot, and
 * are resolved through DataStore.player. This implementation reports non-PvP and returns no player
 * name.
 */
using System.Collections.Generic;
using System;

public class CardDetailRepository : ICardDetailRepository {
    public CardDetailRepository() {
    }

    /// <summary>
    /// Returns one entry per slot, null for each 0 entry, so list indexes match the presenter's
    /// slot indexes.
    /// </summary>
    public List<CardInfo> GetHintAllCardInfo() {
        List<CardInfo> list = new List<CardInfo>();

        for (int i = 0; i < DataStore.player.Team.Length; i++) {
            if (DataStore.player.Team[i] == 0) {
                list.Add(null);
            }
            else {
                CardInfo info = DataStore.player.GetRealCardInfo(DataStore.player.Team[i]);
                list.Add(info);
            }
        }

        return list;
    }

    public int[] GetTeam() {
        return DataStore.player.Team;
    }

    /// <summary>
    /// Candidates for slot posIdx are all owned cards except common materials, cards whose data Job
    /// is 9 and cards that CheckAddList rejects, sorted by SortCardBest.
    /// </summary>
    public List<CardInfo> SetCardListData(int posIdx) {
        List<CardInfo> list = new List<CardInfo>();

        if (DataStore.player.Team == null) {
            return list;
        }

        foreach (KeyValuePair<int, CardInfo> item in DataStore.player.Cards) {
            CardInfo lData = item.Value.clone();
            if (lData == null) {
                continue;
            }

            if (lData.IsCommonMaterial || (lData.data != null && lData.data.Job == 9) || !this.CheckAddList(posIdx, lData.clone())) {
                continue;
            }

            list.Add(lData.clone());
        }

        list.Sort(CardDataController.SortCardBest);
        return list;
    }

    /// <summary>
    /// Scans the other slots in order and stops at the first one that decides. A slot with the same
    /// serial accepts the card; a slot whose card shares its RankDownIdx rejects it. For example,
    /// with posIdx 0 and info sharing slot 1's RankDownIdx, it is rejected unless it is slot 1's
    /// own card. With no match the card is accepted.
    /// </summary>
    private bool CheckAddList(int posIdx, CardInfo info) {
        if (DataStore.player.Team == null) {
            return false;
        }

        for (int i = 0; i < DataStore.player.Team.Length; i++) {
            if (i == posIdx) {
                continue;
            }

            var cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            if (cardInfo == null) {
                continue;
            }

            if (cardInfo.Serial == info.Serial) {
                return true;
            }

            if (cardInfo.data.RankDownIdx == info.data.RankDownIdx) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The old serial is read before the request so both cards can be updated afterwards. Team
    /// state changes and act runs only when the result is SUCCESS, so a failure leaves the team and
    /// the presenter's view as they were.
    /// </summary>
    public void Send_ChangeTeam(int pos, int serial, Action act) {
        int oldSerial = DataStore.player.Team[pos];
        ServerProxy.editTeam(pos, serial, (result) => {
            if (result == Result.SUCCESS) {
                PlayerInfo player = DataStore.player;
                player.Team[pos] = serial;

                player.ModifyCardFriendshipEquipValue(oldSerial);
                player.ModifyCardFriendshipEquipValue(serial);

                // Updates the removed card first, then every team serial, including the new one.
                player.ModifyTeamFormat(oldSerial);
                foreach (int t in player.Team) {
                    player.ModifyTeamFormat(t);
                }

                if (act != null) {
                    act();
                }
            }
        });
    }

    public List<CardInfo> GetCardsInfo() {
        List<CardInfo> list = new List<CardInfo>();
        for (int i = 0; i < DataStore.player.Team.Length; i++) {
            CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
            list.Add(info);
        }
        return list;
    }

    public CardInfo GetCardInfo(int index) {
        if (DataStore.player.Team == null) {
            return null;
        }
        else {
            return DataStore.player.GetCardInfo(DataStore.player.Team[index]);
        }
    }

    /// <summary>
    /// Returns an array aligned with the Equipment positions, or null for a null card or Equipment.
    /// The presenter treats null entries as empty.
    /// </summary>
    public ItemInfo[] GetEquipsInfo(CardInfo card) {
        if (card == null || card.Equipment == null) {
            return null;
        }

        ItemInfo[] ary = new ItemInfo[card.Equipment.Length];
        for (int i = 0; i < ary.Length; i++) {
            ary[i] = card.GetEquipItem(i);
        }

        return ary;
    }

    /// <summary>
    /// Returns 0 for a null team or a missing card, which the presenter shows as an empty label.
    /// </summary>
    public int GetSingleBattlePower(int index) {
        if (DataStore.player.Team == null) {
            return 0;
        }

        CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[index]);
        if (info == null) {
            return 0;
        }
        return info.FightingPoint;
    }

    public int GetTotalBattlePower() {
        return DataStore.player.TotalFightingPoint;
    }

    public string GetPlayerName() {
        return null;
    }

    public bool isPvpCardInfo() {
        return false;
    }

    public bool CheckFriendshipRemind(CardInfo info, int friendshipIdx) {
        return RemindManager.instance.CheckPartnerGetSingleFriendship(info, friendshipIdx);
    }
}
