/// <summary>
/// Statuses start at 1: invited is 1, accepted is 2, and 0 has no member.
/// </summary>
public enum eFriendListStatus
{
	FRIEND_INVITED = 1,
	FRIEND_ACCEPTED
}
