/*
 * Collects the player, mercenary and enemy role data, gives it to the battle controller, and
 * queues the assets the battle needs into one CallbackGroup that a coroutine waits on. Role assets
 * are queued on every battle, while ship models, usable item effects and sounds, and the win
 * effect are queued only on the first. LoadData stores the palette that role and item loads go
 * through before the coroutine starts. After the group completes, bundles are unloaded, battle
 * info is initialized, and onCompleted fires last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattlePlayCommonDefine;

public class BattleDataProvider : BattleDataProviderBehaviour {
	protected PlayAssetPlatte platte;
	/// <summary>
	/// Returns at once, because the loading runs as a coroutine started through App; onCompleted is
	/// the only signal that it has finished.
	/// </summary>
	public override void LoadData ( BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted ) {
		this.platte = platte;
		App. startCoroutine( startLoading( controller, uiController, onCompleted ));
	}

	protected IEnumerator startLoading ( BattleController controller, BattleUIController uiController, System.Action onCompleted ) {
		RoleData[] playerRoleDatas = PlayDataMgr. Instance.GetPlayerRoleDatas();
		RoleData[] enemyRoleDatas = PlayDataMgr. Instance.GetEnemyRoleDatas();
		RoleData mercenaryData = PlayDataMgr.Instance.GetMercenaryRoleData();
		controller.playerRoleDatas = playerRoleDatas;
		controller.enemyRoleDatas = enemyRoleDatas;
		controller.mercenaryData = mercenaryData;

		// Each add call below only queues a load; the queued loads are awaited together at
		// waitGroupComplete.
		CallbackGroup group = new CallbackGroup();
		
		foreach ( RoleData data in playerRoleDatas ) {
			loadRole( group, data );
		}
		
		// The mercenary may be null, and loadRole returns early on null data.
		loadRole( group, mercenaryData );

		foreach ( RoleData data in enemyRoleDatas ) {
			loadRole( group, data );
		}

		ShipData enemyShipData = null;
		ShipInfo enemyShipInfo = GetShipInfo(false);

		if ( controller.isFirstBattle) {

			ShipData playerShipData = null;
			ShipInfo shipInfo = GetShipInfo(true);
			if ( shipInfo != null ) {
				playerShipData = shipInfo.shipData;
			}

			if ( playerShipData != null ) {
				group.add <string, bool, GameObject> ( AssetLoader.loadShip, playerShipData.ShipInstanceName, true, (obj) => { return obj; });
			}

			if ( enemyShipInfo != null ) {
				enemyShipData = enemyShipInfo.shipData;
			}

			if ( enemyShipData != null ) {
				group.add <string, bool, GameObject> ( AssetLoader.loadShip, enemyShipData.ShipInstanceName, true, (obj) => { return obj; });
			}
			
			List<UseItemData> items = PlayDataMgr.Instance.playerItems;
			items.ForEach ( delegate(UseItemData item) {
				string effectName = item.itemInfoTabData.Effect;

				//Load item assets only if canUseNum > 0
				if( item.canUseNum > 0) {
					group.add <string,bool,GameObject> ( platte.loadEffect, effectName, false , (obj) => { return obj; });

					group.add <string , AudioClip>(AssetLoader.loadSound , item.itemInfoTabData.Sound , (getSound) => {
						if ( getSound == null)Util.Log("Can't Get UseItemSound=" + item.itemInfoTabData.Sound);
						return getSound;
					});			
				}

			});
			
			//win effect
			group.add <string, GameObject> ( AssetLoader.loadEffect, EffectManager.SHOW_WIN_EFFECT_NAME, (obj) => { return obj;});
		}
		
		// Stepping the inner enumerator by hand and yielding each value makes this coroutine
		// suspend exactly as the group wait does.
		var wait = AssetLoader.waitGroupComplete ( group );
		while ( wait.MoveNext() ) {
			yield return wait.Current;
		}

		// Bundles are unloaded only after every queued load has completed.
		AssetManager.unloadBundles();
		App.cleanupMemory(false);

		if ( controller.isFirstBattle ) {
			// load assets into cache
			uiController.itemUI.LoadAllItems();
		}

		// prepare infomation
		controller.initBattleInfo();
		// enemyShipData is set only on the first battle, so the ship is read from enemyShipInfo,
		// which is fetched on every battle.
		if ( enemyShipInfo != null && enemyShipInfo.Level >= 5 ) {
			PlayDataMgr.Instance.EnemyCurrentShipAP = enemyShipInfo.shipData.Burst;
		}

		if ( onCompleted != null )
			onCompleted();
	}

	/// <summary>
	/// Queues the assets for one role: the prefab, texture, cut-in sprite and three skill-ready
	/// sounds from its card, then the cut-in effects and special-skill sound for each skill. A role
	/// with no card data still gets its skill effects queued.
	/// </summary>
	void loadRole ( CallbackGroup group, RoleData data ) {
		if ( data == null )
			return;

		CardData card = data.m_CardInfo.data;
		if ( card != null ) {
			group.add <string, bool, GameObject> ( platte.loadRolePrefab, card.RoleInstanceName, false, (obj) => { return obj; });
			group.add <string, string, bool, Texture2D> ( platte.loadRoleTexture, card.RoleInstanceName, card.RoleTextureName, false , (t) => { return t; });
			group.add <string, bool, Sprite> ( platte.loadRoleCutin, card.RoleTextureName, false, (s) => { return s; });

			// Indexes 1, 2 and 3 queue three separate skill-ready clips under the same role name.
			group.add <string, int, AudioClip> (AssetLoader.loadRoleSkillRdySound , card.RoleInstanceName , 1 , (clip) => { return clip;});
			group.add <string, int, AudioClip> (AssetLoader.loadRoleSkillRdySound , card.RoleInstanceName , 2 , (clip) => { return clip;});
			group.add <string, int, AudioClip> (AssetLoader.loadRoleSkillRdySound , card.RoleInstanceName , 3 , (clip) => { return clip;});
		}

		{
			if ( data.roleSkillDatas != null ) {
				for ( int i = 0; i < data.roleSkillDatas.Length; i++ ) {
					SkillTableData skill = data.roleSkillDatas[i];
					if ( skill == null ) {
						// A null skill slot is logged with its index and skipped, so the remaining
						// skills still load.
						Util.LogError("Null Skill, role ID=" + data.m_CardInfo.ID + " skill idx=" + i );
						continue;
					}

					// Effect names come from the cut-in setting looked up by skill ID; a skill
					// without a setting queues no effects, and each empty name is skipped.
					CutinEffectSetting setting = DataStore. GetCutinEffectSetting( skill.ID );

					if ( setting != null ) {

						string bgEffect = setting.BGEffect;
						string sceneEffect = setting.SceneEffect;
						string textEffect = setting.TextEffect;

						if ( !string.IsNullOrEmpty( bgEffect ) ) {
							group.add <string,bool,GameObject> ( platte.loadEffect, bgEffect, false , (obj) => { return obj; });
						}
						
						if ( !string.IsNullOrEmpty( sceneEffect ) ) {
							group.add <string,bool,GameObject> ( platte.loadEffect, sceneEffect, false , (obj) => { return obj; });
						}
						
						if ( !string.IsNullOrEmpty( textEffect ) ) {
							group.add <string,bool,GameObject> ( platte.loadEffect, textEffect, false , (obj) => { return obj; });
						}
					}
					
					// Uses card, which is null when the role has no card data, so a cut-in skill
					// on such a role is skipped here.
					if ( card != null && skill.Cutin ) {
						//card.RoleTextureName is right!
						group.add <string, AudioClip> (AssetLoader.loadRoleSpecailSkillSound , card.RoleTextureName , (clip) => { return clip;});
					}
				}
			}
		}
	}



	/// <summary>
	/// For the player this returns the current ship. For the enemy it returns a ship only in PvP
	/// and null otherwise, so no enemy ship model is loaded and the AP step is skipped.
	/// </summary>
	public override ShipInfo GetShipInfo(bool isPlayer) {
		if ( isPlayer ) {
			return DataStore.player.GetCurrentShip();
		}
		else {
			if ( PvpBattleDataProvider.IsInPvP ) {
				return DataStore.player.GetEnemyShip();
			}
			return null;
		}
	}
}
