using System;
using System.Collections.Generic;

/// <summary>
/// Fetches from the server what the badges and tickers show. A list whose flag is set is fetched
/// again (the flag is cleared when the reply comes); otherwise the callback gets what was fetched
/// last. Calls that change a list's server side set its flag. Members are grouped by the screens
/// that ask.
/// </summary>
public class UpdateManager : Singleton<UpdateManager>
{
    #region shell: main screen and home

    public bool isUpdateMailInfo = true;
    public bool isUpdateRecommendSaleList = true;
    public bool isUpdateEverydayMission = true;

    private List<MailInfo> mailList = new List<MailInfo>();

    public void UpdateMailInfo(Action<List<MailInfo>> callback)
    {
        if (!isUpdateMailInfo) {
            callback.trigger(mailList);
            return;
        }
        ServerProxy.mailbox((result, mails) => {
            if (result == Result.OK) {
                isUpdateMailInfo = false;
                mailList = mails ?? new List<MailInfo>();
            }
            callback.trigger(mailList);
        });
    }

    /// <summary>
    /// The offers on sale come as a "list" of {Type, Data}, each parsed as after a stage.
    /// </summary>
    public void UpdateRecommendSale(Action callback)
    {
        if (!isUpdateRecommendSaleList) {
            callback.trigger();
            return;
        }
        ServerProxy.getRecommendSale((result, data) => {
            object list;
            if (result == Result.OK && (data as Dictionary<string, object>).TryGetValue("list", out list)) {
                isUpdateRecommendSaleList = false;
                DataStore.player.RecommendSaleList.Clear();
                foreach (object sale in (List<object>)list) {
                    PlayDataMgr.Instance.AnalysisRecommendSaleData(sale);
                }
            }
            callback.trigger();
        });
    }

    /// <summary>
    /// The player's PvP reports come as "reportList", oldest first.
    /// </summary>
    public void UpdatePvpReportList(Action callback)
    {
        ServerProxy.getPVPReportList((result, data) => {
            object reports;
            if (result == Result.OK && (data as Dictionary<string, object>).TryGetValue("reportList", out reports)) {
                DataStore.player.PvpReportInfoList = Util.toList<PvpReportInfoData>((List<object>)reports);
            }
            callback.trigger();
        });
    }

    /// <summary>
    /// Reloads the found-island reminders and drops the stages no longer open.
    /// </summary>
    public void UpdateExploreRemind()
    {
        PlayerInfo player = DataStore.player;
        player.loadExploreRemind();
        int count = player.RemindExplore.RemoveAll(stageId => {
            long foundTime;
            return !player.Explore.Stage.TryGetValue(stageId, out foundTime) || !player.CheckExploreStageOpen(foundTime);
        });
        if (count > 0) {
            player.saveExploreRemind();
        }
    }

    /// <summary>
    /// The mission progress comes back in the player's data (MissionReward, ProgressReward).
    /// </summary>
    public void UpdateEverydayMission(Action callback)
    {
        if (!isUpdateEverydayMission) {
            callback.trigger();
            return;
        }
        ServerProxy.getEverydayMission(result => {
            if (result == Result.OK) {
                isUpdateEverydayMission = false;
            }
            callback.trigger();
        });
    }

    /// <summary>
    /// The ticker's content: the official messages ("official": {message, gap}) replace the
    /// current ones and the players' feats ("marquee") replace the queue.
    /// </summary>
    public void UpdateMarqueeList(MarqueeOfficialInfo announcementInfo, Queue<MarqueeInfo> queue, Action callback)
    {
        ServerProxy.getMarquee((result, data) => {
            var json = data as Dictionary<string, object>;
            object value;
            if (result == Result.OK) {
                if (json.TryGetValue("official", out value)) {
                    Util.toObject(announcementInfo, value as Dictionary<string, object>);
                }
                if (json.TryGetValue("marquee", out value)) {
                    queue.Clear();
                    foreach (MarqueeInfo info in Util.toObjectArray<List<MarqueeInfo>>((List<object>)value)) {
                        queue.Enqueue(info);
                    }
                }
            }
            callback.trigger();
        });
    }

    #endregion
}
