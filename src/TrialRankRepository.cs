/*
 * Holds ranking lists per level for today and yesterday. Today's lists come from the reply passed
 * to the constructor. Yesterday's lists are fetched from the server on request and cached once a
 * fetch succeeds. Both getters answer through a callback and pass null when a level has no list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TrialRankRepository : ITrialRankRepository {
	/// <summary>
	/// Filled once in the constructor from keys topTenList1 to topTenList4, which map to LevelA
	/// through LevelD.
	/// </summary>
	Dictionary<TrialRankKind, List<TrialRankData>> dictDatas = new Dictionary<TrialRankKind, List<TrialRankData>>();
	Dictionary<TrialRankKind, List<TrialRankData>> dictLastDatas = new Dictionary<TrialRankKind, List<TrialRankData>>();
	/// <summary>
	/// Read from selfRank in the constructor.
	/// </summary>
	int playerRank;
	bool isGetLastRankData =false;
	public TrialRankRepository(object data)
	{
		object obj;
		var dic = data as Dictionary<string,object>;
		if(dic.TryGetValue("topTenList1",out obj))
		{
			dictDatas.Add(TrialRankKind.LevelA, Util.toList<TrialRankData>(obj as List<object>));
		}
		if(dic.TryGetValue("topTenList2",out obj))
		{
			dictDatas.Add(TrialRankKind.LevelB, Util.toList<TrialRankData>(obj as List<object>));
		}
		if(dic.TryGetValue("topTenList3",out obj))
		{
			dictDatas.Add(TrialRankKind.LevelC, Util.toList<TrialRankData>(obj as List<object>));
		}
		if(dic.TryGetValue("topTenList4",out obj))
		{
			dictDatas.Add(TrialRankKind.LevelD, Util.toList<TrialRankData>(obj as List<object>));
		}
		if(dic.TryGetValue("selfRank",out obj))
		{
			playerRank = Convert.ToInt32(obj);
		}
	}

	public void GetLastDayRankData(TrialRankKind kind,System.Action<IList<TrialRankData>> callback)
	{
		List<TrialRankData> datas =null;
		// After a successful fetch, every later request is answered from the cache at once; a
		// level missing from that reply gives null.
		if(isGetLastRankData)
		{
			dictLastDatas.TryGetValue(kind, out datas);
			if (callback != null)
			{
				callback(datas);
			}
		}
		else
		{
			// Until a fetch succeeds, each call asks the server again. On failure the callback
			// still runs, with null.
			ServerProxy.getRankingListYesterday((result,obj)=>
			                                    {
				if (result == Result.SUCCESS)
				{
					object resultObj;
					var dicData = obj as Dictionary<string, object>;
					if(dicData.TryGetValue("topTenList1",out resultObj))
					{
						dictLastDatas.Add(TrialRankKind.LevelA,Util.toList<TrialRankData>(resultObj as List<object>));
					}
					if(dicData.TryGetValue("topTenList2",out resultObj))
					{
						dictLastDatas.Add(TrialRankKind.LevelB,Util.toList<TrialRankData>(resultObj as List<object>));
					}
					if(dicData.TryGetValue("topTenList3",out resultObj))
					{
						dictLastDatas.Add(TrialRankKind.LevelC,Util.toList<TrialRankData>(resultObj as List<object>));
					}
					if(dicData.TryGetValue("topTenList4",out resultObj))
					{
						dictLastDatas.Add(TrialRankKind.LevelD,Util.toList<TrialRankData>(resultObj as List<object>));
					}
					// Set only on success, so a failed fetch is tried again on the next request.
					isGetLastRankData=true;
					dictLastDatas.TryGetValue(kind, out datas);
				}
				else
				{
					if(result != Result.ERR_HANDLED)
					{
						SimpleMsgBox.ShowMsg(result);
					}
				}
				if (callback != null)
				{
					callback(datas);
				}
			});
		}

	}


	/// <summary>
	/// Answered synchronously from the constructor's data; a missing level passes null.
	/// </summary>
	public void GetRankData(TrialRankKind kind,System.Action<IList<TrialRankData>> callback)
	{
		List<TrialRankData> datas =null;
		if(dictDatas.TryGetValue(kind, out datas))
		{
		}
		if (callback != null)
		{
			callback(datas);
		}
	}
} 
