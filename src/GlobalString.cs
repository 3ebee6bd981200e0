/*
 * Serves the game's display text from one shared key-value table, where each string is fetched by
 * a fixed key from a parser object held in a static field. The static constructor fills that field
 * with a MiniJsonParser on which nothing is loaded here, and hooks clear to the logout event of
 * ServerProxy. load reads the localization data for App.language into a second parser and writes
 * it into the shared field inside its completion callback, just before the caller's callback runs.
 * Every property and getString read the field at the moment of the call and cache nothing, so the
 * text always comes from whichever parser is current.
 */
using System;

public class GlobalString
{
	/// <summary>
	/// Shared parser behind every lookup. Each assignment in this class stores a newly constructed
	/// MiniJsonParser, one in the static constructor and one per completed load, so the class
	/// itself never leaves it null. It is typed as IStringParser, and only GetString and clear are
	/// called through it; LoadFile is called on the concrete local parser in load before that
	/// parser is stored here.
	/// </summary>
	private static IStringParser sp;
	
	/// <summary>
	/// Runs once per application domain, before the first use of any static member or the first
	/// instance, so the field is set and the logout hook is in place before any lookup can run.
	/// Reads made before a load completes go to this first parser, and what they return is whatever
	/// MiniJsonParser answers when nothing has been loaded into it; this class does not check that
	/// result.
	/// </summary>
	static GlobalString()
	{
		sp = new MiniJsonParser();
		// The handler is the static method clear, which reads the field when logout fires rather
		// than holding on to the parser that exists now. After load has swapped in a new parser,
		// logout therefore clears the new one. Because the subscription sits in the static
		// constructor, it is added once, not once per load or per instance.
		ServerProxy.onLogout += clear;
	}
	
	/// <summary>
	/// Holds no state, since every member is static; creating an instance only has the effect of
	/// running the static constructor if it has not run yet.
	/// </summary>
	public GlobalString()
	{
		
	}
	
	/// <summary>
	/// Loads the text table for the current language without disturbing the one in use. A new
	/// parser is built and filled on its own, so lookups made while loading still reach the old
	/// parser and never see a half-filled table from this path. The local named sp hides the field
	/// of the same name, which is why the callback must write through GlobalString.sp; inside this
	/// method a plain sp means the local parser.
	/// </summary>
	public static void load(System.Action<bool> callback)
	{
		MiniJsonParser sp = new MiniJsonParser();
		
		// The path is built as "localization/", then App.language, then "/game_text"; for example
		// a language value of "en" gives "localization/en/game_text". How that path is resolved is
		// up to LoadFile. The lambda captures the local parser, so if load is called again before
		// an earlier call completes, each completion installs its own parser, and the one that
		// completes last is left in the field.
		sp.LoadFile("localization/" + App.language + "/game_text", (ok)=>{
			// The swap happens before the caller is notified, so code run from the callback
			// already reads the new text. The ok flag is not tested at this point: the newly built
			// parser is stored in either case, and ok is only handed on to the caller.
			GlobalString.sp = sp;
			
			// The load result reaches the caller through Util.trigger together with the callback
			// that was passed in. Whenever LoadFile completes after load has returned, the return
			// of load says nothing about the new text; callers should wait for the callback before
			// relying on it.
			Util.trigger(callback, ok);
		});
	}
	
	/// <summary>
	/// Lookup by a key given at run time, for entries that have no property here or whose key is
	/// built from parts. It goes through the same field as the properties, so it sees the same
	/// parser and the same text. A null or unknown name is handed straight to GetString; the result
	/// in that case is whatever the parser returns, as nothing here checks the name or the result.
	/// </summary>
	public static string getString(string name)
	{
		return sp.GetString(name);
	}
	
	/// <summary>
	/// Reached through the logout subscription made in the static constructor, and open to direct
	/// calls as well. It calls clear on the current parser object instead of replacing it, so
	/// afterwards every property reads from that same cleared object until a later load stores a
	/// new parser in the field.
	/// </summary>
	public static void clear()
	{
		sp.clear();
	}	

	/// <summary>
	/// All properties from here on share one shape: a getter with no backing field that passes a
	/// fixed string literal to GetString on the current parser. Because nothing is cached, the same
	/// property can return different text before and after load or clear. The literal, not the
	/// property name, decides which entry is read; renaming a property leaves its text unchanged,
	/// while editing the literal points it at another entry.
	/// </summary>
	public static string PressToContinue
	{
		get { return sp.GetString("PressToContinue"); }
	}
	
	public static string Ok
	{
		// Like every property here, Ok and Cancel return whatever GetString gives at the moment of
		// reading, so a dialog that read its button text before a load completed keeps the string
		// it got then; only a fresh read picks up the new table.
		get { return sp.GetString("Ok"); }
	}
	
	public static string Cancel
	{
		get { return sp.GetString("Cancel"); }
	}

	public static string Copy
	{
		get { return sp.GetString("Copy"); }
	}
	
	/// <summary>
	/// The key only names the entry; the getter returns the stored text as it is and adds no
	/// brackets or other characters of its own.
	/// </summary>
	public static string Symbol_SquareBrackets
	{
		get { return sp.GetString("Symbol_SquareBrackets"); }
	}
	
	public static string AskQuitGame
	{
		get { return sp.GetString("AskQuitGame"); }
	}	
		
	/// <summary>
	/// Sunday through Saturday are seven separate properties whose keys equal their names. Nothing
	/// in this class maps a day number to one of them, but since the key equals the day name,
	/// getString(DayOfWeek.Monday.ToString()) builds the key "Monday" and returns the same text as
	/// the Monday property.
	/// </summary>
	public static string Sunday
	{
		get { return sp.GetString("Sunday"); }
	}
	public static string Monday
	{
		get { return sp.GetString("Monday"); }
	}	
	public static string Tuesday
	{
		get { return sp.GetString("Tuesday"); }
	}
	public static string Wednesday
	{
		get { return sp.GetString("Wednesday"); }
	}
	public static string Thursday
	{
		get { return sp.GetString("Thursday"); }
	}
	public static string Friday
	{
		get { return sp.GetString("Friday"); }
	}
	public static string Saturday
	{
		get { return sp.GetString("Saturday"); }
	}
	
	public static string StageDayOfWeek
	{
		get { return sp.GetString("StageDayOfWeek"); }
	}
	
	/// <summary>
	/// Most property names repeat their key exactly, prefixes such as Text_, Msg_, Button_ and
	/// Title_ included, so a property can usually be found in the data by its own name. The
	/// properties whose literal differs from their name are pointed out where they occur below.
	/// </summary>
	public static string Text_HouseLv
	{
		get { return sp.GetString("Text_HouseLv"); }
	}
	
	public static string Text_SPLimit
	{
		get { return sp.GetString("Text_SPLimit"); }
	}
	
	public static string Text_LevelUp
	{
		get { return sp.GetString("Text_LevelUp"); }
	}
	
	
	public static string Text_RankingBoardMsg
	{
		get { return sp.GetString("Text_RankingBoardMsg"); }
	}
	
	public static string Text_RankingBoardQuitMsg
	{
		get { return sp.GetString("Text_RankingBoardQuitMsg"); }
	}
	
	public static string Story
	{
		get { return sp.GetString("Story"); }
	}
	
	public static string Activity
	{
		get { return sp.GetString("Activity"); }
	}
	
	public static string Special
	{
		get { return sp.GetString("Special"); }
	}
	
	public static string QuestList
	{
		get { return sp.GetString("QuestList"); }
	}

	//任務清單
	public static string QuestStageAP
	{
		// Getters return the stored text untouched: no string.Format call, number insertion or
		// trimming happens anywhere in this class. If an entry holds placeholders, filling them in
		// is left to the code that reads the property.
		get { return sp.GetString("QuestStageAP"); }
	}
	
	public static string QuestStageChallengeCount
	{
		get { return sp.GetString("QuestStageChallengeCount"); }
	}
	
	public static string Text_RewardPlrEXP
	{
		get { return sp.GetString("Text_RewardPlrEXP"); }
	}
	
	//包包滿了
	public static string Msg_CardFull
	{
		get { return sp.GetString("Msg_CardFull"); }
	}

	//包包滿了
	public static string Msg_ItemFull
	{
		// Reads its own key, Msg_ItemFull, separate from Msg_CardFull above even though both carry
		// the same comment, so the two messages can be given different text in the data.
		get { return sp.GetString("Msg_ItemFull"); }
	}
	
	//剩餘時間
	public static string Text_QuestTimeRemain
	{
		get { return sp.GetString("Text_QuestTimeRemain"); }
	}
	
	//剩餘天數
	public static string Text_QuestRemainDay
	{
		// The remaining-time text comes as separate entries for days, hours and minutes, plus a
		// general form and a less-than form; this class only returns each piece, so choosing the
		// unit and joining a number to it are not done here.
		get { return sp.GetString("Text_QuestRemainDay"); }
	}
	
	//剩餘小時
	public static string Text_QuestRemainHour
	{
		get { return sp.GetString("Text_QuestRemainHour"); }
	}
	
	//剩餘時間 分
	public static string Text_QuestRemainMin
	{
		get { return sp.GetString("Text_QuestRemainMin"); }
	}
	
	public static string Text_QuestTimeLessThan
	{
		get { return sp.GetString("Text_QuestTimeLessThan"); }
	}
	
	//等級限制
	public static string Text_LevelLimit
	{
		get { return sp.GetString("Text_LevelLimit"); }
	}
	
	//任務清單－關卡詳細資訊
	public static string QuestStageDetail
	{
		get { return sp.GetString("QuestStageDetail"); }
	}
	
	//活動任務提示
	public static string Text_ActivityQuest
	{
		get { return sp.GetString("Text_ActivityQuest"); }
	}
	
	//取得道具
	public static string GetItem
	{
		get { return sp.GetString("GetItem"); }
	}
	
	//與下個地城連結
	public static string ToNextDungeon
	{
		get { return sp.GetString("ToNextDungeon"); }
	}
	
	//與下個地城連結
	public static string DungeonWay
	{
		// Reads DungeonWay, a different key from ToNextDungeon above although both share one
		// comment; each can hold its own text.
		get { return sp.GetString("DungeonWay"); }
	}
	
	
	
	

	//角色背包
	public static string CardList
	{
		get { return sp.GetString("CardList"); }
	}
	
	//設定隊員
	public static string SetTeamMember
	{
		get { return sp.GetString("SetTeamMember"); }
	}
	
	public static string Text_SuccessCombine
	{
		get { return sp.GetString("Text_SuccessCombine"); }
	}
	
	//角色一覽
	public static string CardCombineList
	{
		get { return sp.GetString("CardCombineList"); }
	}
	
	//隊伍中
	public static string AlreadySelectTeamMember
	{
		get { return sp.GetString("AlreadySelectTeamMember"); }
	}
	
	//結果所取得的EXP 強化用
	public static string GetExp
	{
		get { return sp.GetString("GetExp"); }
	}

	//選擇
	public static string Select
	{
		get { return sp.GetString("Select"); }
	}
	
	//LvUp
	public static string LvUp
	{
		get { return sp.GetString("LvUp"); }
	}
	
	//Break
	public static string Break
	{
		get { return sp.GetString("Break"); }
	}
	
	public static string ChangeTeamMember
	{
		get { return sp.GetString("ChangeTeamMember"); }
	}
	
	//選擇隊員
	public static string SelectTeamMember
	{
		get { return sp.GetString("SelectTeamMember"); }
	}
	
	//禮物
	public static string Gift
	{
		get { return sp.GetString("Gift"); }
	}
	
	//隊伍中
	public static string AlreadyInTeam
	{
		// Reads AlreadyInTeam, distinct from the AlreadySelectTeamMember key that shares the same
		// comment further up, so the two labels are stored and can be changed independently.
		get { return sp.GetString("AlreadyInTeam"); }
	}
	
	//好感度
	public static string Text_Friendship
	{
		// The same literal is passed by the Friendship property further down, so both always
		// return identical text. Editing the data entry changes both at once; pointing either
		// property at another key is the only way to make them differ.
		get { return sp.GetString("Text_Friendship"); }
	}
	
	/// <summary>
	/// Key differs from the property name: this reads Text_CharacterLevel3. The three level-limit
	/// properties in this group use keys ending in 3, 1 and 2 in the order they appear, so the
	/// digit in the key does not follow their position; find the data entry by the literal, not by
	/// the name.
	/// </summary>
	public static string CardLvLimit
	{
		get { return sp.GetString("Text_CharacterLevel3"); }
	}
	
	/// <summary>
	/// Reads Text_CharacterLevel1, the first-numbered of the three keys, although this property
	/// sits second in the group.
	/// </summary>
	public static string PlayerLvLimit
	{
		get { return sp.GetString("Text_CharacterLevel1"); }
	}
	
	/// <summary>
	/// Reads Text_CharacterLevel2; of the three Text_CharacterLevel keys, each is read by exactly
	/// one property in this class.
	/// </summary>
	public static string LeadLvLimit
	{
		get { return sp.GetString("Text_CharacterLevel2"); }
	}
	
	//好感度提升可增加持有裝備佔位上限
	public static string Text_TeamMemberFriendshipInfo
	{
		get { return sp.GetString("Text_TeamMemberFriendshipInfo"); }
	}
	//強化取得的好感度
	public static string EquipmentRemind_ListFriendship
	{
		get { return sp.GetString("EquipmentRemind_ListFriendship"); }
	}

	//強化可獲得的好感度
	public static string EquipmentRemind_Friendship
	{
		get { return sp.GetString("EquipmentRemind_Friendship"); }
	}
	//強化能量
	public static string EquipmentRemind_RefineSp
	{
		get { return sp.GetString("EquipmentRemind_RefineSp"); }
	}

	//裝備所提供的強化能量
	public static string EquipmentRemind_Refine
	{
		get { return sp.GetString("EquipmentRemind_Refine"); }
	}
	//達到下級最大值剩餘
	public static string Text_FriendshipPoint_Max
	{
		get { return sp.GetString("Text_FriendshipPoint_Max"); }
	}
	//下級需
	public static string NextLvExp
	{
		get { return sp.GetString("NextLvExp"); }
	}
	
	//加强按鈕
	public static string Button_LevelUp
	{
		// The EquipmentLvUp property further down passes this same literal, so the character and
		// equipment level-up captions come from one entry, and changing that entry's text changes
		// both.
		get { return sp.GetString("Button_LevelUp"); }
	}
	
	//自動選擇材料
	public static string Button_AutoAddCharacter
	{
		get { return sp.GetString("Button_AutoAddCharacter"); }
	}
	
	//強化頁面Title
	public static string Title_LevelUp
	{
		get { return sp.GetString("Title_LevelUp"); }
	}
	
