/*
 * Upgrade hint kinds numbered 1 to 10; HINT_MAX, at 11, is one past the last.
 */
using UnityEngine;

public enum eUpgradeHintKind
{
	FORMATION = 1,
	EQUIP,
	TEAM_STRENGTHEN,
	TEAM_BREAKTHROUGH,
	ITEM_STRENGHTEN,
	ITEM_BREAKTHROUGH,
	SHIP_UPGRADE,
	EXPLORE,
	QUEST,
	OTHER,
	HINT_MAX
}
