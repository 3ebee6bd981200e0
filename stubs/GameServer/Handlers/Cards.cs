// Team, cards, bags and friends: the calls of the team menu's screens (issue 8).
// Friends: the seed's "captains" are the other players an invite code (an accountID) can reach; a
// player's "friends" list and its info's "BeInvitedList" hold them as MercenaryData, "sentInvites" the
// codes it invited.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class Cards : Area
{
	/// <summary>The client's MaxFriendNum without VIP.</summary>
	const int MaxFriends = 20;

	// eFRIEND
	const int SelfFriendFull = 2, InvitationCanceled = 3, InvitationDuplicate = 4;

	public override void Register(Routes routes)
	{
		routes.Add("/friend/friendPage", FriendPage);
		routes.Add("/friend/inviteFriend", InviteFriend);
		routes.Add("/friend/replyInvitation", ReplyInvitation);
		routes.Add("/friend/removeFriend", RemoveFriend);
	}

	static JsonArray Friends(Player player) { return (JsonArray)(player.Data["friends"] ??= new JsonArray()); }

	static JsonArray Invitations(Player player) { return (JsonArray)(player.Info["BeInvitedList"] ??= new JsonArray()); }

	static JsonNode Find(JsonArray list, string accountID)
	{
		return list.FirstOrDefault(m => m["accountID"]?.ToString() == accountID);
	}

	static JsonObject Failed(Result res, int reason)
	{
		var reply = GameServer.Reply(res);
		reply["reason"] = reason;
		return reply;
	}

	/// <summary>{kind: 2 friends, 1 invitations received} -> list (MercenaryData).</summary>
	static JsonObject FriendPage(Request request)
	{
		var list = (int)request.Body["kind"] == 2 ? Friends(request.Player) : Invitations(request.Player);
		return new JsonObject { ["list"] = list.DeepClone() };
	}

	/// <summary>
	/// {guest: a captain's accountID} -> the invitation is recorded in "sentInvites"; a code of no
	/// captain, one already a friend or invited, or a full friend list answers a reason.
	/// </summary>
	static JsonObject InviteFriend(Request request)
	{
		var guest = request.Body["guest"]?.ToString();
		var captains = (JsonArray)request.State.Seed["captains"];
		if (guest == null || Find(captains, guest) == null)
			return Failed(Result.ERR_NOT_FOUND, InvitationCanceled);
		var sent = (JsonArray)(request.Player.Data["sentInvites"] ??= new JsonArray());
		if (Find(Friends(request.Player), guest) != null || sent.Any(code => code.ToString() == guest))
			return Failed(Result.ERR_REQUEST_FAILED, InvitationDuplicate);
		if (Friends(request.Player).Count >= MaxFriends)
			return Failed(Result.ERR_REQUEST_FAILED, SelfFriendFull);
		sent.Add(guest);
		return new JsonObject { ["reason"] = 0 };
	}

	/// <summary>{host, accept} -> an accepted invitation's captain becomes a friend.</summary>
	static JsonObject ReplyInvitation(Request request)
	{
		var host = request.Body["host"]?.ToString();
		var invitation = Find(Invitations(request.Player), host);
		if (invitation == null)
			return Failed(Result.ERR_NOT_FOUND, InvitationCanceled);
		if ((bool)request.Body["accept"])
		{
			if (Friends(request.Player).Count >= MaxFriends)
				return Failed(Result.ERR_REQUEST_FAILED, SelfFriendFull);
			var friend = invitation.DeepClone();
			friend["kind"] = 0;
			Friends(request.Player).Add(friend);
		}
		Invitations(request.Player).Remove(invitation);
		return new JsonObject { ["reason"] = 0 };
	}

	/// <summary>{friend} -> the friend, or a declined invitation, is gone.</summary>
	static JsonObject RemoveFriend(Request request)
	{
		var account = request.Body["friend"]?.ToString();
		foreach (var list in new[] { Friends(request.Player), Invitations(request.Player) })
		{
			var found = Find(list, account);
			if (found != null)
			{
				list.Remove(found);
				return new JsonObject();
			}
		}
		return GameServer.Reply(Result.ERR_NOT_FOUND);
	}
}