	public static string CardLvUpSuccess
	{
		get { return sp.GetString("CardLvUpSuccess"); }
	}
	
	public static string CardLvUpCheckMsg
	{
		get { return sp.GetString("CardLvUpCheckMsg"); }
	}	
	
	public static string Text_NoMaterialCanBeAdd
	{
		get { return sp.GetString("Text_NoMaterialCanBeAdd"); }
	}	
	
	public static string Text_LvUp_AP_Recover
	{
		get { return sp.GetString("Text_LvUp_AP_Recover"); }
	}
	
	public static string Text_LvUp_EP_Recover
	{
		get { return sp.GetString("Text_LvUp_EP_Recover"); }
	}	
	
	//一次只能強化一隻角色
	public static string Msg_LvLimitWarning
	{
		get { return sp.GetString("Msg_LvLimitWarning"); }
	}	
	
	public static string CardBreakSuccess
	{
		get { return sp.GetString("CardBreakSuccess"); }
	}
	
	//突破頁面Title
	public static string Title_CardRefine
	{
		get { return sp.GetString("Title_CardRefine"); }
	}
	
	//還在隊伍內 無法消耗
	public static string Text_CardRefineMaterialInTeam
	{
		get { return sp.GetString("Text_CardRefineMaterialInTeam"); }
	}
	
	//沒有其他可用的材料
	public static string Text_NoMaterial
	{
		get { return sp.GetString("Text_NoMaterial"); }
	}
	
	//選擇材料後自動開啟確認視窗
	public static string Text_CheckCardRefineMaterialMsg
	{
		get { return sp.GetString("Text_CheckCardRefineMaterialMsg"); }
	}
	
	/// <summary>
	/// Key differs from the name: reads Text_EquipmentChoose. Several properties in this equipment
	/// section pass literals unrelated in spelling to their own names, so searching the data for
	/// these property names will not find their entries.
	/// </summary>
	public static string SelectEquipment
	{
		get { return sp.GetString("Text_EquipmentChoose"); }
	}	
	
	/// <summary>
	/// Reads Text_Wear, not a key named after the property.
	/// </summary>
	public static string PutOnEquipment
	{
		get { return sp.GetString("Text_Wear"); }
	}	
	
	/// <summary>
	/// Reads Button_EquipmentChange: the key carries a Button_ prefix that the property name lacks.
	/// </summary>
	public static string ChangeEquipment
	{
		get { return sp.GetString("Button_EquipmentChange"); }
	}
	
	/// <summary>
	/// Reads Text_Dressed.
	/// </summary>
	public static string EquipmentDressed
	{
		get { return sp.GetString("Text_Dressed"); }
	}	
	
	/// <summary>
	/// Reads Button_LevelUp, the same literal as the Button_LevelUp property above, so both return
	/// one shared entry. Giving equipment its own caption means changing this literal to a new key
	/// and adding that key to the data.
	/// </summary>
	public static string EquipmentLvUp
	{
		get { return sp.GetString("Button_LevelUp"); }
	}		
	
	
	//EquipmentLvUp
	public static string Button_EquipmentAutoLevelup
	{
		get { return sp.GetString("Button_EquipmentAutoLevelup"); }
	}		
	
	//EquipmentLvUp Title
	public static string Title_EquipmentLvUp
	{
		get { return sp.GetString("Title_EquipmentLvUp"); }
	}		
	
	//EquipmentLvUp Success
	public static string Text_SuccessEquipLvUpMsg
	{
		get { return sp.GetString("Text_SuccessEquipLvUpMsg"); }
	}		
	
	//沒有足夠的金額
	public static string Text_NoMoney
	{
		// A separate key from NoMoney further down; the two can hold different wording and are not
		// linked in any way here.
		get { return sp.GetString("Text_NoMoney"); }
	}		
	
	public static string Button_JumpTo
	{
		get { return sp.GetString("Button_JumpTo"); }
	}	
	
	//轉生要求等級12
	public static string Text_EquipmentLevelLimit12
	{
		// The digits in Text_EquipmentLevelLimit12 and in Text_EquipmentLevelLimit1 below are part
		// of the key names; no level value is inserted by the getter, and the two are unrelated
		// entries rather than one template.
		get { return sp.GetString("Text_EquipmentLevelLimit12"); }
	}	
	
	//已達等級1
	public static string Text_EquipmentLevelLimit1
	{
		get { return sp.GetString("Text_EquipmentLevelLimit1"); }
	}	
		
	//角色還在隊伍內，無法消耗
	public static string Text_EquipRefineMaterialInTeam
	{
		get { return sp.GetString("Text_EquipRefineMaterialInTeam"); }
	}	
	
	//突破頁面Title
	public static string EquipmentRefineTitle
	{
		// Reads Text_EquipmentRefiningTitle, which differs from the property name.
		get { return sp.GetString("Text_EquipmentRefiningTitle"); }
	}	
	
	/// <summary>
	/// Reads Text_EquipmentRefineing; the literal must match the data key character for character,
	/// ending included, or the lookup reaches a different entry.
	/// </summary>
	public static string EquipmentRefine
	{
		get { return sp.GetString("Text_EquipmentRefineing"); }
	}	
	
	//選擇材料
	public static string SelectMaterial
	{
		// Reads Text_MaterialChoose.
		get { return sp.GetString("Text_MaterialChoose"); }
	}	

	//選擇
	public static string SelectBtnChoose
	{
		// Reads Button_Choose, while Select further up reads Select; the two choose captions are
		// separate entries.
		get { return sp.GetString("Button_Choose"); }
	}	
		
	//選擇材料後自動開啟確認視窗
	public static string Text_CheckEquipRefineMaterialMsg
	{
		get { return sp.GetString("Text_CheckEquipRefineMaterialMsg"); }
	}
	
	//碎片名稱
	public static string Text_FragmentName
	{
		get { return sp.GetString("Text_FragmentName"); }
	}	

	//總共選
	public static string TotalSelect
	{
		// Reads Total_Select, whose underscore the property name drops; Total_Sell below keeps its
		// key as its name.
		get { return sp.GetString("Total_Select"); }
	}
	
	public static string Material
	{
		get { return sp.GetString("Material"); }
	}		

	public static string Equipment
	{
		get { return sp.GetString("Equipment"); }
	}	
	
	public static string Sell
	{
		get { return sp.GetString("Sell"); }
	}		

	/// <summary>
	/// The key is spelled Text_EquipmentConbine and is read exactly as written, so the data entry
	/// must use the same spelling.
	/// </summary>
	public static string Text_EquipmentConbine
	{
		get { return sp.GetString("Text_EquipmentConbine"); }
	}	
	
	public static string SelectRank
	{
		get { return sp.GetString("SelectRank"); }
	}	

	//裝備背包
	public static string EquipmentBag
	{
		get { return sp.GetString("EquipmentBag"); }
	}	
	
	public static string Props
	{
		get { return sp.GetString("Props"); }
	}			
	
	//可合成
	public static string Text_Combine
	{
		get { return sp.GetString("Text_Combine"); }
	}		
	
	//使用道具
	public static string Text_PropsUse
	{
		get { return sp.GetString("Text_PropsUse"); }
	}		
	
	//碎片關卡
	public static string Msg_FragmentStage
	{
		get { return sp.GetString("Msg_FragmentStage"); }
	}

	//選擇數量
	public static string Text_AmountSelection
	{
		get { return sp.GetString("Text_AmountSelection"); }
	}

	//總計出售
	public static string Total_Sell
	{
		get { return sp.GetString("Total_Sell"); }
	}

	public static string Text_NoItemMsg
	{
		get { return sp.GetString("Text_NoItemMsg"); }
	}
	
	public static string StageCombined
	{
		get { return sp.GetString("StageCombined"); }
	}

	public static string Text_Partner
	{
		get { return sp.GetString("Text_Partner"); }
	}
	
	public static string Text_Recruit
	{
		get { return sp.GetString("Text_Recruit"); }
	}

	
	public static string Text_Recruited
	{
		get { return sp.GetString("Text_Recruited"); }
	}
	
	public static string Text_NoSelectTarget
	{
		get { return sp.GetString("Text_NoSelectTarget"); }
	}
	
	/// <summary>
	/// The bag filter texts come in two sets, one for the filter labels and one, with Btn in the
	/// key, for the button captions. Rank, Job and EquipKind each appear in both sets under
	/// different keys, so a label and its button can carry different wording.
	/// </summary>
	public static string Text_BagFilterShowAll
	{
		get { return sp.GetString("Text_BagFilterShowAll"); }
	}
	
	public static string Text_BagFilterRank
	{
		get { return sp.GetString("Text_BagFilterRank"); }
	}	
	
	public static string Text_BagFilterJob
	{
		get { return sp.GetString("Text_BagFilterJob"); }
	}
	
	public static string Text_BagFilterEquipKind
	{
		get { return sp.GetString("Text_BagFilterEquipKind"); }
	}
	
	public static string Text_BagFilterBtnRank
	{
		get { return sp.GetString("Text_BagFilterBtnRank"); }
	}
	
	public static string Text_BagFilterBtnEquipKind
	{
		get { return sp.GetString("Text_BagFilterBtnEquipKind"); }
	}
	
	public static string Text_BagFilterBtnJob
	{
		get { return sp.GetString("Text_BagFilterBtnJob"); }
	}
	
	
	public static string EquipmentGod
	{
		get { return sp.GetString("EquipmentGod"); }
	}	
	
	public static string CardUpgrade
	{
		get { return sp.GetString("CardUpgrade"); }
	}

	public static string CardBreakUpgradeMsg
	{
		get { return sp.GetString("CardBreakUpgradeMsg"); }
	}
	
	//需要上級才能再升級
	public static string CardBreakLimitMsg
	{
		get { return sp.GetString("CardBreakLimitMsg"); }
	}

	public static string EquipmentRefineLimitMsg
	{
		get { return sp.GetString("EquipmentRefineLimitMsg"); }
	}
	
	public static string EquipmentRefineGodMsg
	{
		get { return sp.GetString("EquipmentRefineGodMsg"); }
	}

	public static string EquipmentRefineSuccess
	{
		get { return sp.GetString("EquipmentRefineSuccess"); }
	}
	
	public static string EquipmentGodSuccess
	{
		get { return sp.GetString("EquipmentGodSuccess"); }
	}	

	public static string EquipmentLvLimitMsg
	{
		get { return sp.GetString("EquipmentLvLimitMsg"); }
	}
	
	/// <summary>
	/// GameCoinNotEnough and Text_GameCoinNotEnough further down are distinct keys; each property
	/// reads only its own.
	/// </summary>
	public static string GameCoinNotEnough
	{
		get { return sp.GetString("GameCoinNotEnough"); }
	}
	
	public static string EquipmentPlayerLimitMsg
	{
		get { return sp.GetString("EquipmentPlayerLimitMsg"); }
	}
	
	public static string Text_PropDetail
	{
		get { return sp.GetString("Text_PropDetail"); }
	}	
	
	//裝備詳細
	public static string EquipmentDetail
	{
		// Reads TextEquipmentDetail, with no underscore after Text, unlike the names around it.
		get { return sp.GetString("TextEquipmentDetail"); }
	}		
	
	//裝備圖鑑
	public static string EquipmentCollection
	{
		// Reads Button_EquipmentCollection.
		get { return sp.GetString("Button_EquipmentCollection"); }
	}		
	
	public static string Friendship
	{
		// Reads Text_Friendship, the same literal as the Text_Friendship property above, so these
		// two properties always return the same text.
		get { return sp.GetString("Text_Friendship"); }
	}	
	
	public static string Text_Explain
	{
		get { return sp.GetString("Text_Explain"); }
	}	
	
	//裝備關卡
	public static string FragmentSource
	{
		// Reads Text_EquipmentFragment.
		get { return sp.GetString("Text_EquipmentFragment"); }
	}	
	
	public static string NoFragmentSource
	{
		// Reads Text_NoFragmentStage.
		get { return sp.GetString("Text_NoFragmentStage"); }
	}

	public static string FragmentSourceActivity
	{
		get { return sp.GetString("FragmentSourceActivity"); }
	}
	
	//裝備商店
	public static string FragmentSourceEquipmentStore
	{
		get { return sp.GetString("FragmentSourceEquipmentStore"); }
	}		
	
	public static string OutOfItemUseCount
	{
		get { return sp.GetString("OutOfItemUseCount"); }
	}		
	
	public static string Text_NoFriendshipInfo
	{
		get { return sp.GetString("Text_NoFriendshipInfo"); }
	}
	
	public static string Text_ClickGoBack
	{
		get { return sp.GetString("Text_ClickGoBack"); }
	}
	
	//角色のボーナス效果
	public static string Text_Talent
	{
		get { return sp.GetString("Text_Talent"); }
	}	
	
	public static string Text_None
	{
		get { return sp.GetString("Text_None"); }
	}	
	
	//角色技
	public static string Text_Skill
	{
		get { return sp.GetString("Text_Skill"); }
	}	
	
	//能力
	public static string Text_Property
	{
		get { return sp.GetString("Text_Property"); }
	}		
	
	//聲音
	public static string Text_SoundInfo
	{
		get { return sp.GetString("Text_SoundInfo"); }
	}			
	
	//攻擊聲
	public static string Text_AttackSoundInfo
	{
		get { return sp.GetString("Text_AttackSoundInfo"); }
	}			
	
	//TP技
	public static string Text_SpecialSkillSoundInfo
	{
		get { return sp.GetString("Text_SpecialSkillSoundInfo"); }
	}			
	
	//ガチャ演出
	public static string Text_GachaSoundInfo
	{
		get { return sp.GetString("Text_GachaSoundInfo"); }
	}			

	public static string Text_SoundInfoDetail
	{
		get { return sp.GetString("Text_SoundInfoDetail"); }
	}		
	
	public static string Text_Story
	{
		get { return sp.GetString("Text_Story"); }
	}		
	
	public static string Text_SkillLearnLevel
	{
		get { return sp.GetString("Text_SkillLearnLevel"); }
	}	
	
	//習得
	public static string Text_LearnStage
	{
		get { return sp.GetString("Text_LearnStage"); }
	}	
	
	//(聚會)
	public static string Text_TalentParty
	{
		get { return sp.GetString("Text_TalentParty"); }
	}	
	
	//(裝備)
	public static string Text_TalentEqp
	{
		get { return sp.GetString("Text_TalentEqp"); }
	}		
	
	//隊長技能
	public static string Text_CaptainSkill
	{
		get { return sp.GetString("Text_CaptainSkill"); }
	}		
	
	//技能強化
	public static string Text_SkillLvUp
	{
		get { return sp.GetString("Text_SkillLvUp"); }
	}			
	
