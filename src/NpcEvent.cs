/*
 * Holds the data for one scripted NPC event, plus the settings for a guide step. NpcEvent has a
 * payload field for every event kind. Setting EventKind creates only the container that kind uses,
 * and only when it is still null. Switching kinds therefore keeps data already entered under
 * another kind. GuideEventData is the payload created for the Guide kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideEventData
{
	public GuideEventDataKind Kind; // 位置方式 : Point:一般;Tag:取得指定物件TAG
	public int Icon;	// 引導圖示
	public int TalkID = 0;			// 訊息ID
	public Vector2 Point = new Vector2(0 , 0);			// 輔助顯示位置
	public MapPlayCommonDefine.eMAP_DIR_DEFINE SlideToDir; 	// 移動視窗方向 , 0:沒有移動 1:上 2:下 3:左 4:右
	public GuideClickKind ClickKind;	// 離開結束 : ExitClick 點擊結束 : Click 時間結束 : Time
	public bool Battle = false; // 是否遊戲中	
}

/// <summary>
/// Npc event.
/// </summary>
public class NpcEvent
{
	//===========================================
	// Public Attributes
	//===========================================
	private NpcEventKind eventKind;
	public int talkID;
	public MoveCamera moveCamera; // 鏡頭移動
	public IList<ExitTrigger> exitTriggers; // 劇情觸發地圖
	public Vector2 getItem; // 取得寶物
	public IList<ReplaceTile> replaceTiles; // 替換地磚
	public IList<int> eventEnemys; // 事件怪物
	public 	GuideEventData guideEvent; // 引導事件
	//===========================================
	//===========================================
	public bool fold; // Inspector面板的UI折疊狀態
	//===========================================
	// Constructor
	//===========================================
	public NpcEvent() {}
	
	/// <summary>
	/// Assigns through the EventKind setter so the matching payload is allocated. The parameterless
	/// constructor leaves every payload null.
	/// </summary>
	public NpcEvent(NpcEventKind kind)
	{
		EventKind = kind;
	}
	
	
	//===========================================
	// Custom Properties
	//===========================================
	public NpcEventKind EventKind
	{
		get
		{
			return eventKind;
		}
		set
		{
			eventKind = value;
		
			// Each case allocates only when its field is null, so assigning the same kind again
			// keeps the existing entries.
			switch (eventKind)
			{
				case NpcEventKind.ExitTrigger:
					if (exitTriggers == null)
					{
						exitTriggers = new List<ExitTrigger>();
					}
				break;

				// Nothing to allocate here, because getItem is a Vector2 value field.
				case NpcEventKind.GetItem:
				break;

				case NpcEventKind.Battle:
					if (eventEnemys == null)
					{
						eventEnemys = new List<int>();
					}
				
					// Pads the list with -1 up to six entries. A list that already has six or more
					// is left as it is. For example, two entries become those two plus four -1
					// values.
					if (eventEnemys.Count < 6)
					{
						for (int i = eventEnemys.Count; i < 6; i++)
						{
							eventEnemys.Add(-1);
						}
					}
				break;

				case NpcEventKind.MoveCamera:
					if (moveCamera == null)
					{
						moveCamera = new MoveCamera();
					}
				break;

				case NpcEventKind.ReplaceTile:
					if (replaceTiles == null)
					{
						replaceTiles = new List<ReplaceTile>();
					}
				break;
				case NpcEventKind.Guide :
				if (guideEvent == null)
				{
					guideEvent = new GuideEventData();
				}
				break;
			}
		}
	}
}
