using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One candidate enemy in a stage's enemy pool.
/// </summary>
public class StageEnemy
{
    public int ID;
    public int Weight;
    public int Rate;
    public int RewardID;
    public int Position;
}

public class StageEliteEnemy
{
    public int ID;
    public int RewardID;
    /// <summary>
    /// Elite enemies carry a role position enum rather than the integer position used by
    /// StageEnemy.
    /// </summary>
    public MapPlayCommonDefine.eROLE_POS Position;
}

#region StageDropItems
public class TreasureItem
{
    public int ItemID;
    public int Rate;
}
#endregion

public class QuestStageData
{
    /// <summary>
    /// Static definition of one stage. SortIndex orders stages within a tag and starts at 1, so the
    /// first stage is the one with index 1.
    /// </summary>
    public int ID;    // PK
    public int TagID;    // 상위 KeyID
    public int SortIndex;  // 최상위 태그의 하위 정렬번호.
    public string Name;  // 스테이지 명칭
    /// <summary>
    /// Cost is a byte, so the value stays within 0 to 255.
    /// </summary>
    public byte Cost;   // 기력 소모치
    public int DailyCount;   // 일 도전 가능 횟수
    public string StageData;  // 멥 이펙트 및 기타 정보 문자열 intData,floatData,stringData || intData,floatData,stringData ...

    public string StageEvent;    // 리드시 gamedata 서버 처리용 이벤트 데이터  const gamedata::eStageEvnet

    public int LevelRule;    // 권장 레벨에 대한 검증 함수 식별키
    public int LevelNum;    // 권장 레벨에 대한 부과 value
    public int[] Rewards;    // 렙 업 보상 카드 array
    public int[] RealRewards; // 실제 보상 카드
    public StageEnemy[] Enemys;   // 적
    public StageEnemy[] FrontEnemys; // 앞줄 적
    public StageEnemy[] BackEnemys; // 뒷줄 적
    public StageEliteEnemy[] EliteEnemys; // 중간보스 정보
    public StageEnemy[] EventEnemys;
    public StageEnemy Boss; // 보스 몬스터 정보 + 보스 게이지 정보
    public int RewardPlrExp;  // 보스 격파 시 주어지는 경험치. 서버연동으로 
    public int RaidExp;   // 레이드 경험치
    public int RaidMoney;    // 레이드 금화
    public List<TreasureItem> Treasures; // 드랍 아이템
    public List<TreasureItem> RareTreasures;
    public List<TreasureItem> NpcTreasures;
    public string BGMusic;   // 배경음.
    public int StartStory;    // 도입 스토리 ID
    public int EndStory;  // 스토리 마무리 ID
    public int FragmentID;    // 마무리 스토리 종료 후 해금할 조각 ID. 항상 스토리의 마지막 단계로 배치할 것.
    public string Description;
    public string BGImage;

    public int MapWeatherIndex;
    public int BattleWeatherIndex;
    public int Price; //퍼펙트 시 카우프 획득량
    public int ShowAll; //전체보기 on/off
    public int StageImage;
    public List<int> BossStrategys; // 보스 일정 HP에 소환 해야하는 카드 ID 리스트.
}
