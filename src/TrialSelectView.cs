/*
 * Runs the trial tower select panel. It shows crystals, trial buff stats, the next floor and each
 * difficulty's reward, and refreshes whenever player data changes. A difficulty tap goes to
 * OnChallenge, which compares the next floor with the all-time record for this stage's level.
 * Floors the record covers are first offered to the server for an instant clear, with the result
 * shown in the victory panel. Other floors, and failed instant clears, go through EnterTrial,
 * which builds the battle data from the server reply and starts the trial battle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MapPlayCommonDefine;

public class TrialSelectData
{
    public int ID;
    public int Crystal;
    public int ItemID;
    public int CharacterID;
}

public class TrialSelectView : MonoBehaviour {

    public GameObject AddBuffBtn;
    public GameObject TrialEffectPrefab;
    public UIGrid grid;
    public List<TrialStageObject> TrialStages;
    public UILabel HPLabel;
    public UILabel STRLabel;
    public UILabel INTLabel;
    public UILabel AGILabel;
    
    public UILabel CrystalCountLabel;
    public UILabel LevelLable;

    public TrialVictoryView trialVictoryView;
    /// <summary>
    /// Stage level passed to Create. It picks the TrialLevelKind that both the record lookups and
    /// the battle background use.
    /// </summary>
    int StageLv;

    NewbieObject newbieObj = null;

    public static void Create(int stageLv)
    {
        GameObject parent = GameObject.Find("UI Root");
        if (parent == null)
        {
            Util.LogError("UI Root not found.");
            return;
        }

        GameObject prefab = Resources.Load("UI/Trial/TrialSelectPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load TrialSelectPanel prefab");
            return;
        }

        GameObject go = NGUITools.AddChild(parent, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate TrialSelectPanel");
            return;
        }

        // Set after AddChild, when Awake has already run but Start has not, so UpdateData in Start
        // already sees this value.
        go.GetComponent<TrialSelectView>().StageLv = stageLv;
    }

    void Awake()
    {
        UIEventListener.Get(AddBuffBtn).onClick += OnClickAddBuff;
        
        View v = new View(gameObject, GlobalString.TrialTower);

        // Stage i shows reward i only while the reward array has that index. Every stage still
        // forwards its start tap to OnChallenge.
        for (int i = 0; i < TrialStages.Count; i++)
        {
            if (i < DataStore.player.InfiniteBattleRewards.Length)
            {
                TrialStages[i].SetReward(DataStore.player.InfiniteBattleRewards[i]);
            }
            TrialStages[i].OnStartTrial += OnChallenge;
        }

        // Player changes refresh the crystal, buff and floor labels. OnDestroy removes this
        // handler so a destroyed panel stops receiving updates.
        DataStore.player.onChanged += UpdateData;

        newbieObj = GetComponent<NewbieObject>();
    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= UpdateData;
    }

    void Start()
    {
        UpdateData();

        if (NewbieView.IsFinishNewbieTrial() == false)
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.TrialPanelUI, newbieObj);
        }
    }

    void UpdateData()
    {
        SetCrystalCount(DataStore.player.Crystal);
        SetEffectData(DataStore.player.InfiniteBattleBuffEffect);
        SetLevelText(DataStore.player.InfiniteBattleTopFloor+1);
    }

    void OnClickAddBuff(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        TrialBuffView.Create();
    }

    public void SetEffectData(TrialBuffEffect effect)
    {
        HPLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectHP, effect.HP);
        STRLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectStr, effect.STR);
        INTLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectInt, effect.INT);
        AGILabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectSP14, effect.AGI);
    }

    /// <summary>
    /// The floor argument only feeds the text. The check itself uses top floor + 1 against this
    /// level's all-time record. For example, with record 5 and top floor 3 the target is 4, which
    /// is at most 5, so the label says the floor can be cleared instantly.
    /// </summary>
    public void SetLevelText(int floor)
    {
        TrialMainView.TrialLevelKind kind = TrialMainView.GetTrialLevel(StageLv);        
        int level = (int)kind;

        int topRecord = 0;
        DataStore.player.InfiniteBattleTopRecordsForever.TryGetValue(level, out topRecord);

        int targetFloor = DataStore.player.InfiniteBattleTopFloor + 1;
        if (targetFloor <= topRecord)
        {
            LevelLable.text = string.Format(GlobalString.TrialLevel, floor) + "\n" + GlobalString.Text_TrialCanInstantly;
        }
        else
        {
            LevelLable.text = string.Format(GlobalString.TrialLevel, floor) + "\n" + GlobalString.Text_TrialNeedChallenge;
        }
    }

    public void SetCrystalCount(int count)
    {
        // The count is formatted twice: first into the crystal amount string, then into the
        // surrounding count-label template.
        string crystalCount = string.Format(GlobalString.EffectCrystial, count);
        CrystalCountLabel.text = string.Format(GlobalString.CrystialCount, crystalCount);
    }

    /// <summary>
    /// Asks the server to start a trial battle at the given difficulty. On success it rebuilds the
    /// battle state from the reply dictionary (enemy roster, stage level, background, the player's
    /// team and ship, random key) and enters the trial battle.
    /// </summary>
    void EnterTrial(int kind)
    {
        ServerProxy.enterBattle(kind, (result, data) =>
        {
            if (result == Result.OK)
            {
                // Set before the battle so that TrialVictoryView later returns through the Main
                // scene.
                TrialBattleDataProvider.IsInTrial = true;
                int rounds = 0;
                var dataDict = data as Dictionary<string, object>;
                object obj;
                if (dataDict.TryGetValue("currentFloor", out obj))
                {
                    rounds = Convert.ToInt32(obj);
                }

                int[] enemies = null;
                if (dataDict.TryGetValue("resultEnemyIds", out obj))
                {
                    enemies = Util.toObjectArray<int[]>(obj as List<object>);
                }

                List<EnemyData> enemyDataList = new List<EnemyData>();
                // Enemies 0 to 2 go on the near line and the rest on the far line. For example,
                // five enemy ids give three near and two far.
                for (int i = 0; i < enemies.Length; i++)
                {
                    int lineModeInfo = (int)(MapPlayCommonDefine.Define.StageELineMode.kStageEMiddleLine);
                    if (i < 3)
                        lineModeInfo = (int)(MapPlayCommonDefine.Define.StageELineMode.kStageENearLine);
                    else
                        lineModeInfo = (int)(MapPlayCommonDefine.Define.StageELineMode.kStageEFarLine);

                    enemyDataList.Add(new EnemyData()
                    {
                        dataFromServer = new EnemyDataFromServer()
                        {
                            enemyID = enemies[i]
                        }
                        ,lineMode = lineModeInfo
                    });
                }

                EnterStageData enterStageData = new EnterStageData();
                // For example, player level 20 and currentFloor 4 give stage level 23. If the
                // reply has no currentFloor, rounds stays 0 and the level is one below the
                // player's.
                enterStageData.StageLV = (int)DataStore.player.Level + rounds - 1;
                enterStageData.EnemyList = new List<EnemyDataFromServer>();
                enterStageData.BossList = new List<EnemyDataFromServer>();

                // Runs before the setters below, so the stage and enemy data are written into a
                // freshly cleared manager.
                PlayDataMgr.Instance.ClearDatas();

                PlayDataMgr.Instance.SetEnterStageData(enterStageData);
                PlayDataMgr.Instance.CreateEnemyRoleDatas(enemyDataList, null, null, null, null);

                InfinityStageData infinityData = null;

                // Trial levels A to D select infinity stage rows 1 to 4, and that row's background
                // replaces the quest stage background. Any other level leaves the background as it
                // was.
                switch (TrialMainView.GetTrialLevel(StageLv))
                {
                    case TrialMainView.TrialLevelKind.Lv_A:
                        infinityData = DataStore.GetInfinityStageData(1);
                        break;
                    case TrialMainView.TrialLevelKind.Lv_B:
                        infinityData = DataStore.GetInfinityStageData(2);
                        break;
                    case TrialMainView.TrialLevelKind.Lv_C:
                        infinityData = DataStore.GetInfinityStageData(3);
                        break;
                    case TrialMainView.TrialLevelKind.Lv_D:
                        infinityData = DataStore.GetInfinityStageData(4);
                        break;
                }
                if( infinityData != null )
                {
                    StaticDatas.questStageData.BGImage = infinityData.BfImage;
                }


                // When the reply carries the player's PvP setup, it overwrites the first
                // MaxBattleParty team and position slots and sets the ship. Player role data is
                // created before each team card is assigned to its slot by index.
                if(dataDict.TryGetValue("playerPVPData", out obj))
                {
                    PvpMatchData playerData = Util.convertObject<PvpMatchData>(obj);
                    if (playerData != null)
                    {
                        for (int i = 0; i < (int)PlayPlayerDefaults.MaxBattleParty; i++)
                        {
                            DataStore.player.Team[i] = playerData.team[i];
                            DataStore.player.BattlePos[i] = playerData.battlePos[i];
                        }
                        ShipInfo ship = playerData.currentShip;
                        DataStore.player.SetCurrentShip(ship);
                        PlayDataMgr.Instance.CreateNewPlayerRoleDatas();

                        for (uint i=0;i<playerData.teamCards.Count;i++)
                        {
                            PlayDataMgr.Instance.SetPlayerRoleDatas(i,playerData.teamCards[(int)i],false);
                        }
                    }
                }

                if(dataDict.TryGetValue("randomKey", out obj))
                {
                    int randomKey = Util.convertObject<int>(obj);
                    BattleController.arKey = randomKey;
                }

                BattleController.enterTrialBattle(null);
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    /// <summary>
    /// Uses the same record check as SetLevelText. On the instant path, success refreshes the stage
    /// rewards and shows the victory panel with the reply's crystals and item. Any other result,
    /// ERR_HANDLED included, falls back to a normal battle.
    /// </summary>
    void OnChallenge(DifficultyKind kind)
    {
        TrialMainView.TrialLevelKind trialLv = TrialMainView.GetTrialLevel(StageLv);
        int level = (int)trialLv;

        int topRecord = 0;
        DataStore.player.InfiniteBattleTopRecordsForever.TryGetValue(level, out topRecord);

        int targetFloor = DataStore.player.InfiniteBattleTopFloor+1;

        if (targetFloor <= topRecord)
        {
            ServerProxy.trialPlayInstantly((int)kind, (result, data) =>
            {
                if (result == Result.OK)
                {
                    for (int i = 0; i < TrialStages.Count; i++)
                    {
                        if (i < DataStore.player.InfiniteBattleRewards.Length)
                        {
                            TrialStages[i].SetReward(DataStore.player.InfiniteBattleRewards[i]);
                        }
                    }

                    UpdatedItemData item = null;
                    int crystal = 0;

                    var dataDict = data as Dictionary<string, object>;
                    bool isWinner = false;
                    object obj = 0;
                    // Keys missing from the reply keep the defaults: not a winner, no item and
                    // zero crystals.
                    if (dataDict.TryGetValue("win", out obj))
                    {
                        isWinner = Convert.ToBoolean(obj);
                    }

                    if (dataDict.TryGetValue("gotItem", out obj))
                    {
                        item = Util.convertObject<UpdatedItemData>(obj);
                    }
                    if (dataDict.TryGetValue("gotCrystal", out obj))
                    {
                        crystal = Convert.ToInt32(obj);
                    }

                    trialVictoryView.SetData(crystal, item);
                    trialVictoryView.gameObject.SetActive(true);
                }
                else
                {
                    EnterTrial((int)kind);
                }
            });
        }
        else
        {
            EnterTrial((int)kind);
        }
    }
}
