/*
 * Fills one VIP level panel with the level label, the charge cost and one content line per perk
 * the level unlocks. SetData gets the lines from GetContentStr. GetContentStr walks the function
 * kinds in numeric order and keeps each non-empty string that GetFuncStr builds from DataStore
 * tables. The grid is then repositioned around any hidden labels.
 */
using UnityEngine;

public class VIPSubChild : MonoBehaviour {

	public UILabel VipLvLbl;
	public UILabel ChargeNumLbl;
	public UILabel[] ContentLbl;
	public UIGrid GridComp;

	public void SetData(VIPTabData data)
	{
		VipLvLbl.text = string.Format("VIP{0}", data.Level);
		ChargeNumLbl.text = string.Format(GlobalString.Text_ChargePrice, data.Cost);

		// Without sub data the content labels are left untouched, including text from an earlier
		// call, and the grid is not repositioned.
		if (data.SubData == null) {				
			return;
		}

		var strs = GetContentStr (data.Level);
		// Lines fill labels in order. Labels beyond the line count are hidden, and lines beyond
		// the label count are dropped.
		for (int i = 0; i < ContentLbl.Length; i++) {
			if (i < strs.size) {
				ContentLbl[i].text = strs[i];
			} else {
				ContentLbl[i].gameObject.SetActive(false);
			}
		}

		GridComp.Reposition ();
	}
	/// <summary>
	/// A VIP value at or below this means the level lacks the perk, and nothing is listed for it.
	/// </summary>
	private const int VIP_INVALID = 0;
	private const int DEFAULT_PAY_GOLD_INTERVAL_HOURS = 20;
	private BetterList<string> GetContentStr(int vipLv) {
		var curStrs = new BetterList<string> ();
		string str = string.Empty;
		// Covers every function kind whose integer value lies between AP_RECOVER and CH_10_SKIP
		// inclusive, so lines follow the enum's numeric order.
		for (int i = (int)FunctionKindType.AP_RECOVER; i <= (int)FunctionKindType.CH_10_SKIP; i++) {
			str = GetFuncStr(i, vipLv);
			if ( ! string.IsNullOrEmpty(str)) {
				curStrs.Add(str);
			}
		}

		return curStrs;
	}

	private string GetFuncStr(int funcKind, int vipLv) {
		int times = 0;

		switch ((FunctionKindType)funcKind) {
		case FunctionKindType.AP_RECOVER:			// AP回復回数追加
			// Recovery perks are listed only when the player's matching recover-times entry
			// exists. The text shows the constant table's base count plus the VIP bonus, so a base
			// of 5 and a bonus of 2 shows 7.
			if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.AP != null) {
				times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.AP_RECOVER, vipLv);
				if (times > VIP_INVALID) {
					return string.Format(GlobalString.Text_VIPFunction1, DataStore.GetConstantTabData((int)ConstantKind.AP_RECOVER_NUM) + times);
				}
			}
			break;
		case FunctionKindType.PVP_RECOVER:			// PVP回復回数追加
			if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.PVP != null) {
				times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.PVP_RECOVER, vipLv);
				if (times > VIP_INVALID) {
					return string.Format(GlobalString.Text_VIPFunction2, DataStore.GetConstantTabData((int)ConstantKind.PVP_PLAY_LIMIT_NUM) + times);
				}
			}
			break;
		case FunctionKindType.EP_RECOVER:			// EP回復回数追加
			if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.EP != null) {
				times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.EP_RECOVER, vipLv);
				if (times > VIP_INVALID) {
					return string.Format(GlobalString.Text_VIPFunction3, DataStore.GetConstantTabData((int)ConstantKind.EP_RECOVER_NUM) + times);
				}
			}
			break;
		case FunctionKindType.GOLD_PAY:	// 金貨購入
			// Unlike the other kinds, gold purchase is always listed, even when the looked-up
			// value is zero.
			return string.Format(GlobalString.Text_VIPFunction4, DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.GOLD_PAY, vipLv));
		case FunctionKindType.GOLD_FREE_TIME:
			times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.GOLD_FREE_TIME, vipLv);
			if(times > VIP_INVALID){
				// A VIP value of 4 formats as 24, the default interval plus the value.
				return string.Format(GlobalString.Text_VIPFunction5, DEFAULT_PAY_GOLD_INTERVAL_HOURS + times);
			}
			break;
		case FunctionKindType.CH_RESET:
			times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.CH_RESET, vipLv);
			if(times > VIP_INVALID){
				// These perks only need a positive value, and their text carries no number.
				return GlobalString.Text_VIPFunction6;
			}
			
			break;        
		case FunctionKindType.TECHNIQUE:
			// Technique always yields an empty string, so GetContentStr never lists it.
			return string.Empty;
		case FunctionKindType.SELL_USE:
			times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.SELL_USE, vipLv);
			if(times > VIP_INVALID){
				return GlobalString.Text_VIPFunction8;
			}
			
			break;
		case FunctionKindType.STAMINA_SP:
			times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.STAMINA_SP, vipLv);
			if(times > VIP_INVALID){
				return string.Format(GlobalString.Text_VIPFunction9, DataStore.GetConstantTabData((int)ConstantKind.SKILL_POINT_FOR_STAMINA) + times);
			}
			
			break;
		case FunctionKindType.CH_10_SKIP:
			times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.CH_10_SKIP, vipLv);
			if(times > VIP_INVALID){
				return GlobalString.Text_VIPFunction10;
			}
			
			break;
		case FunctionKindType.SP_RECOVER:	    // SP回復回数追加
			if (DataStore.player.RecoverTimes != null && DataStore.player.RecoverTimes.SkillPoint != null) {
				times = DataStore.GetVIPFuncNum(VIPTabType.VIP, (int)FunctionKindType.SP_RECOVER, vipLv);
				if (times > VIP_INVALID) {
					return string.Format(GlobalString.Text_VIPFunction11, DataStore.GetConstantTabData((int)ConstantKind.SP_RECOVER_NUM) + times);
				}
			}
			break;		
		default:
			break;
		}
		
		return string.Empty;
	}
}
