/*
 * Client-side gateway between game screens and the game server: each public static method sends
 * one request through the shared provider and turns the reply into a Result for the caller's
 * callback. Every reply is first passed to onApiResponse, which reads the result code, shows a
 * dialog for session, version and maintenance errors, and, on success, routes the reply's "data"
 * section through dispatchServerData. The dispatcher looks up a handler by data type and mode, and
 * the handler replaces, updates, appends to or removes from the player state in DataStore. Login
 * goes in a fixed order: login on the login server to get a session id and server list, then
 * selectGameServer to switch the provider to a game server, then the home request that loads
 * server time, configuration, events and announcements. Most requests also show a loading icon
 * until the reply arrives.
 */
#define ENABLE_LOG

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static-only facade. The static constructor must finish filling dataProcessors before any reply
/// is dispatched, and provider must be assigned before the first request.
/// </summary>
public class ServerProxy
{
    /// <summary>
    /// Maps each server data type to the handler that applies it to DataStore. It is filled once in
    /// the static constructor. processServerData returns DataType.ERROR for any type that has no
    /// entry here, without changing any state.
    /// </summary>
    private static Dictionary<DataType, DataProcessor> dataProcessors;

    /// <summary>
    /// Signature shared by all handlers: the mode says whether the payload replaces, updates,
    /// appends to or removes from the stored collection, and obj is the raw "data" value of one
    /// dispatched entry.
    /// </summary>
    private delegate void DataProcessor(DataMode mode, object obj);

    /// <summary>
    /// Raised by logout. Subscribers do their own cleanup; logout itself clears no session or
    /// player state.
    /// </summary>
    public static event Action onLogout;

    /// <summary>
    /// Transport used for every request. It also decides which server (login or game) a request
    /// goes to, through ChangeLoginServer and ChangeGameServer.
    /// </summary>
    public static IServerProvider provider { get; set; }
    /// <summary>
    /// Registers the six handlers once. Dictionary.Add throws on a duplicate key, so each DataType
    /// can be registered only once here.
    /// </summary>
    static ServerProxy()
    {
        dataProcessors = new Dictionary<DataType, DataProcessor>();
        dataProcessors.Add(DataType.PLAYER_INFO, new DataProcessor(processPlayerInfo));
        dataProcessors.Add(DataType.CARD_LIST, new DataProcessor(processCardList));
        dataProcessors.Add(DataType.ITEM_LIST, new DataProcessor(processItemList));
        dataProcessors.Add(DataType.QUEST_LIST, new DataProcessor(processQuestList));
        dataProcessors.Add(DataType.SHIP_LIST, new DataProcessor(processShipList));
        dataProcessors.Add(DataType.CARD_SHARED_DATA, new DataProcessor(processCardSharedData));
    }

