#define ENABLE_LOG
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;


/// <summary>
/// Implements IServerProvider with one method per server endpoint; results reach callers only
/// through the Action&lt;object&gt; argument, never as return values.
/// </summary>
public class RemoteServerProvider : IServerProvider
{
	/// <summary>
	/// These values are what callers pass as numRetry. NORMAL is used by every endpoint here, and
	/// verifyPurchase passes 0 instead when muted.
	/// </summary>
	public const int NEVER = 0;
	public const int FOREVER = -1;
	public const int NORMAL = 3;		// http 정규 재시도횟수	

	/// <summary>
	/// Host that every request goes to. post reads it at send time, so a request follows whichever
	/// server was selected most recently.
	/// </summary>
	private string		serverHost;
	/// <summary>
	/// Fixed at construction; ChangeLoginServer copies it back into serverHost.
	/// </summary>
	private	string		loginServer;
	/// <summary>
	/// Holds the last URL given to ChangeGameServer and is read only there, to make it the current
	/// host.
	/// </summary>
	private string		gameServer;

	/// <summary>
	/// The login server and the current host both start as the given address, so requests sent
	/// before any switch, such as login, go to the login server.
	/// </summary>
	public RemoteServerProvider(string serverHost)
	{
		this.loginServer = serverHost;
		this.serverHost = serverHost;
	}
	
	public void ChangeLoginServer ()
	{
		this.serverHost = loginServer;
	}
	
	/// <summary>
	/// Makes url the host for every later request until ChangeLoginServer is called; calling it
	/// again replaces the previous game server.
	/// </summary>
	public void ChangeGameServer (string url)
	{
		this.gameServer = url;
		this.serverHost = gameServer;
	}
	
	/// <summary>
	/// Returns the current host rather than a fixed one, so its value changes with ChangeGameServer
	/// and ChangeLoginServer.
	/// </summary>
	public string identity {
		get{ 
			return serverHost;
		}
	}

	/// <summary>
	/// 해당 Api를 호출한다.
	/// timeout을 지정하지 않으면 기본 타임아웃 30초를 적용한다.
	/// </summary>
	/// <returns>The API.</returns>
	/// <param name="api">Api.</param>
	/// <param name="data">Data.</param>
	/// <param name="numRetry">Number retry.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="timeout">Timeout.</param>
	private void callApi(string api, string data, int numRetry, Action<object> callback, float timeout=30f)
	{
		// A new header table is built for each request, so the app version, session id and user
		// agent are read fresh on every call.
		Hashtable headers = new Hashtable();
		headers.Add("Content-type", "application/json");
		headers.Add("AppVersion", App.appVersion);
        // The session id is sent as a cookie named sid; DataStore.session is read here for every
        // request, including the login request itself.
        headers.Add("Cookie", "sid=" + DataStore.session.sid);
        headers.Add("user-agent", App.userAgent);

		// The signature is computed over the JSON string before it is encoded, and the header is
		// added even when data is null, as it is for bodiless endpoints such as home or mailbox.
		headers.Add("Signature", AlmeRexUtil.sign(data));

		byte [] dataBytes = null;
		// Endpoints without arguments pass null data, so the request body stays null rather than
		// becoming an empty byte array.
		if (data != null)
		{			
			dataBytes = Encoding.UTF8.GetBytes(data);
		}

		// The caller's callback is not wrapped here; it is invoked only from the completion
		// handler inside post.
		post(api, dataBytes, headers, numRetry, timeout, callback);
	}

