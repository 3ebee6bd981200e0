// Facebook SDK stand-in: FB signs in as one local user named by settings (environment variables FB_USER_ID, default 10000001, and FB_USER_NAME, default "Local Player") and answers the Graph query "me" with that user. Callbacks run at once.
using System;
using System.Collections.Generic;
using Facebook;

public static class FB
{
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";

	internal static string localUserId { get { return Environment.GetEnvironmentVariable("FB_USER_ID") ?? "10000001"; } }
	internal static string localUserName { get { return Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Local Player"; } }

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void ActivateApp()
	{
	}

	public static void Login(string scope, Action<FBResult> callback)
	{
		FBResult result;
		if (!IsInitialized) result = new FBResult("", "FB.Init() has not been called");
		else
		{
			UserId = localUserId;
			IsLoggedIn = true;
			result = new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "user_id", UserId }, { "is_logged_in", true } }));
		}
		if (callback != null) callback(result);
	}

	// Answers "me" (any fields) with the signed-in user's id and name; other queries fail as the Graph API does.
	public static void API(string query, HttpMethod method, Action<FBResult> callback)
	{
		string path = (query ?? "").Split('?')[0].Trim('/');
		FBResult result;
		if (!IsLoggedIn) result = new FBResult("", "The user is not logged in");
		else if (path == "me" && method == HttpMethod.GET)
			result = new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", UserId }, { "name", localUserName } }));
		else result = new FBResult("", "Unsupported request: " + method + " " + query);
		if (callback != null) callback(result);
	}
}
