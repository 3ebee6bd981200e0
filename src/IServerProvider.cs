/*
 * Client gateway to the game server with one method per request, covering login and server choice,
 * mail, gift box, cards and equipment, team and ships, stages, tavern, smith, friends, store, PVP,
 * items, card book, rankings, account transfer and daily missions. Every request method takes its
 * arguments followed by an Action<object> callback, so results arrive untyped and each handler
 * must cast them to what it expects. ChangeLoginServer and ChangeGameServer take no callback, and
 * identity is a read-only string property.
 */
using System;
using System.Collections.Generic;

public interface IServerProvider
{
    string identity { get; }

    // 切換登入供應商
    void ChangeLoginServer();
    // 切換遊戲時連線的 server 進入點
    void ChangeGameServer(string url);

    /// <summary>
    /// 登入
    /// </summary>
    /// <param name="type">kind of account provider</param>
    /// <param name="token">token from account provider</param>
    /// <param name="rawId">raw id from account provider</param>
    /// <param name="callback">result of login</param>
    void login(LoginType type, string token, string rawId, Action<object> callback);

    /// <summary>
    /// 選擇伺服器
    /// </summary>
    /// <param name="serverId">server ID</param>
    /// <param name="callback">result of select server</param>
    void selectGameServer(int serverId, Action<object> callback);

    /// <summary>
    /// 大廳資訊
    /// </summary>
    /// <param name="callback">result of hall info</param>
    void home(Action<object> callback);

    /// <summary>
    /// 選擇性別
    /// </summary>
    /// <param name="gender">gender type</param>
    /// <param name="callback">result of choose role</param>
    void chooseRole(int gender, Action<object> callback);

    /// <summary>
    /// 選擇角色名稱
    /// </summary>
    /// <param name="name">chose name</param>
    /// <param name="callback">result of chose name</param>
    void chooseName(string name, bool reset, Action<object> callback);

    /// <summary>
    /// 完成章節
    /// </summary>
    /// <param name="chapter">應完成章節ID</param>
    /// <param name="callback">結果回應</param>
    void newbieFinishChapter(int chapter, Action<object> callback);

    /// <summary>
    /// Mail List
    /// </summary>
    /// <param name="callback">Mail list result</param>
    void mailbox(Action<object> callback);

    /// <summary>
    /// 寄件匣認領道具
    /// </summary>
    /// <param name="mailID">郵件ID</param>
    /// <param name="callback">結果與獲得道具回應</param>
    void mailClaim(string mailID, Action<object> callback);

    /// <summary>
    /// 寄件匣全部認領
    /// </summary>
    /// <param name="callback">結果與獲得道具回應</param>
    void mailClaimAll(Action<object> callback);

    /// <summary>
    /// 寄件匣閱讀內容
    /// </summary>
    /// <param name="mailID">郵件ID</param>
    /// <param name="callback">結果回應</param>
    void mailRead(string mailID, Action<object> callback);

    /// <summary>
    /// 刪除郵件
    /// </summary>
    /// <param name="mailID">郵件ID</param>
    /// <param name="callback">結果回應</param>
    void mailDelete(string mailID, Action<object> callback);

    /// <summary>
    /// 禮物箱資訊
    /// </summary>
    /// <param name="callback">禮物箱資訊</param>
    void giftboxDailyData(Action<object> callback);
    /// <summary>
    /// Takes the level as an int alongside the callback, unlike the daily request, which takes only
    /// the callback.
    /// </summary>
    void giftboxLevelData(int level, Action<object> callback);

