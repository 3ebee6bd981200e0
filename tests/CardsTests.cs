// The team menu and friends, the bags, team formation, the detail popups, card
// upgrades, gifts and the card book; and the rules they rest on.
using System.Linq;
using System.Text.Json.Nodes;
using GameServerStandIn;
using Xunit;

public class CardsTests
{
	/// <summary>
	/// Reads the seed player straight from the server's live state, keyed by the hashed account id
	/// of the harness's finished-player device, so a call made after a click sees what the server
	/// has stored by then.
	/// </summary>
	static Player Me(Harness game)
	{
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)];
	}

	/// <summary>The team menu's button of that name, as a player opens it from the Main scene.</summary>
	static void OpenFromTeamMenu(Harness game, string button)
	{
		// The 2f given to Click is passed with each tap, here and in most clicks below, and the
		// tests use larger values such as 4f and 8f where they wait on animations or combining;
		// the next path is looked up after that wait.
		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/" + button, 2f);
	}

	// The team menu's friends button, the friend list, an invitation by code and one received.
	[Fact]
	public void FriendsListsFriendsInvitesByCodeAndAcceptsAnInvitation()
	{
		using var game = Harness.Start();
		game.Click("MainUI/FuncBtns/Team", 2f);
		// The remind sprite is checked on the team menu before the friends page opens: the seed
		// holds an invitation, from Mary Read, which is accepted further down.
		Assert.Contains("RemindMercenaryFriendObj  sprite icon_remind", game.Screen);
		game.Click("TeamMenu(Clone)/MercenaryFriendObj", 2f);
		// 20 friends, and 5 more at the seed player's VIP level 1 (VIPTab).
		Assert.Contains("\"Friends 2/25\"", game.Screen);
		// 2 is the seed's friend count; accepting the invitation below makes it the 3 checked at
		// the end.
		Assert.Contains("\"Anne Bonny\"", game.Screen);
		Assert.Contains("\"Calico Jack\"", game.Screen);

		game.Click("FriendPage(Clone)/inviteFriendBtn");
		// The code is typed into the input field before the send button reads it; the send button
		// sends whatever the field holds.
		game.Type("inviteFriendUI/inviteCodeInput", "captain-5");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("Invitation sent.", game.Screen);
		// The server records the code in the player's sentInvites, which the refusal test shows
		// starts empty.
		Assert.Contains("captain-5", Me(game).Data["sentInvites"].ToJsonString());
		// Dismissing the message box leaves the friends page open, so its request button can be
		// clicked next.
		game.Click("SimpleMsgBox/OkBtn");

		game.Click("FriendPage(Clone)/friendReqBtn", 2f);
		Assert.Contains("\"Mary Read\"", game.Screen);
		// Joining from the received invitation adds the sender to the friends array and takes its
		// row off the request list.
		game.Click("BeInvitedItem(Clone)/joinBtn");
		Assert.Equal(3, ((JsonArray)Me(game).Data["friends"]).Count);
		Assert.DoesNotContain("\"Mary Read\"", game.Screen);
		// Checks that nothing threw while the steps above ran; most tests end this way.
		game.AssertNoExceptions();
	}

	[Fact]
	public void FriendsSortByTheChosenStatOfTheirLeader()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "MercenaryFriendObj");
		// Last online first: Calico Jack was online after Anne Bonny.
		Assert.True(game.Screen.IndexOf("Calico Jack") < game.Screen.IndexOf("Anne Bonny"), game.Screen);
		// The sort button opens a SortOptionUI, whose level button both relabels the sort rule and
		// reorders the list.
		game.Click("FriendPage(Clone)/sortRuleBtn");
		game.Click("SortOptionUI(Clone)/lvBtn");
		Assert.Contains("sortRuleLabel  \"Level\"", game.Screen);
		// By level: Anne Bonny's leader is level 30, Calico Jack's 12.
		Assert.True(game.Screen.IndexOf("Anne Bonny") < game.Screen.IndexOf("Calico Jack"), game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AFriendOnlineADayAndAnHourAgoShowsItsHoursOffline()
	{
		// Last online 25 hours 30 minutes before the device's clock, which the label compares with.
		long seconds = (long)(System.DateTime.Now.AddMinutes(-(25 * 60 + 30)) - DataStore.unixEpoch).TotalSeconds;
		// Start takes a setup action that edits the seed player before the game runs; this one
		// moves the first friend's last-online time.
		using var game = Harness.Start(player => player.Data["friends"][0]["lastOnLineTimeSec"] = seconds);
		OpenFromTeamMenu(game, "MercenaryFriendObj");
		Assert.Contains("lastOnlineTimeLabel  \"25 hours ago\"", game.Screen);
	}

	[Fact]
	public void AnInviteCodeOfAFriendOrOfNoCaptainIsRefusedWithItsReason()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "MercenaryFriendObj");
		game.Click("FriendPage(Clone)/inviteFriendBtn");
		// captain-2 is a code the player already has: sending it is refused as a duplicate.
		game.Type("inviteFriendUI/inviteCodeInput", "captain-2");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("Already invited or already friends.", game.Screen);
		game.Click("SimpleMsgBox/OkBtn");
		// A duplicate keeps the box open for another code.
		game.Type("inviteFriendUI/inviteCodeInput", "nobody");
		game.Click("inviteFriendUI/sendInviteBtn");
		Assert.Contains("No captain has that code.", game.Screen);
		// Neither refused code is recorded: the sent list stays an empty JSON array.
		Assert.Equal("[]", Me(game).Data["sentInvites"].ToJsonString());
	}

	/// <summary>
	/// Paths of the bag's three scroll lists (normal, fragment and sell); tests append a row index
	/// and a child path, as in Rows + "1/ChildObj/Name".
	/// </summary>
	const string Rows = "BagView(Clone)/NormalRoot/ScrollView/Wrap/";
	const string FragmentRows = "BagView(Clone)/FragmentRoot/ScrollView/Wrap/";
	const string SellRows = "BagView(Clone)/SellRoot/ScrollView/Wrap/";

	/// <summary>
	/// The player's items object, keyed by item instance id as a string (for example "118"); each
	/// entry carries its item ID, its Num and, for equipment, SubData.
	/// </summary>
	static JsonObject Items(Harness game) { return Me(game).Data["items"].AsObject(); }

	static int Count(Harness game, int id)
	{
		// Sums Num over every stack with that ID, so an ID split across several entries is counted
		// in full; an ID with no stack gives 0.
		return Items(game).Where(pair => (int)pair.Value["ID"] == id).Sum(pair => (int)pair.Value["Num"]);
	}

	// The three bags from their team menu buttons: selling the cards of 2 stars and less, opening a chest,
	// combining equipment fragments.
	[Fact]
	public void BagsSellWeakCardsOpenAChestAndCombineEquipmentFragments()
	{
		using var game = Harness.Start();
		// The team menu's PartnerObj button opens the bag on the player's cards.
		OpenFromTeamMenu(game, "PartnerObj");
		Assert.Contains(Rows + "1/ChildObj/Name  \"[FFFFFF]Captain Test[-]\"", game.Screen);
		game.Click("BagView(Clone)/Tab2");
		// The rank button selects every card of 2 stars or less: three in the seed, the ones whose
		// keys the check below expects gone.
		game.Click("BagView(Clone)/SellSubRoot/SellRankBtn");
		Assert.Contains("SelectNumLbl  \"Selected 3\"", game.Screen);
		game.Click("BagView(Clone)/SellSubRoot/SellBtn", 2f);
		var cards = Me(game).Data["cards"].AsObject();
		// The sold cards are removed from the player's cards object by key.
		Assert.False(cards.ContainsKey("103") || cards.ContainsKey("106") || cards.ContainsKey("107"));
		// Seven of this ID are held after the sale, and a reward hint is shown.
		Assert.Equal(7, Count(game, 10101001));
		Assert.Contains("RewardHintUI(Clone)", game.Screen);
		// Nothing of 2 stars or less is left to pick.
		game.Click("BagView(Clone)/SellSubRoot/SellRankBtn");
		Assert.Contains("Nothing to select.", game.Screen);

		// Each bag is reached again through the Main scene's team button, as a player would after
		// a sale.
		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/BagObj", 2f);
		Assert.Contains(Rows + "0/ChildObj/NameLbl  \"[FFFFFF]Supply Crate[-]\"", game.Screen);
		// The row's button opens the crate; the counts below are read from the saved items, not
		// from the screen.
		game.Click(Rows + "0/ChildObj/BtnObj", 2f);
		// This ID drops to no stack at all, while the next one reaches 7.
		Assert.Equal(0, Count(game, 10211001));
		Assert.Equal(7, Count(game, 10403001));

		game.Click("MainUI/FuncBtns/Team", 2f);
		game.Click("TeamMenu(Clone)/EquipmentObj", 2f);
		// Tab1 is the fragment list; its count label is green when the held number meets the need,
		// as with 5/5 here, and red when short (3/10 in the fragment test).
		game.Click("BagView(Clone)/Tab1");
		Assert.Contains(FragmentRows + "0/ChildObj/Num  \"[00ff00]5/5[-]\"", game.Screen);
		// The count of 10110001 is taken before combining so that the check after it does not
		// depend on how many the seed holds.
		int cutlasses = Count(game, 10110001);
		// Combining waits 4f, longer than other clicks, before the counts are read.
		game.Click(FragmentRows + "0/ChildObj/BtnObj", 4f);
		Assert.Equal(cutlasses + 1, Count(game, 10110001));
		// All five fragments are spent: their ID has no stack left.
		Assert.Equal(0, Count(game, 10402001));
		game.AssertNoExceptions();
	}

	[Fact]
	public void AKeyOpensTheChestItsLockNamesAndBothAreSpentWhileABattleItemHasNoUseButton()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "BagObj");
		// Rows are matched by index and name: row 2 is the key, row 6 a battle item.
		Assert.Contains(Rows + "2/ChildObj/NameLbl  \"[FFFFFF]Brass Key[-]\"", game.Screen);
		Assert.Contains(Rows + "6/ChildObj/NameLbl  \"[FFFFFF]Healing Herb[-]\"", game.Screen);
		// A battle item's row has no BtnObj at all; the check is that the path is missing from the
		// screen, not that a button is disabled.
		Assert.DoesNotContain(Rows + "6/ChildObj/BtnObj", game.Screen);
		game.Click(Rows + "2/ChildObj/BtnObj", 2f);
		// Using the key spends both the key and the chest it opens: neither ID is left, and 10 of
		// a third ID are held.
		Assert.Equal(0, Count(game, 10701001));
		Assert.Equal(0, Count(game, 10212001));
		Assert.Equal(10, Count(game, 10401002));
		game.AssertNoExceptions();
	}

	[Fact]
	public void ItemsSellByTheAmountChosenForTheirPrice()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "BagObj");
		game.Click("BagView(Clone)/Tab2");
		// Finds the screen line naming the potion and cuts its path back to the row by splitting
		// at the child object; both casings, childObj and ChildObj, are cut because the bag's rows
		// use both.
		var potion = game.Screen.Split('\n').First(line => line.Contains("Stamina Potion")).Split("/childObj")[0].Split("/ChildObj")[0];
		// Screen lines start with "UI Root/", while Click takes paths below it, so the prefix is
		// removed before the check box path is appended.
		game.Click(potion.Replace("UI Root/", "") + "/ChildObj/CheckObj");
		// The check box opens an amount box; typing 2 there sells two of the stack rather than all
		// of it.
		game.Type("SelectAmountBox(Clone)/amountInput", "2");
		game.Click("SelectAmountBox(Clone)/OkBtn");
		// 2 potions give 200 coins, so each is worth 100.
		Assert.Contains("SelectPriceLbl  \"Worth 200 coins\"", game.Screen);
		game.Click("BagView(Clone)/SellSubRoot/SellBtn", 2f);
		Assert.Equal(3, Count(game, 10101001));
		// 12345 is the seed's coin count; the sale adds exactly the 200 shown.
		Assert.Equal(12345 + 200, (int)Me(game).Info["GameCoin"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void FragmentsCombineOnlyWhenTheirCountIsReached()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		game.Click("BagView(Clone)/Tab1");
		// This fragment needs 10 and the seed holds 3, so its label is red.
		Assert.Contains(FragmentRows + "1/ChildObj/Num  \"[ff0000]3/10[-]\"", game.Screen);
		// Pressing combine while short spends nothing: the count stays 3.
		game.Click(FragmentRows + "1/ChildObj/BtnObj", 2f);
		Assert.Equal(3, Count(game, 10401002));
		game.Click(FragmentRows + "0/ChildObj/BtnObj", 4f);
		Assert.Equal(2, Count(game, 10401001));
		// The new card joins the seed's three of this ID (keys 101, 102 and 108), making four.
		Assert.Equal(4, Me(game).Data["cards"].AsObject().Count(pair => (int)pair.Value["ID"] == 1031001));
		// The combined card is also entered in the card book under its ID.
		Assert.Equal(1, (int)Me(game).Info["CardBook"]["1031001"]);
	}

	[Fact]
	public void TheFilterShowsTheChosenStarsOrJobOnly()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		game.Click("BagView(Clone)/SortingBtn");
		// Btns/1 opens the stars menu; the next click on that view picks from it.
		game.Click("BagSortingView(Clone)/Btns/1");
		// The stars menu lists 5 stars first: its third button is 3 stars.
		game.Click("BagSortingView(Clone)/Btns/2");
		Assert.Contains("FilterLbl  \"3 stars\"", game.Screen);
		// Row 2 is filled and row 3 is missing, so three cards of 3 stars are shown.
		Assert.Contains(Rows + "2/ChildObj/Name  \"[238CEB]Gunner[-]\"", game.Screen);
		Assert.DoesNotContain(Rows + "3/ChildObj/Name", game.Screen);
		game.Click("BagView(Clone)/SortingBtn");
		// On a second opening Btns/2 leads to the job menu, where Btns/3 picks Thief.
		game.Click("BagSortingView(Clone)/Btns/2");
		game.Click("BagSortingView(Clone)/Btns/3");
		Assert.Contains("FilterLbl  \"Thief\"", game.Screen);
		Assert.Contains(Rows + "0/ChildObj/Name  \"[00FF00]Cook[-]\"", game.Screen);
		// Only row 0 exists: the Cook is the one Thief.
		Assert.DoesNotContain(Rows + "1/ChildObj/Name", game.Screen);
	}

	[Fact]
	public void WornEquipmentIsNotOfferedForDecomposingAndDecomposingGivesItsRewards()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "EquipmentObj");
		game.Click("BagView(Clone)/Tab2");
		// The seed's worn Leather Coat is missing from the decompose tab.
		Assert.DoesNotContain("Leather Coat", game.Screen);
		// The equipment tab's rows use a lowercase childObj, so only that casing is split here and
		// used in the click.
		var compass = game.Screen.Split('\n').First(line => line.Contains("Compass")).Split("/childObj")[0];
		game.Click(compass.Replace("UI Root/", "") + "/childObj/CheckObj");
		// The sell button of the second tab decomposes the checked equipment.
		game.Click("BagView(Clone)/SellSubRoot/SellBtn", 2f);
		Assert.Equal(0, Count(game, 10130001));
		// Decomposing adds its reward: 2 of this ID are held afterwards.
		Assert.Equal(2, Count(game, 10150001));
		game.AssertNoExceptions();
	}

	/// <summary>
	/// The crew list opened from the formation screen, with its rows under this path.
	/// </summary>
	const string CardRows = "CardList(Clone)/ScrollView/Wrap/";

	/// <summary>Drags the object by (x, y) and lets it go, as a finger does.</summary>
	static void Drag(Harness game, string path, float x, float y)
	{
		var target = game.Find(path);
		// The three messages stand in for a finger: press, one drag by the whole (x, y) delta,
		// then release; Run(1f) after them lets the game react before the caller checks.
		target.SendMessage("OnPress", true);
		target.SendMessage("OnDrag", new UnityEngine.Vector2(x, y));
		target.SendMessage("OnPress", false);
		game.Run(1f);
	}

	static string Row(Harness game, string prefix, string text)
	{
		// Takes the first screen line holding both the prefix and the text; First throws if no
		// line matches, which fails the test.
		var line = game.Screen.Split('\n').First(l => l.Contains(prefix) && l.Contains(text));
		// Returns the path from the prefix up to the next slash, that is, the row. For "UI
		// Root/CardList(Clone)/ScrollView/Wrap/3/LvLbl  \"3\"" with prefix CardRows it gives
		// "CardList(Clone)/ScrollView/Wrap/3", without the UI Root part.
		return line.Substring(line.IndexOf(prefix), line.IndexOf('/', line.IndexOf(prefix) + prefix.Length) - line.IndexOf(prefix));
	}

	// The formation screen from the team menu: a member joins an empty slot, wears a weapon, and the crew
	// change ship posts.
	[Fact]
	public void FormationTakesAMemberPutsAWeaponOnItAndMovesTheCrewOnTheShip()
	{
		using var game = Harness.Start();
		// TeamObj opens the formation screen on the team's first member, the captain.
		OpenFromTeamMenu(game, "TeamObj");
		Assert.Contains("CardDetail(Clone)/NameLbl  \"[FFFFFF]Captain Test[-]\"", game.Screen);
		// Grid/3 picks slot 3 of the team, which the seed leaves empty; the member chosen next
		// lands at Team[3].
		game.Click("CardDetail(Clone)/Upper/Grid/3");
		game.Click("CardDetail(Clone)/ChangeCardBtn", 2f);
		// The list marks members already in the team; row 0 is one of them.
		Assert.Contains(CardRows + "0/BtnObj/BtnLbl  \"In team\"", game.Screen);
		// The level 3 row is the Navigator (card key 103).
		game.Click(Row(game, CardRows, "LvLbl  \"3\"") + "/BtnObj", 2f);
		Assert.Equal(103, (int)Me(game).Info["Team"][3]);
		Assert.Contains("CardDetail(Clone)/NameLbl  \"[00FF00]Navigator[-]\"", game.Screen);
		// The Navigator's STR is 54 with nothing worn; the Cutlass below adds 10, giving 64.
		Assert.Contains("CardDetail(Clone)/StrLbl  \"54\"", game.Screen);

		game.Click("CardDetail(Clone)/Equips/0", 2f);
		// A level 1 Cutlass gives 10 STR.
		game.Click(Row(game, "EquipList(Clone)/ScrollView/Wrap/", "Level  \"1\"") + "/ChildObj/Btn3", 2f);
		Assert.Contains("CardDetail(Clone)/StrLbl  \"64\"", game.Screen);
		// The card's Equipment array holds item instance ids, with slot 0 for the weapon.
		var weapon = (int)Me(game).Data["cards"]["103"]["Equipment"][0];
		// The link is kept on both sides: the item's SubData.Holder names the card key that wears
		// it.
		Assert.Equal(103, (int)Items(game)[weapon.ToString()]["SubData"]["Holder"]);

		// FinishBtn leaves the detail screen for the ship's posts, where the crew is dragged.
		game.Click("CardDetail(Clone)/FinishBtn", 2f);
		// A worked number: the team was [1,2,101,103,0,0] after the join; dragging post 1 150 to
		// the right swaps it with post 2, giving the [1,101,2,103,0,0] checked below.
		Drag(game, "ShipJobUI(Clone)/Posts/1", 150, 0);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		// The team is read after the back button has left the screen.
		Assert.Equal("[1,101,2,103,0,0]", Me(game).Info["Team"].ToJsonString());
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheCaptainsPostCannotBeLeftEmpty()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "TeamObj");
		game.Click("CardDetail(Clone)/FinishBtn", 2f);
		// Post 0 is the captain's; dragging it down is refused with a message.
		Drag(game, "ShipJobUI(Clone)/Posts/0", 0, -150);
		Assert.Contains("\"The captain's post cannot be empty.\"", game.Screen);
		// Nor may an empty post be moved onto the captain's.
		Drag(game, "ShipJobUI(Clone)/Posts/3", 0, 150);
		game.Click("MainUI/backTitleRoot/backBtn", 2f);
		// The seed team [1,2,101,0,0,0] is unchanged after both refused drags; 0 marks an empty
		// post.
		Assert.Equal("[1,2,101,0,0,0]", Me(game).Info["Team"].ToJsonString());
	}

	[Fact]
	public void TheCrewListMarksMembersAndOffersNoSecondCopyOfOne()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "TeamObj");
		game.Click("CardDetail(Clone)/Upper/Grid/3");
		game.Click("CardDetail(Clone)/ChangeCardBtn", 2f);
		// The level 8 Gunner is in the team, and its level 1 copy may not join beside it.
		Assert.Equal(1, game.Screen.Split('\n').Count(l => l.StartsWith("UI Root/" + CardRows) && l.Contains("Gunner")));
		// The one Gunner shown is the level 8 member, marked In team.
		Assert.Contains(Row(game, CardRows, "LvLbl  \"8\"") + "/BtnObj/BtnLbl  \"In team\"", game.Screen);
	}

	[Fact]
	public void ASlotListsItsKindOnlyAndAWornItemLeavesItsWearer()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "TeamObj");
		// Equips/1 is the second slot, which lists only its own kind: no Cutlass, a weapon,
		// appears.
		game.Click("CardDetail(Clone)/Equips/1", 2f);
		Assert.DoesNotContain("Cutlass", game.Screen);
		Assert.Contains("EquipList(Clone)/ScrollView/Wrap/0/ChildObj/State  \"Worn by Gunner\"", game.Screen);
		game.Click("EquipList(Clone)/ScrollView/Wrap/0/ChildObj/Btn3", 2f);
		// Taking the item worn by the Gunner puts instance 118 in the captain's slot 1.
		Assert.Equal(118, (int)Me(game).Data["cards"]["1"]["Equipment"][1]);
		// The Gunner's slot 1 becomes 0, an empty slot, so no item is worn by two cards.
		Assert.Equal(0, (int)Me(game).Data["cards"]["101"]["Equipment"][1]);
		// The item's holder is now card 1, the captain.
		Assert.Equal(1, (int)Items(game)["118"]["SubData"]["Holder"]);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheSourceAndFriendshipPopupsShowTheMembersOwn()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "TeamObj");
		game.Click("CardDetail(Clone)/SourceBtn");
		// For the captain the source list holds a single row saying no source is known.
		Assert.Contains("SourceSubUI(Clone)/ScrollView/Grid/0/NameLbl  \"No source known.\"", game.Screen);
		game.Click("SourceSubUI(Clone)/CloseBtnObj");
		// The Deckhand's fragments drop in two stages.
		game.Click("CardDetail(Clone)/Upper/Grid/1");
		game.Click("CardDetail(Clone)/SourceBtn");
		Assert.Contains("SourceSubUI(Clone)/ScrollView/Grid/0/NameLbl  \"Chapter 1 Stage 1-1\"", game.Screen);
		Assert.Contains("SourceSubUI(Clone)/ScrollView/Grid/1/NameLbl  \"Chapter 1 Stage 1-2\"", game.Screen);
		game.Click("SourceSubUI(Clone)/CloseBtnObj");
		game.Click("CardDetail(Clone)/FriendshipPointBtn");
		// A card with no friendship yet shows 0 out of 1000.
		Assert.Contains("FriendshipPointDetailUI(Clone)/PointLbl  \"0/1000\"", game.Screen);
		game.AssertNoExceptions();
	}

	// The card book from the team menu: a rank's cards, owned, met or unknown, the points the owned ones
	// give, and a point reward claimed.
	[Fact]
	public void TheCardBookShowsARanksCardsAndClaimsAReachedPointReward()
	{
		using var game = Harness.Start();
		game.Click("MainUI/FuncBtns/Team", 2f);
		// The card book button carries a remind marker on the team menu.
		Assert.Contains("RemindIllustrationsObj", game.Screen);
		game.Click("TeamMenu(Clone)/IllustrationsObj", 2f);
		// 22 points: the owned Captain, Deckhand, Gunner, Navigator and Cook; the second Captain is unknown.
		Assert.Contains("IllustrationsView(Clone)/CurPointLbl  \"Points: 22\"", game.Screen);
		// Owned cards get a click handler: row 000 has one, while row 001, the unknown second
		// Captain, does not.
		Assert.Contains("IllustrationsView(Clone)/Icons/Grid/000  [click]", game.Screen);
		Assert.DoesNotContain("IllustrationsView(Clone)/Icons/Grid/001  [click]", game.Screen);
		// The Master Gunner was met in a battle only: shown darkened.
		game.Click("IllustrationsView(Clone)/Tabs/3");
		Assert.Contains("IllustrationsView(Clone)/Icons/Grid/000/Black  sprite black", game.Screen);

		game.Click("IllustrationsView(Clone)/RewardBtnObj");
		const string Rewards = "IllustrationsView(Clone)/RewardRoot/List/Grid/";
		// The first reward is claimed already in the seed.
		Assert.Contains(Rewards + "000/Btn/Label  \"Claimed\"", game.Screen);
		// 50 points are not reached: its button does nothing.
		game.Click(Rewards + "002/Btn", 2f);
		game.Click(Rewards + "001/Btn", 2f);
		// Claimed rewards are stored as their point thresholds: the seed's 10 plus the 20 claimed
		// now.
		Assert.Equal("[10,20]", Me(game).Info["CardBookReward"].ToJsonString());
		// After the claim, 3 of this ID are held.
		Assert.Equal(3, Count(game, 10301007));
		Assert.Contains(Rewards + "001/Btn/Label  \"Claimed\"", game.Screen);
		game.AssertNoExceptions();
	}

	// A gift from the card bag raises the card's friendship.
	[Fact]
	public void AGiftRaisesTheCardsFriendship()
	{
		// Friendship replaces the player's card friendship data so the Gunner starts from 0.
		using var game = Harness.Start(player => Friendship(player, 0));
		OpenFromTeamMenu(game, "PartnerObj");
		// Btn3 on a card row opens its gift list.
		game.Click(Row(game, Rows, "Gunner") + "/ChildObj/Btn3", 2f);
		Assert.Contains("GiftList(Clone)/ScrollView/Wrap/1/ChildObj/NameLbl  \"Bouquet\"", game.Screen);
		game.Click("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/BtnObj", 2f);
		// The first gift gives 50, from 0 to 50.
		Assert.Contains("\"Friendship +50, now 50.\"", game.Screen);
		// One of that gift is left, and its label is updated in place.
		Assert.Contains("GiftList(Clone)/ScrollView/Wrap/0/ChildObj/NumLbl  \"1\"", game.Screen);
		// Friendship is stored per card ID under cardShared, not on the card's own record.
		Assert.Equal(50, (int)Me(game).Data["cardShared"]["1031001"]["FriendshipPoint"]);
		Assert.Equal(1, Count(game, 10301007));
		game.AssertNoExceptions();
	}

	static void Friendship(Player player, int points, bool keyGift = false)
	{
		// Replaces all of cardShared with one entry for ID 1031001, so any other card's entry is
		// dropped. The flag is written as "true" or "false" by hand because bool.ToString gives
		// "True", which JsonNode.Parse rejects.
		player.Data["cardShared"] = JsonNode.Parse("{\"1031001\": {\"CardSeriesID\": 1031001, \"FriendshipPoint\": " + points + ", \"HasKeyGift\": " + (keyGift ? "true" : "false") + ", \"HasFSkill\": false, \"SkillLevels\": []}}");
	}

	[Fact]
	public void AGiftThatFillsTheFriendshipOpensTheFriendStageButAFullOneWithItsKeyGiftOrOneWithoutAFriendStageTakesNone()
	{
		using var game = Harness.Start(player => Friendship(player, 950));
		OpenFromTeamMenu(game, "PartnerObj");
		game.Click(Row(game, Rows, "Gunner") + "/ChildObj/Btn3", 2f);
		// A worked number: the Bouquet raises 950 to the limit of 1000 that the friendship popup
		// shows, which opens the friend stage.
		game.Click("GiftList(Clone)/ScrollView/Wrap/1/ChildObj/BtnObj", 2f);
		Assert.Contains("\"A friend stage is open: Gunner's Cove\"", game.Screen);
		// The opened stage is added to the player's SpecialStage list with its stage, its card and
		// a curr of 0.
		Assert.Contains("{\"stage\":2003,\"card\":1031001,\"curr\":0}", Me(game).Info["SpecialStage"].ToJsonString());
		// Confirming the message leads to the friend stage, whose first part is shown.
		game.Click("SimpleMsgBox/OkBtn", 2f);
		Assert.Contains("\"Cove 1\"", game.Screen);
		game.AssertNoExceptions();

		// A second harness in the same test: a Gunner already at 1000 with its key gift.
		using var full = Harness.Start(player => Friendship(player, 1000, true));
		OpenFromTeamMenu(full, "PartnerObj");
		// Its gift button is disabled, not hidden.
		Assert.False(full.Find(Row(full, Rows, "Gunner") + "/ChildObj/Btn3").GetComponent<UIButton>().isEnabled);
		Assert.False(full.Find(Row(full, Rows, "Navigator") + "/ChildObj/Btn3").GetComponent<UIButton>().isEnabled); // it names no friend stage
	}

	[Fact]
	public void AfterAStageTheFriendStageOfAMemberWithFullFriendshipIsAnnounced()
	{
		// The seed's Gunner in the team: its friendship full, its friend stage not open yet.
		using var game = Harness.Start();
		// Enters the first story stage with a mercenary, then waits up to 60 seconds for the map
		// to load and its controller to become active.
		game.Click("buttonGoActivity", 3f);
		game.Click("UI Root/QuestPanel(Clone)/PagesRoot/StoryBtn", 2f);
		game.Click("1001", 2f);
		game.Click("1001001", 2f);
		game.Click("MercenaryBtn", 3f);
		game.Click("goToBattleBtn", 0f);
		Assert.True(game.RunUntil(() => MapPlayController.Instance != null && MapPlayController.Instance.gameObject.activeSelf, 60f), game.Screen);
		game.Click("MapPlay/UI/MapPlayUI/Menu/MenuButton");
		// Leaving the map through its menu and confirming brings the player back to Main.
		game.Click("PlayMenuUI(Clone)/ExitBtn");
		game.Click("SimpleMsgBox/OkBtn", 0f);
		// Waits for the Main scene to be loaded and a message box to be up; RunUntil returns false
		// on timeout, and the dumped screen becomes the failure message.
		Assert.True(game.RunUntil(() => UnityEngine.Application.loadedLevelName == "Main" && game.Find("SimpleMsgBox") != null), game.Screen);
		Assert.Contains("\"A friend stage is open: Gunner's Cove\"", game.Screen);
		// The same stage record as after a gift is written, here from the stage's end rather than
		// from the bag.
		Assert.Contains("{\"stage\":2003,\"card\":1031001,\"curr\":0}", Me(game).Info["SpecialStage"].ToJsonString());
	}

	// A card's detail popup from the card bag: its stats, a skill learned and one not yet, its friendship, its
	// traits and its voices.
	[Fact]
	public void TheCardPopupShowsTheCardsSkillsTraitsAndVoices()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		// HintObj on a card row opens its detail popup.
		game.Click(Row(game, Rows, "Gunner") + "/ChildObj/HintObj", 2f);
		const string Hint = "CardDetailHint(Clone)/";
		Assert.Contains(Hint + "NameTitle  \"[238CEB]Gunner[-]\"", game.Screen);
		Assert.Contains(Hint + "InfoPowerLbl  \"64\"", game.Screen);
		game.Click(Hint + "TabBtns/Skill", 2f);
		Assert.Contains(Hint + "DetailGroup/SkillTab/SkillName  \"Power Slash\"", game.Screen);
		// A learned skill has no BlackMask; the level 20 skill is masked and states its condition.
		Assert.DoesNotContain(Hint + "DetailGroup/SkillTab/Skills/Grid/0/BlackMask", game.Screen);
		Assert.Contains(Hint + "DetailGroup/SkillTab/Skills/Grid/1/Condition  \"Learned at level 20\"", game.Screen);
		Assert.Contains(Hint + "DetailGroup/SkillTab/Skills/Grid/1/BlackMask", game.Screen);
		// Clicking a skill, even one not learned yet, shows its name.
		game.Click(Hint + "DetailGroup/SkillTab/Skills/Grid/1");
		Assert.Contains(Hint + "DetailGroup/SkillTab/SkillName  \"Lullaby\"", game.Screen);
		// Its friendship (FriendshipDataTab 31), off while it wears no Cutlass.
		game.Click(Hint + "TabBtns/Friend", 2f);
		Assert.Contains(Hint + "DetailGroup/FriendTab/Friends/Grid/0/Name  \"[ffffff]Steel and Powder[-]\"", game.Screen);
		// The friendship entry shows the item it needs to be worn.
		Assert.Contains(Hint + "DetailGroup/FriendTab/Friends/Grid/0/Condition  \"Wearing Cutlass\"", game.Screen);
		game.Click(Hint + "TabBtns/Property", 2f);
		Assert.Contains(Hint + "DetailGroup/PropertyTab/Properties/Table/11/Value  \"5\"", game.Screen);
		// Switching tabs replaces the shown group: the skill tab's objects are gone after the
		// property tab opens.
		Assert.DoesNotContain("SkillTab", game.Screen);
		game.Click(Hint + "TabBtns/Sound", 2f);
		Assert.Contains(Hint + "DetailGroup/SoundTab/Grid/4/Name  \"Joining\"", game.Screen);
		// Clicking a voice row has no screen change to check; only the lack of exceptions is
		// checked after it.
		game.Click(Hint + "DetailGroup/SoundTab/Grid/3");
		game.Click(Hint + "ExitBtnObj", 2f);
		// Exiting destroys the popup.
		Assert.DoesNotContain("CardDetailHint", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheItemPopupShowsTheEquipmentsEffectItsFriendshipCardsAndItsSources()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "EquipmentObj");
		game.Click(Row(game, Rows, "Cutlass") + "/ChildObj/HintObj", 2f);
		const string Hint = "ItemHintView(Clone)/";
		Assert.Contains(Hint + "CategoryLbl  \"Weapon\"", game.Screen);
		Assert.Contains(Hint + "EquipGroup/EffectLbl  \"STR+10\"", game.Screen);
		Assert.Contains(Hint + "TextGroup/TextGroupLbl  \"A sailor's blade.\"", game.Screen);
		// The Gunner is owned, the Master Gunner not.
		game.Click(Hint + "Tabs/Friendship", 2f);
		Assert.Contains(Hint + "FriendshipGroup/Wrap/0/0/State  \"Owned\"", game.Screen);
		// A card not owned still gets a frame but no State label.
		Assert.Contains(Hint + "FriendshipGroup/Wrap/0/1/Frame", game.Screen);
		Assert.DoesNotContain(Hint + "FriendshipGroup/Wrap/0/1/State", game.Screen);
		game.Click(Hint + "Tabs/Collect", 2f);
		// Both stages where the Cutlass drops are listed, in stage order.
		Assert.Contains(Hint + "SourceGroup/Grid/0/NameLbl  \"Chapter 1 Stage 1-2\"", game.Screen);
		Assert.Contains(Hint + "SourceGroup/Grid/1/NameLbl  \"Chapter 1 Stage 1-5\"", game.Screen);
		game.Click(Hint + "CloseBtnObj", 2f);
		Assert.DoesNotContain("ItemHintView", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheFirstStageOfTheChapterAfterTheLastClearedOneIsASourceThePlayerCanEnter()
	{
		using var game = Harness.Start();
		// The player has cleared 1-5, the last stage of chapter 1; the Cutlass dropping in 2-1 only.
		DataStore.GetItemData(10110001).FragmentStageNo = new[] { 1002001 };
		OpenFromTeamMenu(game, "EquipmentObj");
		game.Click(Row(game, Rows, "Cutlass") + "/ChildObj/HintObj", 2f);
		const string Hint = "ItemHintView(Clone)/";
		game.Click(Hint + "Tabs/Collect", 2f);
		// A stage of the next chapter is still listed, as the first stage after the player's last
		// clear.
		Assert.Contains(Hint + "SourceGroup/Grid/0/NameLbl  \"Chapter 2 Stage 2-1\"", game.Screen);
		game.AssertNoExceptions();
	}

	// A card levelled up from the card bag with the cards auto-added as materials.
	[Fact]
	public void ACardLevelsUpOnTheCardsAddedAsMaterials()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		// The Deckhand is at the player's level 5 already.
		game.Click(Rows + "2/ChildObj/Btn1", 0.5f);
		Assert.Contains("\"A card cannot pass your level.\"", game.Screen);
		Assert.Null(game.Find("CardLvUp(Clone)"));

		// The level 1 Gunner takes two Training Dummies (200 each), the Navigator and the Cook (40 each) and the
		// level 1 Deckhand (0): 480, levels 1 to 4 (100, 150 and 200) and 30 over.
		game.Click(Rows + "4/ChildObj/Btn1", 2f);
		game.Click("CardLvUp(Clone)/NormalGroup/AutoAddBtn", 1f);
		Assert.Contains("CardLvUp(Clone)/GetExpValueLbl  \"480\"", game.Screen);
		Assert.Contains("CardLvUp(Clone)/LvAfLbl  \"4\"", game.Screen);
		// 8f lets the level-up animation view finish before it is read.
		game.Click("CardLvUp(Clone)/NormalGroup/LevelUpBtn", 8f);
		Assert.Contains("CardLvUpAniView(Clone)/Values/LvAf  \"4\"", game.Screen);
		var gunner = Me(game).Data["cards"]["102"];
		Assert.Equal(4, (int)gunner["Lv"]);
		Assert.Equal(30, (int)gunner["ExpValue"]);
		// Only five cards are left, so every auto-added material was consumed. The keys are sorted
		// as strings, which puts "2" after "108".
		Assert.Equal(new[] { "1", "101", "102", "108", "2" }, Me(game).Data["cards"].AsObject().Select(pair => pair.Key).OrderBy(k => k));
		game.Click("CardLvUpAniView(Clone)/OkBtn", 2f);
		// Back on the level-up view, the new level is now the level before any next gain.
		Assert.Contains("CardLvUp(Clone)/LvBefLbl  \"4\"", game.Screen);
		game.AssertNoExceptions();
	}

	// Near the level limit (60) a card gains only the room left, auto-added or chosen: the level 59 Gunner lacks 30 exp.
	static Harness OpenTheLevelUpOfAGunnerNearItsLimit()
	{
		var game = Harness.Start(player =>
		{
			// The player's level of 70 is above the card limit of 60, so the card's limit, not the
			// player's level, caps the gain.
			player.Info["Level"] = 70;
			player.Data["cards"]["102"]["Lv"] = 59;
			// The Gunner's exp at level 59, with 30 exp left before level 60.
			player.Data["cards"]["102"]["ExpValue"] = 5470;
		});
		OpenFromTeamMenu(game, "PartnerObj");
		// Finds the level 59 row by its level label and opens its level-up view.
		game.Click(Row(game, Rows, "Level  \"59\"") + "/ChildObj/Btn1", 2f);
		return game;
	}

	[Fact]
	public void AutoAddNearTheLevelLimitGainsOnlyTheRoomLeft()
	{
		using var game = OpenTheLevelUpOfAGunnerNearItsLimit();
		game.Click("CardLvUp(Clone)/NormalGroup/AutoAddBtn", 1f);
		// The auto-added materials would give more, but the gain shown is capped at 30 and the
		// level at 60.
		Assert.Contains("CardLvUp(Clone)/GetExpValueLbl  \"30\"", game.Screen);
		Assert.Contains("CardLvUp(Clone)/LvAfLbl  \"60\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void AChosenMaterialNearTheLevelLimitGivesOnlyTheRoomLeft()
	{
		using var game = OpenTheLevelUpOfAGunnerNearItsLimit();
		game.Click("CardLvUp(Clone)/NormalGroup/Materials", 2f);
		// Even a single Training Dummy, worth 200 as materials elsewhere, is counted at 30 in the
		// selection.
		game.Click(Row(game, "CardCombineList(Clone)/ScrollView/Wrap/", "Training Dummy") + "/CheckObj");
		Assert.Contains("CardCombineList(Clone)/SelectExp  \"30\"", game.Screen);
		game.Click("CardCombineList(Clone)/OkBtnObj", 2f);
		Assert.Contains("CardLvUp(Clone)/GetExpValueLbl  \"30\"", game.Screen);
		game.AssertNoExceptions();
	}

	// A break takes a copy of the card outside the team and its rank's cost for the rank value; without another
	// copy there is nothing to break on.
	[Fact]
	public void ACardBreaksOnACopyOfItselfForItsCost()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		// Btn2 on row 0 opens the break view of the level 8 Gunner (card key 101).
		game.Click(Rows + "0/ChildObj/Btn2", 2f);
		Assert.Contains("CardRefineView(Clone)/RefineNObj/CostLbl  \"2000\"", game.Screen);
		// STR after the break is shown before anything is paid.
		Assert.Contains("CardRefineView(Clone)/Values/Str/Af  \"70\"", game.Screen);
		game.Click("CardRefineView(Clone)/RefineNObj/RefineBtn", 3f);
		Assert.Contains("CardRefineAniView(Clone)/Values/CardAfName  \"[4FDC44][238CEB]Gunner+1[-][-]\"", game.Screen);
		Assert.Equal(1, (int)Me(game).Data["cards"]["101"]["RankValue"]);
		// The copy spent is the level 1 Gunner outside the team (key 102), which is removed from
		// the cards object.
		Assert.Null(Me(game).Data["cards"]["102"]);
		Assert.Equal(12345 - 2000, (int)Me(game).Info["GameCoin"]);
		game.Click("CardRefineAniView(Clone)/OkBtn", 2f);
		// The next break costs 3000, and with no copy left the second try is refused.
		Assert.Contains("CardRefineView(Clone)/RefineNObj/CostLbl  \"3000\"", game.Screen);
		game.Click("CardRefineView(Clone)/RefineNObj/RefineBtn", 0.5f);
		Assert.Contains("\"No material.\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ABreakShortOfCoinsOffersTheExchangeAndSpendsNothing()
	{
		using var game = Harness.Start(player => player.Info["GameCoin"] = 1500);
		OpenFromTeamMenu(game, "PartnerObj");
		game.Click(Rows + "0/ChildObj/Btn2", 2f);
		// Short of coins, the cost is drawn in red before any click.
		Assert.Contains("CardRefineView(Clone)/RefineNObj/CostLbl  \"[ff0000]2000[-]\"", game.Screen);
		game.Click("CardRefineView(Clone)/RefineNObj/RefineBtn", 1f);
		Assert.Contains("\"Not enough gold. Exchange gems for gold?\"", game.Screen);
		// The refused break changes nothing: rank value 0, and the copy is still there.
		Assert.Equal(0, (int)Me(game).Data["cards"]["101"]["RankValue"]);
		Assert.NotNull(Me(game).Data["cards"]["102"]);
	}

	// At its rank value limit (2 for 3 stars) a card ranks up to its next card for its contract and the cost: the
	// seed's third Gunner and Gunner Contract.
	[Fact]
	public void ACardAtItsBreakLimitRanksUpForItsContract()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		// The Gunner+2 is at its limit, so the rank-up group replaces the normal break group.
		game.Click(Row(game, Rows, "Gunner+2") + "/ChildObj/Btn2", 2f);
		Assert.Contains("CardRefineView(Clone)/RefineSpObj/RefineSpInfoLbl  \"At its limit: rank it up.\"", game.Screen);
		Assert.DoesNotContain("RefineNObj", game.Screen);
		game.Click("CardRefineView(Clone)/RefineSpObj/RefineSpBtn", 2f);
		Assert.Contains("RefineSp(Clone)/ResEquip/ResName  \"[C855FA]Master Gunner[-]\"", game.Screen);
		Assert.Contains("RefineSp(Clone)/CostLbl  \"8000\"", game.Screen);
		game.Click("RefineSp(Clone)/RefineSpObj", 3f);
		Assert.Contains("CardRefineSpAniView(Clone)/CardName  \"[C855FA]Master Gunner[-]\"", game.Screen);
		var card = Me(game).Data["cards"]["108"];
		// The card keeps its key 108 but takes the next card's ID, with its rank value back to 0.
		Assert.Equal(1041001, (int)card["ID"]);
		Assert.Equal(0, (int)card["RankValue"]);
		// The contract is spent: no stack of its ID is left.
		Assert.Equal(0, Count(game, 10501001));
		Assert.Equal(12345 - 8000, (int)Me(game).Info["GameCoin"]);
		// The card book gains the new card's ID.
		Assert.Equal(1, (int)Me(game).Info["CardBook"]["1041001"]);
		game.Click("CardRefineSpAniView(Clone)/OkBtn", 2f);
		Assert.Contains("\"[C855FA]Master Gunner[-]\"", game.Screen);
		game.AssertNoExceptions();
	}

	// The material list offers every card outside the team but the card itself, worst first, with the exp each
	// gives; the chosen ones' exp adds up.
	[Fact]
	public void ChosenMaterialsAddTheirExp()
	{
		using var game = Harness.Start();
		OpenFromTeamMenu(game, "PartnerObj");
		// Row 4 is the level 1 Gunner again; the material list is opened from its level-up view.
		game.Click(Rows + "4/ChildObj/Btn1", 2f);
		game.Click("CardLvUp(Clone)/NormalGroup/Materials", 2f);
		const string List = "CardCombineList(Clone)/ScrollView/Wrap/";
		Assert.Contains(List + "0/NameLbl  \"[FFFFFF]Deckhand[-]\"", game.Screen);
		Assert.Contains(List + "5/NameLbl  \"[238CEB]Gunner+2[-]\"", game.Screen);
		Assert.Contains(List + "5/InfoLbl  \"Exp 60\"", game.Screen);
		// Six materials in rows 0 to 5 and no row 6: the card itself and the team's members are
		// missing.
		Assert.DoesNotContain(List + "6/", game.Screen);
		game.Click(List + "1/CheckObj");
		game.Click(List + "5/CheckObj");
		Assert.Contains("CardCombineList(Clone)/SelectNum  \"2\"", game.Screen);
		// A worked number: row 5 gives 60, so row 1 adds 200 to make 260.
		Assert.Contains("CardCombineList(Clone)/SelectExp  \"260\"", game.Screen);
		game.Click("CardCombineList(Clone)/OkBtnObj", 2f);
		Assert.Contains("CardLvUp(Clone)/GetExpValueLbl  \"260\"", game.Screen);
		// From level 1, 260 exp pays 100 and 150 to reach level 3 with 10 over.
		Assert.Contains("CardLvUp(Clone)/LvAfLbl  \"3\"", game.Screen);
		game.AssertNoExceptions();
	}
}
