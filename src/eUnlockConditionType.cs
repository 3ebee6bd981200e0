/// <summary>
/// Unlock condition kinds from 1 to 5, from player level up to cleared stage.
/// </summary>
public enum eUnlockConditionType
{
	UCT_PLAYER_LEVEL = 1,
	UCT_GAME_COIN,
	UCT_PIRVATE_COIN,
	UCT_CONSUME_ITEM,
	UCT_CLEAR_STAGE
}