    /// <summary>
    /// 抽卡
    /// </summary>
    /// <param name="kind">抽1+1 或 10+1</param>
    /// <param name="amount">抽卡次數</param>
    /// <param name="callback">結果與獲得卡片</param>
    void drawCard(DrawCardKind kind, int amount, Action<object> callback);
    /// <summary>
    /// Takes the card serial, an equip position and the equipment serial, all as ints.
    /// </summary>
    void equipItem(int cardSerial, int position, int equipSerial, Action<object> callback);
    /// <summary>
    /// Takes the acceptor serial and an auto flag.
    /// </summary>
    void upgradeEquipmentLv(int acceptorSerial, bool auto, Action<object> callback);
    /// <summary>
    /// Equipment refine sends one material serial, whereas upgradeCardLv sends an array of material
    /// serials.
    /// </summary>
    void refineItem(int acceptorSerial, int materialSerial, Action<object> callback);
    void itemRankUp(int equipSerial, Action<object> callback);

    /// <summary>
    /// materialSerials is an array, so several material cards go out in one request.
    /// </summary>
    void upgradeCardLv(int acceptorSerial, int[] materialSerials, Action<object> callback);
    void cardRankUp(int acceptorSerial, Action<object> callback);
    void cardRefine(int acceptorSerial, int materialSerial, Action<object> callback);
    /// <summary>
    /// Sells several cards in one request through an array of serials.
    /// </summary>
    void cardSell(int[] cardSerialArray, Action<object> callback);

    // 酒館
    void editTeam(int index, int cardSerial, Action<object> callback);
    /// <summary>
    /// team and teamPos are int arrays, the same types IShipJobRepository.Send_ChangeJob takes.
    /// </summary>
    void editTeamJob(int[] team, int[] teamPos, Action<object> callback);
    /// <summary>
    /// The gift is addressed by its own serial, separate from the card serial.
    /// </summary>
    void sendGift(int cardSerial, int giftSerial, Action<object> callback);
    /// <summary>
    /// Ship requests here address a ship by index rather than by serial.
    /// </summary>
    void buyShip(int shipIdx, Action<object> callback);
    void takeShip(int shipIdx, Action<object> callback);
    void refitShip(int shipIdx, Action<object> callback);
    /// <summary>
    /// skillPos picks the skill slot on the card given by cardSerial.
    /// </summary>
    void skillLvUp(int cardSerial, int skillPos, Action<object> callback);

    /// <summary>
    /// The mercenary is named by a string account ID, sent with the stage ID.
    /// </summary>
    void enterStage(int stageID, string mercenaryAccount, Action<object> callback);
    /// <summary>
    /// Exit data travels as one ExitStageReqData object rather than separate arguments.
    /// </summary>
    void exitStage(ExitStageReqData data, Action<object> callback);
    /// <summary>
    /// Takes a list of enemy ints.
    /// </summary>
    void giveUpStage(List<int> enemies, Action<object> callback);