	public static string Text_SkillPoint
	{
		get { return sp.GetString("Text_SkillPoint"); }
	}	
	
	//已達到技能本身上限
	public static string Text_ReachSkillLimitLv
	{
		get { return sp.GetString("Text_ReachSkillLimitLv"); }
	}	

	//達到角色等級上限時
	public static string Text_SkillLvReachCardLvLimit
	{
		get { return sp.GetString("Text_SkillLvReachCardLvLimit"); }
	}	
	

	//能量値滿時
	public static string Text_SkillPointIsFull
	{
		get { return sp.GetString("Text_SkillPointIsFull"); }
	}	
	
	public static string Text_SkillPointRecoverTime
	{
		get { return sp.GetString("Text_SkillPointRecoverTime"); }
	}	

	//購買技能點數
	public static string SkillPointChargeHint
	{
		get { return sp.GetString("SkillPointChargeHint"); }
	}
	
	//購買技能點數次數
	public static string OutOfSkillPointChargeCount
	{
		get { return sp.GetString("OutOfSkillPointChargeCount"); }
	}	
	
	//全體強化
	public static string Text_AllFixShip
	{
		get { return sp.GetString("Text_AllFixShip"); }
	}	
	
	//強化
	public static string Text_CardRefineSp
	{
		get { return sp.GetString("Text_CardRefineSp"); }
	}	
	
	//跳出訊息
	public static string Button_SkipToResult
	{
		get { return sp.GetString("Button_SkipToResult"); }
	}	
	
	//點選角色資料顯示
	public static string Button_ClickShowCardDetail
	{
		get { return sp.GetString("Button_ClickShowCardDetail"); }
	}	
	
	//点击查看［装备管理］
	public static string Button_ClickShowEqDetail
	{
		get { return sp.GetString("Button_ClickShowEqDetail"); }
	}	

	/// <summary>
	/// The effect texts carry a number in the key, and each number gets its own property. Nothing
	/// here turns a number into a key; for an effect chosen at run time the same entries are
	/// reachable through getString, for example getString("Text_EffectSP" + 3) builds
	/// "Text_EffectSP3" and returns the same text as Text_EffectSP3.
	/// </summary>
	public static string Text_EffectSP1
	{
		get { return sp.GetString("Text_EffectSP1"); }
	}
	
	public static string Text_EffectSP2
	{
		get { return sp.GetString("Text_EffectSP2"); }
	}
	
	public static string Text_EffectSP3
	{
		get { return sp.GetString("Text_EffectSP3"); }
	}
	
	public static string Text_EffectSP4
	{
		get { return sp.GetString("Text_EffectSP4"); }
	}
	
	public static string Text_EffectSP5
	{
		get { return sp.GetString("Text_EffectSP5"); }
	}
	
	public static string Text_EffectSP6
	{
		get { return sp.GetString("Text_EffectSP6"); }
	}
	
	public static string Text_EffectSP7
	{
		get { return sp.GetString("Text_EffectSP7"); }
	}
	
	public static string Text_EffectSP8
	{
		get { return sp.GetString("Text_EffectSP8"); }
	}
	
	public static string Text_EffectSP9
	{
		get { return sp.GetString("Text_EffectSP9"); }
	}
	
	public static string Text_EffectSP10
	{
		get { return sp.GetString("Text_EffectSP10"); }
	}	
	
	public static string Text_EffectSP11
	{
		get { return sp.GetString("Text_EffectSP11"); }
	}
	
	public static string Text_EffectSP12
	{
		get { return sp.GetString("Text_EffectSP12"); }
	}
	
	public static string Text_EffectSP13
	{
		get { return sp.GetString("Text_EffectSP13"); }
	}
	
	public static string Text_EffectSP15
	{
		get { return sp.GetString("Text_EffectSP15"); }
	}	
	
	public static string Text_EffectSP16
	{
		get { return sp.GetString("Text_EffectSP16"); }
	}	
	
	public static string Text_EffectSP21
	{
		get { return sp.GetString("Text_EffectSP21"); }
	}
	
	public static string Text_EffectSP22
	{
		get { return sp.GetString("Text_EffectSP22"); }
	}
	
	public static string Text_EffectSP23
	{
		get { return sp.GetString("Text_EffectSP23"); }
	}	
	
	public static string Text_EffectSP24
	{
		get { return sp.GetString("Text_EffectSP24"); }
	}		
	
	public static string Text_EffectStr
	{
		get { return sp.GetString("Text_EffectStr"); }
	}

	
	public static string Text_EffectHP
	{
		get { return sp.GetString("Text_EffectHP"); }
	}

	
	public static string Text_EffectInt
	{
		get { return sp.GetString("Text_EffectInt"); }
	}
	
	public static string Text_EffectMP
	{
		get { return sp.GetString("Text_EffectMP"); }
	}
	
	/// <summary>
	/// Placed after the named stat effects rather than between 13 and 15; the position of a
	/// property in the class has no effect on which entry it reads.
	/// </summary>
	public static string Text_EffectSP14
	{
		get { return sp.GetString("Text_EffectSP14"); }
	}	
	

	
	public static string Msg_PoisonHurt
	{
		get { return sp.GetString("Msg_PoisonHurt"); }
	}
	
	public static string Msg_PoisonDie
	{
		get { return sp.GetString("Msg_PoisonDie"); }
	}
	
	/// <summary>
	/// The job names are four numbered properties, Text_Job1 to Text_Job4. As with the effects, a
	/// job number known only at run time can be looked up with getString("Text_Job" + n); for n
	/// equal to 2 that reads Text_Job2.
	/// </summary>
	public static string Text_Job1
	{
		get { return sp.GetString("Text_Job1"); }
	}		
	
	public static string Text_Job2
	{
		get { return sp.GetString("Text_Job2"); }
	}		
	
	public static string Text_Job3
	{
		get { return sp.GetString("Text_Job3"); }
	}		
	
	public static string Text_Job4
	{
		get { return sp.GetString("Text_Job4"); }
	}	


	/// <summary>
	/// The key is spelled Text_EquipmentKindWeapen; the literal and the data must agree exactly for
	/// the weapon label to be found.
	/// </summary>
	public static string Text_EquipmentKindWeapen
	{
		get { return sp.GetString("Text_EquipmentKindWeapen"); }
	}		
	
	public static string Text_EquipmentKindArmor
	{
		get { return sp.GetString("Text_EquipmentKindArmor"); }
	}		
	
	public static string Text_EquipmentKindRing
	{
		get { return sp.GetString("Text_EquipmentKindRing"); }
	}		
	
	public static string Text_EquipmentKindTreasure
	{
		get { return sp.GetString("Text_EquipmentKindTreasure"); }
	}		
	
	public static string Msg_OpenShipSystem
	{
		get { return sp.GetString("Msg_OpenShipSystem"); }
	}
	
	public static string Msg_OpenPVPSystem
	{
		// Msg_OpenPVPSystem and Text_PVPSystemOpen further down are separate keys; each property
		// reads only its own entry.
		get { return sp.GetString("Msg_OpenPVPSystem"); }
	}

	/////////////////////////////
	//船隻資訊
	public static string Text_ShipJob
	{
		get { return sp.GetString("Text_ShipJob"); }
	}
	
	public static string Title_ShipJob
	{
		get { return sp.GetString("Title_ShipJob"); }
	}
	
	/// <summary>
	/// The ship job labels are numbered 1 to 6 in their keys, apart from the unnumbered
	/// Text_ShipJob and Title_ShipJob above them; getString("Text_ShipJob" + n) reaches the same
	/// entries for n from 1 to 6.
	/// </summary>
	public static string Text_ShipJob1
	{
		get { return sp.GetString("Text_ShipJob1"); }
	}

	public static string Text_ShipJob2
	{
		get { return sp.GetString("Text_ShipJob2"); }
	}

	public static string Text_ShipJob3
	{
		get { return sp.GetString("Text_ShipJob3"); }
	}
	
	public static string Text_ShipJob4
	{
		get { return sp.GetString("Text_ShipJob4"); }
	}
	
	public static string Text_ShipJob5
	{
		get { return sp.GetString("Text_ShipJob5"); }
	}

	public static string Text_ShipJob6
	{
		get { return sp.GetString("Text_ShipJob6"); }
	}
	
	
	public static string Msg_LeaderJobIsEmpty
	{
		get { return sp.GetString("Msg_LeaderJobIsEmpty"); }
	}
	
	//幸福的背包
	public static string Category_LuckyBag
	{
		get { return sp.GetString("Category_LuckyBag"); }
	}
	
	//禮物
	public static string Category_Gifts
	{
		get { return sp.GetString("Category_Gifts"); }
	}
	
	//碎片
	public static string Category_Fragment
	{
		get { return sp.GetString("Category_Fragment"); }
	}
	
	//其他
	public static string Category_Other
	{
		get { return sp.GetString("Category_Other"); }
	}

	//技能書
	public static string Category_SkillBook
	{
		get { return sp.GetString("Category_SkillBook"); }
	}	
	
	//鑰匙
	public static string Category_Key
	{
		get { return sp.GetString("Category_Key"); }
	}		


	public static string Text_SelectGift
	{
		get { return sp.GetString("Text_SelectGift"); }
	}
	
	public static string Button_Gift
	{
		get { return sp.GetString("Button_Gift"); }
	}
	
	public static string Msg_SendGift
	{
		get { return sp.GetString("Msg_SendGift"); }
	}
	
	public static string Msg_FriendStage
	{
		get { return sp.GetString("Msg_FriendStage"); }
	}
	
	public static string Button_GoNow
	{
		get { return sp.GetString("Button_GoNow"); }
	}	
	
	/// <summary>
	/// The gift kinds are numbered 1 to 5 in their keys; getString("Text_GiftKind" + 4), for
	/// instance, returns the same text as Text_GiftKind4.
	/// </summary>
	public static string Text_GiftKind1
	{
		get { return sp.GetString("Text_GiftKind1"); }
	}
	
	public static string Text_GiftKind2
	{
		get { return sp.GetString("Text_GiftKind2"); }
	}
	
	public static string Text_GiftKind3
	{
		get { return sp.GetString("Text_GiftKind3"); }
	}
	
	public static string Text_GiftKind4
	{
		get { return sp.GetString("Text_GiftKind4"); }
	}
	
	public static string Text_GiftKind5
	{
		get { return sp.GetString("Text_GiftKind5"); }
	}
	
	//檢查島嶼
	public static string Msg_GoToTown
	{
		get { return sp.GetString("Msg_GoToTown"); }
	}	

	
	
	//유도 해금 조건
	public static string Text_HintFormation	
	{
		// The hint texts are one entry per area; this class attaches no condition or ordering to
		// them, it only returns the text for each key.
		get { return sp.GetString("Text_HintFormation"); }
	}
	
	public static string Text_HintEquip
	{
		get { return sp.GetString("Text_HintEquip"); }
	}
	
	public static string Text_HintTeamStrengthen
	{
		get { return sp.GetString("Text_HintTeamStrengthen"); }
	}
	
	public static string Text_HintTeamBreakthrough	
	{
		get { return sp.GetString("Text_HintTeamBreakthrough"); }
	}
	
	public static string Text_HintItemStrengthen
	{
		get { return sp.GetString("Text_HintItemStrengthen"); }
	}
	
	public static string Text_HintItemBreakthrough	
	{
		get { return sp.GetString("Text_HintItemBreakthrough"); }
	}
	
	public static string Text_HintShipUpgrade	
	{
		get { return sp.GetString("Text_HintShipUpgrade"); }
	}
	
	public static string Text_HintExplore
	{
		get { return sp.GetString("Text_HintExplore"); }
	}
	
	public static string Text_HintQuest
	{
		get { return sp.GetString("Text_HintQuest"); }
	}
	
	public static string Text_HintOther
	{
		get { return sp.GetString("Text_HintOther"); }
	}
	
	public static string Text_UpgradeGuide
	{
		get { return sp.GetString("Text_UpgradeGuide"); }
	}

	//유도 제목
	public static string Text_UpgradeGuideTitle
	{
		get { return sp.GetString("Text_UpgradeGuideTitle"); }
	}
	
	//단체
	public static string Button_Group
	{
		get { return sp.GetString("Button_Group"); }
	}
	
	//팀
	public static string Button_Team	
	{
		get { return sp.GetString("Button_Team"); }
	}
	
	//角色
	public static string Button_CharacterView
	{
		get { return sp.GetString("Button_CharacterView"); }
	}
	 //선박
	public static string Button_Ship
	{
		get { return sp.GetString("Button_Ship"); }
	}
	
	//아이템 백
	public static string Button_ItemBackpack
	{
		get { return sp.GetString("Button_ItemBackpack"); }
	}
	
	//장비 백
	public static string Button_EquipmentBackpack
	{
		get { return sp.GetString("Button_EquipmentBackpack"); }
	}
	
	//주인공 스킬
	public static string Button_ProtagonistSkill
	{
		get { return sp.GetString("Button_ProtagonistSkill"); }
	}
	
	//도감
	public static string Button_Dictionary
	{
		get { return sp.GetString("Button_Dictionary"); }
	}
	
	//친구
	public static string Text_Mercenary_Friend
	{
		get { return sp.GetString("Text_Mercenary_Friend"); }
	}
	
	//모험
	public static string Text_Mercenary_Adventure	
	{
		get { return sp.GetString("Text_Mercenary_Adventure"); }
	}
	
	//일전
	public static string Text_SomeDaysAgo
	{
		// Days, hours and minutes ago are three separate entries; which one fits an elapsed time,
		// and how a count is joined to it, is not decided anywhere in this class.
		get { return sp.GetString("Text_SomeDaysAgo"); }
	}
	
	//시간전
	public static string Text_SomeHoursAgo
	{
		get { return sp.GetString("Text_SomeHoursAgo"); }
	}
	 //분전
	public static string Text_SomeMinutesAgo	
	{
		get { return sp.GetString("Text_SomeMinutesAgo"); }
	}
	
	//친구는 이미 초청에
	public static string Msg_HadSentInvite
	{
		get { return sp.GetString("Msg_HadSentInvite"); }
	}
	
	public static string Text_LastOnlineTime
	{
		get { return sp.GetString("Text_LastOnlineTime"); }
	}	
	
	public static string Button_Level	
	{
		get { return sp.GetString("Button_Level"); }
	}
	
	public static string Text_FriendListIsFull
	{
		get { return sp.GetString("Text_FriendListIsFull"); }
	}
	
	//코부
	public static string Text_ChoiceMercenaryTitle
	{
		get { return sp.GetString("Text_ChoiceMercenaryTitle"); }
	}
	