    /// <summary>
    /// Logs in with an external token and returns the list of game servers. The callback receives a
    /// null list unless the result is OK and the reply contains "serverList".
    /// </summary>
    public static void login(LoginType type, string token, string rawId, Action<Result, List<GameServerInfo>> callback)
    {
        // Clears the session id before the request, so a failed login leaves no session from an
        // earlier run behind.
        DataStore.session.setSid(null);
        // Login always talks to the login server, even after an earlier selectGameServer moved the
        // provider to a game server.
        provider.ChangeLoginServer();
        Debug.Log("login to " + provider.identity);
        LoadingTransition.ShowLoadingIcon(true);
        provider.login(type, token, rawId, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            // canRelogin is false during login, so a session, version or maintenance error shows
            // an Ok button that does not call App.returnToLogin.
            var res = onApiResponse(data, false);
            List<GameServerInfo> serverList = null;
            if (res == Result.OK)
            {
                object obj;
                // Getting Result.OK means getResult found a "res" key, so the reply must have been
                // a dictionary and json is not null here.
                var json = data as Dictionary<string, object>;
                // sid
                if (json.TryGetValue("sessionID", out obj))
                {
                    // Stored before the server list is parsed, so later requests carry the new
                    // session id even if the list is missing.
                    DataStore.session.setSid(obj as string);
                    Debug.Log("sid = " + DataStore.session.sid);
                }
                // server list
                if (json.TryGetValue("serverList", out obj))
                {
                    // The server list is built from the raw list of objects. A missing key leaves
                    // serverList null; it never becomes an empty list.
                    serverList = Util.toObjectArray<List<GameServerInfo>>(obj as List<object>);
                }
            }
            if (callback != null) { callback(res, serverList); }
        });
    }

    /// <summary>
    /// Only notifies subscribers of onLogout. The session id and the provider's server choice stay
    /// as they are until the next login call.
    /// </summary>
    public static void logout()
    {
        Util.trigger(onLogout);
    }

    /// <summary>
    /// Chooses a game server by id, points the provider at it, and then runs the home request. The
    /// callback fires only once home has answered, or right away if this step fails.
    /// </summary>
    public static void selectGameServer(int serverId, Action<Result> callback)
    {
        // The selection request itself goes to the login server. The switch to the game server
        // happens only after a successful reply.
        provider.ChangeLoginServer();
        provider.selectGameServer(serverId, data =>
        {
            // No loading icon is shown for this request. canRelogin is false, as in login.
            var res = onApiResponse(data, false);
            if(res == Result.OK)
            {
                object obj;
                var json = data as Dictionary<string, object>;
                // url
                if (json.TryGetValue("url", out obj))
                {
                    // The game server is reached by the login server's scheme (http or https).
                    var url = new Uri(provider.identity).Scheme + "://" + obj.ToString();
                    // From here on, provider requests go to the game server. The URL is the login
                    // identity's scheme, then "://", then the returned "url" value unchanged.
                    provider.ChangeGameServer(url);
                    Util.Log("url = " + url);
                }
                // Called even when "url" is missing. In that case the home request goes to
                // whichever server the provider currently targets.
                onGameServerLoggedIn(callback);
            }
            else if(callback != null) { callback(res); }
        });
    }

    /// <summary>
    /// Loads the session-wide state after a game server is chosen and then reports the result. Each
    /// key is optional: a missing key leaves the matching DataStore value as it was.
    /// </summary>
    private static void onGameServerLoggedIn(Action<Result> callback)
    {
        // The home reply is also run through onApiResponse, so any "data" section in it is
        // dispatched to the player-state handlers before the fields below are read.
        provider.home(data =>
        {
            var res = onApiResponse(data, false);
            if (res == Result.OK)
            {
                object obj;
                var json = data as Dictionary<string, object>;
                // content_server
                if (json.TryGetValue("content_server", out obj))
                {
                    // Sets the base address that ArchiveProvider uses for downloaded content.
                    Singleton<ArchiveProvider>.instance.setContentServer(obj as string);
                }
                // server_time
                if (json.TryGetValue("server_time", out obj))
                {
                    // Both lastLoginTime and serverTime get the same value, a count of seconds
                    // since DataStore.unixEpoch.
                    DataStore.lastLoginTime = DataStore.serverTime = Util.convertObject<long>(obj);
                    // Only used for the log line. For example, a server_time of 86400 prints one
                    // day after unixEpoch.
                    var time = DataStore.unixEpoch.AddSeconds(DataStore.serverTime);
                    Debug.Log("server time: " + time.ToString());
                }
                // time_offset
                if (json.TryGetValue("time_offset", out obj))
                {
                    // Stored as an int. The code here does not apply it to serverTime.
                    DataStore.serverTimeOffset = Util.convertObject<int>(obj);
                    Debug.Log("server time offset: " + DataStore.serverTimeOffset);
                }
                // server_config
                if (json.TryGetValue("server_config", out obj))
                {
                    // The existing DataStore.serverConfig object is passed as the target instead
                    // of being replaced with a new object.
                    Util.toObject(DataStore.serverConfig, obj as Dictionary<string, object>);
                }

                // events
                if (json.TryGetValue("events", out obj))
                {
                    // If parsing returns null, the existing sale event tabs are kept. Otherwise
                    // the list is cleared and rebuilt.
                    var seTabs = Util.toObjectArray<SaleEventTabData[]>(obj as List<object>);
                    if (seTabs != null)
                    {
                        DataStore.saleEventTab.Clear();
                        for (var i = 0; i < seTabs.Length; ++i)
                        {
                            // Contains uses the element type's equality, so tabs the server sends
                            // twice are stored once.
                            if (!DataStore.saleEventTab.Contains(seTabs[i]))
                            {
                                DataStore.saleEventTab.Add(seTabs[i]);
                            }
                        }
                    }
                }

                // eventTabs
                if (json.TryGetValue("ActivityDataTabs", out obj))
                {
                    // Activity tabs and game data tabs are also written into their existing
                    // DataStore objects.
                    Util.toObject(DataStore.activityTabs, obj as Dictionary<string, object>);
                }

                // gameDataTabs
                if (json.TryGetValue("GameDataTabs", out obj))
                {
                    Util.toObject(DataStore.gameDataTabs, obj as Dictionary<string, object>);
                }

                // announcements
                if (json.TryGetValue("announcements", out obj))
                {
                    // A null parse result keeps the old announcements. An empty array replaces
                    // them.
                    var announcements = Util.toObjectArray<AnnouncementInfo[]>(obj as List<object>);
                    if (announcements != null)
                    {
                        DataStore.announcements = announcements;
                    }
                }

                // Old announcements follow the same rule as the current ones, stored in a separate
                // field.
                if (json.TryGetValue("oldAnnouncements", out obj))
                {
                    var announcements = Util.toObjectArray<AnnouncementInfo[]>(obj as List<object>);
                    if (announcements != null)
                    {
                        DataStore.oldAnnouncements = announcements;
                    }
                }
            }
            // Runs for both success and failure. On failure none of the DataStore fields above are
            // touched.
            if (callback != null) { callback(res); }
        });
    }

    /// <summary>
    /// Sends the chosen gender. Any changed player data comes back in the reply's "data" section
    /// and is applied by onApiResponse.
    /// </summary>
    public static void chooseRole(int gender, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.chooseRole(gender, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                // onApiResponse runs inside the null check, so with a null callback the reply is
                // neither applied to DataStore nor checked for error dialogs. Most wrappers below
                // follow this pattern.
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Shortcut that calls the full overload with reset set to false.
    /// </summary>
    public static void chooseName(string name, Action<Result> callback) { chooseName(name, false, callback); }
    /// <summary>
    /// Sends a name choice. The reset flag is passed through to the provider unchanged.
    /// </summary>
    public static void chooseName(string name, bool reset, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.chooseName(name, reset, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Marks a tutorial chapter as finished and reports only the result.
    /// </summary>
    public static void newbieFinishChapter(int chapter, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.newbieFinishChapter(chapter, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Same request as the overload above, but also returns the reward items. Here onApiResponse
    /// runs even when the callback is null.
    /// </summary>
    public static void newbieFinishChapter(int chapter, Action<Result, List<ItemGroup>> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.newbieFinishChapter(chapter, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                List<ItemGroup> itemList = null;
                object obj;
                var json = data as Dictionary<string, object>;
                // "gotItems" is read whatever the result is, so a failed reply that still carries
                // the key yields a list.
                if (json.TryGetValue("gotItems", out obj))
                {
                    itemList = Util.toObjectArray<List<ItemGroup>>(obj as List<object>);
                }
                callback(res, itemList);
            }
        });
    }

    /// <summary>신규 우편 확인 목록making.</summary>
    public static void mailbox(Action<Result, List<MailInfo>> callback)
    {
        // Fetches the mailbox. Mail is parsed only on OK, so the callback gets null for both
        // failure and a missing "mail" key.
        LoadingTransition.ShowLoadingIcon(true);
        provider.mailbox(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                List<MailInfo> mailRet = null;
                var json = data as Dictionary<string, object>;
                object obj;

                if (res == Result.OK && json.TryGetValue("mail", out obj))
                {
                    mailRet = Util.toObjectArray<List<MailInfo>>(obj as List<object>);
                }
                callback(res, mailRet);
            }
        });
    }

    /// <summary>우편 Reward 받기.</summary>
    public static void mailClaim(string mailID, Action<Result, List<ItemGroup>> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims one mail's reward. The callback gets the granted items, or null when the result
        // is not OK or the reply has no "gotItems".
        provider.mailClaim(mailID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                List<ItemGroup> itemList = null;
                var json = data as Dictionary<string, object>;
                // The inventory change itself is applied by onApiResponse's dispatch. The returned
                // list is only for showing what was received.
                if(res == Result.OK)
                {
                    object obj;
                    if (json.TryGetValue("gotItems", out obj))
                    {
                        itemList = Util.toObjectArray<List<ItemGroup>>(obj as List<object>);
                    }
                }
                callback(res, itemList);
            }
        });
    }

    /// <summary>우편 일괄 받기.</summary>
    public static void mailClaimAll(Action<Result, List<ItemGroup>> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Claims every claimable mail in one request and merges all rewards into one "gotItems"
        // list, with the same null rules as mailClaim.
        provider.mailClaimAll(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                List<ItemGroup> itemList = null;
                var json = data as Dictionary<string, object>;
                if (res == Result.OK)
                {
                    object obj;
                    if (json.TryGetValue("gotItems", out obj))
                    {
                        itemList = Util.toObjectArray<List<ItemGroup>>(obj as List<object>);
                    }
                }
                callback(res, itemList);
            }
        });
    }

    /// <summary>우편 확인.</summary>
    public static void mailRead(string mailID, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Marks a mail as read. Only the result code is returned; any state change comes through
        // the dispatched data.
        provider.mailRead(mailID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>우편 삭제.</summary>
    public static void mailDelete(string mailID, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Deletes a mail by id and returns only the result code.
        provider.mailDelete(mailID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    public static void giftboxDailyData(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Requests the daily gift box. Granted items reach DataStore only through the dispatched
        // data.
        provider.giftboxDailyData(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    public static void giftboxLevelData(int level, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // Requests the gift box for a given level; the level is passed through unchanged.
        provider.giftboxLevelData(level, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Draws cards and returns the drawn values from "Cards", or null on failure or when the key is
    /// missing.
    /// </summary>
    public static void drawCard(DrawCardKind kind, int amount, Action<Result, int[]> callback)
    {
		// The daily mission refresh flag is set before the request is sent, so it is raised even
		// if the draw fails.
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.drawCard(kind, amount, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                int[] ret = null;
                var json = data as Dictionary<string, object>;
                object obj;
                if (res == Result.OK && json.TryGetValue("Cards", out obj))
                {
                    ret = Util.toObjectArray<int[]>(obj as List<object>);
                }
                callback(res, ret);
            }
        });
    }

    /// <summary>
    /// Ranks up a card and returns the reported cost, which stays 0 when the request fails or the
    /// reply has no "cost".
    /// </summary>
    public static void cardRankUp(int acceptorSerial, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardRankUp(acceptorSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                int cost = 0;
                if (res == Result.OK)
                {
                    // Runs after onApiResponse has dispatched the reply, so the card lookup sees
                    // the rank already applied before its values are reset.
                    var card = DataStore.player.GetRealCardInfo(acceptorSerial);
                    card.ResetAllValue();                   // 각종 정보 리셋

                    var json = data as Dictionary<string, object>;
                    object obj;
                    // cost
                    if (json.TryGetValue("cost", out obj))
                    {
                        cost = Util.convertObject<int>(obj);
                    }
                }
                callback(res, cost);
            }
        });
    }

    public static void cardRefine(int acceptorSerial, int materialSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardRefine(acceptorSerial, materialSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                // Called without the second argument, so canRelogin takes its default of true,
                // like the explicit true used elsewhere.
                var res = onApiResponse(data);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Sells several cards at once. The callback gets the returned items, or null on failure, when
    /// "Items" is missing, or when the list is empty.
    /// </summary>
    public static void cardSell(int[] cardSerialArray, Action<Result, ItemGroup[]> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardSell(cardSerialArray, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                ItemGroup[] itemArray = null;
                if(res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    // Items
                    if(json.TryGetValue("Items", out obj))
                    {
                        var items = obj as List<object>;
                        // An empty "Items" list is mapped to null rather than an empty array, so
                        // callers test for null only.
                        if(items.Count == 0)
                        {
                            itemArray = null;
                        }
                        else
                        {
                            itemArray = Util.toObjectArray<ItemGroup[]>(items);
                        }
                    }
                }
                callback(res, itemArray);
            }
        });
    }

    /// <summary>
    /// Levels up a card by using up the given material cards. The removal and changed stats come
    /// through the dispatched data.
    /// </summary>
    public static void upgradeCardLv(int acceptorSerial, int[] materialMaterials, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.upgradeCardLv(acceptorSerial, materialMaterials, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Refines one item using another as material. The mission flag is raised before sending.
    /// </summary>
    public static void refineItem(int acceptor, int material, Action<Result> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.refineItem(acceptor, material, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Ranks up equipment and returns the cost, or 0 when the request fails or no "cost" is sent.
    /// </summary>
    public static void itemRankUp(int equipSerial, Action<Result, int> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemRankUp(equipSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                int cost = 0;
                if (res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    // cost
                    if (json.TryGetValue("cost", out obj))
                    {
                        cost = Util.convertObject<int>(obj);
                    }
                }
                callback(res, cost);
            }
        });
    }

    /// <summary>
    /// Equips an item on a card slot and then updates the friendship equip values of the affected
    /// cards.
    /// </summary>
    public static void equipItem(int cardSerial, int position, int equipSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        int oldEquipCardSerial = 0;
        // The item's current holder is read before the request, because onApiResponse may have
        // overwritten the item's holder by the time the reply is handled.
        ItemInfo item = DataStore.player.GetItemInfo(equipSerial);
        if (item != null)
        {
            // A holder of 0 means the item was not equipped, and the old-holder update below is
            // skipped.
            oldEquipCardSerial = item.SubData.Holder;
        }
        provider.equipItem(cardSerial, position, equipSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if(res == Result.OK)
                {
                    //친밀도 갱신
                    if(oldEquipCardSerial > 0)
                    {
                        // The card that lost the item is recalculated first, then the card that
                        // gained it. Re-equipping on the same card recalculates that card twice.
                        DataStore.player.ModifyCardFriendshipEquipValue(oldEquipCardSerial);
                    }
                    DataStore.player.ModifyCardFriendshipEquipValue(cardSerial);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Upgrades equipment level, optionally in auto mode, and returns the total cost plus the
    /// per-step values from "step".
    /// </summary>
    public static void upgradItemLv(int acceptorSerial, bool auto, Action<Result, int, ushort[]> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.upgradeEquipmentLv(acceptorSerial, auto, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                int cost = 0;
                ushort[] upgradeStep = null;
                if (res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    // cost
                    if (json.TryGetValue("cost", out obj))
                    {
                        cost = Util.convertObject<int>(obj);
                    }
                    // Step
                    if (json.TryGetValue("step", out obj))
                    {
                        // upgradeStep stays null when the result is not OK or "step" is absent,
                        // even if cost was set.
                        upgradeStep = Util.toObjectArray<ushort[]>(obj as List<object>);
                    }
                }
                callback(res, cost, upgradeStep);
            }
        });
    }

    /// <summary>
    /// Puts a card into a team slot by index. The updated team comes back through the dispatched
    /// player data.
    /// </summary>
    public static void editTeam(int index, int cardSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.editTeam(index, cardSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Sends the whole team and its positions as two parallel arrays in one request.
    /// </summary>
    public static void editTeamJob(int[] team, int[] teamPos, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.editTeamJob(team, teamPos, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Gives a gift item to a card. The callback's argument order is gain, situation, result,
    /// unlike the result-first order of the other wrappers.
    /// </summary>
    public static void sendGift(int cardSerial, int giftSerial, Action<int, byte, Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.sendGift(cardSerial, giftSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                var json = data as Dictionary<string, object>;
                object obj;

                int gain = 0;
                byte situation = 0;
                if (res == Result.OK)
                {
                    // increased frienship point
                    if (json.TryGetValue("launched", out obj))
                    {
                        // "launched" holds the friendship points gained; it stays 0 on failure.
                        gain = Util.convertObject<int>(obj);
                    }

                    // situation (previous friendship level : new friendship level)
                    if (json.TryGetValue("situation", out obj))
                    {
                        // The situation byte is passed through without being decoded here; it
                        // stays 0 when the request fails.
                        situation = Util.convertObject<byte>(obj);
                    }
                }
                callback(gain, situation, res);
            }
        });
    }

    /// <summary>
    /// Buys a ship and returns the new ShipInfo built from "Ship", or null on failure.
    /// </summary>
    public static void buyShip(int shipIdx, Action<Result, ShipInfo> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyShip(shipIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                ShipInfo newShip = null;
                var json = data as Dictionary<string, object>;
                if (res == Result.OK)
                {
                    // Ship
                    object obj;
                    if (json.TryGetValue("Ship", out obj))
                    {
                        newShip = Util.convertObject<ShipInfo>(obj);
                    }
                }
                else
                {
                    Debug.Log("buyShip error=" + res);
                }
                callback(res, newShip);
            }
        });
    }

    /// <summary>
    /// Switches to a ship by index. Failures are only logged and then passed on.
    /// </summary>
    public static void takeShip(int shipIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.takeShip(shipIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                if (res != Result.OK)
                {
                    Debug.Log("takeShip error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Refits a ship and returns how the upgrade turned out.
    /// </summary>
    public static void refitShip(int shipIdx, Action<Result, eSHIP_UPDATE_RESULT> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.refitShip(shipIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                // The outcome starts as SUCCESS and stays so when the request fails or
                // "UpdateResult" is missing, so callers must check res before reading it.
                eSHIP_UPDATE_RESULT updateResult = eSHIP_UPDATE_RESULT.SUCCESS;
                var json = data as Dictionary<string, object>;
                if (res == Result.OK)
                {
                    object obj;
                    if (json.TryGetValue("UpdateResult", out obj))
                    {
                        updateResult = Util.convertObject<eSHIP_UPDATE_RESULT>(obj);
                    }
                }
                else
                {
                    Debug.Log("refitShip error=" + res);
                }
                callback(res, updateResult);
            }
        });
    }
    /// <summary>
    /// Raises the level of one skill, chosen by its position on the card.
    /// </summary>
    public static void skillLvUp(int cardSerial, int skillPos, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.skillLvUp(cardSerial, skillPos, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Starts a stage, optionally with a mercenary account, and returns the EnterStageData parsed
    /// from the reply, or null on failure.
    /// </summary>
    public static void enterStage(int stageID, string mercenaryAccount, Action<Result, EnterStageData> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.enterStage(stageID, mercenaryAccount, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                EnterStageData enterStageData = null;
                var json = data as Dictionary<string, object>;
                if (res == Result.OK)
                {
                    // EnterStageData
                    object obj;
                    if (json.TryGetValue("EnterStageData", out obj))
                    {
                        enterStageData = Util.convertObject<EnterStageData>(obj);
                    }
                }
                else
                {
                    Debug.Log("enterStage error=" + res);
                }
                callback(res, enterStageData);
            }
        });
    }

    public static void exitStage(ExitStageReqData data, Action<Result, ExitStageAckData> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        // The request object is already named data, so the reply is named ackData here. Both
        // onApiResponse and the parsing read ackData.
        provider.exitStage(data, ackData =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(ackData, true);
                ExitStageAckData exitStageAckData = null;
                var json = ackData as Dictionary<string, object>;
                if (res == Result.OK)
                {
                    // ExitStageAckData
                    object obj;
                    // The reply key starts with a lowercase letter, unlike "EnterStageData" in
                    // enterStage.
                    if (json.TryGetValue("exitStageAckData", out obj))
                    {
                        exitStageAckData = Util.convertObject<ExitStageAckData>(obj);
                    }
                }
                else
                {
                    Debug.Log("exitStage error=" + res);
                }
                callback(res, exitStageAckData);
            }
        });
    }

    /// <summary>
    /// Ends a stage early, sending the enemies list to the server.
    /// </summary>
    public static void giveUpStage(List<int> enemies, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.giveUpStage(enemies, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if(res != Result.OK)
                {
                    Debug.Log("giveUpStage error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Asks the server to revive all units and reports only the result code.
    /// </summary>
    public static void rebornAll(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.rebornAll(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if (res != Result.OK)
                {
                    Debug.Log("rebornAll error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Sends items gained and lost in one request as two lists. The server's view comes back
    /// through the dispatched data.
    /// </summary>
    public static void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.updateItems(addItems, delItems, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if (res != Result.OK)
                {
                    Debug.Log("updateItems error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Opens the tavern. The raw reply is passed back as well, so the caller parses any tavern
    /// fields beyond the dispatched data.
    /// </summary>
    public static void tavern(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.tavern(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Recruits the tavern entry at index. The raw reply goes to the caller.
    /// </summary>
    public static void recruit(int index, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.recruit(index, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Refreshes the tavern list through provider.tavernResetCharacter, with useItem passed through
    /// unchanged.
    /// </summary>
    public static void tavernResetItem(bool useItem, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.tavernResetCharacter(useItem, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Opens the smith shop and passes back the raw reply.
    /// </summary>
    public static void smith(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.smith(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Buys the smith entry at index; the mission flag is raised before sending.
    /// </summary>
    public static void smithBuy(int index, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.smithBuy(index, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Refreshes the smith's stock, optionally using an item.
    /// </summary>
    public static void smithResetItem(bool useItem, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.smithResetItem(useItem, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Runs an exploration request without a loading icon. The raw reply is returned.
    /// </summary>
    public static void explore(Action<Result, object> callback)
    {
        provider.explore(data =>
        {
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Loads friends and allies into the shared mercenary list used by map play.
    /// </summary>
    public static void getAllies(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAllies(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            // The shared list is cleared as soon as the reply arrives, before the null callback
            // check, so it is empty afterward even if no callback was given or the request failed.
            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear();
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if (res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    List<MercenaryData> d;
                    object obj;

                    // Friends are added first and allies after them, so list order is friends then
                    // allies.
                    if (json.TryGetValue("friends", out obj))
                    {
                        d = Util.toObjectArray<List<MercenaryData>>(obj as List<object>);
                        foreach (var m in d)
                            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Add(m);
                    }
                    if (json.TryGetValue("allies", out obj))
                    {
                        d = Util.toObjectArray<List<MercenaryData>>(obj as List<object>);
                        foreach (var m in d)
                            MapPlayCommonDefine.StaticDatas.mercenaryDatas.Add(m);
                    }
                }
                else
                {
                    Debug.Log("getAllies error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Sends a friend invitation. The reason defaults to INVITE_SUCCESS and is read from the reply
    /// whatever the result is.
    /// </summary>
    public static void inviteFriend(string accountID, Action<Result, eFRIEND> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.inviteFriend(accountID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                var json = data as Dictionary<string, object>;
                eFRIEND reason = eFRIEND.INVITE_SUCCESS;
                object obj;
                if (json.TryGetValue("reason", out obj))
                {
                    reason = Util.convertObject<eFRIEND>(obj);
                }
                callback(res, reason);
            }
        });
    }

    /// <summary>
    /// Loads one page of the friend list. Which player field is replaced depends on kind.
    /// </summary>
    public static void friendPage(eFriendListStatus kind, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.friendPage(kind, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var info = DataStore.player;
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if (res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    if (json.TryGetValue("list", out obj))
                    {
                        // FRIEND_ACCEPTED fills FriendDatas. Every other kind fills BeInvitedList,
                        // so a third kind would also overwrite the invitation list.
                        if (kind == eFriendListStatus.FRIEND_ACCEPTED)
                        {
                            info.FriendDatas = Util.toObjectArray<List<MercenaryData>>(obj as List<object>);
                        }
                        else
                        {
                            info.BeInvitedList = Util.toObjectArray<List<MercenaryData>>(obj as List<object>);
                        }
                    }
                }

                else
                {
                    Debug.Log("friendPage error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Removes a friend by account id; failures are logged and then passed on.
    /// </summary>
    public static void removeFriend(string friendAccount, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.removeFriend(friendAccount, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                if (res != Result.OK)
                {
                    Debug.Log("removeFriend error=" + res);
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Accepts or declines an invitation. The reason is parsed before the result is checked, so
    /// failures can also report it.
    /// </summary>
    public static void replyInvitation(string friendAccount, bool accept, Action<Result, eFRIEND> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.replyInvitation(friendAccount, accept, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                var json = data as Dictionary<string, object>;
                eFRIEND reason = eFRIEND.INVITE_SUCCESS;
                object obj;
                if (json.TryGetValue("reason", out obj))
                {
                    reason = Util.convertObject<eFRIEND>(obj);
                }
                if (res != Result.OK)
                {
                    Debug.Log("replyInvitation error=" + res);
                }
                callback(res, reason);
            }
        });
    }


    /// <summary>
    /// Always returns false and sends no request.
    /// </summary>
    public static bool needRelogin() { return false; }

    /// <summary>
    /// Confirms a store purchase. On a player's first ever charge, it also shows the first-charge
    /// reward hint after the callback.
    /// </summary>
    public static void storePurchase(int idx, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.storePurchase(idx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            // Read before onApiResponse dispatches the reply, so it holds the total from before
            // this purchase.
            var beforeCharge = DataStore.player.TotalCharge;
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                int reason = 0;
                // A reason code is read only for failures that onApiResponse has not already shown
                // to the user.
                if (res != Result.OK && res != Result.ERR_HANDLED)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    if (json.TryGetValue("reason", out obj))
                    {
                        reason = Util.convertObject<int>(obj);
                    }
                }
                callback(res, reason);
                // Runs after the caller's callback, and only when the pre-purchase total was 0 and
                // the result is OK.
                if (beforeCharge == 0 && res == Result.OK)
                {
                int tabIdx;
                List<ItemGroup> itemGroups = new List<ItemGroup>();
                for (tabIdx = 0; tabIdx < 3; tabIdx++)
                {
                    // tabIdx 0, 1 and 2 read constant tab entries 4, 5 and 6. Each non-zero entry
                    // becomes one reward line with a count of 1.
                    int itemID = DataStore.GetConstantTabData((byte)(tabIdx + 4));
                    // An entry of 0 adds nothing. If all three are 0, the hint is created with an
                    // empty list.
                    if (itemID == 0)
                        continue;
                    ItemGroup itemGroup = new ItemGroup();
                    itemGroup.ID = itemID;
                    itemGroup.Num = 1;
                    itemGroups.Add(itemGroup);
                }
                RewardHintUI.CreateShowData(itemGroups);
                }
            }
        });
    }

    /// <summary>
    /// Collects a month card bonus of the given kind. The reason code follows the same rules as
    /// storePurchase.
    /// </summary>
    public static void getMonthCardGift(int kind, Action<Result, int> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMonthCardBonus(kind, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                int reason = 0;
                if (res != Result.OK && res != Result.ERR_HANDLED)
                {
                    var json = data as Dictionary<string, object>;
                    object obj;
                    if (json.TryGetValue("reason", out obj))
                    {
                        reason = Util.convertObject<int>(obj);
                    }
                }
                callback(res, reason);
            }
        });
    }

    /// <summary>
    /// Claims the reward for a number of charge days in the event eventIdx.
    /// </summary>
    public static void getAccDaysChargePresents(int eventIdx, int days, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccDaysChargePresents(eventIdx, days, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Exchanges game coins. Balances change only through the dispatched data.
    /// </summary>
    public static void gameCoinExchange(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.gameCoinExchange(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    /// <summary>
    /// Buys from a limited sale, then merges the server's per-item purchase counts into the
    /// player's table for that event.
    /// </summary>
    public static void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyLimitedSaleExchange(eventIdx, itemIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                if(res == Result.OK)
                {
                    var json = data as Dictionary<string, object>;
                    List<LimitedSaleInfoEx> infoExList = null;
                    int updateEventIdx = 0;

                    object obj;
                    if(json.TryGetValue("updateEventIdx", out obj))
                    {
                        updateEventIdx = Util.convertObject<int>(obj);
                    }
                    if(json.TryGetValue("updateDataList", out obj))
                    {
                        infoExList = Util.convertObject<List<LimitedSaleInfoEx>>(obj);
                    }

                    // The merge runs only if the reply names an event above 0 and carries a list.
                    // Otherwise the stored counts stay as they were.
                    if(updateEventIdx > 0 && infoExList != null)    // 성공
                    {
                        Dictionary<int, LimitedSaleInfo> infoList = new Dictionary<int, LimitedSaleInfo>();
                        // An existing table for the event is reused and changed in place.
                        // Otherwise a new one is started.
                        if(DataStore.player.LimitedSaleExchangeNum.ContainsKey(updateEventIdx))
                        {
                            infoList = DataStore.player.LimitedSaleExchangeNum[updateEventIdx];
                        }

                        for(int i=0; i<infoExList.Count; ++i)
                        {
                            LimitedSaleInfo newInfo = new LimitedSaleInfo();
                            newInfo.times = infoExList[i].times;
                            newInfo.updateTime = infoExList[i].updateTime;

                            // Entries are replaced or added by Idx. For example, stored {3: times
                            // 1} plus updates for Idx 3 (times 2) and Idx 5 (times 1) gives {3:
                            // times 2, 5: times 1}.
                            if(infoList.ContainsKey(infoExList[i].Idx))
                            {
                                infoList[infoExList[i].Idx] = newInfo; // 갱신
                            }
                            else
                            {
                                infoList.Add(infoExList[i].Idx, newInfo);    // 추가
                            }
                        }
                        // Writes the table back under the event index, adding it if this is the
                        // first purchase in that event.
                        if(DataStore.player.LimitedSaleExchangeNum.ContainsKey(updateEventIdx))
                        {
                            DataStore.player.LimitedSaleExchangeNum[updateEventIdx] = infoList;
                        }
                        else
                        {
                            DataStore.player.LimitedSaleExchangeNum.Add(updateEventIdx, infoList);
                        }
                    }
                }
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims a reward for reaching an accumulated charge amount in an event.
    /// </summary>
    public static void getAccChargePresents(int charge, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccChargePresents(charge, eventIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });   
    }
    /// <summary>
    /// Claims a reward for a single charge amount in an event.
    /// </summary>
    public static void getChargeAmountPresents(int charge, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getChargeAmountPresents(charge, eventIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    /// <summary>
    /// Claims a reward for accumulated spending in an event.
    /// </summary>
    public static void getAccConsumePresents(int consume, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccConsumePresents(consume, eventIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Submits another player's invite code.
    /// </summary>
    public static void acceptInviteCode(string inviteCode, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.acceptInviteCode(inviteCode, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims an invite-code reward by index.
    /// </summary>
    public static void getInviteCodePresent(int idx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getInviteCodePresent(idx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims a reward for accumulated login days in an event.
    /// </summary>
    public static void getAccDailyLoginPresents(int days, int eventIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAccDailyLoginPresents(days, eventIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims a quest's clear reward. The raw reply is returned so the caller can show the rewards.
    /// </summary>
    public static void getQuestClearReward(int stageTagID, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getQuestClearReward(stageTagID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    /// <summary>
    /// Claims a quest's perfect-clear reward, with the raw reply returned.
    /// </summary>
    public static void getQuestPerfectClearReward(int stageTagID, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getQuestPerfectClearReward(stageTagID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Asks the server to prepare a recommended sale and returns the raw reply.
    /// </summary>
    public static void requireRecommendSale(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.requireRecommendSale(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Reads the current recommended sale.
    /// </summary>
    public static void getRecommendSale(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getRecommendSale(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Buys the recommended sale identified by ServerIdx.
    /// </summary>
    public static void buyRecommendSale(int ServerIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyRecommendSale(ServerIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims experience from a recommended sale. bDouble is passed through unchanged.
    /// </summary>
    public static void getExpRecommendSale(int ServerIdx, bool bDouble, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getExpRecommendSale(ServerIdx, bDouble, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Buys more attempts for the stage stageIdx.
    /// </summary>
    public static void buyQuestRemainTimes(int stageIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyQuestRemainTimes(stageIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Buys a store item by its shop index.
    /// </summary>
    public static void buyStoreItem(int shopInfoIdx, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyStoreItem(shopInfoIdx, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Fetches the PVP ranking. The raw reply carries the list for the caller to parse.
    /// </summary>
    public static void getPVPRankList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPRankList(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Fetches a target player's PVP team.
    /// </summary>
    public static void getPVPPlayerTeamInfo(string targetAccount, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPPlayerTeamInfo(targetAccount, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }        
        });
    }

    /// <summary>
    /// Reports a PVP match's win or loss with the loading icon shown.
    /// </summary>
    public static void exitPVP(bool win, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.exitPVP(win, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }        
        });
    }

    /// <summary>
    /// Reports a PVP result with a key and no loading icon, so the screen is not blocked while it
    /// is sent.
    /// </summary>
    public static void setPVPResult(bool win, int key, Action<Result, object> callback)
    {
        provider.setPVPResult(win, key, data =>
        {
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }        
        });
    }

    /// <summary>
    /// Reports a trial result, its key and the death count, with no loading icon.
    /// </summary>
    public static void setTrialResult(bool win, int key, int deathNum, Action<Result, object> callback)
    {
        provider.setTrialResult(win, key, deathNum, data =>
        {
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }        
        });
    }

    /// <summary>
    /// Completes a trial at once at the given difficulty, with no loading icon. The mission flag is
    /// raised first.
    /// </summary>
    public static void trialPlayInstantly(int difficulty, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        provider.trialPlayInstantly(difficulty, data =>
        {
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }        
        });
    }

    /// <summary>
    /// Claims the daily PVP reward for the given score.
    /// </summary>
    public static void getPVPDailyScorePresents(int score, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPDailyScorePresents(score, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }        
        });
    }

    /// <summary>
    /// Requests the player's final rank from the last PVP period.
    /// </summary>
    public static void getPVPLastFinalRank(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPLastFinalRank(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }        
        });
    }

    /// <summary>
    /// Claims a reward for the last final PVP rank, chosen by index.
    /// </summary>
    public static void getPVPLastFinalRankPresents(int index, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPLastFinalRankPresents(index, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }        
        });
    }

    /// <summary>
    /// Claims the reward for reaching a PVP rank.
    /// </summary>
    public static void getPVPRankPresents(int rank, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPRankPresents(rank, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }        
        });
    }

    /// <summary>
    /// Fetches PVP battle reports.
    /// </summary>
    public static void getPVPReportList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPReportList(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Fetches another account's PVP team equipment.
    /// </summary>
    public static void getPVPPlayerTeamEquipments(string account, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getPVPPlayerTeamEquipments(account, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Starts a PVP match against a ranked target and raises the mission flag before sending.
    /// </summary>
    public static void enterPVP(string targetAccount, int targetRank, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.enterPVP(targetAccount, targetRank, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Uses one item by serial; the effects arrive as dispatched data.
    /// </summary>
    public static void itemUse(int itemSerial, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemUse(itemSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Opens a chest that needs no key.
    /// </summary>
    public static void itemChestUse(int itemSerial, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemChestUse(itemSerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Opens a chest with the given key item. The overload is chosen by whether a key serial is
    /// passed.
    /// </summary>
    public static void itemChestUse(int itemSerial, int keySerial, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemChestUse(itemSerial, keySerial, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Sells a list of item groups and passes back the raw reply.
    /// </summary>
    public static void itemSell(List<ItemGroup> sellList, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemSell(sellList, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Breaks down the listed items and raises the mission flag first.
    /// </summary>
    public static void itemDecompose(int[] list, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemDecompose(list, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Combines an item by id.
    /// </summary>
    public static void itemCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.itemCombine(id, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Combines a card by id.
    /// </summary>
    public static void cardCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardCombine(id, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Combines a stage by id.
    /// </summary>
    public static void stageCombine(int id, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.stageCombine(id, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    
    /// <summary>
    /// Requests the card book state. The state arrives as dispatched data.
    /// </summary>
    public static void cardbookRequire(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardbookRequire(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims a card book reward for a point threshold.
    /// </summary>
    public static void cardbookReward(uint point, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.cardbookReward(point, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Fetches the infinite battle ranking.
    /// </summary>
    public static void getInfiniteBattleRankingList(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getInfiniteBattleRankingList(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Fetches the previous day's ranking.
    /// </summary>
    public static void getRankingListYesterday(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getRankingListYesterday(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Buys a buff by id.
    /// </summary>
    public static void buyBuffEffect(int id, Action<Result,object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyBuffEffect(id, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Enters a battle at the given difficulty and raises the mission flag first.
    /// </summary>
    public static void enterBattle(int difficulity, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.enterBattle(difficulity, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    
    /// <summary>
    /// Reports a battle's win or loss and returns the raw reply.
    /// </summary>
    public static void exitBattle(bool win, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.exitBattle(win, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Claims an extra reward; only the result code is returned.
    /// </summary>
    public static void getExtraReward(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getExtraReward(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Fetches the player's own rank.
    /// </summary>
    public static void getMyRank(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMyRank(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    /// <summary>
    /// Reads the account transfer settings.
    /// </summary>
    public static void getTransferSetting(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getTransferSetting(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    /// <summary>
    /// Sets the transfer password. It is passed to the provider unchanged.
    /// </summary>
    public static void setTransferSetting(string password, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.setTransferSetting(password, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    /// <summary>
    /// Looks up an account by transfer code and password.
    /// </summary>
    public static void getTransferAccInfo(string transferCode, string transferPWD, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getTransferAccInfo(transferCode, transferPWD, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }
    /// <summary>
    /// Links an external login to the transferred account given by code and password.
    /// </summary>
    public static void setTransferAccInfo(string token, string rawId, string transferCode, string transferPWD, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.setTransferAccInfo(token, rawId, transferCode, transferPWD, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Clears a stage at once without playing it and raises the mission flag first.
    /// </summary>
    public static void clearQuestInstantly(int stageID, Action<Result, object> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);
        provider.clearQuestInstantly(stageID, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Sends the eatChicken request and returns only the result code.
    /// </summary>
    public static void eatChicken(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.eatChicken(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

	/// <summary>
	/// Redeems a gift code for an event through provider.getGiftCodePrecents and returns the raw
	/// reply.
	/// </summary>
	public static void getGiftCodePresents(int eventIdx, string giftCode, Action<Result, object> callback)
	{
		LoadingTransition.ShowLoadingIcon(true);
        provider.getGiftCodePrecents(eventIdx, giftCode, data =>
		{
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
	}

    /// <summary>
    /// Buys stamina points; the mission flag is raised before sending.
    /// </summary>
    public static void buySP(Action<Result> callback)
    {
		UpdateManager.instance.isUpdateEverydayMission = true;
        LoadingTransition.ShowLoadingIcon(true);

		provider.buySP(data =>
		{
			LoadingTransition.ShowLoadingIcon(false);
			if (callback != null)
			{
				var res = onApiResponse(data, true);
				callback(res);
			}
		});
    }

    /// <summary>
    /// Buys more PVP attempts.
    /// </summary>
    public static void buyPVPTimes(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyPVPTimes(data =>
		{
			LoadingTransition.ShowLoadingIcon(false);
			if (callback != null)
			{
				var res = onApiResponse(data, true);
				callback(res);
			}
		});
    }

    /// <summary>
    /// Buys more exploration attempts.
    /// </summary>
    public static void buyExploreTimes(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyExploreTimes(data =>
		{
			LoadingTransition.ShowLoadingIcon(false);
			if (callback != null)
			{
				var res = onApiResponse(data, true);
				callback(res);
			}
		});
    }

    /// <summary>
    /// Resets skill points; refunded values come through the dispatched data.
    /// </summary>
    public static void resetSkillPoint(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.resetSkillPoint(data =>
		{
			LoadingTransition.ShowLoadingIcon(false);
			if (callback != null)
			{
				var res = onApiResponse(data, true);
				callback(res);
			}
		});	
    }

    /// <summary>
    /// Binds an external login to the current account. Unlike most wrappers, onApiResponse runs
    /// even when the callback is null, and the callback is invoked through Util.trigger.
    /// </summary>
    public static void accountBinding(LoginType type, string token, string rawId, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.accountBinding(type, token, rawId, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            Util.trigger(callback, res);
        });
    }

    /// <summary>
    /// Fetches scrolling notice messages.
    /// </summary>
    public static void getMarquee(Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMarquee(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Fetches scrolling notice messages, passing a time to the provider.
    /// </summary>
    public static void getMarquee(DateTime time, Action<Result, object> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getMarquee(time, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res, data);
            }
        });
    }

    /// <summary>
    /// Buys a coin shop entry by index.
    /// </summary>
    public static void buyCoinShopItem(int index, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.buyCoinShopItem(index, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Resets the buy count of one coin shop. The enum is sent as its int value.
    /// </summary>
    public static void resetCoinShopBuyTimes(CoinShopType kind, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.resetCoinShopBuyTimes((int)kind, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Lists store products. There is no loading icon, and the callback always gets a list that is
    /// empty when there are no products or the request fails.
    /// </summary>
    public static void getStoreInfo(Action<Result, List<PurchaseProductInfo>> callback)
    {
        provider.getStoreInfo(data =>
        {
            var res = onApiResponse(data, true);
            if (callback != null)
            {
                var list = new List<PurchaseProductInfo>();
                var json = data as Dictionary<string, object>;
                object obj;
                if (json.TryGetValue("products", out obj))
                {
                    var products = obj as Dictionary<string, object>;
                    if (products != null)
                    {
                        // Each dictionary key is a product id and each value is that product's
                        // fields.
                        foreach (var p in products)
                        {
                            var product = new PurchaseProductInfo();
                            // A product whose fields cannot be mapped (null result) is skipped.
                            product = Util.toObject(product, p.Value as Dictionary<string, object>);
                            if (product == null)
                                continue;
                            // The key is assigned after mapping, so it overrides any product id
                            // field inside the value.
                            product.productId = p.Key;
                            list.Add(product);
                        }
                    }
                }
                callback(res, list);
            }
        });
    }

    /// <summary>
    /// Checks a purchase receipt with the server and turns the result into a ReceiptVerifyResult.
    /// mute is passed through to the provider.
    /// </summary>
    public static void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<ReceiptVerifyResult> callback)
    {
        provider.verifyPurchase(verificationData, mute, data =>
        {
            var res = onApiResponse(data, true);

            // verification 결과를 정의한 enum으로 변환
            var verification = ReceiptVerifyResult.Error;
            // Only three results are mapped. Everything else, including ERR_HANDLED after a
            // session or maintenance dialog, stays Error.
            switch (res)
            {
                case Result.OK:
                    verification = ReceiptVerifyResult.Valid;
                    break;

                case Result.ERR_INVALID_RECEIPT:
                    verification = ReceiptVerifyResult.Invalid;
                    break;

                case Result.ERR_RECEIPT_PAID:
                    verification = ReceiptVerifyResult.Paid;
                    break;
            }
            Util.trigger(callback, verification);
        });
    }

    /// <summary>
    /// Requests the ship upgrade items.
    /// </summary>
    public static void requestShipUpdateItem(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.requestShipUpdateItem(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }

    /// <summary>
    /// Claims a share reward by index and returns the granted items. onApiResponse runs even
    /// without a callback.
    /// </summary>
    public static void getFBShareItem(int index, Action<Result, List<ItemGroup>> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getFBShareItem(index, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            var res = onApiResponse(data, true);
            List<ItemGroup> rewardList = null;
            if(res == Result.OK)
            {
                var json = data as Dictionary<string, object>;
                object obj;
                if(json.TryGetValue("gotItems", out obj))
                {
                    rewardList = Util.toObjectArray<List<ItemGroup>>(obj as List<object>);
                }
            }
            Util.trigger(callback, res, rewardList);
        });
    }

    /// <summary>
    /// Sends fighting point values. The reply is never passed to onApiResponse, so no returned data
    /// is applied and no error dialog is shown.
    /// </summary>
    public static void updateFightingPoints(int[] fightingPoints, Action callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.updateFightingPoints(fightingPoints, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if (callback != null)
            {
                Util.trigger(callback);
            }
        });
    }

    /// <summary>
    /// Deletes all of the player's game data. The callback runs before the error is logged.
    /// </summary>
    public static void delPlayerAllGameDatas(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.delPlayerAllGameDatas(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                Util.trigger(callback, res);
                if(res != Result.OK)
                {
                    Util.LogError("delPlayerAllGameDatas error=" + res);
                }
            }
        });
    }

    #region Everyday Mission
    /// <summary>
    /// Loads the daily missions; their state arrives as dispatched data.
    /// </summary>
    public static void getEverydayMission(Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getEverydayMission(data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    #endregion

    #region Mission
    /// <summary>
    /// Claims a daily mission reward by mission id.
    /// </summary>
    public static void getEverydayMissionReward(int missionId, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getEverydayMissionReward(missionId, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Claims an achievement reward by id.
    /// </summary>
    public static void getAchievementReward(int achievementId, Action<Result> callback)
    {
        LoadingTransition.ShowLoadingIcon(true);
        provider.getAchievementReward(achievementId, data =>
        {
            LoadingTransition.ShowLoadingIcon(false);
            if(callback != null)
            {
                var res = onApiResponse(data, true);
                callback(res);
            }
        });
    }
    #endregion
    /// <summary>
    /// Walks the "data" section of a reply and applies each entry. It returns the types handled, in
    /// order, with ERROR for entries that were rejected.
    /// </summary>
    static List<DataType> dispatchServerData(object data, List<DataType> list = null)
    {
        // One list is shared by every recursive call, so nested results all end up in the caller's
        // list.
        if (list == null) { list = new List<DataType>(); }
        // Lists are walked recursively. For example, [{CARD_LIST entry}, [{ITEM_LIST entry}]]
        // gives [CARD_LIST, ITEM_LIST].
        if (data is List<object>)
        {
            var objList = data as List<object>;
            foreach (var obj in objList)
            {
                dispatchServerData(obj, list);
            }
            return list;
        }
        // A dictionary is a single entry and adds exactly one type to the list.
        if(data is Dictionary<string, object>)
        {
            list.Add(processServerData(data as Dictionary<string, object>));
            return list;
        }
        // Any other value, including null, adds nothing and logs an error.
        Util.LogError("[dispatchServerData] data is empty");
        return list;
    }

    /// <summary>
    /// Applies one entry. It needs "type", a registered handler, "mode" and "data", checked in that
    /// order. The first missing piece returns ERROR and no handler runs.
    /// </summary>
    private static DataType processServerData(Dictionary<string, object> data)
    {
        object obj;
        DataType type;
        if (data.TryGetValue("type", out obj))
        {
            type = Util.convertObject<DataType>(obj);
        }
        else
        {
            return DataType.ERROR;
        }

        DataProcessor dataProcessor;
        // A type that parses but has no handler is also reported as ERROR.
        if(!dataProcessors.TryGetValue(type, out dataProcessor))
        {
            return DataType.ERROR;
        }

        DataMode mode;
        if(data.TryGetValue("mode", out obj))
        {
            mode = Util.convertObject<DataMode>(obj);
        }
        else
        {
            return DataType.ERROR;
        }

        if (!data.TryGetValue("data", out obj))
        {
            return DataType.ERROR;
        }
        // The handler gets the raw "data" value and interprets it according to mode.
        dataProcessor(mode, obj);
        return type;
    }

    /// <summary>
    /// Applies player profile data. REPLACE builds a new player object; UPDATE maps fields onto the
    /// current one and sends tracking events when certain levels are reached.
    /// </summary>
    private static void processPlayerInfo(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                var playerInfo = new PlayerInfo();
                Util.toObject(playerInfo, obj as Dictionary<string, object>);
                // Replaces the static reference. Code that kept the old player object keeps the
                // old values.
                DataStore.player = playerInfo;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                var info = DataStore.player;
                // Level and VIP level are saved before mapping, so changes can be detected
                // afterward.
                var beforeLevel = info.Level;
                var beforeVIP = info.VIPLv;
                Util.toObject(info, obj as Dictionary<string, object>);
                var nowLevel = info.Level;
                // Events fire only when the new level is exactly 5 or 10. A jump from 4 to 6 sends
                // nothing, and a repeat update at level 5 sends nothing because the level did not
                // change.
                if (nowLevel != beforeLevel)
                {
                    switch (nowLevel)
                    {
                        case 5:
                            Partytrack.sendEvent(27896);
                            break;
                        case 10:
                            Partytrack.sendEvent(27897);
                            break;
                        default:
                            break;
                    }
                }

                var nowVIP = info.VIPLv;
                // VIP events follow the same rule, for VIP levels 6 and 10.
                if (nowVIP != beforeVIP)
                {
                    switch (nowVIP)
                    {
                        case 6:
                            Partytrack.sendEvent(27898);
                            break;
                        case 10:
                            Partytrack.sendEvent(27899);
                            break;
                        default:
                            break;
                    }
                }
                // Any mode other than REPLACE and UPDATE matches no case and leaves the player
                // unchanged without notifying.
                DataStore.player.notifyChanged();
                break;
        }
    }

    /// <summary>
    /// Applies the card collection: REPLACE rebuilds it from a serial-keyed dictionary; UPDATE,
    /// APPEND and REMOVE change single cards. Each changed card is also marked as owned in the card
    /// book.
    /// </summary>
    private static void processCardList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                var cards = new Dictionary<int, CardInfo>();
                var list = obj as Dictionary<string, object>;
                foreach (var item in list)
                {
                    var cardInfo = new CardInfo();
                    Util.toObject(cardInfo, item.Value as Dictionary<string, object>);
                    // Keys are parsed with int.Parse, so they must be decimal integer strings.
                    cards.Add(int.Parse(item.Key), cardInfo);
                    // Every card in a full replace is marked owned in the card book, so the book
                    // matches the rebuilt collection.
                    DataStore.player.UpdateCardBook(cardInfo.ID, IllustrationKind.Own);
                }
                DataStore.player.Cards = cards;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                // An update may arrive as a list of dictionaries or as a single dictionary.
                var array = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (array == null)
                {
                    var single = obj as Dictionary<string, object>;
                    // A single object is wrapped in a one-element array, so both forms share the
                    // loop below.
                    if (single != null) { array = new Dictionary<string, object>[] { single }; }
                }

                if (array != null)
                {
                    foreach (var item in array)
                    {
                        // Entries without "Serial", or whose serial is not in the collection, are
                        // skipped silently.
                        if (item.TryGetValue("Serial", out obj))
                        {
                            var card = DataStore.player.GetRealCardInfo(Util.convertObject<int>(obj));
                            if (card != null)
                            {
                                // Only the fields in the entry are mapped onto the existing card
                                // object.
                                var _ = Util.toObject(card, item);
                                DataStore.player.UpdateCardBook(card.ID, IllustrationKind.Own);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                // Appended cards arrive as full card objects. Each is added and marked owned in
                // the card book.
                var appendCards = Util.toObjectArray<CardInfo[]>(obj as List<object>);
                if (appendCards != null)
                {
                    foreach (var item in appendCards)
                    {
                        DataStore.player.AddCard(item);
                        DataStore.player.UpdateCardBook(item.ID, IllustrationKind.Own);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                // Removal sends only serials, as a plain int list.
                var removeCards = Util.toObjectArray<int[]>(obj as List<object>);
                if (removeCards != null)
                {
                    foreach (var item in removeCards)
                    {
                        DataStore.player.DelCard(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }
    }
    /// <summary>
    /// Applies shared card data keyed by card series. It has the same four modes as the card list,
    /// without the card book updates.
    /// </summary>
    private static void processCardSharedData(DataMode mode, object obj)
    {
        switch(mode)
        {
            case DataMode.REPLACE:
                var cards = new Dictionary<int, CardSharedData>();
                var list = obj as Dictionary<string, object>;
                foreach (var item in list)
                {
                    var cardInfo = new CardSharedData();
                    Util.toObject(cardInfo, item.Value as Dictionary<string, object>);
                    cards.Add(int.Parse(item.Key), cardInfo);
                }
                DataStore.player.CardSharedDatas = cards;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                var array = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (array == null)
                {
                    var single = obj as Dictionary<string, object>;
                    if (single != null) { array = new Dictionary<string, object>[] { single }; }
                }

                if (array != null)
                {
                    foreach (var item in array)
                    {
                        // Update entries are matched by "CardSeriesID" instead of a serial.
                        // Unknown ids are skipped silently.
                        if (item.TryGetValue("CardSeriesID", out obj))
                        {
                            var card = DataStore.player.GetRealCardSharedData(Util.convertObject<int>(obj));
                            if (card != null)
                            {
                                var _ = Util.toObject(card, item);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                var appendCards = Util.toObjectArray<CardSharedData[]>(obj as List<object>);
                if (appendCards != null)
                {
                    foreach (var item in appendCards)
                    {
                        // Appended entries are added one by one; removals below use series ids.
                        DataStore.player.AddCardShardData(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                var removeCards = Util.toObjectArray<int[]>(obj as List<object>);
                if (removeCards != null)
                {
                    foreach (var item in removeCards)
                    {
                        DataStore.player.DelCardShardData(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }
    /// <summary>
    /// Applies the inventory. Its UPDATE branch accepts only a list, with no single-dictionary
    /// fallback as in the card, quest and ship handlers.
    /// </summary>
    private static void processItemList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                var items = new Dictionary<int, ItemInfo>();
                var list = obj as Dictionary<string, object>;
                foreach (var item in list)
                {
                    var itemInfo = new ItemInfo();
                    Util.toObject(itemInfo, item.Value as Dictionary<string, object>);
                    items.Add(int.Parse(item.Key), itemInfo);
                }
                DataStore.player.Items = items;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                // When the payload is not a list, array is null and nothing is updated or
                // notified.
                var array = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (array != null)
                {
                    foreach (var item in array)
                    {
                        if (item.TryGetValue("Serial", out obj))
                        {
                            var serial = Util.convertObject<int>(obj);
                            var itemInfo = DataStore.player.GetRealItemInfo(serial);
                            if (itemInfo != null) { var _ = Util.toObject(itemInfo, item); }
                            else
                            {
                                // An unknown serial is logged and skipped; the other entries are
                                // still applied.
                                Util.LogError("could not get item of " + serial);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                var appendItems = Util.toObjectArray<ItemInfo[]>(obj as List<object>);
                if (appendItems != null)
                {
                    foreach (var item in appendItems)
                    {
                        DataStore.player.AddItem(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                var removeItems = Util.toObjectArray<int[]>(obj as List<object>);
                if (removeItems != null)
                {
                    foreach (var item in removeItems)
                    {
                        DataStore.player.DelItem(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }
    /// <summary>
    /// Applies quest history. When an update moves a quest from PLAYED to CLEARED, the player's
    /// quest-clear logic also runs.
    /// </summary>
    private static void processQuestList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                var quests = new Dictionary<int, QuestInfo>();
                var list = obj as Dictionary<string, object>;
                foreach (var item in list)
                {
                    var questInfo = new QuestInfo();
                    Util.toObject(questInfo, item.Value as Dictionary<string, object>);
                    quests.Add(int.Parse(item.Key), questInfo);
                }
                DataStore.player.questHistory = quests;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                var array = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (array == null)
                {
                    var single = obj as Dictionary<string, object>;
                    if (single != null) { array = new Dictionary<string, object>[] { single }; }
                }
                if (array != null)
                {
                    foreach (var item in array)
                    {
                        // Update entries are matched by "ID". A quest that is not found is logged
                        // and skipped.
                        if (item.TryGetValue("ID", out obj))
                        {
                            var id = Util.convertObject<int>(obj);
                            var quest = DataStore.player.GetQuestInfo(id);

                            if (quest != null)
                            {
                                // The state is saved before mapping so the transition can be
                                // checked. CLEARED to CLEARED or NEW to CLEARED does not call
                                // QuestClear.
                                var before = quest.state;
                                quest = Util.toObject(quest, item);
                                if(before == eQUEST_STATE.PLAYED && quest.state == eQUEST_STATE.CLEARED)
                                {
                                    DataStore.player.QuestClear(id);
                                }
                            }
                            else
                            {
                                Util.LogError("could not get quest of " + id);
                            }
                        }
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                var appendQuests = Util.toObjectArray<QuestInfo[]>(obj as List<object>);
                if (appendQuests != null)
                {
                    foreach (var item in appendQuests)
                    {
                        DataStore.player.AddQuestInfo(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                var removeQuests = Util.toObjectArray<int[]>(obj as List<object>);
                if (removeQuests != null)
                {
                    foreach (var item in removeQuests)
                    {
                        DataStore.player.DelQuestInfo(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }

    }

    /// <summary>
    /// Applies the ship collection. After an update, the team values that depend on ships are
    /// recalculated.
    /// </summary>
    private static void processShipList(DataMode mode, object obj)
    {
        switch (mode)
        {
            case DataMode.REPLACE:
                var ships = new Dictionary<int, ShipInfo>();
                var list = obj as Dictionary<string, object>;
                foreach (var item in list)
                {
                    var shipInfo = new ShipInfo();
                    Util.toObject(shipInfo, item.Value as Dictionary<string, object>);
                    ships.Add(int.Parse(item.Key), shipInfo);
                }
                DataStore.player.Ships = ships;
                DataStore.player.notifyChanged();
                break;
            case DataMode.UPDATE:
                var array = Util.toObjectArray<Dictionary<string, object>[]>(obj as List<object>);
                if (array == null)
                {
                    var single = obj as Dictionary<string, object>;
                    if (single != null) { array = new Dictionary<string, object>[] { single }; }
                }

                if (array != null)
                {
                    foreach (var item in array)
                    {
                        // Ships are matched by "Index"; unknown indexes are skipped silently.
                        if (item.TryGetValue("Index", out obj))
                        {
                            var quest = DataStore.player.GetShip(Util.convertObject<int>(obj));
                            if (quest != null) { var _ = Util.toObject(quest, item); }
                        }
                    }
                    // Runs once after all entries, so the team values reflect every ship change in
                    // this payload.
                    DataStore.player.ModifyTeamShipValues();
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.APPEND:
                var appendShips = Util.toObjectArray<ShipInfo[]>(obj as List<object>);
                if (appendShips != null)
                {
                    foreach (var item in appendShips)
                    {
                        DataStore.player.AddShip(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
            case DataMode.REMOVE:
                var removeShips = Util.toObjectArray<int[]>(obj as List<object>);
                if (removeShips != null)
                {
                    foreach (var item in removeShips)
                    {
                        DataStore.player.DelShip(item);
                    }
                    DataStore.player.notifyChanged();
                }
                break;
        }
    }

    /// <summary>
    /// Reads the "res" code. It returns ERR_UNKNOWN when the reply is not a dictionary or has no
    /// "res".
    /// </summary>
    private static Result getResult(Dictionary<string, object> json)
    {
        var result = Result.ERR_UNKNOWN;
        object obj;
        if (json != null && json.TryGetValue("res", out obj))
        {
            result = Util.convertObject<Result>(obj);
        }
        return result;
    }

    /// <summary>
    /// Returns "msg", or an empty string when the message is missing or not a string, so
    /// string.Format never gets null.
    /// </summary>
    private static string getResponseMessage(Dictionary<string, object> json)
    {
        string message = null;
        object obj;
        if (json != null && json.TryGetValue("msg", out obj))
        {
            message = obj as string;
        }
        return message ?? string.Empty;
    }

    /// <summary>
    /// Central reply check used by nearly every request. Session, version and maintenance errors
    /// show a dialog and come back as ERR_HANDLED, so callers can tell the user has already been
    /// told.
    /// </summary>
    private static Result onApiResponse(object data, bool canRelogin = true)
    {
        var json = data as Dictionary<string, object>;
        var res = getResult(json);
        switch (res)
        {
            case Result.ERR_INVALID_SESSION:
                showErrorDialog(StaticString.InvalidSessionMessage, canRelogin);
                // Callers compare against ERR_HANDLED to avoid showing a second error message. The
                // original code is not returned.
                res = Result.ERR_HANDLED;
                break;
            case Result.ERR_INVALID_VERSION:
                showErrorDialog(StaticString.InvalidVersionMessage, canRelogin);
                res = Result.ERR_HANDLED;
                break;
            case Result.ERR_MAINTENANCE:
                // The server's message is formatted into the maintenance text.
                showErrorDialog(string.Format(StaticString.InMaintainanceMessage, getResponseMessage(json)), canRelogin);
                res = Result.ERR_HANDLED;
                break;
            case Result.OK:
                // Reaching OK means json was a dictionary with "res", so it is not null. The
                // parameter data is reused for the "data" section, and that section is applied to
                // DataStore before the caller's callback runs.
                if (json.TryGetValue("data", out data))
                {
                    dispatchServerData(data);
                }
                break;
        }
        return res;
    }

    /// <summary>
    /// Shows a one-button message box. With canRelogin, the button is labelled for relogin and
    /// sends the user back to the login flow; without it, closing the box does nothing else.
    /// </summary>
    private static void showErrorDialog(string message, bool canRelogin)
    {
        SimpleMsgBox.ShowMsg(message, () =>
        {
            // The return to login happens only when the button is pressed, not when the dialog
            // appears.
            if (canRelogin) { App.returnToLogin(); }
        }, null, SimpleMsgBox.eMsgStyle.MS_OK, string.Empty, canRelogin ? StaticString.Relogin : StaticString.Ok);
    }
}