	/// <summary>
	/// Sends the bytes to the current host and normalises the outcome. On every path that reaches
	/// the callback, it receives a Dictionary&lt;string, object&gt; holding an int under "res".
	/// </summary>
	private void post(string api, byte[] data, Hashtable headers, int numRetry, float timeout, Action<object> callback)
	{		
		// serverHost and api are passed separately to HttpClient. The delegate runs once the
		// request completes and inspects the client's last error to choose the failure or success
		// path.
		HttpClient.post(this.serverHost, api, data, headers, timeout, delegate(HttpClient httpClient) {
			
			var	lastError = httpClient.getLastError();
			// Any result other than Result.SUCCESS takes the failure path, and any body that
			// arrived with it is ignored.
			if (lastError != Result.SUCCESS) // fail 
			{
				Util.LogError("http error : "+httpClient.error);

                // On failure the loading icon is hidden here; on success it is left untouched for
                // the caller to handle.
                LoadingTransition.ShowLoadingIcon(false);

				// The callback is moved into the OK handler, so on failure the caller hears
				// nothing until the user dismisses the connection-failed box. With a null callback
				// the box is still shown and nothing else happens.
				SimpleMsgBox.ShowMsg( StaticString.ConnectionFailed, delegate() {

					if(callback != null)
					{
						// Builds a reply that holds only "res" = (int)lastError, so callers read a
						// transport failure from the same key they read in a normal reply.
						var		fakeRespnose = new Dictionary<string, object>();
						fakeRespnose.Add("res", (int)lastError);
						
						callback(fakeRespnose);

					}
					
				}, null, SimpleMsgBox.eMsgStyle.MS_OK );



			} else {
				
				// With a null callback, a successful reply is discarded without being logged or
				// parsed into a dictionary.
				if(callback != null)
				{
                    Debug.Log("server response = \n" + httpClient.text);

                    // If json is null or anything other than a Dictionary<string, object>, the as
                    // cast yields null and an empty dictionary takes its place, so the callback
                    // sees only "res" in that case.
                    var reponseToCallback = httpClient.json as Dictionary<string, object>;

                    if (reponseToCallback == null)
                    {
                        reponseToCallback = new Dictionary<string, object>();
                    }
                    // A "res" sent by the server is kept as is. Only when it is missing is the
                    // success code filled in: for example, a reply {"gold":10} reaches the
                    // callback as {"gold":10, "res":(int)Result.SUCCESS}.
                    if (!reponseToCallback.ContainsKey("res"))
                    {
                        reponseToCallback.Add("res", (int)lastError);
                    }
                    
                    callback(reponseToCallback);

				}
			}
		});
	}
	
	/// <summary>
	/// Sends the login type as its int value together with token, rawId and the device info, to
	/// whatever host is current; before any switch that is the login server from the constructor.
	/// </summary>
	public void login(LoginType type, string token, string rawId, Action<object> callback)	
	{
		var builder = new JsonBuilder()
					.add("loginType", (int)type)
					.add("token", token)
					.add("rawId", rawId)
					.add("device", AlmeRexUtil.deviceInfo);
		callApi("/login", builder.ToString(), NORMAL, callback );
	}	

	
	/// <summary>
	/// Only reports the chosen server id to the current host. Pointing later requests at the game
	/// server is done separately, through ChangeGameServer.
	/// </summary>
	public void selectGameServer(int serverId, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("server", serverId);
		callApi("/selectGameServer", builder.ToString(), NORMAL, callback );
	}	
	
	public void home(Action<object> callback)
	{
		callApi("/home", null, NORMAL, callback );
	}	

	public void chooseRole(int gender, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("gender", gender);
		callApi("/newBie/ChooseRole", builder.ToString(), NORMAL, callback);
	}					

	public void chooseName(string name, bool reset, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("name", name)
					.add ("reset", reset);
		callApi("/newBie/ChooseName", builder.ToString (), NORMAL, callback);
	}

	
	public void newbieFinishChapter (int chapter, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("step", chapter);
		callApi ("/newBie/finish", builder.ToString (), NORMAL, callback);
	}													

	public void mailbox(Action<object> callback)
	{
		callApi("/mailbox", null, NORMAL, callback );
	}	
	/// <summary>
	/// mailID is sent as a JSON string here, while mailClaimAll sends a numeric 0 under the same
	/// key.
	/// </summary>
	public void mailClaim(string mailID, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("mailID", mailID);
		callApi("/mailbox/get", builder.ToString(), NORMAL, callback );
	}	
	/// <summary>
	/// Uses the same endpoint as mailClaim, but sends mailID as the number 0 instead of an id
	/// string.
	/// </summary>
	public void mailClaimAll(Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("mailID", 0);
		callApi("/mailbox/get", builder.ToString(), NORMAL, callback );
	}	
	public void mailRead(string mailID, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("mailID", mailID);
		callApi("/mailbox/read", builder.ToString(), NORMAL, callback );
	}	
	public void mailDelete(string mailID, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("mailID", mailID);
		callApi("/mailbox/delete", builder.ToString(), NORMAL, callback );
	}		
	