	//戦闘計画
	public static string Text_BattlePrepare
	{
		get { return sp.GetString("Text_BattlePrepare"); }
	}
	
	//이용할 수있는 품목은 없습니다
	public static string Msg_NoUseableItem
	{
		get { return sp.GetString("Msg_NoUseableItem"); }
	}
	
	//친구를 삭제한다 던 건가?
	public static string Msg_DelFriendConfirm
	{
		get { return sp.GetString("Msg_DelFriendConfirm"); }
	}
	
	//설정 메뉴
	public static string Text_SystemMenu	{
		get { return sp.GetString("Text_SystemMenu"); }
	}
	
	//친구 초청 현재 온라인 상태가 아닙니다.
	public static string Button_FriendReq
	{
		get { return sp.GetString("Button_FriendReq"); }
	}
	
	public static string Msg_PlayerFriendListIsFull	
	{
		get { return sp.GetString("Msg_PlayerFriendListIsFull"); }
	}
	
	public static string Msg_AllyFriendListIsFull
	{
		get { return sp.GetString("Msg_AllyFriendListIsFull"); }
	}
	
	/// <summary>
	/// The key is spelled Msg_Duplivate_Invitation; renaming it here without renaming the data
	/// entry would make this property read a different key from the one the text is stored under.
	/// </summary>
	public static string Msg_Duplivate_Invitation	
	{
		get { return sp.GetString("Msg_Duplivate_Invitation"); }
	}
	
	public static string Msg_InviteFailed	
	{
		get { return sp.GetString("Msg_InviteFailed"); }
	}
	
	//招待友達を拒否できませんでした
	public static string Msg_DelBeInvitedFailed
	{
		get { return sp.GetString("Msg_DelBeInvitedFailed"); }
	}
	
	public static string LoginNotifyFriendInvited
	{
		get { return sp.GetString("LoginNotifyFriendInvited"); }
	}
	
	//オンライン友達コールのログイン読むれたメッセージ
	public static string LoginNotifyMercenaryGotMoney
	{
		get { return sp.GetString("LoginNotifyMercenaryGotMoney"); }
	}
	
	//離開場景
	public static string Text_ExitMapWarning
	{
		get { return sp.GetString("Text_ExitMapWarning"); }
	}	
	
	//ウィジット使うには優待券を入力する必要があります。
	public static string Text_InputInviteCodeReq	
	{
		get { return sp.GetString("Text_InputInviteCodeReq"); }
	}

	//点击月卡标记，详细资讯面板即会弹出(客户端自行制作)
	public static string Text_OpenMonthCardDetailInfo
	{
		get { return sp.GetString("Text_OpenMonthCardDetailInfo"); }
	}	
		
	//月卡已购买时
	public static string Text_MonthCardBought
	{
		get { return sp.GetString("Text_MonthCardBought"); }
	}	
		
	public static string Text_MonthCardDailyGet
	{
		get { return sp.GetString("Text_MonthCardDailyGet"); }
	}	
		
	/// <summary>
	/// The key is spelled Text_MonthCardBouns, as is Text_MonthCardCanGetBouns below; both literals
	/// must match the data exactly.
	/// </summary>
	public static string Text_MonthCardBouns
	{
		get { return sp.GetString("Text_MonthCardBouns"); }
	}	
		
	public static string Text_MonthCardCanGetBouns
	{
		get { return sp.GetString("Text_MonthCardCanGetBouns"); }
	}	

	//点击金额，若满购买次数上限，则出现固定文书讯息 
	public static string Text_PurchaseAmountLimit
	{
		get { return sp.GetString("Text_PurchaseAmountLimit"); }
	}	
		
	//+Lv.%d的會員以上才能購入此商品
	public static string Text_VIPLvIsNotEnough
	{
		get { return sp.GetString("Text_VIPLvIsNotEnough"); }
	}	
		
	//移至存档点
	public static string Text_JumpToSavePoint
	{
		get { return sp.GetString("Text_JumpToSavePoint"); }
	}	
		
	//稀有人才招募
	public static string Title_Gacha
	{
		get { return sp.GetString("Title_Gacha"); }
	}	
		
	//招募
	public static string Button_GachaTag
	{
		get { return sp.GetString("Button_GachaTag"); }
	}	
		
	//購物
	public static string Button_ShopTag
	{
		get { return sp.GetString("Button_ShopTag"); }
	}	
		
	//知識
	public static string Button_ChargeTag
	{
		get { return sp.GetString("Button_ChargeTag"); }
	}	
		
	//一般抽卡標題
	public static string Text_GachaPaidInfo
	{
		get { return sp.GetString("Text_GachaPaidInfo"); }
	}	
		
	//確保建築物所在的週路的
	public static string Text_GachaPaidIntro1
	{
		get { return sp.GetString("Text_GachaPaidIntro1"); }
	}	
		
	//你好！新图1张	
	public static string Button_GachaPaid1Time
	{
		// Button_GachaPaid1Time and Button_GachaPaid10Times are separate entries; the count
		// appears only in the key name, and the getter supplies no number.
		get { return sp.GetString("Button_GachaPaid1Time"); }
	}	
		
	//你好！新卡×10张	
	public static string Button_GachaPaid10Times
	{
		get { return sp.GetString("Button_GachaPaid10Times"); }
	}	
		
	//按下抽卡按键，即会出现抽卡画面。
	public static string Text_GachaPaidIntro2
	{
		get { return sp.GetString("Text_GachaPaidIntro2"); }
	}	
		
	//抽新手卡十连抽时，可抽上限是120张。
	public static string Text_GachaPaidIntro3
	{
		get { return sp.GetString("Text_GachaPaidIntro3"); }
	}	
		
	//(组合用)can buy：
	public static string Text_Store_CanBuyNum
	{
		get { return sp.GetString("Text_Store_CanBuyNum"); }
	}	
		
	//会有上限成本(组合用)
	public static string Text_ChargePrice
	{
		get { return sp.GetString("Text_ChargePrice"); }
	}
		
	public static string Text_VIPcost
	{
		get { return sp.GetString("Text_VIPcost"); }
	}	
		
	public static string Text_VIPLimit
	{
		get { return sp.GetString("Text_VIPLimit"); }
	}	
		
	//点击按钮即会前往VIP资讯画面
	public static string Button_VipInfo
	{
		get { return sp.GetString("Button_VipInfo"); }
	}	
		
	public static string Text_FirstSaveBonus
	{
		get { return sp.GetString("Text_FirstSaveBonus"); }
	}	
		
	public static string Msg_CardNumLimit
	{
		get { return sp.GetString("Msg_CardNumLimit"); }
	}	
		
	//遵循交易本校邮条件
	public static string Text_Handsel
	{
		get { return sp.GetString("Text_Handsel"); }
	}	
		
	public static string Text_FirstSaveInfo
	{
		get { return sp.GetString("Text_FirstSaveInfo"); }
	}	
		
	//每次返回点或地区4小时后，角色一定数量的能源恢复。
	public static string Text_VIPFunction1
	{
		get { return sp.GetString("Text_VIPFunction1"); }
	}	
		
	//在探险中可以购买可探索区域数的上限
	public static string Text_VIPFunction2
	{
		get { return sp.GetString("Text_VIPFunction2"); }
	}	
		
	//可购买问题可燃区域的次数增多
	public static string Text_VIPFunction3
	{
		get { return sp.GetString("Text_VIPFunction3"); }
	}	
		
	//强化、精练、SP强化成功时
	public static string Text_VIPFunction4
	{
		get { return sp.GetString("Text_VIPFunction4"); }
	}	
		
	//下回消耗的金额、SP会有 50% OFF 
	public static string Text_VIPFunction5
	{
		get { return sp.GetString("Text_VIPFunction5"); }
	}	
		
	//购买状态の上限
	public static string Text_VIPFunction6
	{
		get { return sp.GetString("Text_VIPFunction6"); }
	}	
		
	//可购入问题点上限增加
	public static string Text_VIPFunction8
	{
		get { return sp.GetString("Text_VIPFunction8"); }
	}	
		
	//购买冒险区域的购买上限
	public static string Text_VIPFunction9
	{
		get { return sp.GetString("Text_VIPFunction9"); }
	}	
		
	//Lv4以上的角色 (SSS级譚唯)可以武器强化值が最高上限解除
	public static string Text_VIPFunction10
	{
		get { return sp.GetString("Text_VIPFunction10"); }
	}	
		
	//购物频道增加追加商品
	public static string Text_VIPFunction11
	{
		get { return sp.GetString("Text_VIPFunction11"); }
	}	
		
	//招募背包彈跳視窗標題
	public static string Text_GachaBagFull
	{
		get { return sp.GetString("Text_GachaBagFull"); }
	}	
		
	//首次
	public static string GachaTalk1
	{
		// The six gacha lines are separate numbered keys, GachaTalk1 to GachaTalk6; which line
		// goes with which draw outcome is not decided in this class, and getString("GachaTalk" +
		// n) reaches the same entries.
		get { return sp.GetString("GachaTalk1"); }
	}	
		
	//连抽
	public static string GachaTalk2
	{
		get { return sp.GetString("GachaTalk2"); }
	}	
		
	//连抽-出现新图鉴
	public static string GachaTalk3
	{
		get { return sp.GetString("GachaTalk3"); }
	}	
		
	//连抽-成功转蛋
	public static string GachaTalk4
	{
		get { return sp.GetString("GachaTalk4"); }
	}	
		
	//单抽
	public static string GachaTalk5
	{
		get { return sp.GetString("GachaTalk5"); }
	}	
		
	//单抽-失败
	public static string GachaTalk6
	{
		get { return sp.GetString("GachaTalk6"); }
	}	
		
	//探险标题
	public static string ExploreTitle
	{
		get { return sp.GetString("ExploreTitle"); }
	}	
		
	//探险
	public static string Explore
	{
		get { return sp.GetString("Explore"); }
	}	
		
	//酒馆
	public static string Tavern
	{
		get { return sp.GetString("Tavern"); }
	}	
		
	//裝備商店
	public static string EquipmentVendor
	{
		get { return sp.GetString("EquipmentVendor"); }
	}	
		
	//游戏
	public static string GameCoin
	{
		get { return sp.GetString("GameCoin"); }
	}	
		
	//Infi爵币
	public static string StoreCoin
	{
		get { return sp.GetString("StoreCoin"); }
	}	
		
	//酌情金
	public static string PirateCoin
	{
		get { return sp.GetString("PirateCoin"); }
	}	
		
	//當前沒有金幣
	public static string NoMoney
	{
		get { return sp.GetString("NoMoney"); }
	}	
		
	//下面裝備物品
	public static string NextEquipVendorItem
	{
		get { return sp.GetString("NextEquipVendorItem"); }
	}	
		
	//使用道具【{0}】
	public static string UseItemToGetNewEquip
	{
		get { return sp.GetString("UseItemToGetNewEquip"); }
	}	
		
	//所需道具
	public static string ResetItemName
	{
		get { return sp.GetString("ResetItemName"); }
	}	
		
	//没有道具
	public static string NoResetItem
	{
		get { return sp.GetString("NoResetItem"); }
	}	
		
	//重置探险角色
	public static string ResetExploreCharacter
	{
		get { return sp.GetString("ResetExploreCharacter"); }
	}	
		
	//重置探险角色，所需的物品
	public static string UseItemResetExploreCharacter
	{
		get { return sp.GetString("UseItemResetExploreCharacter"); }
	}	
		
	//通常
	public static string ExploreRegular
	{
		get { return sp.GetString("ExploreRegular"); }
	}	
		
	//大成功
	public static string ExploreBig
	{
		// ExploreBig and Text_BigSuccess further down are separate keys, as are ExploreSuper and
		// Text_SuperSuccess, so explore results and other success labels can be worded
		// differently.
		get { return sp.GetString("ExploreBig"); }
	}	
		
	//特大成功
	public static string ExploreSuper
	{
		get { return sp.GetString("ExploreSuper"); }
	}	
		
	//超巨大成功
	public static string ExploreSuperBig
	{
		get { return sp.GetString("ExploreSuperBig"); }
	}	
		
	//已达到每日体力值上限，购买探险区域
	public static string OutOfExploreChargeCount
	{
		get { return sp.GetString("OutOfExploreChargeCount"); }
	}	
		
	//購買進入探險地區的次數
	public static string ExploreApChargeCount
	{
		get { return sp.GetString("ExploreApChargeCount"); }
	}	
		
	//使用探险道具
	public static string ExploreUseItem
	{
		get { return sp.GetString("ExploreUseItem"); }
	}	
		
	//购买探险道具
	public static string ExploreBuyItem
	{
		get { return sp.GetString("ExploreBuyItem"); }
	}	
		
	//特殊冒险
	public static string ExploreMystQuest
	{
		get { return sp.GetString("ExploreMystQuest"); }
	}	
		
	//可冒八区域
	public static string EexploreAp
	{
		// The key is spelled EexploreAp, and so is the EexploreApRecoverTime key below; lookups
		// reach the intended entries only if the data uses the same spelling.
		get { return sp.GetString("EexploreAp"); }
	}	
		
	//可探索区域恢复时
	public static string EexploreApRecoverTime
	{
		get { return sp.GetString("EexploreApRecoverTime"); }
	}	
		
	//已到期
	public static string Text_Expired
	{
		get { return sp.GetString("Text_Expired"); }
	}	
		
	//商品已经购入
	public static string Text_AlreadyBought
	{
		get { return sp.GetString("Text_AlreadyBought"); }
	}	
		
	//达到%d级才可解锁
	public static string Text_LevelNeedsToBe
	{
		get { return sp.GetString("Text_LevelNeedsToBe"); }
	}	
		
	//关卡未解锁
	public static string Text_StageLock
	{
		get { return sp.GetString("Text_StageLock"); }
	}	
		
	//消耗游戏
	public static string Text_ConsumeCoin
	{
		get { return sp.GetString("Text_ConsumeCoin"); }
	}	
		
	//消耗道具
	public static string Text_ConsumeItem
	{
		get { return sp.GetString("Text_ConsumeItem"); }
	}	
		
	//关卡可以购入!
	public static string Text_ClearStage
	{
		get { return sp.GetString("Text_ClearStage"); }
	}	
		
	//装上
	public static string TextBoard
	{
		get { return sp.GetString("TextBoard"); }
	}	
		
	//再见
	public static string TextUnBoard
	{
		get { return sp.GetString("TextUnBoard"); }
	}	
		
	//大成功
	public static string Text_BigSuccess
	{
		get { return sp.GetString("Text_BigSuccess"); }
	}	
		
	//特大成功
	public static string Text_SuperSuccess
	{
		get { return sp.GetString("Text_SuperSuccess"); }
	}	
		
