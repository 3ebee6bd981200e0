using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily missions and achievements opened from Home. A row of questdata starting a chain
/// (Initial) shows the first of its chain not yet claimed, once the player reaches its LV. The
/// player's progress is in PlayerInfo.MissionReward (missions) and ProgressReward (achievements),
/// keyed by row ID: a row is done when its Count reaches Value, and claiming it sets Got. Rows
/// ready to claim come first, claimed ones last.
/// </summary>
public class EverydayMissionView : MonoBehaviour
{
	public enum MissionState
	{
		Done,
		Doing,
		Got
	}

	public UIGrid MissionGrid;
	public UIScrollView MissionScrollView;
	/// <summary>
	/// Row template, with the children NameLbl, ProgressLbl, RewardLbl, GetBtn and DoneLbl.
	/// </summary>
	public GameObject MissionItem;

	private IView view;

	public static void create()
	{
		GameObject root = GameObject.Find("UI Root");
		GameObject prefab = Resources.Load("UI/Home/EverydayMissionView") as GameObject;
		if (root == null || prefab == null)
		{
			Util.LogError("could not load EverydayMissionView prefab");
			return;
		}
		NGUITools.AddChild(root, prefab);
	}

	void Awake()
	{
		view = new View(gameObject, GlobalString.Text_EverydayMission);
		view.OnShow += Refresh;
		view.OnBack += OnBack;
		MissionItem.SetActive(false);
	}

	void Start()
	{
		UpdateManager.instance.UpdateEverydayMission(Refresh);
	}

	void OnBack()
	{
		view.ShowSmallBtn(true);
		view.Close();
	}

	void Refresh()
	{
		if (this == null)
		{
			return;
		}
		foreach (Transform row in MissionGrid.transform)
		{
			if (row.gameObject != MissionItem)
			{
				Destroy(row.gameObject);
			}
		}
		List<EverydayMissionData> missions = GetShownMissions();
		missions.Sort((a, b) => GetState(a).CompareTo(GetState(b)));
		for (int i = 0; i < missions.Count; i++)
		{
			GameObject row = NGUITools.AddChild(MissionGrid.gameObject, MissionItem);
			row.name = i.ToString();
			row.SetActive(true);
			SetRow(row, missions[i]);
		}
		MissionGrid.repositionNow = true;
		MissionScrollView.ResetPosition();
	}

	void SetRow(GameObject row, EverydayMissionData mission)
	{
		MissionState state = GetState(mission);
		bool got;
		int count = Math.Min(GetCount(mission, out got), mission.Value);
		row.transform.Find("NameLbl").GetComponent<UILabel>().text = string.Format(GlobalString.getString("Mission_Function" + mission.Function), mission.Value);
		row.transform.Find("ProgressLbl").GetComponent<UILabel>().text = count + "/" + mission.Value;
		string reward = GlobalString.Text_Exp + " " + mission.RewardEXP;
		ItemData item = DataStore.GetItemData(mission.RewardID);
		if (item != null && mission.Amount > 0)
		{
			reward += "  " + item.Name + " x" + mission.Amount;
		}
		row.transform.Find("RewardLbl").GetComponent<UILabel>().text = reward;
		GameObject getBtn = row.transform.Find("GetBtn").gameObject;
		getBtn.SetActive(state == MissionState.Done);
		UIEventListener.Get(getBtn).onClick = (go) => OnGetClick(mission);
		UILabel doneLbl = row.transform.Find("DoneLbl").GetComponent<UILabel>();
		doneLbl.gameObject.SetActive(state == MissionState.Got);
		doneLbl.text = GlobalString.Text_Done;
	}

	void OnGetClick(EverydayMissionData mission)
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		Action<Result> onClaimed = (result) =>
		{
			if (result == Result.OK)
			{
				Refresh();
			}
			else
			{
				SimpleMsgBox.ShowMsg(result);
			}
		};
		if (mission.Type == (int)EverydayMissionType.Achievement)
		{
			ServerProxy.getAchievementReward(mission.ID, onClaimed);
		}
		else
		{
			ServerProxy.getEverydayMissionReward(mission.ID, onClaimed);
		}
	}

	/// <summary>
	/// The player's progress on a row and whether its reward was claimed.
	/// </summary>
	private static int GetCount(EverydayMissionData mission, out bool got)
	{
		got = false;
		if (mission.Type == (int)EverydayMissionType.Achievement)
		{
			ProgressRewardUnit progress;
			if (!DataStore.player.ProgressReward.TryGetValue(mission.ID, out progress))
			{
				return 0;
			}
			got = progress.Got;
			return progress.Count;
		}
		MissionRewrdUnit unit;
		if (!DataStore.player.MissionReward.TryGetValue(mission.ID, out unit))
		{
			return 0;
		}
		got = unit.Got;
		return unit.Count;
	}

	public static MissionState GetState(EverydayMissionData mission)
	{
		bool got;
		int count = GetCount(mission, out got);
		if (got)
		{
			return MissionState.Got;
		}
		return count >= mission.Value ? MissionState.Done : MissionState.Doing;
	}

	/// <summary>
	/// For each chain the player's level reaches, its first row not yet claimed (or its last).
	/// </summary>
	public static List<EverydayMissionData> GetShownMissions()
	{
		var shown = new List<EverydayMissionData>();
		foreach (EverydayMissionData first in DataStore.everydayMissionData.Values)
		{
			if (!first.Initial || first.LV > DataStore.player.Level)
			{
				continue;
			}
			EverydayMissionData mission = first;
			EverydayMissionData next;
			while (GetState(mission) == MissionState.Got && DataStore.everydayMissionData.TryGetValue(mission.Next, out next))
			{
				mission = next;
			}
			shown.Add(mission);
		}
		return shown;
	}
}
