/// <summary>
/// InviteTabData.Condition: INVITE_ENTER is earned by entering a friend's code, INVITE_FRIEND by
/// Value friends entering the player's own code.
/// </summary>
public enum eInviteCondition
{
	INVITE_ENTER = 1,
	INVITE_FRIEND = 2
}
