// The stage battle: a battle fought by clicking commands against enemies acting by their AI, won with its
// rewards, and lost with reborn or give up; and the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through a harness to test the stage battle, either by calling its rules directly
/// or by clicking through its screens. The rule tests get roles from PlayDataMgr: Party reloads the
/// player's crew and items, Enemies creates enemy data at a given stage level, and Fighter wraps a
/// role in a bare RoleController so the damage methods can be called on it. Each test calls Party
/// before Enemies, because Party begins with ClearDatas. The screen tests enter a stage through
/// MapPlayTests, set the shared static Util.seed, then click and drag. RunUntilCommands waits each
/// time until the player may act again, gathering the battle's messages along the way, and
/// ServerPlayer reads what the game server stored.
/// </summary>
public class BattleTests
{
	/// <summary>
	/// Enemy card IDs. They are passed to Enemies and matched against m_CardInfo.ID to pick one
	/// role out of a created list.
	/// </summary>
	const int Bandit = 3011001, Kraken = 3011003;

	/// <summary>
	/// Both conditions must hold: the arrow over the acting role must exist and the Attack button
	/// must be enabled.
	/// </summary>
	internal static bool CommandsOn(Harness game)
	{
		var attack = game.Find("BattleUI/Commands/AttackBtn");
		return game.Find("BattleUI/arrowToRole") != null && attack.GetComponent<UIButton>().isEnabled;
	}

	/// <summary>False once every enemy of the battle has fallen (a fallen role's object is hidden).</summary>
	static bool EnemiesStand(Harness game)
	{
		// Outside a battle there is no RoleRoot, so the list is empty and the method returns true.
		// An empty field counts as enemies still standing, which keeps RunUntilCommands from
		// stopping before the battle has placed its roles.
		var root = game.Find("Battle/RoleRoot");
		var enemies = root == null ? new List<Transform>() : root.transform.Cast<Transform>().Where(t => t.name.StartsWith("EnemyRole")).ToList();
		return enemies.Count == 0 || enemies.Any(t => t.gameObject.activeSelf);
	}

	/// <summary>
	/// Returns "" rather than null when the label is missing, so callers can test against the empty
	/// string.
	/// </summary>
	static string Message(Harness game) { return game.Find("BattleUI/msgLabel")?.GetComponent<UILabel>().text ?? ""; }

	/// <summary>Runs the fight until the player's next command, the battle's end board or the limit; the messages meanwhile.</summary>
	static List<string> RunUntilCommands(Harness game, float seconds = 60f)
	{
		// A message stays on the label for many frames. Only a change from the last entry is
		// recorded, so the frames "A", "A", "B", "A" give [A, B, A].
		var seen = new List<string>();
		game.RunUntil(() => {
			var msg = Message(game);
			if (msg != "" && (seen.Count == 0 || seen[seen.Count - 1] != msg)) seen.Add(msg);
			// Stops when the player may act, when the end board appears, or when no enemy is left
			// visible, whichever comes first.
			return CommandsOn(game) || game.Find("RankingBoard(Clone)/Board") != null || !EnemiesStand(game);
		}, seconds);
		return seen;
	}


	// ---- the rules the battle rests on ----

	static RoleData[] Party()
	{
		// Clears the stored data, then reloads roles and items, so each test starts from the saved
		// crew with its potions.
		PlayDataMgr.Instance.ClearDatas();
		PlayDataMgr.Instance.LoadPlayerRoleDatas();
		PlayDataMgr.Instance.LoadPlayerItems();
		return PlayDataMgr.Instance.GetPlayerRoleDatas();
	}

	static RoleData[] Enemies(int stageLevel, params int[] enemyIds)
	{
		// The stage level set here is the level the enemies below are created at. Level 3 and
		// level 30 bandits differ only by this.
		PlayDataMgr.Instance.SetEnterStageData(new EnterStageData { StageLV = stageLevel, RewardItems = new List<ItemGroup>() });
		PlayDataMgr.Instance.CreateEnemyRoleDatas(enemyIds.Select(id => new MapPlayCommonDefine.EnemyData {
			dataFromServer = new EnemyDataFromServer { enemyID = id }, lineMode = 0 }).ToList());
		// The enemy array can hold null slots, which the AI test also skips, so they are filtered
		// out here.
		return PlayDataMgr.Instance.GetEnemyRoleDatas().Where(r => r != null).ToArray();
	}