	public void giftboxDailyData(Action<object> callback)
	{
		callApi("/achievement/daily", null, NORMAL, callback );
	}
	public void giftboxLevelData(int level, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("level", level);
		callApi("/achievement/level", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// The enum kind is sent as its int value, next to the number of draws requested in amount.
	/// </summary>
	public void drawCard(DrawCardKind kind, int amount, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("kind", (int)kind)
					.add("amount", amount);
		callApi("/drawCard", builder.ToString(), NORMAL, callback);
	}	
	
	public void refineItem(int acceptorSerial, int materialSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("acceptor", acceptorSerial)
					.add("material", materialSerial);
		callApi("/item/refine", builder.ToString(), NORMAL, callback);
	}	

	/// <summary>
	/// Sends the item serial under the key item and a boolean auto flag under auto.
	/// </summary>
	public void upgradeEquipmentLv(int acceptorSerial, bool auto, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("item", acceptorSerial)
				.add ("auto", auto);
		callApi("/item/consolidate", builder.ToString(), NORMAL, callback);
	}

	/// <summary>
	/// Sends the card, the slot position and the equipment serial as three separate fields under
	/// the keys card, pos and equipment.
	/// </summary>
	public void equipItem(int cardSerial, int position, int equipSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("card", cardSerial)
					.add("pos", position)
					.add("equipment", equipSerial);
		callApi("/card/equipment", builder.ToString(), NORMAL, callback );
	}	
	
	public void itemRankUp(int equipSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("item", equipSerial);
		callApi("/item/eqRankUp", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// Sends a single acceptor serial and the materials as a JSON array of serials.
	/// </summary>
	public void upgradeCardLv(int acceptorSerial, int[] materialSerials, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("acceptor", acceptorSerial)
					.add("materials", materialSerials);
		callApi("/card/consolidate", builder.ToString(), NORMAL, callback);					
	}
	
	public void cardRankUp(int acceptorSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("card", acceptorSerial);
		callApi("/card/rankUp", builder.ToString(), NORMAL, callback);
	}	
	
	public void cardRefine(int acceptorSerial, int materialSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("acceptor", acceptorSerial)
					.add("material", materialSerial);
		callApi("/card/refine", builder.ToString(), NORMAL, callback);
	}	
	
	/// <summary>
	/// Every serial in cardSerialArray is sent in a single request as the cards array.
	/// </summary>
	public void cardSell(int[] cardSerialArray, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("cards", cardSerialArray);
		callApi("/card/sell", builder.ToString(), NORMAL, callback);
	}

	public void editTeam(int index, int cardSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("index", index)
					.add("card", cardSerial);
		callApi("/card/editTeam", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// team and battlePos are sent as two separate arrays; this method does not check that their
	/// lengths match.
	/// </summary>
	public void editTeamJob(int[] team, int[] teamPos, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add ("team", team)
					.add ("battlePos", teamPos);
		callApi("/card/editTeamJob", builder.ToString (), NORMAL, callback);
	}
	
	public void sendGift(int cardSerial, int giftSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add ("card", cardSerial)
					.add ("gift", giftSerial);
		callApi ("/card/sendGift", builder.ToString (), NORMAL, callback);
	}										

	public void buyShip(int shipIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("ship", shipIdx);
		callApi ("/ship/buy", builder.ToString(), NORMAL, callback );
	}							
	
	public void takeShip(int shipIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("ship", shipIdx);
		callApi ("/ship/take", builder.ToString(), NORMAL, callback );
	}		

	public void refitShip(int shipIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add ("ship", shipIdx);
		callApi("/ship/refit", builder.ToString(), NORMAL, callback );
	}	

	/// <summary>
	/// The card serial is sent under the key cardSN, not under the key card that other card
	/// endpoints use.
	/// </summary>
	public void skillLvUp(int cardSerial, int skillPos, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add ("cardSN", cardSerial)
					.add("skillPos", skillPos);
		callApi("/card/skillLevelUp", builder.ToString(), NORMAL, callback );
	}		
	
	public void enterStage(int stageId, string mercenaryAccount, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("stageId", stageId)
					.add ("mercenaryAccount", mercenaryAccount);
		callApi("/mapPlay/enterStage", builder.ToString(), NORMAL, callback );
	}		
	
	/// <summary>
	/// Copies the fields of data into a flat body; deathCards is sent under the key death.
	/// </summary>
	public void exitStage(ExitStageReqData data, Action<object> callback)
	{
		var builder = new JsonBuilder()
						.add("exp", data.exp)
						.add("coins", data.coins)
						.add("cards", data.cards)
					    .add("clearStageRank", data.clearStageRank)
						.add("death", data.deathCards);
		callApi("/mapPlay/exitStage", builder.ToString(), NORMAL, callback );
	}

	/// <summary>
	/// The enemy list is sent as a JSON array under the key enemies.
	/// </summary>
	public void giveUpStage (List<int> enemies, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("enemies", enemies);
		callApi ("/battlePlay/giveUp", builder.ToString (), NORMAL, callback);
	}

	public void rebornAll (Action<object> callback)
	{
		callApi ("/battlePlay/rebornAll", null, NORMAL, callback);
	}
	
	/// <summary>
	/// Builds a body holding the lists addItems and delItems, each made of {item, amount} objects.
	/// Both lists must be non-null, because foreach over a null list throws a
	/// NullReferenceException.
	/// </summary>
	public void updateItems(List<UpdatedItemData> addItems, List<UpdatedItemData> delItems, Action<object> callback)
	{
		var builder = new JsonBuilder();
		builder.startDictionary();
			builder.startList ("addItems");
			foreach (var item in addItems)
			{
                // Null entries and zero amounts are skipped, while negative amounts are sent. For
                // example, entries (item 5, amount 2) and (item 7, amount 0) produce a single
                // object for item 5.
                if (item == null || item.amount == 0)
                {
                    continue;
                }

				builder.startDictionary()
							.add ("item", item.item)
							.add ("amount", item.amount)
						.endDictionary();
			}
			builder.endList();
			builder.startList ("delItems");
			foreach (var item in delItems)
			{
                // Uses the same filter as addItems, so a zero-amount deletion is never sent to the
                // server.
                if (item == null || item.amount == 0)
                {
                    continue;
                }

				builder.startDictionary()
							.add("item", item.item)
							.add ("amount", item.amount)
						.endDictionary();
			}
			builder.endList();
		
		callApi ("/mapPlay/updateItems", builder.ToString(), NORMAL, callback );
	}		
	
	/// <summary>
	/// Shares its path with tavernResetCharacter; this call sends no body, while the reset sends a
	/// useItem flag.
	/// </summary>
	public void tavern(Action<object> callback)
	{
		callApi("/downtown/tavern",	null, NORMAL, callback );
	}	
	
	public void recruit(int index, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("idx", index);
		
		callApi("/downtown/tavern/recruit", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// Posts to the same /downtown/tavern path as tavern; only the useItem body tells the two
	/// requests apart.
	/// </summary>
	public void tavernResetCharacter(bool useItem, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("useItem", useItem);
		
		callApi("/downtown/tavern", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// Shares its path with smithResetItem, which differs only in sending a useItem body.
	/// </summary>
	public void smith(Action<object> callback)
	{
		callApi("/downtown/smith", null, NORMAL, callback);
	}	
	public void smithBuy(int index, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("idx", index);
		
		callApi("/downtown/smith/buy", builder.ToString(), NORMAL, callback );
	}	
	
	public void smithResetItem(bool useItem, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("useItem", useItem);
		
		callApi("/downtown/smith", builder.ToString(), NORMAL, callback);
	}	
	
	public void explore(Action<object> callback)
	{
		callApi("/downtown/explore", null, NORMAL, callback);
	}

	public void getAllies (Action<object> callback)
	{
		callApi ("/mapPlay/getAllies", null, NORMAL, callback);
	}
	
	public void inviteFriend (string accountID, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("guest", accountID);
		callApi ("/friend/inviteFriend", builder.ToString (), NORMAL, callback);
	}

	/// <summary>
	/// The enum kind is sent as its int value.
	/// </summary>
	public void friendPage (eFriendListStatus kind, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("kind", (int)kind);
		callApi ("/friend/friendPage", builder.ToString (), NORMAL, callback);
	}

	public void removeFriend (string frinedAccount, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("friend", frinedAccount);
		callApi ("/friend/removeFriend", builder.ToString (), NORMAL, callback);
	}
	
	/// <summary>
	/// The other account is sent under the key host, together with the boolean accept.
	/// </summary>
	public void replyInvitation (string friendAccount, bool accept, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("host", friendAccount)
			.add("accept", accept);
		callApi ("/friend/replyInvitation", builder.ToString (), NORMAL, callback);
	}
	
	public void getMonthCardBonus(int kind, Action<object> callback)
	{
		var builder =  new JsonBuilder()
			.add("kind", kind);
		callApi("/activities/getMonthCardBonus", builder.ToString(), NORMAL, callback);
	}

	/// <summary>
	/// The key is written Idx with a capital I, unlike the idx used by the other endpoints here.
	/// </summary>
	public void storePurchase(int idx, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("Idx", idx);
		callApi("/store/purchase", builder.ToString(), NORMAL, callback);
	}	
	
	/// <summary>
	/// Sends days and eventIdx; the argument order differs from getAccDailyLoginPresents, but the
	/// keys are named, so the order does not matter.
	/// </summary>
	public void getAccDaysChargePresents(int eventIdx, int days, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("days", days)
					.add("eventIdx", eventIdx);
		callApi("/activities/getAccDaysChargePresents", builder.ToString(), NORMAL, callback);
	}		
	
	public void gameCoinExchange(Action<object> callback)
	{
		callApi("/activities/gameCoinExchange", null, NORMAL, callback);
	}	

	public void buyLimitedSaleExchange(int eventIdx, int itemIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("eventIdx", eventIdx)
			.add ("itemIdx", itemIdx);
                      
		callApi("/activities/itemExchange", builder.ToString(), NORMAL, callback);
	}

	public void getAccChargePresents(int charge, int eventIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("charge", charge)
					.add("eventIdx", eventIdx);
		callApi("/activities/getAccChargePresents", builder.ToString(), NORMAL, callback);
	}

	public void getChargeAmountPresents(int charge, int eventIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("charge", charge)
					.add("eventIdx", eventIdx);

		callApi("/activities/getChargeAmountPresents", builder.ToString(), NORMAL, callback);
	}

	public void getAccConsumePresents(int consume, int eventIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("consume", consume)
			.add("eventIdx", eventIdx);
		
		callApi("/activities/getAccConsumePresents", builder.ToString(), NORMAL, callback);
	}	
	
	public void acceptInviteCode(string inviteCode, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("inviteCode", inviteCode);
		callApi("/activities/acceptInviteCode", builder.ToString(), NORMAL, callback);
	}	
	
	public void getInviteCodePresent(int idx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("idx", idx);
		callApi("/activities/getInviteCodePresent", builder.ToString(), NORMAL, callback);
	}		
	
	public void getAccDailyLoginPresents(int days, int eventIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("days", days)
					.add("eventIdx", eventIdx);
		callApi("/activities/getAccDailyLoginPresents", builder.ToString(), NORMAL, callback);
	}		

	public void getQuestClearReward(int stageTagID, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("stageTagIdx", stageTagID);
		callApi ("/questList/getQuestClearPresents", builder.ToString (), NORMAL, callback);
	}

	public void getQuestPerfectClearReward(int stageTagID, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("stageTagIdx", stageTagID);
		callApi ("/questList/getPerfectQuestClearPresents", builder.ToString (), NORMAL, callback);
	}	

	public void requireRecommendSale(Action<object> callback)
	{
		callApi("/recommendation/require", null, NORMAL, callback);
	}	
	public void getRecommendSale(Action<object> callback)
	{
		callApi("/recommendation", null, NORMAL, callback);
	}	

	/// <summary>
	/// The ServerIdx argument is sent under the key idx.
	/// </summary>
	public void buyRecommendSale(int ServerIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("idx", ServerIdx);
		callApi("/recommendation/buy", builder.ToString(), NORMAL, callback);
	}	
	
	public void getExpRecommendSale(int ServerIdx, bool bDouble,  Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("idx", ServerIdx)
				.add("double", bDouble);
		callApi("/recommendation/getExp", builder.ToString(), NORMAL, callback);
	}					
	
	public void buyQuestRemainTimes(int stageIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
					.add("stageIdx", stageIdx);
		callApi("/questList/buyQuestRemainTimes", builder.ToString(), NORMAL, callback);
	}	

	public void buyStoreItem(int shopInfoIdx, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("shopInfoIdx", shopInfoIdx);
		callApi("/store/buyStoreItem",  builder.ToString(), NORMAL, callback);
	}
		
	public void getPVPRankList(Action<object> callback)
	{
		callApi("/PVP/getPVPRankList", null, NORMAL, callback);
	}
	
	public void getPVPPlayerTeamInfo(string targetAccount, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("targetAccount", targetAccount);
		callApi("/PVP/getPVPPlayerTeamInfo", builder.ToString(), NORMAL, callback);
	}
	
	public void getPVPPlayerTeamEquipments(string targetAccount, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("targetAccount", targetAccount);
		callApi("/PVP/getPVPPlayerTeamEquipments", builder.ToString(), NORMAL, callback);
	}
	
	public void enterPVP(string targetAccount, int targetRank, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("targetAccount", targetAccount)
				.add ("targetRank", targetRank);
		callApi("/PVP/enterPVP", builder.ToString(), NORMAL, callback);
	}
	
	public void exitPVP(bool win, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("win", win);
		callApi("/PVP/exitPVP", null, NORMAL, callback);
	}
		
	public void setPVPResult(bool win, int key, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("win", win)
				.add ("randomKey", key);
		callApi("/PVP/setPVPResult", builder.ToString(), NORMAL, callback);
	}

	/// <summary>
	/// Posts to the InfiniteBattle result endpoint, sending the outcome, the random key and the
	/// number of deaths.
	/// </summary>
	public void setTrialResult(bool win, int key, int deathNum, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("win", win)
				.add ("randomKey", key)
				.add("deathNum", deathNum);
		callApi("/InfiniteBattle/setResult", builder.ToString(), NORMAL, callback);
	}
	
	/// <summary>
	/// The difficulty is sent under the key difficulity, spelled as written, matching enterBattle.
	/// </summary>
	public  void trialPlayInstantly(int difficulty, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("difficulity", difficulty);
		
		callApi("/InfiniteBattle/playInstantly", builder.ToString(), NORMAL, callback);
	}
	
	public void getPVPDailyScorePresents(int score, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("score", score);
		callApi("/PVP/getPVPDailyScorePresents", builder.ToString(), NORMAL, callback);
	}		

	public void getPVPLastFinalRankPresents(int index, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("idx", index);
		callApi ("/PVP/getPVPLastFinalRankPresents", builder.ToString (), NORMAL, callback);
	}

	public void getPVPLastFinalRank(Action<object> callback)
	{
		callApi ("/PVP/getPVPLastFinalRank", null, NORMAL, callback);
	}

	public void getPVPRankPresents(int rank, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("rank", rank);
		callApi ("/PVP/getPVPRankPresents", builder.ToString (), NORMAL, callback);
	}
		
	public void getPVPReportList(Action<object> callback)
	{
		callApi("/PVP/getPVPReportList", null, NORMAL, callback);
	}	
	
	public void itemUse(int itemSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("item", itemSerial);
		
		callApi("/item/commonUse", builder.ToString(), NORMAL, callback );
	}
	
	/// <summary>
	/// This overload sends only the chest serial; the overload below adds a key serial, and both
	/// post to /item/chestUse.
	/// </summary>
	public void itemChestUse(int itemSerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("chest", itemSerial);		
		callApi("/item/chestUse", builder.ToString(), NORMAL, callback );
	}	
	
	/// <summary>
	/// Same endpoint as the single-argument overload, with the extra key serial sent under the key
	/// key.
	/// </summary>
	public void itemChestUse(int itemSerial, int keySerial, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("chest", itemSerial)
				.add ("key", keySerial);		
		callApi("/item/chestUse", builder.ToString(), NORMAL, callback );
	}	

	/// <summary>
	/// Builds a sellList array of {serial, amount} objects taken from each ItemGroup's ID and Num.
	/// Unlike updateItems it skips nothing, so zero amounts are sent too.
	/// </summary>
	public void itemSell(List<ItemGroup> sellList, Action<object> callback)
	{
		var builder = new JsonBuilder();
		
		builder.startDictionary();
			builder.startList ("sellList");
			
			foreach (var pair in sellList)
			{
				builder.startDictionary()
							.add("serial", pair.ID)
							.add ("amount", pair.Num)
						.endDictionary();
			}
		
			builder.endList();
		
		callApi("/item/sell", builder.ToString(), NORMAL, callback );
	}
	
	public void itemDecompose(int[] list, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("list", list);
		callApi("/item/decompose", builder.ToString(), NORMAL, callback );
	}		
	
	public void itemCombine(int id, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("item", id);
		callApi("/combine/item", builder.ToString(), NORMAL, callback );
	}		
	
	public void cardCombine(int id, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("item", id);
		callApi("/combine/card", builder.ToString(), NORMAL, callback );
	}		
	
	public void stageCombine(int id, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("item", id);
		callApi("/combine/stage", builder.ToString(), NORMAL, callback );
	}		
	
	public void cardbookRequire(Action<object> callback)
	{
		callApi("/cardbook", null, NORMAL, callback );
	}	
	
	/// <summary>
	/// point is an unsigned value and is sent as is under the key point.
	/// </summary>
	public void cardbookReward(uint point, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("point", point);
		callApi("/cardbook/reward", builder.ToString(), NORMAL, callback );
	}		

	public void getInfiniteBattleRankingList(Action<object> callback)
	{
		callApi ("/InfiniteBattle/getRankingList", null, NORMAL, callback);
	}
	public void getRankingListYesterday(Action<object> callback)
	{
		callApi ("/InfiniteBattle/getRankingListYesterday", null, NORMAL, callback);
	}
		
	public void buyBuffEffect(int id, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("id", id);
		callApi("/InfiniteBattle/buyBuffEffect", builder.ToString(), NORMAL, callback);
	}
		
	public void enterBattle(int difficulity, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("difficulity", difficulity);
		callApi ("/InfiniteBattle/enterBattle", builder.ToString (), NORMAL, callback);
	}

	public void exitBattle(bool win, Action<object> callback)
	{
		var builder = new JsonBuilder ()
			.add ("win", win);
		callApi ("/InfiniteBattle/exitBattle", null, NORMAL, callback);
	}

	public void getExtraReward (Action<object> callback)
	{
		callApi ("/InfiniteBattle/getExtraReward", null, NORMAL, callback);
	}

	public void getMyRank(Action<object> callback)
	{
		callApi("/InfiniteBattle/getMyRank", null, NORMAL, callback);
	}

	public void getTransferSetting(Action<object> callback)
	{
		callApi("/transfer/setting", null, NORMAL, callback);
	}
	/// <summary>
	/// Shares its path with getTransferSetting; only the password body tells the two requests
	/// apart.
	/// </summary>
	public void setTransferSetting(string password, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("password", password);
		callApi("/transfer/setting", builder.ToString(), NORMAL, callback);
	}
	public void getTransferAccInfo(string transferCode, string transferPWD, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("transferCode", transferCode)
				.add("transferPWD", transferPWD);
		callApi("/transfer/getAccInfo", builder.ToString(), NORMAL, callback);
	}
	/// <summary>
	/// Sends the same token, rawId and device fields as login, plus the transfer code and password.
	/// </summary>
	public void setTransferAccInfo(string token, string rawId, string transferCode, string transferPWD, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("token", token)
				.add("rawId", rawId)
				.add("transferCode", transferCode)
				.add("transferPWD", transferPWD)
					.add("device", AlmeRexUtil.deviceInfo);
		callApi("/transfer", builder.ToString(), NORMAL, callback);
	}

	public void clearQuestInstantly(int stageID, Action<object> callback)
	{
		var	builder = new JsonBuilder()
			.add("stageId", stageID);
		callApi("/questList/ClearQuestInstantly", builder.ToString(), NORMAL, callback);
	}

	public void eatChicken(Action<object> callback)
	{
		callApi("/activities/eatChickenToday", null, NORMAL, callback);
	}

	public void getGiftCodePrecents(int eventIdx, string giftCode, Action<object> callback)
	{
		var	builder = new JsonBuilder()
			.add("eventIdx", eventIdx)
				.add("giftCode", giftCode);
		callApi("/activities/getGiftCodePresents", builder.ToString(), NORMAL, callback);
	}
	
	public void buySP(Action<object> callback)
	{
		callApi("/store/buySP", null, NORMAL, callback);
	}	
	public void buyPVPTimes(Action<object> callback)
	{
		callApi("/store/buyPVPTimes", null, NORMAL, callback);
	}	
	public void buyExploreTimes(Action<object> callback)
	{
		callApi("/store/buyExploreTimes", null, NORMAL, callback);
	}

	public void resetSkillPoint (Action<object> callback)
	{
		callApi ("/store/resetSkillPoint", null, NORMAL, callback);
	}

	/// <summary>
	/// Carries the same login fields as login except the device info.
	/// </summary>
	public void accountBinding (LoginType type, string token, string rawId, Action<object> callback)
	{
		var	builder = new JsonBuilder()
			.add ("loginType", (int)type)
			.add ("token", token)
			.add ("rawId", rawId);
		
		callApi ("/binding", builder.ToString (), NORMAL, callback);
	}



	public void getStoreInfo(Action<object> callback)
	{
		callApi("/store/info", null, NORMAL, callback);
	}


	/// <summary>
	/// Copies each key and value pair of verificationData as a top-level string field, so the
	/// body's keys are whatever the caller supplies.
	/// </summary>
	public void verifyPurchase(Dictionary<string, string> verificationData, bool mute, Action<object> callback)
	{
		var	builder = new JsonBuilder();

		foreach (var item in verificationData)
		{
			builder.add(item.Key, item.Value);
		}

		// This is the one call here that overrides the 30 second default timeout, using 180
		// seconds. The mute flag selects a numRetry of 0 instead of NORMAL.
		callApi("/store/verifyPurchase", builder.ToString(), mute ? 0 : RemoteServerProvider.NORMAL, callback, 180);
	}

	public void requestShipUpdateItem(Action<object> callback)
	{
		callApi("/ship/requestUpdateItem", null, NORMAL, callback);
	}

	/// <summary>
	/// Sends a DateTime under the key time; its JSON form is whatever JsonBuilder produces for
	/// DateTime.
	/// </summary>
	public void getMarquee (DateTime time, Action<object> callback)
	{
		var builder = new JsonBuilder()
			
			.add ("time", time);
		
		callApi("/getMarquee", builder.ToString(), NORMAL, callback);
	}
	
	/// <summary>
	/// Same endpoint as the overload above, but without a body, so no time is sent.
	/// </summary>
	public void getMarquee (Action<object> callback)
	{
		callApi("/getMarquee", null, NORMAL, callback);
	}
	
	public void buyCoinShopItem(int index, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add ("index", index);
		callApi("/store/buyCoinShopItem", builder.ToString (), NORMAL, callback);
	}
	
	public void resetCoinShopBuyTimes(int kind, Action<object> callback)
	{
		var builder = new JsonBuilder()
			.add("kind", kind);
		callApi("/store/resetCoinShopBuyTimes", builder.ToString(), NORMAL, callback);
	}

	public void getFBShareItem(int index, Action<object> callback)
	{
		var	builder = new JsonBuilder()
			.add ("idx", index);
		callApi("/recommendation/getFBShareItem", builder.ToString(), NORMAL, callback);
	}

	/// <summary>
	/// The fighting points are sent as a JSON array under the key fightingPoints.
	/// </summary>
	public void updateFightingPoints(int[] fightingPoints, Action<object> callback)
	{
		var	builder = new JsonBuilder()
			.add("fightingPoints", fightingPoints);
		callApi("/updateFightingPoints", builder.ToString(), NORMAL, callback);
	}

    public void delPlayerAllGameDatas(Action<object> callback)
    {
        callApi ("/delPlayerAllGameDatas", null, NORMAL, callback );
    }   
	
	/// <summary>
	/// Shares its path with getEverydayMissionReward, which adds a missionId body.
	/// </summary>
	public void getEverydayMission(Action<object> callback)
	{
		callApi("/achievement/mission", null, NORMAL, callback);
	}
	
	/// <summary>
	/// Posts to the same /achievement/mission path as getEverydayMission; the missionId body tells
	/// the two requests apart.
	/// </summary>
	public void getEverydayMissionReward(int missionId, Action<object> callback)
	{
		var builder = new JsonBuilder().add("missionId", missionId);
		callApi("/achievement/mission", builder.ToString(), NORMAL, callback);		
	}
	
	public void getAchievementReward(int achievementId, Action<object> callback)
	{              
		var builder = new JsonBuilder().add("achievementId", achievementId);
		callApi("/achievement/progress", builder.ToString(), NORMAL, callback);		
	}
    
}