	//已经达到等级上限
	public static string Text_MaxLevel
	{
		get { return sp.GetString("Text_MaxLevel"); }
	}	
		
	//購買成功
	public static string Text_BuySuccess
	{
		get { return sp.GetString("Text_BuySuccess"); }
	}	
		
	//购买失败
	public static string Text_BuyFailed
	{
		get { return sp.GetString("Text_BuyFailed"); }
	}	
		
	//已经等级学会
	public static string Text_LVLearned
	{
		get { return sp.GetString("Text_LVLearned"); }
	}	
		
	//熟练度名称が不足しています。
	public static string Msg_NotEnoughItems
	{
		get { return sp.GetString("Msg_NotEnoughItems"); }
	}	
		
	//船只外观中第一个建筑的强化值升级或降级后，会提供不同的基础能力值。
	public static string Text_ShipBaseSkillInfo1
	{
		get { return sp.GetString("Text_ShipBaseSkillInfo1"); }
	}	
		
	//强化值到达上限或许可提供更高的的基础能力值。
	public static string Text_ShipBaseSkillInfo2
	{
		get { return sp.GetString("Text_ShipBaseSkillInfo2"); }
	}	
		
	//详细资讯
	public static string Text_ShipDetail
	{
		get { return sp.GetString("Text_ShipDetail"); }
	}	
		
	//重创
	public static string Msg_VeryBigHurt
	{
		// The five hurt messages are separate entries; picking one according to damage is not done
		// here, the getter returns only the text.
		get { return sp.GetString("Msg_VeryBigHurt"); }
	}	
		
	//重創
	public static string Msg_BigHurt
	{
		get { return sp.GetString("Msg_BigHurt"); }
	}	
		
	//命中
	public static string Msg_NormalHurt
	{
		get { return sp.GetString("Msg_NormalHurt"); }
	}	
		
	//受伤
	public static string Msg_SmallHurt
	{
		get { return sp.GetString("Msg_SmallHurt"); }
	}	
		
	//微伤
	public static string Msg_VerySmallHurt
	{
		get { return sp.GetString("Msg_VerySmallHurt"); }
	}	
		
	//提升
	public static string Text_Upgrade
	{
		get { return sp.GetString("Text_Upgrade"); }
	}	
		
	//下降
	public static string Text_Downgrade
	{
		get { return sp.GetString("Text_Downgrade"); }
	}	
		
	//對{0}使用道具
	public static string Msg_UseItemToSomeone
	{
		get { return sp.GetString("Msg_UseItemToSomeone"); }
	}	
		
	//防御
	public static string Msg_Defence
	{
		get { return sp.GetString("Msg_Defence"); }
	}	
		
	//请选择使用道具的目标
	public static string Msg_ChooseItemTarget
	{
		get { return sp.GetString("Msg_ChooseItemTarget"); }
	}	
		
	//请选择需要使用道具的对象
	public static string Msg_NotNeedUseItem
	{
		get { return sp.GetString("Msg_NotNeedUseItem"); }
	}	
		
	//请选择技能的对象
	public static string Msg_ChooseSkillTarget
	{
		get { return sp.GetString("Msg_ChooseSkillTarget"); }
	}	
        
	//请选择发动技能角色
	public static string Msg_ChooseSkillUser
	{
		get { return sp.GetString("Msg_ChooseSkillUser"); }
	}	
        
	//技能対象がいない
	public static string Msg_NoSkillTarget
	{
		get { return sp.GetString("Msg_NoSkillTarget"); }
	}	
        
	//請選擇攻撃對象
	public static string Msg_ChooseAttackTarget
	{
		get { return sp.GetString("Msg_ChooseAttackTarget"); }
	}
    
	//沒有攻擊對象
	public static string Msg_NoAttackTarget
	{
		get { return sp.GetString("Msg_NoAttackTarget"); }
	}		
        
	//請選擇技能
	public static string Msg_ChooseSkill
	{
		get { return sp.GetString("Msg_ChooseSkill"); }
	}			
       
	//沒有技能
	public static string Msg_NoSkill
	{
		get { return sp.GetString("Msg_NoSkill"); }
	}			
       
	//請選擇道具
	public static string Msg_ChooseItem
	{
		get { return sp.GetString("Msg_ChooseItem"); }
	}			
       
	//沒有道具
	public static string Msg_NoItme
	{
		get { return sp.GetString("Msg_NoItme"); }
	}			
        
	//解除自動進行
	public static string Msg_CancelAutoPlay
	{
		get { return sp.GetString("Msg_CancelAutoPlay"); }
	}
        
	//自動進行
	public static string Text_AutoPlay
	{
		get { return sp.GetString("Text_AutoPlay"); }
	}
    
	//自動進行開啟
	public static string Msg_RunAutoPlay
	{
		get { return sp.GetString("Msg_RunAutoPlay"); }
	}

	
	//手動/改手動進行
	public static string Text_ManualPlay
	{
		get { return sp.GetString("Text_ManualPlay"); }
	}
        
	//是否對我方全體技能開啟?
	public static string Msg_SureToUseSKillToAllPartners
	{
		get { return sp.GetString("Msg_SureToUseSKillToAllPartners"); }
	}
    
	//是否對全體敵人開啟技能?
	public static string Msg_SureToUseSKillToAllEnemys
	{
		get { return sp.GetString("Msg_SureToUseSKillToAllEnemys"); }
	}
        
	//魔力的値だけ足りません
	public static string Msg_NotEnoughMP
	{
		get { return sp.GetString("Msg_NotEnoughMP"); }
	}	

	//戦闘の勝利
	public static string Msg_Victory
	{
		get { return sp.GetString("Msg_Victory"); }
	}	
		
	//ゲームが獲得した
	public static string Msg_GotGameCoin
	{
		get { return sp.GetString("Msg_GotGameCoin"); }
	}	
		
	//パートナーは経験を獲得した
	public static string Msg_GotPartnerExp
	{
		get { return sp.GetString("Msg_GotPartnerExp"); }
	}	
		
	//をキャッチする計画
	public static string Msg_GotPartner
	{
		get { return sp.GetString("Msg_GotPartner"); }
	}	
		
	//諦めると経験値を取得することはできません
	public static string Msg_GiveupWarning
	{
		get { return sp.GetString("Msg_GiveupWarning"); }
	}	
		
	//もう一度アップデートするために{0}ゲームを帰せ
	public static string Msg_ConsumeCoinToReborn
	{
		get { return sp.GetString("Msg_ConsumeCoinToReborn"); }
	}	
		
	//お手数おかけしますが、X 1 花編成リッチュンリゾート帰リポイントX 1 を消費する場合は足りない
	public static string Msg_NotEnoughMoney
	{
		get { return sp.GetString("Msg_NotEnoughMoney"); }
	}	
		
	//消費しなければならない足リゾート帰リポイントがありませんX 1
	public static string Msg_NotEnoughMoneyWithoutAsk
	{
		get { return sp.GetString("Msg_NotEnoughMoneyWithoutAsk"); }
	}	
		
	//メインの都市に入ってきた
	public static string Msg_SureToQuit
	{
		get { return sp.GetString("Msg_SureToQuit"); }
	}	
		
	//メインの都市に戻る
	public static string MsgRebornFailed
	{
		// The key MsgRebornFailed has no underscore after Msg, unlike its neighbours, and is read
		// exactly as written.
		get { return sp.GetString("MsgRebornFailed"); }
	}	
		
	//攻略情報1
	public static string Text_BossStrategy
	{
		get { return sp.GetString("Text_BossStrategy"); }
	}	
		
	//進度1/6(巨大生物捕獲中)
	public static string Text_Star1
	{
		// The six progress texts are numbered keys Text_Star1 to Text_Star6; getString("Text_Star"
		// + n) returns the same text for n from 1 to 6.
		get { return sp.GetString("Text_Star1"); }
	}	
		
	//進度2/6(農地開墾)
	public static string Text_Star2
	{
		get { return sp.GetString("Text_Star2"); }
	}	
		
	//進度3/6(船隻維護)
	public static string Text_Star3
	{
		get { return sp.GetString("Text_Star3"); }
	}	
		
	//進度4/6(巨大生物調教)
	public static string Text_Star4
	{
		get { return sp.GetString("Text_Star4"); }
	}	
		
	//進度5/6(船隻強化)
	public static string Text_Star5
	{
		get { return sp.GetString("Text_Star5"); }
	}	
		
	//進度6/6(船隻加裝蛋孵化器)
	public static string Text_Star6
	{
		get { return sp.GetString("Text_Star6"); }
	}	
		
	//目前點數：
	public static string Text_CurPoint
	{
		get { return sp.GetString("Text_CurPoint"); }
	}	
		
	//所需點數：
	public static string Text_PointReward
	{
		get { return sp.GetString("Text_PointReward"); }
	}	
		
	//请取得
	public static string Text_GetReward
	{
		get { return sp.GetString("Text_GetReward"); }
	}	
		
	//已经取得
	public static string Text_GotReward
	{
		get { return sp.GetString("Text_GotReward"); }
	}	
		
	//已経取得要沿革色で表示する
	public static string Text_GotRewardWithGreyColor
	{
		get { return sp.GetString("Text_GotRewardWithGreyColor"); }
	}	
		
	//保险
	public static string Text_Point
	{
		get { return sp.GetString("Text_Point"); }
	}	
		
	//成功获得賞品!
	public static string Msg_SuccessGetReward
	{
		get { return sp.GetString("Msg_SuccessGetReward"); }
	}	

	//优待券　
	public static string Text_InviteCode
	{
		get { return sp.GetString("Text_InviteCode"); }
	}	
		
	//接受优待券
	public static string Text_ReceiveInvitation
	{
		get { return sp.GetString("Text_ReceiveInvitation"); }
	}	
		
	//优待券使用数量
	public static string Text_CurInviteNum
	{
		get { return sp.GetString("Text_CurInviteNum"); }
	}	
		
	//經驗:2 倍！(MMDD ~ MMDD)
	public static string Text_EXPEventDouble
	{
		get { return sp.GetString("Text_EXPEventDouble"); }
	}	
		
	//離開訊息
	public static string Title_MailBox
	{
		get { return sp.GetString("Title_MailBox"); }
	}	
		
	//永不過期
	public static string Text_MailBoxExistForever
	{
		get { return sp.GetString("Text_MailBoxExistForever"); }
	}	
		
	//{1} [Em4][00ff00]({0})[-][-]天後過期
	public static string Text_MailBoxExpireTime
	{
		// The stored text is returned as it is, with any markup or placeholder it holds left in
		// place for the caller or the text renderer to handle.
		get { return sp.GetString("Text_MailBoxExpireTime"); }
	}	
		
	//贈予箱里
	public static string Text_PresentBox
	{
		get { return sp.GetString("Text_PresentBox"); }
	}	
		
	//第{0}天登入禮物
	public static string Text_LoginReward
	{
		get { return sp.GetString("Text_LoginReward"); }
	}	
		
	//達升級等{0}級禮物
	public static string Text_LevelReward
	{
		get { return sp.GetString("Text_LevelReward"); }
	}	
		
	//今日
	public static string Text_TodayReward
	{
		get { return sp.GetString("Text_TodayReward"); }
	}	
		
	//明日
	public static string Text_TomorrowReward
	{
		get { return sp.GetString("Text_TomorrowReward"); }
	}	
		
	//{0}天後期限到期
	public static string Text_NDayReward
	{
		get { return sp.GetString("Text_NDayReward"); }
	}	
		
	//{0}级以下
	public static string Text_LvNReward
	{
		get { return sp.GetString("Text_LvNReward"); }
	}		

	/////////////////////////////////

    //对战标题
    public static string PvpTitle
    {
        get { return sp.GetString("PvpTitle"); }
    }
    
    //达到对战次数上限
    public static string OutOfPvpChargeCount
    {
        get { return sp.GetString("OutOfPvpChargeCount"); }
    }
    
    //购买对战次数
    public static string PvpChargeHint
    {
        get { return sp.GetString("PvpChargeHint"); }
    }

    //次数不足，购入次数
    public static string PvpAdd
    {
        get { return sp.GetString("PvpAdd"); }
    }
    
    //挑战牌名
    public static string PvpPrestige
    {
        get { return sp.GetString("PvpPrestige"); }
    }
    
    //一覧分数
    public static string PvpScore
    {
        get { return sp.GetString("PvpScore"); }
    }
    
    //体育地位上升
    public static string PvpRankUp
    {
        get { return sp.GetString("PvpRankUp"); }
    }

    //联赛排名
    public static string PvpGetReward
    {
        get { return sp.GetString("PvpGetReward"); }
    }

    //分数不足，无法获取竞技场排名奖励
    public static string ScoreNotEnough
    {
        get { return sp.GetString("ScoreNotEnough"); }
    }
    
    //竞技场排名奖励游戏中
    public static string PvpRewardReceived
    {
        get { return sp.GetString("PvpRewardReceived"); }
    }
    
    //水平线上
    public static string Text_Below
    {
        get { return sp.GetString("Text_Below"); }
    }
    
    //夜间价格目前排名
    public static string Text_NowRank
    {

        get { return sp.GetString("Text_NowRank"); }
    }
        
    //排行榜最后更新
    public static string Text_PvpRankUpdateTime
    {
        get { return sp.GetString("Text_PvpRankUpdateTime"); }
    }

    //联赛不进行
    public static string Text_PvpRestop
    {
        get { return sp.GetString("Text_PvpRestop"); }
    }
    
    // 战报: 时间, 挑战者, 被挑战者
    public static string Text_PvpReportWin
    {
        // Win and lose reports are separate entries; which one is shown depends on the battle
        // result, which this class never sees.
        get { return sp.GetString("Text_PvpReportWin"); }
    }
    
    public static string Text_PvpReportLose
    {
        get { return sp.GetString("Text_PvpReportLose"); }
    }
    
    //所需数量
    public static string Text_NeedRequire
    {
        get { return sp.GetString("Text_NeedRequire"); }
    }

    //购买价格
    public static string Text_PurchasePrice
    {

        get { return sp.GetString("Text_PurchasePrice"); }
    }
        
    //剩余天数
    public static string Text_RemainderOfDays
    {
        get { return sp.GetString("Text_RemainderOfDays"); }
    }


    //每日购买次数限制
    public static string Text_DailyExchangeNum
    {
        get { return sp.GetString("Text_DailyExchangeNum"); }
    }

    //目前累积天数
    public static string Text_CurAccumulationDays
    {
        get { return sp.GetString("Text_CurAccumulationDays"); }
    }

    //目前累积储值
    public static string Text_CurAccumulationCharge
    {
        get { return sp.GetString("Text_CurAccumulationCharge"); }
    }


