/*
 * Orders mercenaries by their leader's total agility, highest first, when passed to a sort.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// 傭兵を比較するクラス。
	/// </summary>
	public class MercenaryAGIComparer: IComparer<MercenaryData>
	{
		#region IComparer メンバ
		/// <summary>
		/// If A is slower than B, this returns 1; for example, Agi 30 against 20 returns -1, so 30
		/// sorts first.
		/// </summary>
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			if (dataA.leaderInfo.TotalValues.Agi < dataB.leaderInfo.TotalValues.Agi)
			{
				return 1;
			}
			else if (dataA.leaderInfo.TotalValues.Agi > dataB.leaderInfo.TotalValues.Agi)
			{
				return -1;
			}
			
			return 0;
		}
		#endregion
	}
}
