using UnityEngine;

/// <summary>
/// Plain stage record; every count defaults to zero when absent, so a zero means none is generated
/// or required rather than unlimited.
/// </summary>
public class ServerSceneEventData
{
	public string name;
	public int totalMapNormalItemCnt;			// 맵에 생성할 일반아이템 갯수
	public int totalMapRareItemCnt;			// 맵에 생성할 레어 아이템 갯수
	public int totalMapNPCItemCnt;			// 맵에 생성할 NPC 아이템 갯수
	public int totalBosses;						// 맵에 최소제작 보스 몬스터
	/// <summary>
	/// Front, back and five elite counts are tracked separately, so each enemy kind is checked on
	/// its own.
	/// </summary>
	public int totalNeededEnemysFront;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysBack;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysElite1;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysElite2;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysElite3;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysElite4;			// 처치에 필요한 적 갯수
	public int totalNeededEnemysElite5;			// 처치에 필요한 적 갯수
	/// <summary>
	/// The five event counts are indexed 1 to 5, parallel to the elite counts.
	/// </summary>
	public int totalNeededEventEnemys1;		// 처치에 필요한 이벤트 몬스터 갯수
	public int totalNeededEventEnemys2;		// 처치에 필요한 이벤트 몬스터 갯수
	public int totalNeededEventEnemys3;		// 처치에 필요한 이벤트 몬스터 갯수
	public int totalNeededEventEnemys4;		// 처치에 필요한 이벤트 몬스터 갯수
	public int totalNeededEventEnemys5;		// 처치에 필요한 이벤트 몬스터 갯수
}