    void rebornAll(Action<object> callback);
    /// <summary>
    /// Sends added and removed items in one request as two UpdatedItemData lists.
    /// </summary>
    void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<object> callback);


    // 招募酒館角色
    void tavern(Action<object> callback);
    /// <summary>
    /// recruit and tavernResetCharacter follow the same shape as smithBuy and smithResetItem:
    /// purchase by index, and reset with a useItem flag.
    /// </summary>
    void recruit(int index, Action<object> callback);
    void tavernResetCharacter(bool useItem, Action<object> callback);

    // 武器市場
    void smith(Action<object> callback);
    void smithBuy(int index, Action<object> callback);
    void smithResetItem(bool useItem, Action<object> callback);

    // 探索
    void explore(Action<object> callback);

    // 好友
    void getAllies(Action<object> callback);
    /// <summary>
    /// Friend requests use string account IDs, unlike the int serials used for cards and items.
    /// </summary>
    void inviteFriend(string accountID, Action<object> callback);
    /// <summary>
    /// The friend page requested is chosen by an eFriendListStatus value.
    /// </summary>
    void friendPage(eFriendListStatus kind, Action<object> callback);
    void removeFriend(string friendAccount, Action<object> callback);
    /// <summary>
    /// accept carries the reply, so one call covers both answers to an invitation.
    /// </summary>
    void replyInvitation(string friendAccount, bool accept, Action<object> callback);

    // 商店
    void getMonthCardBonus(int kind, Action<object> callback);
    /// <summary>
    /// Store purchases and event presents are addressed by index; the event-based ones also pass
    /// eventIdx.
    /// </summary>
    void storePurchase(int idx, Action<object> callback);
    /// <summary>
    /// Argument order differs across these calls: eventIdx comes first here and in
    /// buyLimitedSaleExchange, but second in getAccChargePresents, getChargeAmountPresents,
    /// getAccConsumePresents and getAccDailyLoginPresents.
    /// </summary>
    void getAccDaysChargePresents(int eventIdx, int days, Action<object> callback);
    void gameCoinExchange(Action<object> callback);
    void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<object> callback);
    void getAccChargePresents(int charge, int eventIdx, Action<object> callback);
    void getChargeAmountPresents(int charge, int eventIdx, Action<object> callback);
    void getAccConsumePresents(int consume, int eventIdx, Action<object> callback);
    /// <summary>
    /// The invite code is sent as a string, while getInviteCodePresent claims a present by int
    /// index.
    /// </summary>
    void acceptInviteCode(string inviteCode, Action<object> callback);
    void getInviteCodePresent(int idx, Action<object> callback);
    void getAccDailyLoginPresents(int days, int eventIdx, Action<object> callback);

    // 任務
    void getQuestClearReward(int stageTagID, Action<object> callback);
    /// <summary>
    /// Takes the stage tag ID, the same key IQuestRepository's reward checks use.
    /// </summary>
    void getQuestPerfectClearReward(int stageTagID, Action<object> callback);

    // 推薦商品
    void requireRecommendSale(Action<object> callback);
    /// <summary>
    /// Takes only the callback; buyRecommendSale and getExpRecommendSale address a sale by
    /// ServerIdx.
    /// </summary>
    void getRecommendSale(Action<object> callback);
    void buyRecommendSale(int ServerIdx, Action<object> callback);
    /// <summary>
    /// bDouble is sent together with the ServerIdx.
    /// </summary>
    void getExpRecommendSale(int ServerIdx, bool bDouble, Action<object> callback);


    // 購買任務次數
    void buyQuestRemainTimes(int stageIdx, Action<object> callback);

    // 購買道具
    void buyStoreItem(int shopInfoIdx, Action<object> callback);

    //對戰商店
    void getPVPRankList(Action<object> callback);
    /// <summary>
    /// Team info and team equipment are separate requests for the same targetAccount string.
    /// </summary>
    void getPVPPlayerTeamInfo(string targetAccount, Action<object> callback);
    void getPVPPlayerTeamEquipments(string targetAccount, Action<object> callback);
    /// <summary>
    /// enterPVP sends the target's rank along with its account.
    /// </summary>
    void enterPVP(string targetAccount, int targetRank, Action<object> callback);
    void exitPVP(bool win, Action<object> callback);
    /// <summary>
    /// Both result calls send an int key with the win flag; setTrialResult also sends deathNum.
    /// </summary>
    void setPVPResult(bool win, int key, Action<object> callback);
    void setTrialResult(bool win, int key, int deathNum, Action<object> callback);
    /// <summary>
    /// Takes a difficulty int.
    /// </summary>
    void trialPlayInstantly(int difficulty, Action<object> callback);
    void getPVPDailyScorePresents(int score, Action<object> callback);
    void getPVPLastFinalRankPresents(int index, Action<object> callback);
    void getPVPLastFinalRank(Action<object> callback);
    void getPVPRankPresents(int rank, Action<object> callback);
    void getPVPReportList(Action<object> callback);

    // 道具獲得與使用
    void itemUse(int itemSerial, Action<object> callback);
    /// <summary>
    /// itemChestUse has two overloads; the second adds a key item serial.
    /// </summary>
    void itemChestUse(int itemSerial, Action<object> callback);
    void itemChestUse(int itemSerial, int keySerial, Action<object> callback);
    /// <summary>
    /// Selling takes ItemGroup entries, while decomposing takes a plain int array.
    /// </summary>
    void itemSell(List<ItemGroup> sellList, Action<object> callback);
    void itemDecompose(int[] list, Action<object> callback);
    /// <summary>
    /// itemCombine, cardCombine and stageCombine each take one int id.
    /// </summary>
    void itemCombine(int id, Action<object> callback);
    void cardCombine(int id, Action<object> callback);
    void stageCombine(int id, Action<object> callback);

    // 圖鑑
    void cardbookRequire(Action<object> callback);
    /// <summary>
    /// point is a uint, the same type IIllustrationsRewardView.OnGetReward carries.
    /// </summary>
    void cardbookReward(uint point, Action<object> callback);

    // 排行榜
    void getInfiniteBattleRankingList(Action<object> callback);
    void getRankingListYesterday(Action<object> callback);
    void buyBuffEffect(int id, Action<object> callback);

    /// <summary>
    /// enterBattle takes a difficulty int and exitBattle a win flag, the same split as enterPVP and
    /// exitPVP.
    /// </summary>
    void enterBattle(int difficulity, Action<object> callback);
    void exitBattle(bool win, Action<object> callback);
    void getExtraReward(Action<object> callback);  // 排行榜
    void getMyRank(Action<object> callback);

    // 遷移
    void getTransferSetting(Action<object> callback);
    /// <summary>
    /// Takes only a password; the transfer code and password pair go to getTransferAccInfo and
    /// setTransferAccInfo.
    /// </summary>
    void setTransferSetting(string password, Action<object> callback);
    void getTransferAccInfo(string transferCode, string transferPWD, Action<object> callback);
    /// <summary>
    /// Combines the login-style token and rawId with the transfer code and password.
    /// </summary>
    void setTransferAccInfo(string token, string rawId, string transferCode, string transferPWD, Action<object> callback);

    // 在有SP的前提下，立即通关任何之前打过的关卡
    void clearQuestInstantly(int stageID, Action<object> callback);

    void eatChicken(Action<object> callback);

    /// <summary>
    /// The gift code is a string paired with an event index.
    /// </summary>
    void getGiftCodePrecents(int eventIdx, string giftCode, Action<object> callback);

    /// <summary>
    /// buySP, buyPVPTimes and buyExploreTimes take only the callback, so no amount or target is
    /// passed.
    /// </summary>
    void buySP(Action<object> callback);

    void buyPVPTimes(Action<object> callback);
    void buyExploreTimes(Action<object> callback);

    void resetSkillPoint(Action<object> callback);

    /// <summary>
    /// Takes the same LoginType, token and rawId arguments as login.
    /// </summary>
    void accountBinding(LoginType type, string token, string rawId, Action<object> callback);

    void getStoreInfo(Action<object> callback);

    /// <summary>
    /// verificationData is a string-to-string dictionary, sent with a mute flag.
    /// </summary>
    void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<object> callback);

    void requestShipUpdateItem(Action<object> callback);
    /// <summary>
    /// getMarquee has two overloads: one with a DateTime, one with only the callback.
    /// </summary>
    void getMarquee(System.DateTime time, Action<object> callback);
    void getMarquee(Action<object> callback);

    void buyCoinShopItem(int index, Action<object> callback);
    /// <summary>
    /// kind is passed as an int here, not an enum.
    /// </summary>
    void resetCoinShopBuyTimes(int kind, Action<object> callback);

    void getFBShareItem(int index, Action<object> callback);

    // 紀錄隊伍戰力值
    void updateFightingPoints(int[] fightingPoints, Action<object> callback);

    // 刪除玩家所有遊戲資料
    void delPlayerAllGameDatas(Action<object> callback);

    // 每日任務
    void getEverydayMission(Action<object> callback);
    /// <summary>
    /// Mission and achievement rewards are each claimed by their own int ID.
    /// </summary>
    void getEverydayMissionReward(int missionId, Action<object> callback);
    void getAchievementReward(int achievementId, Action<object> callback);
}
