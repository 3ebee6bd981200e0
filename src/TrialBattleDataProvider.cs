/*
 * Battle data provider for trials. It copies the weather index of quest stage 9102001, when that
 * stage exists, into the shared static stage data. Then it runs the inherited startLoading
 * coroutine through App.startCoroutine and calls onCompleted, if given, when loading finishes.
 */
using System;

public class TrialBattleDataProvider : BattleDataProvider 
{
    public static Boolean IsInTrial = false;

    public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted)
    {
        QuestStageData stageData = DataStore.GetQuestStageData(9102001);
        if (stageData != null)
        {
            MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex = stageData.BattleWeatherIndex;
        }

        this.platte = platte;
        App.startCoroutine(startLoading(controller, uiController, () =>
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }));
    }

    void OnDestroy()
    {
        // Clears the static trial flag.
        IsInTrial = false;
    }
}
