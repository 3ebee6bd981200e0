/*
 * Gift box data: login and level reward lists, claimed-state checks, and server claim requests
 * that each take a completion Action.
 */
using System;
using System.Collections.Generic;

public interface IGiftBoxRepository
{
    List<DailyLoginRewardTabData> GetLoginRewardList();
    List<LevelRewardTabData> GetLevelRewardList();
    bool CheckHadGotLvReward(int lv);
    bool CheckHadGotLoginReward();
    void SendServerGetLoginReward(DailyLoginRewardTabData data, Action act);
    void SendServerGetLevelReward(LevelRewardTabData data, Action act);
}
