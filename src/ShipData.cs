using UnityEngine;




public class ShipPositionAddAttribute
{
    public eShipAddAttributeType addType;
    public int addValueBase;
};
public class ShipUnlockCondition
{
    public eUnlockConditionType ConditionID;
    public int ConditionVal;                    // 해금 조건 값
}

public class ShipData
{
	public int ID;                           // 배 ID
	public string Name;                      // 배 명
    public string ShipInstanceName;          // 배 이름
    public string ShipTextureName;           // 배 리소스명
    /// <summary>
    /// Links to ShipExpData.GroupId to pick this ship's experience table.
    /// </summary>
    public int ExpId;                        // 배 경험치 ID
	public int[] SkillIDs;                   // 배 스킬 인덱스
	public int AdditionValue;               // 배 대공
	/// <summary>
	/// Null when the ship has no firing bonuses; each entry adds its base value to one attribute
	/// type.
	/// </summary>
	public ShipPositionAddAttribute[] posAddAttributes;	// 배 사격보정
	/// <summary>
	/// Every listed condition pairs a condition type with its threshold value.
	/// </summary>
	public ShipUnlockCondition[] unlockConditions;
	public int Int;                          // 배 체력
	public int IntGrow;                     // 배 강화
    public int Burst;                        // 배 장갑
	public string IconSet;					 // 배 아이콘
	/// <summary>
	/// Only 0, 1 and 2 are listed as meanings.
	/// </summary>
	public int Factor;						 // 배 분류 0: 없음, 1: 편제함, 2: 기념함
}