	static RoleController Fighter(RoleData data)
	{
		// A fresh object with no battle around it. That is enough for the hurt calculations and
		// effect checks these tests call.
		var fighter = new GameObject(data.Name).AddComponent<RoleController>();
		fighter.m_RoleData = data;
		return fighter;
	}

	static EffectData Effect(int skillId, int index) { return DataStore.GetSkillTableData(skillId).effectDatas[index]; }

	static string[] Order(params RoleData[] roles)
	{
		// The comparer is applied through the non-generic ArrayList.Sort, which is not stable. Any
		// tie must therefore be settled by the comparer itself, as the slot test below checks.
		var list = new System.Collections.ArrayList(roles);
		list.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
		// The suffix tells apart a player and an enemy with the same name, as with the captain's
		// twin.
		return list.Cast<RoleData>().Select(r => r.Name + (r.bIsPlayer ? "" : " (enemy)")).ToArray();
	}

	[Fact]
	public void TheFasterRoleActsFirstAPlayerWinsATieAndASlowedRoleFallsBehind()
	{
		using var game = Harness.Start();
		var party = Party();
		var captain = party[0];
		var kraken = Enemies(3, Kraken)[0];
		var bandit = Enemies(3, Bandit)[0];
		// Card 1014003 at the captain's own level is an enemy copy of the captain, so the two tie
		// on agility.
		var twin = Enemies(captain.m_CardInfo.Lv, 1014003)[0];
		// The roles are listed out of order on purpose; the comparer puts the Kraken first and the
		// Bandit last.
		Assert.Equal(new[] { "Kraken (enemy)", "Captain Test", "Deckhand", "Bandit (enemy)" }, Order(bandit, party[1], captain, kraken));
		Assert.Equal(new[] { "Captain Test", "Captain Test (enemy)" }, Order(twin, captain));
		// Slow-down takes its third value in percent off the agility: 50 drops the Kraken to half.
		kraken.AddEffect(new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN, Values = new[] { 100f, 2f, 50f } }, null, null, 1);
		// With three decimal places of precision: an agility of 40 would show as an effect value
		// of -20.
		Assert.Equal(kraken.m_CardInfo.TotalValues.Agi / 2, -kraken.TotalEffectValues.Agi, 3);
		Assert.Equal(new[] { "Captain Test", "Kraken (enemy)" }, Order(kraken, captain).Take(2).ToArray());
	}

	[Fact]
	public void RolesTiedOnAgilityAndSideActHigherSlotFirstHoweverTheyAreListed()
	{
		using var game = Harness.Start();
		Party();
		var bandits = Enemies(3, Bandit, Bandit);
		// Sorts a copy and returns only the slot numbers, so the check ignores names.
		System.Func<RoleData[], uint[]> slots = roles => {
			var list = new System.Collections.ArrayList(roles);
			list.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
			return list.Cast<RoleData>().Select(r => r.m_RolePos).ToArray();
		};
		// A re-sort of the order (a role added back to it) keeps the tied roles where they were.
		var higherFirst = bandits.Select(r => r.m_RolePos).OrderByDescending(pos => pos).ToArray();
		// Both the original list order and its reverse must come back highest slot first.
		Assert.Equal(higherFirst, slots(bandits));
		Assert.Equal(higherFirst, slots(bandits.Reverse().ToArray()));
	}

	[Fact]
	public void AHitIsStrengthLessArmourHalvedByDefenceAndTheBackLineAndScaledByTheLevelGap()
	{
		using var game = Harness.Start();
		Party();
		var enemies = Enemies(3, Kraken, Bandit, Bandit);
		var kraken = Fighter(enemies.First(e => e.m_CardInfo.ID == Kraken));
		var bandit = Fighter(enemies.First(e => e.m_CardInfo.ID == Bandit));
		var target = Fighter(enemies.Last(e => e.m_CardInfo.ID == Bandit));
		// Strength times one plus (armour break, floored at 0, less the target's armour) over 100.
		// It is rounded away from zero, so a raw 44.5 gives 45, where Math.Round's default would
		// give 44.
		System.Func<RoleController, int> hit = who => (int)System.Math.Round(who.m_RoleData.m_CardInfo.TotalValues.Str
			* (1 + (System.Math.Max(who.m_RoleData.m_CardInfo.TotalValues.ArmorBreak, 0) - target.m_RoleData.m_CardInfo.TotalValues.AC) / 100),
			System.MidpointRounding.AwayFromZero);
		int expected = hit(kraken);
		// The role that is hit is the receiver, and the attacker is the argument.
		Assert.Equal(expected, target.CalculateNearAttackHurt(kraken).m_BeAttackedValue);
		target.m_RoleData.m_InDefence = true;
		// Defence halves the hit, rounded to even: an expected 45 gives 22.5, which becomes 22.
		Assert.Equal((int)System.Math.Round(expected * 0.5f), target.CalculateNearAttackHurt(kraken).m_BeAttackedValue);
		target.m_RoleData.m_IsBackLine = true;
		// The back line halves the already rounded defended value again, so 45 gives 22 and then
		// 11.
		Assert.Equal((int)System.Math.Round((int)System.Math.Round(expected * 0.5f) * 0.5f), target.CalculateNearAttackHurt(kraken).m_BeAttackedValue);
		// Ten levels or more above the target add ATK_LEVEL (ConstantTab 90: 5%) a level, up to ten levels.
		target.m_RoleData.m_InDefence = target.m_RoleData.m_IsBackLine = false;
		var veteran = Fighter(Enemies(30, Bandit)[0]);
		// The gap from level 30 to level 3 is 27 levels, capped at ten, so the hit is scaled by
		// 1.5.
		Assert.Equal((int)System.Math.Round(hit(veteran) * 1.5), target.CalculateNearAttackHurt(veteran).m_BeAttackedValue);
		// However strong the armour, a hit deals 10.
		kraken.m_RoleData.AddEffect(new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_CHG_AC, Values = new[] { 200f } }, null, null, 1);
		// Here the Kraken, with 200 added to its armour, is the one hit, and the Bandit attacks.
		Assert.Equal(10, kraken.CalculateNearAttackHurt(bandit).m_BeAttackedValue);
	}

	[Fact]
	public void SkillsDealTheirTableValuesAndTheirEffectsLastTheirRounds()
	{
		using var game = Harness.Start();
		var captain = Party()[0];
		var bandit = Fighter(Enemies(3, Bandit)[0]);
		var kraken = Fighter(Enemies(3, Kraken)[0]);
		// Power Slash, at an enemy's skill level 0: 1.4 times the body attack.
		var slash = DataStore.GetSkillTableData(1001);
		// The Bandit's body attack on the Kraken, by the same formula as a plain hit.
		var body = bandit.m_RoleData.m_CardInfo.TotalValues.Str * (1 + (System.Math.Max(bandit.m_RoleData.m_CardInfo.TotalValues.ArmorBreak, 0) - kraken.m_RoleData.m_CardInfo.TotalValues.AC) / 100);
		Assert.Equal((int)System.Math.Round(body * 1.4f, System.MidpointRounding.AwayFromZero), kraken.CalculateSkillAttackHurt(bandit, slash, 0, 0f).m_BeAttackedValue);
		// ... and 1.5 at the player's level 1.
		Assert.Equal(1.5f, slash.effectDatas[0].getEffectValue(0, 1), 3);
		// Flame Storm's fire burns for 0.2 of the caster's magic attack, each round, and goes out after two rounds.
		var fire = Effect(1002, 1);
		kraken.m_RoleData.AddEffect(fire, captain, DataStore.GetSkillTableData(1002), 1);
		// The same shape as the physical formula, using Int, SkillPenetrate and MR.
		var magic = captain.m_CardInfo.TotalValues.Int * (1 + (System.Math.Max(captain.m_CardInfo.TotalValues.SkillPenetrate, 0) - kraken.m_RoleData.m_CardInfo.TotalValues.MR) / 100);
		// The fire is kept under the ET_POISON type, and its damage per round is fixed when it is
		// added.
		Assert.Equal((int)System.Math.Round(magic * 0.2f, System.MidpointRounding.AwayFromZero), kraken.m_RoleData.GetEffectInfo(BattlePlayCommonDefine.eEffectType.ET_POISON).hurtValue);
		// Each CheckNeedToRemoveEffects call counts as one round. The fire is still there after
		// the first call and gone after the second.
		kraken.m_RoleData.CheckNeedToRemoveEffects();
		Assert.True(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON));
		kraken.m_RoleData.CheckNeedToRemoveEffects();
		Assert.False(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON));
		// Lullaby's sleep lasts until a hit wakes the sleeper.
		kraken.m_RoleData.AddEffect(Effect(1004, 0), captain, DataStore.GetSkillTableData(1004), 1);
		// Five rounds pass without ending the sleep.
		for (int round = 0; round < 5; round++) kraken.m_RoleData.CheckNeedToRemoveEffects();
		Assert.True(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP));
		// The damage result is discarded. The call is made only for its side effect of waking the
		// Kraken.
		kraken.CalculateNearAttackHurt(bandit);
		Assert.False(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP));
		// Confusion keeps a new sleep off, and a sleeper lulled again while confused sleeps on.
		kraken.m_RoleData.AddEffect(Effect(1004, 0), captain, DataStore.GetSkillTableData(1004), 1);
		kraken.m_RoleData.AddEffect(new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_CHAOS, Values = new[] { 100f } }, null, null, 1);
		kraken.m_RoleData.AddEffect(Effect(1004, 0), captain, DataStore.GetSkillTableData(1004), 1);
		Assert.True(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP));
		// Speeding up ends a slow-down and the other way round.
		var slow = new EffectData { EffectID = 6, Values = new[] { 100f, 3f, 20f } };
		var fast = new EffectData { EffectID = 7, Values = new[] { 3f, 20f } };
		kraken.m_RoleData.AddEffect(slow, null, null, 1);
		kraken.m_RoleData.AddEffect(fast, null, null, 1);
		Assert.False(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN));
		Assert.True(kraken.m_RoleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SPEED_UP));
	}

	[Fact]
	public void ASkillTargetsOnlyTheRolesItsEffectsCanChange()
	{
		using var game = Harness.Start();
		var party = Party();
		var deckhand = party[1];
		var firstAid = DataStore.GetSkillTableData(1003);
		var lullaby = DataStore.GetSkillTableData(1004);
		var rules = RoleSkillEffectMgr.Instance;
		// At full HP the deckhand is no target for First Aid. Once wounded it is one, and at 0 HP
		// it is not.
		Assert.False(rules.RoleCanBeSkillTarget(deckhand, firstAid));
		deckhand.HP -= 100;
		Assert.True(rules.RoleCanBeSkillTarget(deckhand, firstAid));
		deckhand.HP = 0;
		Assert.False(rules.RoleCanBeSkillTarget(deckhand, firstAid));
		var revive = new SkillTableData { effectDatas = new[] { new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_REBORN, Values = new[] { 50f } } } };
		// A revive targets only a fallen role, so the captain, who is still standing, is refused.
		Assert.True(rules.RoleCanBeSkillTarget(deckhand, revive));
		Assert.False(rules.RoleCanBeSkillTarget(party[0], revive));
		var bandit = Enemies(3, Bandit)[0];
		Assert.True(rules.RoleCanBeSkillTarget(bandit, lullaby));
		bandit.AddEffect(new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_CHAOS, Values = new[] { 100f } }, null, null, 1);
		// Once the Bandit is confused, Lullaby no longer counts it as a target.
		Assert.False(rules.RoleCanBeSkillTarget(bandit, lullaby));
	}

	/// <summary>
	/// Takes its enemies from PlayDataMgr, so Enemies must run first.
	/// </summary>
	static BattleController Battle(RoleData[] party)
	{
		var controller = new GameObject("Battle").AddComponent<BattleController>();
		controller.playerRoleDatas = party;
		controller.enemyRoleDatas = PlayDataMgr.Instance.GetEnemyRoleDatas();
		return controller;
	}

	static RoleAIManager AI(BattleController controller, RoleData role)
	{
		// A new AI for each call, so no state is carried from one draw to the next.
		var ai = new RoleAIManager();
		ai.Init(controller, role);
		return ai;
	}

	[Fact]
	public void TheAIHealsAWoundedPartnerPotionFirstAndDrawsItsActionsByTheirWeights()
	{
		using var game = Harness.Start();
		var party = Party();
		Enemies(3, Bandit, Kraken);
		var controller = Battle(party);
		var captain = party[0];
		// The captain at a third of its HP is what sends the deckhand to heal.
		captain.HP = captain.MaxHP / 3;
		var heal = AI(controller, party[1]).GetCurrentAction();
		// The potion with ID 10103001 on slot 0, the captain.
		Assert.Equal((BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM, 10103001, 0, BattlePlayCommonDefine.eActionTargetType.AT_PARTNER),
			(heal.eActionCmd, heal.iActinoID, heal.iTargetPos, heal.eTargetType));
		// With no items left, the AI heals with skill slot 0 instead.
		PlayDataMgr.Instance.playerItems.Clear();
		heal = AI(controller, party[1]).GetCurrentAction();
		Assert.Equal((BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL, 0, 0, BattlePlayCommonDefine.eActionTargetType.AT_PARTNER),
			(heal.eActionCmd, heal.iActinoID, heal.iTargetPos, heal.eTargetType));
		captain.HP = captain.MaxHP;
		// AIPatternTab 1 above half HP: two tickets for an attack against one for a skill, whose two slots have a ticket
		// each; pattern 2's second slot has none, so only its boss countdown can fire it.
		var bandit = controller.enemyRoleDatas.First(r => r != null && r.m_CardInfo.ID == Bandit);
		var kraken = controller.enemyRoleDatas.First(r => r != null && r.m_CardInfo.ID == Kraken);
		var drawn = new Dictionary<string, int>();
		for (int seed = 1; seed <= 300; seed++)
		{
			// The seed is set before each pair of draws, so the same 300 seeds give the same tally
			// on every run.
			Util.seed = seed;
			var bandits = AI(controller, bandit).GetCurrentAction();
			var krakens = AI(controller, kraken).GetCurrentAction();
			foreach (var (who, cmd) in new[] { ("bandit", bandits), ("kraken", krakens) })
			{
				// Skill draws are keyed by their slot, so the two skills are counted apart.
				var key = who + " " + cmd.eActionCmd + (cmd.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL ? " " + cmd.iActinoID : "");
				drawn[key] = drawn.GetValueOrDefault(key) + 1;
				Assert.Equal(BattlePlayCommonDefine.eActionTargetType.AT_ENEMY, cmd.eTargetType);
				// Every pick, by either enemy, must aim at a living party member.
				Assert.True(party[cmd.iTargetPos] != null && party[cmd.iTargetPos].HP > 0);
			}
		}
		// Two tickets out of three for an attack, out of 300 draws, is about 200; each skill's
		// single ticket is about 50. The ranges allow for chance.
		Assert.InRange(drawn["bandit RAC_ATTACK"], 170, 230);
		Assert.InRange(drawn["bandit RAC_USE_SKILL 0"], 25, 75);
		Assert.InRange(drawn["bandit RAC_USE_SKILL 1"], 25, 75);
		Assert.InRange(drawn["kraken RAC_ATTACK"], 195, 255);
		// The Kraken's second skill slot has no ticket, and one normal round never draws it.
		Assert.False(drawn.ContainsKey("kraken RAC_USE_SKILL 1"));
	}

	[Fact]
	public void TheAICuresAPoisonedPartnerWithASkillThatRemovesThePoison()
	{
		using var game = Harness.Start();
		var party = Party();
		var bandit = Enemies(3, Bandit)[0];
		var controller = Battle(party);
		// With no potions, a skill is the only way to cure.
		PlayDataMgr.Instance.playerItems.Clear();
		party[0].AddEffect(Effect(1002, 1), bandit, DataStore.GetSkillTableData(1002), 1);
		// Replaces the deckhand's first skill with one whose only effect removes poison, and the
		// captain has just been set on fire with skill 1002's fire.
		party[1].roleSkillDatas[0] = new SkillTableData { effectDatas = new[] { new EffectData { EffectID = (int)BattlePlayCommonDefine.eEffectType.ET_REMOVE_POISON, Values = new[] { 100f } } } };
		var cure = AI(controller, party[1]).GetCurrentAction();
		Assert.Equal((BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL, 0, 0, BattlePlayCommonDefine.eActionTargetType.AT_PARTNER),
			(cure.eActionCmd, cure.iActinoID, cure.iTargetPos, cure.eTargetType));
	}

	/// <summary>Clicks the row of the target list that shows the name.</summary>
	static void ClickTarget(Harness game, string name)
	{
		var grid = game.Find("BattleUI/CharacterUI/Grid");
		// The screen dump is the failure message, so a missing list shows what was up instead.
		Assert.True(grid != null, game.Screen);
		var rows = grid.GetComponentsInChildren<CharacterItemObjController>();
		Assert.True(rows.Any(row => row.nameLabel.text == name), game.Screen);
		// If several rows share the name, the first one is clicked.
		TextScreen.Click(rows.First(row => row.nameLabel.text == name).gameObject);
	}

	static string Label(Harness game, string path) { return game.Find(path).GetComponent<UILabel>().text; }

	static string EnemyOnField(Harness game)
	{
		// The first of the six enemy slots that still has a model. First throws if there is none.
		return Enumerable.Range(0, 6).Select(i => "RoleRoot/EnemyRole" + i + "/Model").First(path => game.Find(path) != null);
	}

	static System.Text.Json.Nodes.JsonObject ServerPlayer(Harness game)
	{
		// Players are stored on the server under the hashed account ID of the device.
		return game.Server.State.Players[Login.hashAccountId(Harness.FinishedPlayerDevice)].Data;
	}

	[Fact]
	public void AnEnemyMetOnTheMapIsBeatenByClickedCommandsAndTheStageEndsWithTheWinBoard()
	{
		using var game = MapPlayTests.EnterStage(team: "[1, 2, 0, 0, 0, 0]"); // the captain and the deckhand
		Util.seed = 0; // the battle's random sequence, a static the tests share, fresh in a started program
		// The win gives 10 exp, so 95 plus 10 carries the deckhand to level 6, which the level-up
		// list checks below.
		ServerPlayer(game)["cards"]["2"]["ExpValue"] = 95; // the deckhand (level 5), 5 exp short of level 6
		MapPlayTests.ThroughTheGate(game);
		// Walking right meets the enemy.
		game.Drag(MapPlayTests.Screen, 100, 0);
		// No message may appear before the player's first command.
		Assert.Empty(RunUntilCommands(game));
		Assert.Equal("693", Label(game, "BattleUI/HPLabels/0")); // 714 less the marsh's 3%

		// The captain's skill on the enemy picked from the list; the deckhand defends while the enemy acts by its AI.
		game.Click("BattleUI/Skill0/Btn", 0.5f);
		Assert.StartsWith("[Power Slash]\nSlashes one enemy for", Message(game));
		ClickTarget(game, "Deckhand");
		// The enemy takes its name from the row clicked, so the message names it.
		Assert.Matches("^Captain Test used Power Slash: Deckhand took \\d+ damage.$", RunUntilCommands(game)[0]);
		Assert.Equal("99", Label(game, "BattleUI/MPLabels/0"));
		game.Click("BattleUI/Commands/DefenceBtn", 0f);
		var seen = RunUntilCommands(game);
		Assert.Equal("Deckhand takes a defensive stance.", seen[0]);
		// After the defence message at least one more message appears, from the enemy acting.
		Assert.True(seen.Count > 1, string.Join("\n", seen));

		// The captain attacks the enemy clicked on the field; the deckhand drinks a potion.
		game.Click("BattleUI/Commands/AttackBtn", 0.5f);
		game.Click(EnemyOnField(game), 0f);
		Assert.Matches("^Captain Test \\w+ .*Deckhand: \\d+ damage", RunUntilCommands(game)[0]);
		game.Click("BattleUI/Commands/ItemBtn", 0.5f);
		game.Click("BattleUI/ItemUI/ScrollView/Grid/10103001", 0.5f);
		// Whoever heads the potion's target list is healed, and the expected message uses that
		// name.
		var wounded = game.Find("BattleUI/CharacterUI/Grid").GetComponentInChildren<CharacterItemObjController>().nameLabel.text;
		ClickTarget(game, wounded);
		Assert.Equal("Deckhand used Healing Potion on " + wounded + ".", RunUntilCommands(game)[0]);

		// Attacks until the commands stop coming on, with at most 40 turns so a stuck battle
		// cannot loop forever.
		for (int turn = 0; turn < 40 && CommandsOn(game); turn++)
		{
			game.Click("BattleUI/Commands/AttackBtn", 0.5f);
			game.Click(EnemyOnField(game), 0f);
			RunUntilCommands(game);
		}
		// The reward board shows 10 exp and 20 money, and the map returns with the money added.
		Assert.True(game.RunUntil(() => Label(game, "BattleUI/gotExpLabel") == "10"), game.Screen);
		Assert.Equal("20", Label(game, "BattleUI/gotMoneyLabel"));
		Assert.True(game.RunUntil(() => MapPlayController.Instance.MapGroup.activeSelf, 30f), game.Screen);
		game.Run(1f);
		Assert.Contains("MapPlayUI/Money  \"20\"", game.Screen);

		// On to the stage's exit, where the board adds up the stage.
		game.Drag(MapPlayTests.Screen, -100, 0);
		game.Drag(MapPlayTests.Screen, 0, 100);
		game.Click("SimpleMsgBox/OkBtn");
		game.Drag(MapPlayTests.Screen, 100, 0);
		game.Click("SimpleMsgBox/OkBtn", 0f);
		// Waits for the victory board and its OK button together before reading the board.
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_VICTORY") && game.Find("RankingBoard(Clone)/Board/OKBtn") != null, 30f), game.Screen);
		var screen = game.Screen;
		Assert.Contains("Board/Money  \"20\"", screen);
		Assert.Contains("Board/PartnerExp  \"10\"", screen);
		Assert.Contains("RankingBoard(Clone)/Star2  sprite star", screen);
		game.Click("RankingBoard(Clone)/Board/OKBtn");
		// The stage's exp levelled the deckhand up: the crew's level-up list and the power it gained, then on to Main.
		screen = game.Screen;
		Assert.Contains("LevelUpCardListUI(Clone)/myGrid/LevelUpCardItem(Clone)/oldLV  \"5\"", screen);
		Assert.Contains("LevelUpCardListUI(Clone)/myGrid/LevelUpCardItem(Clone)/newLV  \"6\"", screen);
		Assert.Contains("BattlePowerValueUI(Clone)/InfoLbl  \"[ffdd55]Power +", screen);
		game.Click("LevelUpCardListUI(Clone)/myOKBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main"), game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheTutorialsFirstBattleLeadsThroughASkillItsTargetAndAnEnemyOnTheField()
	{
		// A device that has not logged in before. The new-player seed is edited before the start
		// button is clicked.
		using var game = Harness.StartAtLogo("new-device-battle", loggedInBefore: false);
		var player = game.Server.State.Seed["newPlayer"];
		player["info"]["newbie"] = 3;
		player["info"]["Team"] = new System.Text.Json.Nodes.JsonArray(1, 0, 0, 0, 0, 0);
		// The new player's only card is 1014003 at level 1, on a tutorial step of 3.
		player["cards"]["1"] = System.Text.Json.Nodes.JsonNode.Parse("{\"Serial\": 1, \"ID\": 1014003, \"Lv\": 1, \"Equipment\": [0,0,0,0,0,0]}");
		Assert.True(game.RunUntil(() => game.Find("UI Root/Login/StartBtn") != null), game.Screen);
		game.Run(0.5f);
		game.Click("UI Root/Login/StartBtn", 0f);
		// The guide's swipe hint comes first; the drag then leads into the tutorial battle.
		Assert.True(game.RunUntil(() => game.Screen.Contains("GuideView/Description  \"Swipe"), 120f), game.Screen);
		game.Drag("MapPlay/UI/GuideView", 100, 0);
		Assert.True(game.RunUntil(() => game.Find("NewbieView(Clone)/DialogueRoot") != null, 60f), game.Screen);
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_3_2 + "\"", game.Screen);
		game.Click("NewbieView(Clone)/DialogueRoot");
		game.Click("BattleUI/Skill0/Btn");
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_3_4 + "\"", game.Screen);
		// Clicks the only row in the target list, as the dialogue asks.
		game.Click("BattleUI/CharacterUI/Grid/CharacterItemObj(Clone)", 0f);
		RunUntilCommands(game);
		game.Run(0.5f);
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_3_5 + "\"", game.Screen);
		game.Click(EnemyOnField(game), 0f);
		RunUntilCommands(game);
		game.Run(0.5f);
		// Each tutorial step's dialogue is checked after the action it asks for has been played
		// out.
		Assert.Contains("DialogueLbl  \"" + GlobalString.Text_Step_3_6 + "\"", game.Screen);
		game.AssertNoExceptions();
	}

	[Fact]
	public void ALostBattleIsBoughtBackWithGemsUntilTheyRunShortThenTheStageIsGivenUp()
	{
		using var game = MapPlayTests.EnterStage(stageId: 1001002);
		Util.seed = 0;
		game.Drag(MapPlayTests.Screen, 100, 0);
		RunUntilCommands(game);
		// After the switch to auto, the button offers manual play.
		game.Click("BattleUI/Commands/AutoBtn", 0f);
		Assert.Equal(GlobalString.Text_ManualPlay, Label(game, "BattleUI/Commands/AutoBtn/Label"));
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_lose") && game.Screen.Contains("RebornMsg/Price"), 120f), game.Screen);
		// The first reborn costs 200 gems.
		Assert.Contains("RebornMsg/Price  \"200\"", game.Screen);

		game.Click("RankingBoard(Clone)/Board/RebornMsg/RebornBtn");
		Assert.Contains("\"" + string.Format(GlobalString.Msg_ConsumeCoinToReborn, 200, GlobalString.StoreCoin) + "\"", game.Screen);
		var info = ServerPlayer(game)["info"];
		// 100 gems are left after paying 200, and the reborn is counted once.
		Assert.Equal((100, 1), ((int)info["StoreCoin"], (int)info["BuyRebornTimes"]));
		game.Click("SimpleMsgBox/OkBtn", 0.5f);
		// Reborn restores the captain's full 714 HP.
		Assert.Equal("714", Label(game, "BattleUI/HPLabels/0"));
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_lose") && game.Screen.Contains("RebornMsg/Price"), 120f), game.Screen);
		// The price doubles to 400, more than the 100 left, so the next try fails.
		Assert.Contains("RebornMsg/Price  \"400\"", game.Screen);
		game.Click("RankingBoard(Clone)/Board/RebornMsg/RebornBtn");
		Assert.Contains("\"" + GlobalString.Msg_NotEnoughMoney + "\"", game.Screen);
		game.Click("SimpleMsgBox/OkBtn", 1f);
		// Lacking gems, the game opens the store's charge page and removes the reborn button.
		Assert.True(game.Find("StoreView(Clone)/ChargePage")?.activeInHierarchy == true, game.Screen);
		Assert.DoesNotContain("RebornBtn", game.Screen);
		game.Click("StoreView(Clone)/CloseBtnObj", 0.5f);
		Assert.Null(game.Find("StoreView(Clone)"));
		// Closing the store spends nothing.
		Assert.Equal(100, (int)info["StoreCoin"]);

		game.Click("RankingBoard(Clone)/Board/GiveUpBtn", 0f);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Main"), game.Screen);
		// Giving up leaves the player with no stage on the server.
		Assert.Null(ServerPlayer(game)["stage"]);
		Assert.Equal(0, (int)info["CardBook"]["3011003"]); // the Kraken met, in the card book
		game.AssertNoExceptions();
	}

	[Fact]
	public void TheSpeedButtonPlaysTheBattleTwiceAsFastAndBack()
	{
		using var game = MapPlayTests.EnterStage(stageId: 1001002);
		game.Drag(MapPlayTests.Screen, 100, 0);
		RunUntilCommands(game);
		Assert.Equal("X1", Label(game, "BattleUI/Commands/SpeedBtn/Label"));
		game.Click("BattleUI/Commands/SpeedBtn", 0f);
		// The button sets Time.timeScale, which the host's fixed frame step is multiplied by.
		Assert.Equal(("X2", 2f), (Label(game, "BattleUI/Commands/SpeedBtn/Label"), Time.timeScale));
		game.Click("BattleUI/Commands/SpeedBtn", 0f);
		Assert.Equal(("X1", 1f), (Label(game, "BattleUI/Commands/SpeedBtn/Label"), Time.timeScale));
		game.AssertNoExceptions();
	}

	/// <summary>The messages of an auto battle against the Kraken, from its start to the lost board.</summary>
	static List<string> AutoBattle(int seed)
	{
		using var game = MapPlayTests.EnterStage(stageId: 1001002);
		Util.seed = seed;
		game.Drag(MapPlayTests.Screen, 100, 0);
		RunUntilCommands(game);
		game.Click("BattleUI/Commands/AutoBtn", 0f);
		// Switches to auto, then gathers messages for up to 120 seconds of game time.
		var seen = RunUntilCommands(game, 120f);
		Assert.True(game.RunUntil(() => game.Screen.Contains("Board/Top  sprite UI_BASE_lose")), game.Screen);
		return seen;
	}

	[Fact]
	public void AFightReplayedFromTheSameSeedGoesTheSameWay()
	{
		// The host advances Time by a fixed step, so the only source of chance is Util.seed. With
		// seed 17, both runs must give the same messages. More than ten messages makes sure a real
		// fight was compared.
		var first = AutoBattle(17);
		Assert.True(first.Count > 10);
		Assert.Equal(first, AutoBattle(17));
	}
}