    //目前累积消费
    public static string Text_CurAccumulationConsume
    {
        get { return sp.GetString("Text_CurAccumulationConsume"); }
    }

    //购买条件：可间卫城的数
    public static string Text_AccumulationDays
    {
        get { return sp.GetString("Text_AccumulationDays"); }
    }

    //购买条件：累积消费金额
    public static string Text_AccumulationComsume
    {
        get { return sp.GetString("Text_AccumulationComsume"); }
    }
    
    //购买
    public static string Button_Exchange
    {
        get { return sp.GetString("Button_Exchange"); }
    }

    //剩余交换次数
    public static string Text_ReminderExchangeNum
    {
        get { return sp.GetString("Text_ReminderExchangeNum"); }
    }
    
    //领取每日月卡奖章
    public static string Text_GetMonthCardReward
    {
        get { return sp.GetString("Text_GetMonthCardReward"); }
    }
    
    
    //购买成功！请至信件物品查收。
    public static string Text_SuccessExchange
    {
        get { return sp.GetString("Text_SuccessExchange"); }
    }
	


    public static string Text_SuccessEnter
    {
        get { return sp.GetString("Text_SuccessEnter"); }
    }
    
    public static string Text_GameCoinNotEnough
    {
        get { return sp.GetString("Text_GameCoinNotEnough"); }
    }
    
    //消耗信仰值
    public static string Text_Claim
    {
        get { return sp.GetString("Text_Claim"); }
    }


    //刪除
    public static string Button_Delete
    {
        get { return sp.GetString("Button_Delete"); }
    }
    
	//累积充值
	public static string Text_AccumulationCharge
	{
		get { return sp.GetString("Text_AccumulationCharge"); }
	}
		
	//倒数计时
	public static string Text_TimeCounter
	{
		get { return sp.GetString("Text_TimeCounter"); }
	}
	
	//重置时间
	public static string Text_ResetTime
	{
		get { return sp.GetString("Text_ResetTime"); }
	}
	
	public static string Text_ActivityNotOpen
	{
		get { return sp.GetString("Text_ActivityNotOpen"); }
	}
	
	//活动结束：目前排名
	public static string Text_ActivityIsTimeUp
	{
		get { return sp.GetString("Text_ActivityIsTimeUp"); }
	}
	
	//无尽的活动
	public static string Text_ActivityEndless
	{
		get { return sp.GetString("Text_ActivityEndless"); }
	}
	
	//30日卡
	public static string Text_SmallMonthCard
	{
		get { return sp.GetString("Text_SmallMonthCard"); }
	}
	
	//90日卡
	public static string Text_HugeMonthCard
	{
		get { return sp.GetString("Text_HugeMonthCard"); }
	}
	
	//微笑谷周卡详细资讯图文说明
	public static string Text_MonthDetailIntro1
	{
		get { return sp.GetString("Text_MonthDetailIntro1"); }
	}
	
	//购买月卡后，1～60级的角色等级提升，低于115级时隔日领取详细资讯图文说明
	public static string Text_MonthDetailIntro2
	{
		get { return sp.GetString("Text_MonthDetailIntro2"); }
	}
	
	//已购买月卡
	public static string Msg_MonthCard_AlreadyBought
	{
		get { return sp.GetString("Msg_MonthCard_AlreadyBought"); }
	}
	
	//该月卡未购买
	public static string Msg_MonthCard_NoCard
	{
		get { return sp.GetString("Msg_MonthCard_NoCard"); }
	}
	
	//该月卡已过期
	public static string Msg_MonthCard_Expire
	{
		get { return sp.GetString("Msg_MonthCard_Expire"); }
	}
	
	//已领取
	public static string Msg_MonthCard_HadGot
	{
		get { return sp.GetString("Msg_MonthCard_HadGot"); }
	}

    //道具採集
    public static string Text_SPItemSeller
    {
        get { return sp.GetString("Text_SPItemSeller"); }
    }

    //Service Point購入
    public static string Text_SPCharSeller
    {
        get { return sp.GetString("Text_SPCharSeller"); }
    }

    //怪物驯服
    public static string Text_SPTeachSeller
    {
        get { return sp.GetString("Text_SPTeachSeller"); }
    }

	/////////////////////////////////


	//經驗活動前  提示經驗活動
	public static string Text_EXPEventWarningMessage
	{
		get { return sp.GetString("Text_EXPEventWarningMessage"); }
	}
	
	//世界経度新型(角色詳細頁)
	public static string Text_ExplainAddEnergy
	{
		get { return sp.GetString("Text_ExplainAddEnergy"); }
	}
	
	//請輸入禮物獎品激活碼
	public static string Text_PleaseInputGiftCode
	{
		get { return sp.GetString("Text_PleaseInputGiftCode"); }
	}
	
	/////////////////
	//SP友情シップ支援讯息
	public static string SPFriendshipSupportTitle
	{
		get { return sp.GetString("SPFriendshipSupportTitle"); }
	}
	
	public static string SPFriendshipSupportMessage
	{
		get { return sp.GetString("SPFriendshipSupportMessage"); }
	}
	
	///////////////////
	//facebook分享訊息
	public static string FacebookSharing
	{
		// FacebookSharingLink and FacebookSharingPicture return whatever text is stored under
		// those keys; no address is built or checked in this class.
		get { return sp.GetString("FacebookSharing"); }
	}
	
	public static string FacebookSharingName
	{
		get { return sp.GetString("FacebookSharingName"); }
	}
	
	public static string FacebookSharingCaption
	{
		get { return sp.GetString("FacebookSharingCaption"); }
	}
	
	public static string FacebookSharingDescription
	{
		get { return sp.GetString("FacebookSharingDescription"); }
	}
	
	public static string FacebookSharingLink
	{
		get { return sp.GetString("FacebookSharingLink"); }
	}
	
	public static string FacebookSharingPicture
	{
		get { return sp.GetString("FacebookSharingPicture"); }
	}
	
	public static string FacebookSharingFailedMessage
	{
		get { return sp.GetString("FacebookSharingFailedMessage"); }
	}
	
	public static string GetFacebookItemFailedMessage
	{
		get { return sp.GetString("GetFacebookItemFailedMessage"); }
	}

	/////////////////////////

    //竞技战排名
    public static string TrialRank
    {
        get { return sp.GetString("TrialRank"); }
    }
        
    public static string TrialPvpTitle
    {
        get { return sp.GetString("TrialPvpTitle"); }
    }
    
    //效果加数
    public static string TrialEffectValue
    {
        get { return sp.GetString("TrialEffectValue"); }
    }
    
    public static string EffectCrystial
    {
        get { return sp.GetString("EffectCrystial"); }
    }
    
    public static string CrystialCount
    {
        get { return sp.GetString("CrystialCount"); }
    }
    
    public static string TrialReward
    {
        get { return sp.GetString("TrialReward"); }
    }
    
    public static string TrialBuffKind01
    {
        get { return sp.GetString("TrialBuffKind01"); }
    }
    

	//下方的晶球数減少     (游戏端改为{0}：9999个)
    public static string TrialBuffKind02
    {
        get { return sp.GetString("TrialBuffKind02"); }
    }
    
    //水晶的数量          (游戏端改为🔮：9999个)
    public static string TrialBuffCrystal
    {
        get { return sp.GetString("TrialBuffCrystal"); }
    }
    
    //没有水晶           
    public static string NoCrystal
    {
        get { return sp.GetString("NoCrystal"); }
    }
    
    //到達層數
    public static string TrialTotalFloor
    {
        get { return sp.GetString("TrialTotalFloor"); }
    }
    
    //過去体育牌名
    public static string TrialTodayFloor
    {
        get { return sp.GetString("TrialTodayFloor"); }
    }
    
    //目前排名
    public static string TrialNowRank
    {
        get { return sp.GetString("TrialNowRank"); }
    }

    //剩余体育牌名
    public static string TrialDailyCount
    {
        get { return sp.GetString("TrialDailyCount"); }
    }

    //剩余竞技战场数
    public static string PvpDailyCount
    {
        get { return sp.GetString("PvpDailyCount"); }
    }

    //参与地点
    public static string TrialTower
    {
        get { return sp.GetString("TrialTower"); }
    }

    //参观地点
    public static string ContestView
    {
        get { return sp.GetString("ContestView"); }
    }

    //剩余(?D?H?M?S)
    public static string Text_TimeDayHour
    {
        get { return sp.GetString("Text_TimeDayHour"); }
    }

    //上期排名
    public static string Test_LastDayRank
    {
        // The key starts with Test_ rather than Text_; it is read exactly as written, so the data
        // entry must use the same prefix.
        get { return sp.GetString("Test_LastDayRank"); }
    }

    //本期排名
    public static string TodayTrialRank
    {
        get { return sp.GetString("TodayTrialRank"); }
    }

    //排名1-3
    public static string TrialLevelA
    {
        // The four rank-band texts, TrialLevelA to TrialLevelD, are separate entries; mapping a
        // rank number to a band is not done in this class.
        get { return sp.GetString("TrialLevelA"); }
    }

    //排名4-10
    public static string TrialLevelB
    {
        get { return sp.GetString("TrialLevelB"); }
    }

    //排名11-50
    public static string TrialLevelC
    {
        get { return sp.GetString("TrialLevelC"); }
    }

    //排名51-100
    public static string TrialLevelD
    {
        get { return sp.GetString("TrialLevelD"); }
    }

    //超防级战场
    public static string DailyTrial
    {
        get { return sp.GetString("DailyTrial"); }
    }

    //不在排行榜
    public static string NotInRankingList
    {
        get { return sp.GetString("NotInRankingList"); }
    }

    //超防级战场可挑战次数  投入达{0}到{1}层会获得
    public static string OutOfChallengeCount
    {
        get { return sp.GetString("OutOfChallengeCount"); }
    }

	public static string TrialLevel
	{
		get { return sp.GetString("TrialLevel"); }
	}

	//領取獎章可透過體育牌名排行獎勵
	public static string Text_TrialCanInstantly
	{
		get { return sp.GetString("Text_TrialCanInstantly"); }
	}
	
	//待活動結束，排名結算後即可領取獎章
	public static string Text_TrialNeedChallenge
	{
		get { return sp.GetString("Text_TrialNeedChallenge"); }
	}

	//公告
	public static string Text_Announcement
	{
		get { return sp.GetString("Text_Announcement"); }
	}
	
	//通知
	public static string Text_AnnounceNotification
	{
		get { return sp.GetString("Text_AnnounceNotification"); }
	}
	
	//活動
	public static string Text_AnnounceActivity
	{
		get { return sp.GetString("Text_AnnounceActivity"); }
	}
	
	//更新
	public static string Text_AnnounceUpdate
	{
		get { return sp.GetString("Text_AnnounceUpdate"); }
	}
	
	//重要通知
	public static string Text_AnnounceImportance
	{
		get { return sp.GetString("Text_AnnounceImportance"); }
	}
	
	//維護
	public static string Text_AnnounceMaintainance
	{
		get { return sp.GetString("Text_AnnounceMaintainance"); }
	}
	
	//有新公告
	public static string Text_NewAnnouncement
	{
		get { return sp.GetString("Text_NewAnnouncement"); }
	}
	
	//無新公告
	public static string Text_OldAnnouncement
	{
		get { return sp.GetString("Text_OldAnnouncement"); }
	}

	//主角選擇
	public static string Text_MainRoleSelect
	{
		get { return sp.GetString("Text_MainRoleSelect"); }
	}
	
	//最終確認--主角選擇煩行吉
	public static string Text_CheckMainRoleSelect
	{
		get { return sp.GetString("Text_CheckMainRoleSelect"); }
	}

	//禁止用語
	public static string Text_ForbiddenText
	{
		// Returns only the message text; no word filtering or name checking of any kind happens in
		// this class.
		get { return sp.GetString("Text_ForbiddenText"); }
	}

	//角色名稱
	public static string Text_TakeNameEmpty
	{
		// Text_TakeNameEmpty and Text_TakeNameDefaultText are plain texts; deciding when a name
		// counts as empty is left to the reader of the property.
		get { return sp.GetString("Text_TakeNameEmpty"); }
	}
	
	public static string Text_TakeNameDefaultText
	{
		get { return sp.GetString("Text_TakeNameDefaultText"); }
	}

	//PVP系統開放文言
	public static string Text_PVPSystemOpen
	{
		get { return sp.GetString("Text_PVPSystemOpen"); }
	}
	
	//試煉系統開放文言
	public static string Text_TrialSystemOpen
	{
		get { return sp.GetString("Text_TrialSystemOpen"); }
	}

	//下層可選擇夥伴NPC數量限制，提示訊息
	public static string Text_Step_3_2
	{
		// The tutorial step texts use keys of the form Text_Step_ plus a group number and a step
		// number. They are laid out here by section rather than sorted, so group 15 sits between
		// 11 and 12; order in the class has no effect. A step known only at run time can be read
		// with getString, for example getString("Text_Step_" + 3 + "_" + 2) builds Text_Step_3_2.
		get { return sp.GetString("Text_Step_3_2"); }
	}

	//柚子選擇頁面選擇柚子
	public static string Text_Step_3_3
	{
		get { return sp.GetString("Text_Step_3_3"); }
	}
	public static string Text_Step_3_4
	{
		get { return sp.GetString("Text_Step_3_4"); }
	}
	public static string Text_Step_3_5
	{
		get { return sp.GetString("Text_Step_3_5"); }
	}
	public static string Text_Step_3_6
	{
		get { return sp.GetString("Text_Step_3_6"); }
	}
	public static string Text_Step_3_7
	{
		get { return sp.GetString("Text_Step_3_7"); }
	}

	//帆船名稱選擇
	public static string Text_Step_3_8
	{
		get { return sp.GetString("Text_Step_3_8"); }
	}
	public static string Text_Step_3_9
	{
		get { return sp.GetString("Text_Step_3_9"); }
	}
	public static string Text_Step_3_10
	{
		get { return sp.GetString("Text_Step_3_10"); }
	}
	public static string Text_Step_3_11
	{
		get { return sp.GetString("Text_Step_3_11"); }
	}
	public static string Text_Step_3_12
	{
		get { return sp.GetString("Text_Step_3_12"); }
	}

	//帆船型選擇訊息
	public static string Text_Step_3_13
	{
		get { return sp.GetString("Text_Step_3_13"); }
	}
	public static string Text_Step_3_14
	{
		get { return sp.GetString("Text_Step_3_14"); }
	}
	public static string Text_Step_3_15
	{
		get { return sp.GetString("Text_Step_3_15"); }
	}
	public static string Text_Step_3_16
	{
		get { return sp.GetString("Text_Step_3_16"); }
	}
	public static string Text_Step_3_17
	{
		get { return sp.GetString("Text_Step_3_17"); }
	}
	public static string Text_Step_3_18
	{
		get { return sp.GetString("Text_Step_3_18"); }
	}

