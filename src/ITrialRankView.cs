/*
 * Trial ranking view contract: it raises tab, view-member and last-day events, and it receives
 * ranking data for one TrialRankKind at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ITrialRankView
{
	event Action<TrialRankKind> OnTab;
	event Action<string, string, int[]> OnViewMember;

	event Action OnLastDayRanking;

	void SetDatas(TrialRankKind kind, IList<TrialRankData> datas);

	void SetRankBtn(string s);
}
