/// <summary>
/// Tutorial UI kinds numbered from 1; CardRefine is 20, then by value come CardRefineSp 21,
/// CardRefineAni 22 and CardRefineSpAni 23, even though they are declared in another order.
/// BagCommonUI resumes at 24, and the list runs up to TrialPanelUI at 30.
/// </summary>
public enum NewbieUIKind
{
	MainUI = 1,
	HomeUI,
	TeamMenuUI,
	CardDetailUI,
	CardList,
	CardLvUpUI,
	DisassembleUI,
	CardLvUpAniView,
	QuestView,
	QuestDetailView,
	BattlePrepair,
	EquipmentList,
	EquipemntLvUp,
	StoreView,
	GachaResultMsg,
	MercenaryUI,
	CardCombineList,
	BattleScene,
	ShipSystemUI,
	CardRefine,
	CardRefineAni = 22,
	CardRefineSp = 21,
	CardRefineSpAni = 23,
	BagCommonUI,
	GiftListUI,
	SimpleMsgBox,
	ExploreUI,
	PVPPanel,
	PVPResultView,
	TrialPanelUI
}
