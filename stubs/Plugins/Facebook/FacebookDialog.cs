// Facebook share dialog stand-in (Core.Dialog.FriendshipSupport): feed posts as the local Facebook user and reports the new post's id at once.
using System;
using System.Collections.Generic;

namespace Core.Dialog.FriendshipSupport
{
	public static class FacebookDialog
	{
		static int posts;

		public static void feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Action<string, Exception> callback)
		{
			string postId = FB.localUserId + "_" + (++posts);
			if (callback != null) callback(postId, null);
		}
	}
}
