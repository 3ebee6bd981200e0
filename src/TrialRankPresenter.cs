/*
 * Connects the ranking view to its data source. The constructor subscribes to the view's tab,
 * view-member and last-day events. Each tab switch asks the repository for today's or yesterday's
 * list for that level and hands the result to view.SetDatas. LastDayRanking flips between the two
 * lists, relabels the toggle button and reloads the current tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public interface ITrialRankView
{
	event Action<TrialRankKind> OnTab;
	event Action<string,string, int[]> OnViewMember;
	event Action OnLastDayRanking;
	void SetDatas(TrialRankKind kind, IList<TrialRankData> datas);
	void SetRankBtn(string s);

}
public interface ITrialRankRepository
{
	void GetRankData(TrialRankKind kind, Action<IList<TrialRankData>> callback);
	void GetLastDayRankData(TrialRankKind kind, Action<IList<TrialRankData>> callback);
}

public class TrialRankPresenter
{
	public ITrialRankView view;
	public ITrialRankRepository repository;
	/// <summary>
	/// Starts at the enum default, LevelA, and is kept so LastDayRanking can reload the same tab.
	/// </summary>
	private TrialRankKind rankKind;
	private bool isTodayRank =true;
	public TrialRankPresenter(ITrialRankView view, ITrialRankRepository repository)
	{
		this.view = view;
		this.view.OnTab += SwitchTab;
		this.view.OnViewMember += ViewMember;
		this.view.OnLastDayRanking += LastDayRanking;
		this.repository = repository;
	}
	void SwitchTab(TrialRankKind kind)
	{
		rankKind = kind;
		if(isTodayRank)
		{
			repository.GetRankData(rankKind, (IList<TrialRankData> list) =>
			{
				view.SetDatas(rankKind, list);
			});
		}
		else
		{
			repository.GetLastDayRankData(rankKind, (IList<TrialRankData> list) =>
			{
				view.SetDatas(rankKind, list);
			});
		}

	}
	/// <summary>
	/// Static and uses no presenter state. It requests the player's team from the server and, on
	/// success, opens PvpMemberView with the team cards and card shared data; either list stays
	/// empty when the reply lacks its key. Errors other than ERR_HANDLED show a message box.
	/// </summary>
	public static void ViewMember(string accountID, string playerName, int[] fightPoint)
	{
		ServerProxy.getPVPPlayerTeamInfo(accountID, 
			(Result result, object data)=>{
			if(result == Result.SUCCESS)
			{
				var dic = data as Dictionary<string,object>;
				object obj;
				List<CardInfo> cards = new List<CardInfo>();
				List<CardSharedData> relations = new List<CardSharedData>();                                                                               
				if(dic.TryGetValue("TeamCards", out obj))
				{
					cards = Util.toList<CardInfo>(obj as List<object>);
				}
				if(dic.TryGetValue("CardSharedDatas", out obj))
				{
					relations = Util.toList<CardSharedData>(obj as List<object>);
				}
				PvpMemberView.Create(accountID,playerName,fightPoint, cards, relations);
			}
			else if(result != Result.ERR_HANDLED)
			{
				SimpleMsgBox.ShowMsg(result);
			}
		});
	}
	void LastDayRanking()
	{
		isTodayRank = !isTodayRank;
		if(isTodayRank)
		{
			// The button names the list that is not showing: while today's ranks are shown it
			// offers last day's, and the other way round.
			view.SetRankBtn(GlobalString.Test_LastDayRank);
		}
		else
		{
			view.SetRankBtn(GlobalString.TodayTrialRank);
		}
		SwitchTab (rankKind);
	}
}
