/*
 * Builds the gift box reward lists from the DataStore tables and the player's claim state, and
 * sends claim requests through ServerProxy. The login list is ordered so it starts at the day the
 * player is on. Up to day 30 it holds the table entries from that day onward, capped at 30. After
 * day 30 only entries keyed above 30 are used, as a repeating cycle rotated to begin at the
 * current day. Claim callbacks run only when the server answers OK.
 */
using System;
using System.Collections.Generic;

public class GiftBoxRepository : IGiftBoxRepository
{
    /// <summary>
    /// get DailyLoginReward List
    /// </summary>
    /// <returns></returns>
    public List<DailyLoginRewardTabData> GetLoginRewardList()
    {
        // The capacity only presizes the list and does not limit what is added.
        var res = new List<DailyLoginRewardTabData>(DataStore.dailyLoginRewardTab.Count);
        var loop = new List<DailyLoginRewardTabData>();

        // With no daily reward record the result is empty, not null.
        if (DataStore.player.DailyReward == null)
        {
            return res;
        }

        int day;
        // When today's reward is already claimed, the current day stays first; otherwise the next
        // day is first, so day 7 unclaimed gives day 8.
        if (DataStore.player.CheckGotLoginReward())
        {
            day = DataStore.player.DailyReward.Day;
        }
        else
        {
            day = DataStore.player.DailyReward.Day + 1;
        }

        if (day <= 30)
        {
            foreach (var list in DataStore.dailyLoginRewardTab)
            {
                // Keys below day are skipped, and the break caps the list at 30 entries.
                if (list.Key >= day)
                {
                    res.Add(list.Value);
                }
                if (res.Count >= 30)
                {
                    break;
                }
            }
        }
        else
        {
            // Maps days past 30 into the 31–60 range: day 45 gives 45, day 60 gives 60, day 61
            // gives 31, and day 75 gives 45.
            if ((day%30)==0)
            {
                day = 60;
            }
            else
            {
                day = 30 + day%30;
            }

            // Keys at or after day come first and earlier keys from 31 are appended after them.
            // For day 45, keys 45 onward precede keys 31–44, each group in the table's enumeration
            // order.
            foreach (var list in DataStore.dailyLoginRewardTab)
            {
                if (list.Key <= 30)
                {
                    continue;
                }

                if (list.Key < day)
                {
                    loop.Add(list.Value);
                }
                else
                {
                    res.Add(list.Value);
                }

            }
            res.AddRange(loop);
        }

        return res;

    }
    /// <summary>
    /// get LevelGift List
    /// </summary>
    /// <returns></returns>
    public List<LevelRewardTabData> GetLevelRewardList()
    {
        var res = new List<LevelRewardTabData>();
        
        foreach (var list in DataStore.levelRewardTab)
        {
            res.Add(list.Value);
        }
        return res;
    }
    /// <summary>
    /// Check Had Got Any Lv Reward
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public bool CheckHadGotLvReward(int lv)
    {
        return DataStore.player.CheckHadGotLevelReward(lv);
    }
    /// <summary>
    /// Check Had Got Today LoginReward
    /// </summary>
    /// <returns></returns>
    public bool CheckHadGotLoginReward()
    {
        // Without a daily reward record this reports not claimed instead of asking the player
        // object.
        if (DataStore.player.DailyReward == null)//ERROR check
        {
            return false;
        }
        return DataStore.player.CheckGotLoginReward();
    }


    public void SendServerGetLoginReward(DailyLoginRewardTabData data, Action act)
    {
        // act runs only when the result is Result.OK; any other result ends the callback without
        // notice.
        ServerProxy.giftboxDailyData(result =>
        {
            if (result != Result.OK)
                return;

            if (act != null)
                act();
        });
    }

    public void SendServerGetLevelReward(LevelRewardTabData data, Action act)
    {
        // The level is sent to the server, and act runs only on Result.OK.
        ServerProxy.giftboxLevelData(data.Level, result =>
        {
            if (result != Result.OK)
                return;

            if (act != null)
                act();
        });
    }

}
