// AlmeRexUtil stand-in, the game's native bridge: request signing (SHA-1 hex of the text), device info, content decoding (plain data stays as it is), clipboard, idle timer and the UI thread.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

public static class AlmeRexUtil
{
	// The text last copied.
	public static string clipboard { get; private set; }

	// Whether the screen is kept from dimming while idle.
	public static bool idleTimerAvoided { get; private set; }

	// Lower-case SHA-1 hex of the UTF-8 text; null signs as the empty text.
	public static string sign(string data)
	{
		return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(data ?? ""))).ToLowerInvariant();
	}

	// A small JSON text describing this device.
	public static string deviceInfo
	{
		get
		{
			return MiniJSON.Json.Serialize(new Dictionary<string, object>
			{
				{ "platform", "Android" },
				{ "model", "Stand-in" },
				{ "os", RuntimeInformation.OSDescription },
			});
		}
	}

	// The content files are plain data: returned as they are.
	public static byte[] decode(byte[] data)
	{
		return data;
	}

	public static void setClipboard(string text)
	{
		clipboard = text;
	}

	public static void avoidIdleTimer(bool avoid)
	{
		idleTimerAvoided = avoid;
	}

	// There is one thread: the action runs at once.
	public static void runOnUiThread(Action action)
	{
		action();
	}
}
