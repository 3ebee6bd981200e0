/// <summary>
/// INVITE_SUCCESS is 0, and the other invite outcomes run from 1 to 4.
/// </summary>
public enum eFRIEND
{
	INVITE_SUCCESS,
	TARGET_FRIEND_FULL,
	SELF_FRIEND_FULL,
	INVITATION_CANCELED,
	INVITATION_DUPLICATE
}
