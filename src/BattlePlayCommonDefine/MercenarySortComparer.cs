/*
 * Generic comparers over MercenaryData that each sort descending on one key: last online time,
 * leader level, or the leader's total HP, Str or Int. Each returns 1 when the first value is
 * smaller, so larger values come first, and 0 on ties, which leaves the order of tied entries to
 * the sort algorithm.
 */
using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	public class MercenaryLastOnlineTimeComparer : IComparer<MercenaryData>
	{
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			if (dataA.lastOnlineTime < dataB.lastOnlineTime)
				return 1;
			
			if (dataA.lastOnlineTime > dataB.lastOnlineTime)
				return -1;

			return 0;
		}
	}

	public class MercenaryLevelComparer : IComparer<MercenaryData>
	{
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			// Leader level 25 against 40 returns 1, so the level-40 mercenary sorts ahead.
			if (dataA.leaderInfo.Lv < dataB.leaderInfo.Lv)
				return 1;
			
			if (dataA.leaderInfo.Lv > dataB.leaderInfo.Lv)
				return -1;

			return 0;
		}
	}

	public class MercenaryHPComparer : IComparer<MercenaryData>
	{
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			if (dataA.leaderInfo.TotalValues.HP < dataB.leaderInfo.TotalValues.HP)
				return 1;
			
			if (dataA.leaderInfo.TotalValues.HP > dataB.leaderInfo.TotalValues.HP)
				return -1;

			return 0;
		}
	}

	public class MercenarySTRComparer : IComparer<MercenaryData>
	{
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			if (dataA.leaderInfo.TotalValues.Str < dataB.leaderInfo.TotalValues.Str)
				return 1;
			
			if (dataA.leaderInfo.TotalValues.Str > dataB.leaderInfo.TotalValues.Str)
				return -1;

			return 0;
		}
	}

	public class MercenaryINTComparer : IComparer<MercenaryData>
	{
		int IComparer<MercenaryData>.Compare(MercenaryData dataA, MercenaryData dataB)
		{
			if (dataA.leaderInfo.TotalValues.Int < dataB.leaderInfo.TotalValues.Int)
				return 1;
			
			if (dataA.leaderInfo.TotalValues.Int > dataB.leaderInfo.TotalValues.Int)
				return -1;

			return 0;
		}
	}
}
