using UnityEngine;

public class ShipExpData
{
    public int GroupId;			// 경험치 테이블 ID
	/// <summary>
	/// One entry per level, so the array length sets how many levels the table covers.
	/// </summary>
	public int[] Exp;			// 각 레벨별 경험치
}
