/*
 * Plain data classes, public fields with no logic besides a copy method, that carry stage play to
 * and from the backend: the enemy groups, rewards and map items used to enter a stage, the
 * experience, coins, cards, rank and enemies reported on leaving it, and the reply with items,
 * player level and level-up cards.
 */
using System.Collections.Generic;

// 백엔드 데이터 처리.

public class EnemyDataFromServer
{
    public int enemyID = 0;
    public int rewardID = 0;
    public int giveMoney = 0;
    public int giveExp = 0;

    /// <summary>
    /// MemberwiseClone makes a shallow copy, and that copy is fully independent here because all
    /// four fields are ints.
    /// </summary>
    public EnemyDataFromServer clone(){
        EnemyDataFromServer newData = this.MemberwiseClone() as EnemyDataFromServer;
        return newData;
    }
}

public class EnterStageData
{
    /// <summary>
    /// Stage level starts at 1; every list and array below stays null until something fills it.
    /// </summary>
    public int StageLV = 1;
    public List<EnemyDataFromServer> EnemyList;
    public List<EnemyDataFromServer> EnemyListFront;
    public List<EnemyDataFromServer> EnemyListBack;
    public List<EnemyDataFromServer> EnemyListElite1;
    public List<EnemyDataFromServer> EnemyListElite2;
    public List<EnemyDataFromServer> EnemyListElite3;
    public List<EnemyDataFromServer> EnemyListElite4;
    public List<EnemyDataFromServer> EnemyListElite5;
    public List<EnemyDataFromServer> EnemyListEvent1;
    public List<EnemyDataFromServer> EnemyListEvent2;
    public List<EnemyDataFromServer> EnemyListEvent3;
    public List<EnemyDataFromServer> EnemyListEvent4;
    public List<EnemyDataFromServer> EnemyListEvent5;
    public List<EnemyDataFromServer> BossList;
    public List<ItemGroup> RewardItems;
    public List<ItemGroup> MapNormalItems;
    public List<ItemGroup> MapRareItems;
    public List<ItemGroup> MapNPCItems;
    public LaunchFStageCardData[] launchFStageCards;
    public bool hadInvitedAllay;
}

public class ExitStageReqData
{
    public int exp;       //스테이지 클리어시 획득 경험치
    public int coins;   //스테이지 클리어시 획득 원더
    public List<int> cards;    //최종적으로 전투에서 획득한 카드
    public int clearStageRank;
    public List<int> deathCards;
    public List<int> enemies;
}

public class ExitStageAckData
{
    public List<ItemGroup> items; 
    /// <summary>
    /// Reuses the exit request type to hold the reward values sent back in the reply.
    /// </summary>
    public ExitStageReqData realRewards;
    public int playerLv;
    public List<LevelUpCardData> levelUpCards;
    public LaunchFStageCardData[] launchFStageCards;
}