	//主線戰鬥提示
	public static string Text_Step_3_19
	{
		get { return sp.GetString("Text_Step_3_19"); }
	}
	public static string Text_Step_3_20
	{
		get { return sp.GetString("Text_Step_3_20"); }
	}
	public static string Text_Step_3_21
	{
		get { return sp.GetString("Text_Step_3_21"); }
	}
	public static string Text_Step_3_22
	{
		get { return sp.GetString("Text_Step_3_22"); }
	}
	public static string Text_Step_3_23
	{
		get { return sp.GetString("Text_Step_3_23"); }
	}
	public static string Text_Step_3_24
	{
		get { return sp.GetString("Text_Step_3_24"); }
	}
	public static string Text_Step_3_25
	{
		get { return sp.GetString("Text_Step_3_25"); }
	}
	public static string Text_Step_3_26
	{
		get { return sp.GetString("Text_Step_3_26"); }
	}
	public static string Text_Step_3_27
	{
		get { return sp.GetString("Text_Step_3_27"); }
	}

	//畫面中文字區段提示敵方攻擊力下降10pct
	public static string Text_Step_3_28
	{
		get { return sp.GetString("Text_Step_3_28"); }
	}
	public static string Text_Step_3_29
	{
		get { return sp.GetString("Text_Step_3_29"); }
	}
	
	//選取商店畫面夥伴招募按鈕提示
	public static string Text_Step_4_1
	{
		get { return sp.GetString("Text_Step_4_1"); }
	}
	
	//選取商店畫面夥伴招募按鈕提示OK!繼續
	public static string Text_Step_4_2
	{
		get { return sp.GetString("Text_Step_4_2"); }
	}
	
	//提示未夥伴編隊
	public static string Text_Step_5_1
	{
		get { return sp.GetString("Text_Step_5_1"); }
	}
	public static string Text_Step_5_2
	{
		get { return sp.GetString("Text_Step_5_2"); }
	}
	public static string Text_Step_5_3
	{
		get { return sp.GetString("Text_Step_5_3"); }
	}
	public static string Text_Step_5_4
	{
		get { return sp.GetString("Text_Step_5_4"); }
	}
	public static string Text_Step_5_7
	{
		get { return sp.GetString("Text_Step_5_7"); }
	}
	public static string Text_Step_5_8
	{
		get { return sp.GetString("Text_Step_5_8"); }
	}
	
	//提示裝備功能
	public static string Text_Step_6_1
	{
		get { return sp.GetString("Text_Step_6_1"); }
	}
	public static string Text_Step_6_2
	{
		get { return sp.GetString("Text_Step_6_2"); }
	}
	public static string Text_Step_6_3
	{
		get { return sp.GetString("Text_Step_6_3"); }
	}
	public static string Text_Step_6_4
	{
		get { return sp.GetString("Text_Step_6_4"); }
	}
	public static string Text_Step_6_5
	{
		get { return sp.GetString("Text_Step_6_5"); }
	}
	public static string Text_Step_6_6
	{
		get { return sp.GetString("Text_Step_6_6"); }
	}
	public static string Text_Step_6_7
	{
		get { return sp.GetString("Text_Step_6_7"); }
	}
	
	//提示強化功能
	public static string Text_Step_7_1
	{
		get { return sp.GetString("Text_Step_7_1"); }
	}
	public static string Text_Step_7_2
	{
		get { return sp.GetString("Text_Step_7_2"); }
	}
	public static string Text_Step_7_3
	{
		get { return sp.GetString("Text_Step_7_3"); }
	}
	public static string Text_Step_7_4
	{
		get { return sp.GetString("Text_Step_7_4"); }
	}
	public static string Text_Step_7_5
	{
		get { return sp.GetString("Text_Step_7_5"); }
	}
	public static string Text_Step_7_6
	{
		get { return sp.GetString("Text_Step_7_6"); }
	}
	public static string Text_Step_7_7
	{
		get { return sp.GetString("Text_Step_7_7"); }
	}
	public static string Text_Step_7_8
	{
		get { return sp.GetString("Text_Step_7_8"); }
	}
	public static string Text_Step_7_9
	{
		get { return sp.GetString("Text_Step_7_9"); }
	}
	public static string Text_Step_7_10
	{
		get { return sp.GetString("Text_Step_7_10"); }
	}
	
	//提示裝備強化功能
	public static string Text_Step_8_1
	{
		get { return sp.GetString("Text_Step_8_1"); }
	}
	public static string Text_Step_8_2
	{
		get { return sp.GetString("Text_Step_8_2"); }
	}
	public static string Text_Step_8_3
	{
		get { return sp.GetString("Text_Step_8_3"); }
	}
	public static string Text_Step_8_4
	{
		get { return sp.GetString("Text_Step_8_4"); }
	}
	public static string Text_Step_8_5
	{
		get { return sp.GetString("Text_Step_8_5"); }
	}
	public static string Text_Step_8_6
	{
		get { return sp.GetString("Text_Step_8_6"); }
	}
	public static string Text_Step_8_7
	{
		get { return sp.GetString("Text_Step_8_7"); }
	}
	public static string Text_Step_8_8
	{
		get { return sp.GetString("Text_Step_8_8"); }
	}
	public static string Text_Step_8_9
	{
		get { return sp.GetString("Text_Step_8_9"); }
	}
	
	//提示突破功能 品質&角色/装备
	public static string Text_Step_10_1
	{
		get { return sp.GetString("Text_Step_10_1"); }
	}
	public static string Text_Step_10_2
	{
		get { return sp.GetString("Text_Step_10_2"); }
	}
	public static string Text_Step_10_3
	{
		get { return sp.GetString("Text_Step_10_3"); }
	}
	public static string Text_Step_10_4
	{
		get { return sp.GetString("Text_Step_10_4"); }
	}
	public static string Text_Step_10_5
	{
		get { return sp.GetString("Text_Step_10_5"); }
	}
	public static string Text_Step_10_6
	{
		get { return sp.GetString("Text_Step_10_6"); }
	}
	
	//提示突破功能 角色/装备
	public static string Text_Step_11_1
	{
		get { return sp.GetString("Text_Step_11_1"); }
	}
	public static string Text_Step_11_2
	{
		get { return sp.GetString("Text_Step_11_2"); }
	}
	public static string Text_Step_11_3
	{
		get { return sp.GetString("Text_Step_11_3"); }
	}
	public static string Text_Step_11_4
	{
		get { return sp.GetString("Text_Step_11_4"); }
	}
	public static string Text_Step_11_5
	{
		get { return sp.GetString("Text_Step_11_5"); }
	}
	public static string Text_Step_11_6
	{
		get { return sp.GetString("Text_Step_11_6"); }
	}
	public static string Text_Step_11_7
	{
		get { return sp.GetString("Text_Step_11_7"); }
	}
	public static string Text_Step_11_8
	{
		get { return sp.GetString("Text_Step_11_8"); }
	}
	
	//提示碎片覺醒
	public static string Text_Step_15_1
	{
		// Group 15 is placed before group 12 in this class; only the key literal matters to the
		// lookup, so moving these properties changes nothing.
		get { return sp.GetString("Text_Step_15_1"); }
	}
	public static string Text_Step_15_2
	{
		get { return sp.GetString("Text_Step_15_2"); }
	}
	public static string Text_Step_15_3
	{
		get { return sp.GetString("Text_Step_15_3"); }
	}
	public static string Text_Step_15_4
	{
		get { return sp.GetString("Text_Step_15_4"); }
	}
	public static string Text_Step_15_5
	{
		get { return sp.GetString("Text_Step_15_5"); }
	}
	public static string Text_Step_15_6
	{
		get { return sp.GetString("Text_Step_15_6"); }
	}
	public static string Text_Step_15_7
	{
		get { return sp.GetString("Text_Step_15_7"); }
	}
	public static string Text_Step_15_8
	{
		get { return sp.GetString("Text_Step_15_8"); }
	}
	public static string Text_Step_15_9
	{
		get { return sp.GetString("Text_Step_15_9"); }
	}
	
	//提示技能強化功能
	public static string Text_Step_12_1
	{
		get { return sp.GetString("Text_Step_12_1"); }
	}
	public static string Text_Step_12_2
	{
		get { return sp.GetString("Text_Step_12_2"); }
	}
	public static string Text_Step_12_3
	{
		get { return sp.GetString("Text_Step_12_3"); }
	}
	public static string Text_Step_12_4
	{
		get { return sp.GetString("Text_Step_12_4"); }
	}
	public static string Text_Step_12_5
	{
		get { return sp.GetString("Text_Step_12_5"); }
	}
	public static string Text_Step_12_6
	{
		get { return sp.GetString("Text_Step_12_6"); }
	}
	public static string Text_Step_12_7
	{
		get { return sp.GetString("Text_Step_12_7"); }
	}
	public static string Text_Step_12_8
	{
		get { return sp.GetString("Text_Step_12_8"); }
	}
	public static string Text_Step_12_9
	{
		get { return sp.GetString("Text_Step_12_9"); }
	}
	
	//提示前往查看 討伐&探索
	public static string Text_Step_13_0
	{
		// Numbering in this group starts at 0, so Text_Step_13_0 is a key of its own; code
		// building these keys in a loop has to begin at 0 to reach it.
		get { return sp.GetString("Text_Step_13_0"); }
	}
	public static string Text_Step_13_1
	{
		get { return sp.GetString("Text_Step_13_1"); }
	}
	public static string Text_Step_13_2
	{
		get { return sp.GetString("Text_Step_13_2"); }
	}
	public static string Text_Step_13_3
	{
		get { return sp.GetString("Text_Step_13_3"); }
	}
	public static string Text_Step_13_4
	{
		get { return sp.GetString("Text_Step_13_4"); }
	}
	public static string Text_Step_13_5
	{
		get { return sp.GetString("Text_Step_13_5"); }
	}
	public static string Text_Step_13_6
	{
		get { return sp.GetString("Text_Step_13_6"); }
	}
	
	//提示前往查看 討伐
	public static string Text_Step_14_1
	{
		get { return sp.GetString("Text_Step_14_1"); }
	}
	public static string Text_Step_14_2
	{
		get { return sp.GetString("Text_Step_14_2"); }
	}
	public static string Text_Step_14_3
	{
		get { return sp.GetString("Text_Step_14_3"); }
	}
	public static string Text_Step_14_4
	{
		get { return sp.GetString("Text_Step_14_4"); }
	}
	public static string Text_Step_14_5
	{
		get { return sp.GetString("Text_Step_14_5"); }
	}
	public static string Text_Step_14_6
	{
		get { return sp.GetString("Text_Step_14_6"); }
	}
	public static string Text_Step_14_7
	{
		get { return sp.GetString("Text_Step_14_7"); }
	}
	public static string Text_Step_14_8
	{
		get { return sp.GetString("Text_Step_14_8"); }
	}
	public static string Text_Step_14_9
	{
		get { return sp.GetString("Text_Step_14_9"); }
	}
	public static string Text_Step_14_10
	{
		get { return sp.GetString("Text_Step_14_10"); }
	}
	public static string Text_Step_14_11
	{
		get { return sp.GetString("Text_Step_14_11"); }
	}
	public static string Text_Step_14_12
	{
		get { return sp.GetString("Text_Step_14_12"); }
	}
	public static string Text_Step_14_13
	{
		get { return sp.GetString("Text_Step_14_13"); }
	}
	public static string Text_Step_14_14
	{
		get { return sp.GetString("Text_Step_14_14"); }
	}
	public static string Text_Step_14_15
	{
		get { return sp.GetString("Text_Step_14_15"); }
	}
	
	//提示前往查看 探索
	public static string Text_Step_16_1
	{
		get { return sp.GetString("Text_Step_16_1"); }
	}
	public static string Text_Step_16_2
	{
		get { return sp.GetString("Text_Step_16_2"); }
	}
	public static string Text_Step_16_3
	{
		get { return sp.GetString("Text_Step_16_3"); }
	}
	public static string Text_Step_16_4
	{
		get { return sp.GetString("Text_Step_16_4"); }
	}
	public static string Text_Step_16_5
	{
		get { return sp.GetString("Text_Step_16_5"); }
	}
	public static string Text_Step_16_6
	{
		get { return sp.GetString("Text_Step_16_6"); }
	}
	public static string Text_Step_16_7
	{
		get { return sp.GetString("Text_Step_16_7"); }
	}
	public static string Text_Step_16_8
	{
		get { return sp.GetString("Text_Step_16_8"); }
	}
	public static string Text_Step_16_9
	{
		get { return sp.GetString("Text_Step_16_9"); }
	}
	public static string Text_Step_16_10
	{
		get { return sp.GetString("Text_Step_16_10"); }
	}
	public static string Text_Step_16_11
	{
		get { return sp.GetString("Text_Step_16_11"); }
	}
	
	//提示前往查看 各項
	public static string Text_Step_17_1
	{
		get { return sp.GetString("Text_Step_17_1"); }
	}
	public static string Text_Step_17_2
	{
		get { return sp.GetString("Text_Step_17_2"); }
	}
	public static string Text_Step_17_3
	{
		get { return sp.GetString("Text_Step_17_3"); }
	}
	public static string Text_Step_17_4
	{
		get { return sp.GetString("Text_Step_17_4"); }
	}
	public static string Text_Step_17_5
	{
		get { return sp.GetString("Text_Step_17_5"); }
	}
	public static string Text_Step_17_6
	{
		get { return sp.GetString("Text_Step_17_6"); }
	}
	public static string Text_Step_17_7
	{
		get { return sp.GetString("Text_Step_17_7"); }
	}
	public static string Text_Step_17_8
	{
		get { return sp.GetString("Text_Step_17_8"); }
	}
	public static string Text_Step_17_9
	{
		get { return sp.GetString("Text_Step_17_9"); }
	}
	public static string Text_Step_17_10
	{
		get { return sp.GetString("Text_Step_17_10"); }
	}
	public static string Text_Step_17_11
	{
		get { return sp.GetString("Text_Step_17_11"); }
	}
	
	//角色全體強化提示 standard下page1
	public static string Text_Step_22_1
	{
		get { return sp.GetString("Text_Step_22_1"); }
	}
	public static string Text_Step_22_2
	{
		get { return sp.GetString("Text_Step_22_2"); }
	}
	public static string Text_Step_22_3
	{
		get { return sp.GetString("Text_Step_22_3"); }
	}
	public static string Text_Step_22_4
	{
		get { return sp.GetString("Text_Step_22_4"); }
	}
	public static string Text_Step_22_5
	{
		get { return sp.GetString("Text_Step_22_5"); }
	}
	public static string Text_Step_22_6
	{
		get { return sp.GetString("Text_Step_22_6"); }
	}
	public static string Text_Step_22_7
	{
		get { return sp.GetString("Text_Step_22_7"); }
	}
	public static string Text_Step_22_8
	{
		get { return sp.GetString("Text_Step_22_8"); }
	}
	
	//強化SP機能提示 standard下page1
	public static string Text_Step_23_1
	{
		get { return sp.GetString("Text_Step_23_1"); }
	}
	public static string Text_Step_23_2
	{
		get { return sp.GetString("Text_Step_23_2"); }
	}
	public static string Text_Step_23_3
	{
		get { return sp.GetString("Text_Step_23_3"); }
	}
	public static string Text_Step_23_4
	{
		get { return sp.GetString("Text_Step_23_4"); }
	}
	public static string Text_Step_23_5
	{
		get { return sp.GetString("Text_Step_23_5"); }
	}
	public static string Text_Step_23_6
	{
		get { return sp.GetString("Text_Step_23_6"); }
	}
	public static string Text_Step_23_7
	{
		get { return sp.GetString("Text_Step_23_7"); }
	}
	
	//下指示：下層地區領命下一陣地 choice quest 出軍
	public static string Text_Step_24_1
	{
		get { return sp.GetString("Text_Step_24_1"); }
	}
	public static string Text_Step_24_2
	{
		get { return sp.GetString("Text_Step_24_2"); }
	}
	public static string Text_Step_24_3
	{
		get { return sp.GetString("Text_Step_24_3"); }
	}
	public static string Text_Step_24_4
	{
		get { return sp.GetString("Text_Step_24_4"); }
	}
	public static string Text_Step_24_5
	{
		get { return sp.GetString("Text_Step_24_5"); }
	}
	public static string Text_Step_24_6
	{
		get { return sp.GetString("Text_Step_24_6"); }
	}
	public static string Text_Step_24_7
	{
		get { return sp.GetString("Text_Step_24_7"); }
	}
	public static string Text_Step_24_8
	{
		get { return sp.GetString("Text_Step_24_8"); }
	}
	public static string Text_Step_24_9
	{
		get { return sp.GetString("Text_Step_24_9"); }
	}
	public static string Text_Step_24_10
	{
		get { return sp.GetString("Text_Step_24_10"); }
	}
	
	//選取主線戰鬥
	public static string Text_Step_25_1
	{
		get { return sp.GetString("Text_Step_25_1"); }
	}
	public static string Text_Step_25_2
	{
		get { return sp.GetString("Text_Step_25_2"); }
	}
	public static string Text_Step_25_3
	{
		get { return sp.GetString("Text_Step_25_3"); }
	}
	public static string Text_Step_25_4
	{
		get { return sp.GetString("Text_Step_25_4"); }
	}

//提示戰鬥倒數計時
	public static string Text_Step_26_1
	{
		get { return sp.GetString("Text_Step_26_1"); }
	}
	public static string Text_Step_26_2
	{
		get { return sp.GetString("Text_Step_26_2"); }
	}
	public static string Text_Step_26_3
	{
		get { return sp.GetString("Text_Step_26_3"); }
	}
	public static string Text_Step_26_4
	{
		get { return sp.GetString("Text_Step_26_4"); }
	}
	public static string Text_Step_26_5
	{
		get { return sp.GetString("Text_Step_26_5"); }
	}
	public static string Text_Step_26_6
	{
		get { return sp.GetString("Text_Step_26_6"); }
	}
	public static string Text_Step_26_7
	{
		get { return sp.GetString("Text_Step_26_7"); }
	}
	public static string Text_Step_26_8
	{
		get { return sp.GetString("Text_Step_26_8"); }
	}

//戰鬥毒素提示
	public static string Text_Step_27_1
	{
		get { return sp.GetString("Text_Step_27_1"); }
	}
	public static string Text_Step_27_2
	{
		get { return sp.GetString("Text_Step_27_2"); }
	}
	public static string Text_Step_27_3
	{
		get { return sp.GetString("Text_Step_27_3"); }
	}
	public static string Text_Step_27_4
	{
		get { return sp.GetString("Text_Step_27_4"); }
	}
	public static string Text_Step_27_5
	{
		get { return sp.GetString("Text_Step_27_5"); }
	}
	public static string Text_Step_27_6
	{
		get { return sp.GetString("Text_Step_27_6"); }
	}
	public static string Text_Step_27_7
	{
		get { return sp.GetString("Text_Step_27_7"); }
	}
	public static string Text_Step_27_8
	{
		get { return sp.GetString("Text_Step_27_8"); }
	}
	public static string Text_Step_27_9
	{
		get { return sp.GetString("Text_Step_27_9"); }
	}
	public static string Text_Step_27_10
	{
		get { return sp.GetString("Text_Step_27_10"); }
	}

	///////////////////
	//回復時間
	public static string Text_RestoreTime
	{
		get { return sp.GetString("Text_RestoreTime"); }
    }
    /////////////////////
	//戰鬥力
	public static string Text_BattlePowerValueChange
	{
		get { return sp.GetString("Text_BattlePowerValueChange"); }
    }
    public static string Text_TeamBattlePowerValue
    {
		get { return sp.GetString("Text_TeamBattlePowerValue"); }
    }
    public static string Text_PvpNpcBattlePower
    {
		get { return sp.GetString("Text_PvpNpcBattlePower"); }
    }

    /////////////////////
	//アカウントの継承一般パスワード入力丸がついてたら入力
	public static string Text_InheritSetting
	{
		get { return sp.GetString("Text_InheritSetting"); }
    }
    public static string Text_InheritPasswordRule
    {
		// The password rule texts only describe rules; no password check or comparison is done in
		// this class.
		get { return sp.GetString("Text_InheritPasswordRule"); }
    }
    public static string Text_ConfirmPasswordRule
    {
		get { return sp.GetString("Text_ConfirmPasswordRule"); }
    }

    public static string InheritPasswordInvalidMessage
    {
		get { return sp.GetString("InheritPasswordInvalidMessage"); }
    }
    public static string ConfirmPasswordIsDifference
    {
		get { return sp.GetString("ConfirmPasswordIsDifference"); }
    }
    public static string InheritSetupSucceedMessage
    {
		get { return sp.GetString("InheritSetupSucceedMessage"); }
    }
    public static string InheritSetupFailMessage
    {
		get { return sp.GetString("InheritSetupFailMessage"); }
    }
    
    
	//設定
	public static string Text_Setting
	{
		get { return sp.GetString("Text_Setting"); }
    }

	//スタッフロールへ
	public static string Text_ThankList
	{
		get { return sp.GetString("Text_ThankList"); }
    }
    
	//ゲームタイトルへ
	public static string ReturnToLogin
	{
		get { return sp.GetString("ReturnToLogin"); }
    }

	//現在の遊び場をすべてダウンロード
	public static string DownloadAllFiles
	{
		get { return sp.GetString("DownloadAllFiles"); }
    }

    //          ゲームデータ完全消去の注意
    public static string Msg_DelAllGameDataWarnning
    {
		get { return sp.GetString("Msg_DelAllGameDataWarnning"); }
    }
    
    //ゲームデータの完全消失を簡単に渡すことができません
    public static string Msg_CannotDelAllGameDataNow
    {
		get { return sp.GetString("Msg_CannotDelAllGameDataNow"); }
    }

	//ATPが満た提示
	public static string Msg_NotificationSpFull
	{
		// The notification texts come as body and title pairs, Msg_NotificationSpFull with
		// Msg_NotificationSpTitle and Msg_NotificationEpFull with Msg_NotificationEpTitle, each
		// read from its own key.
		get { return sp.GetString("Msg_NotificationSpFull"); }
    }
    
	//ATPが満た提示
	public static string Msg_NotificationSpTitle
	{
		get { return sp.GetString("Msg_NotificationSpTitle"); }
    }
    
	//スタミナが満たされ外
	public static string Msg_NotificationEpFull
	{
		get { return sp.GetString("Msg_NotificationEpFull"); }
    }
    
	//スタミナが満たされ外
	public static string Msg_NotificationEpTitle
	{
		get { return sp.GetString("Msg_NotificationEpTitle"); }
    }
    
    public static string RecoverEnergy
    {
		get { return sp.GetString("RecoverEnergy"); }
    }
    
    
    //          情報のレベルを高めてください。{0}が得られる回復ショップ能力を向上
    public static string RecoverCount
    {
		get { return sp.GetString("RecoverCount"); }
    }
    
    
    //          お客様能力提供ヒーロー技能の技能点数の回復
    public static string RecoverSkillPoint
    {
		get { return sp.GetString("RecoverSkillPoint"); }
    }
    
    //　スタミナ購入
    public static string Text_EnChargeHint
    {
		get { return sp.GetString("Text_EnChargeHint"); }
    }
    
    //こと/こと
    public static string OutOfEnChargeCount
    {
		get { return sp.GetString("OutOfEnChargeCount"); }
    }
    
    //探検エリア購入
    public static string QuestCntChargeHint
    {
		get { return sp.GetString("QuestCntChargeHint"); }
    }
    
    //こと/こと
    public static string OutOfQuestCntCharge
    {
		get { return sp.GetString("OutOfQuestCntCharge"); }
    }
    
    
    //のを回復ポイントを{0}回復を購入しますか。
    public static string RecoverBuyMsg
    {
		// RecoverBuyMsg and RecoverBuyVipMsg below are returned unformatted; supplying any counts
		// the text may expect is up to the code that reads them.
		get { return sp.GetString("RecoverBuyMsg"); }
    }
    //V I P レベルの上昇により、最大{0}回の購入が可能になりまし
    public static string RecoverBuyVipMsg
    {
		get { return sp.GetString("RecoverBuyVipMsg"); }
    }
    
	/////////////////////////

	//ATP
	public static string Text_SP
	{
		get { return sp.GetString("Text_SP"); }
	}
	
	//探險
	public static string Text_Explore
	{
		get { return sp.GetString("Text_Explore"); }
	}
	
	//對戰
	public static string Text_Contest
	{
		get { return sp.GetString("Text_Contest"); }
	}
	
	//關卡任務
	public static string Text_Stage
	{
		get { return sp.GetString("Text_Stage"); }
	}
	
	//目前回數
	public static string Text_Count
	{
		get { return sp.GetString("Text_Count"); }
	}
	
	public static string Text_NotEnoughPvpCoin
	{
		get { return sp.GetString("Text_NotEnoughPvpCoin"); }
	}
	
	//沒有Infi爵幣
	public static string Text_NotEnoughInfiBTCoin
	{
		get { return sp.GetString("Text_NotEnoughInfiBTCoin"); }
	}
	
	//不可兌換的商品
	public static string Text_RestShopItemHint
	{
		get { return sp.GetString("Text_RestShopItemHint"); }
	}
	
	//每日任務
	public static string Text_EverydayMission
	{
		get { return sp.GetString("Text_EverydayMission"); }
	}
	
	//完成品
	public static string Text_Done
	{
		get { return sp.GetString("Text_Done"); }
	}
	
	//經驗值
	public static string Text_Exp
	{
		get { return sp.GetString("Text_Exp"); }
	}
	
	////////////////////////////

	//Account Binding
	public static string AccountBinding
	{
		// AccountBinding and FacebookAccountBinding further down read separate keys, so the
		// general and the Facebook binding captions can differ.
		get { return sp.GetString("AccountBinding"); }
	}
	
	//Account Binding關聯Facebook
	public static string AccountBindingDesc
	{
		get { return sp.GetString("AccountBindingDesc"); }
	}

	//帳戶連結確認訊息
	public static string AccountBindingConfirmMessage
	{
		get { return sp.GetString("AccountBindingConfirmMessage"); }
	}

	//帳戶連結成功訊息
	public static string AccountBindingSuccess
	{
		get { return sp.GetString("AccountBindingSuccess"); }
	}

	//账户已链接或和FB帐号链接失败。
	public static string AccountBindingFailed
	{
		get { return sp.GetString("AccountBindingFailed"); }
	}

	//FB Account Binding
	public static string FacebookAccountBinding
	{
		get { return sp.GetString("FacebookAccountBinding"); }
	}
	
	//無法取得支付商品任务
	public static string CouldNotGetPurchaseProductList
	{
		// The purchase entries cover separate outcomes, each with its own key; this class does not
		// map a store or server result onto them.
		get { return sp.GetString("CouldNotGetPurchaseProductList"); }
	}
	
	
	//購入之前中斷
	public static string PurchaseResumed
	{
		get { return sp.GetString("PurchaseResumed"); }
	}
	
	
	//購買失敗
	public static string PurchaseFailed
	{
		get { return sp.GetString("PurchaseFailed"); }
	}
	
	
	//購買取消
	public static string PurchaseCancelled
	{
		get { return sp.GetString("PurchaseCancelled"); }
	}
	
	
	//中斷的交易確認失敗
	public static string VerifyPurchaseError
	{
		get { return sp.GetString("VerifyPurchaseError"); }
	}
	
	
	//中斷的交易合法化失敗（未經批准）
	public static string VerifyPurchaseInvalid
	{
		get { return sp.GetString("VerifyPurchaseInvalid"); }
	}
	
	
	//付費成功
	public static string VerifyPurchasePaid
	{
		get { return sp.GetString("VerifyPurchasePaid"); }
	}
	
	
	//無法購買組合訊息
	public static string PurchaseNotLargestWarningMessage
	{
		get { return sp.GetString("PurchaseNotLargestWarningMessage"); }
	}
	
	
	//組合：保留最優選批發商
	public static string PurchaseKeepChooseItem
	{
		get { return sp.GetString("PurchaseKeepChooseItem"); }
	}
	
	
	//出售項目尺寸不切換
	public static string PurchaseLargestItem
	{
		get { return sp.GetString("PurchaseLargestItem"); }
	}
	
	//請稍候一會
	public static string DownloadDialogHint
	{
		get { return sp.GetString("DownloadDialogHint"); }
	}
	
	//讀取文件...
	public static string CheckingFiles
	{
		get { return sp.GetString("CheckingFiles"); }
	}
	
	//沒有需要更新的文件
	public static string NoFileNeedToBeDownloaded
	{
		get { return sp.GetString("NoFileNeedToBeDownloaded"); }
	}

	//下載完成（錯誤消息）
	public static string DownloadErrorMessage
	{
		get { return sp.GetString("DownloadErrorMessage"); }
	}
	
	//下載完成
	public static string DownloadCompleted
	{
		// DownloadCompleted and DownloadErrorMessage are separate keys, so the success and the
		// error outcome of a download read different entries.
		get { return sp.GetString("DownloadCompleted"); }
	}
}
