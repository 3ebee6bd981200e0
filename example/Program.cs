// The start. Options: --server URL (the login server; default $LOGIN_SERVER or http://127.0.0.1:8080),
// --seconds N (run N seconds of game time without input, print the screen and stop), --data DIR (the device's storage),
// --device ID (the device id; the server stand-in's seed holds "test-device", a player past the tutorial, and "contest-device").
// Commands on standard input: click PATH | type PATH = TEXT | drag PATH = DX DY | key NAME | frames N | wait SECONDS | print | quit
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = -1f;
		for (int i = 0; i + 1 < args.Length; i += 2)
			switch (args[i])
			{
				case "--server": Login.loginServer = args[i + 1]; break;
				case "--seconds": seconds = float.Parse(args[i + 1]); break;
				case "--data": Application.persistentDataPath = args[i + 1]; break;
				case "--device": Login.deviceId = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		Scenes.Register();
		EngineLoop.LoadFirstScene("Logo");
		if (seconds >= 0f)
		{
			EngineLoop.RunSeconds(seconds);
			Console.Write(TextScreen.Print());
			return 0;
		}
		string line;
		while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "print": Console.Write(TextScreen.Print()); break;
				case "frames": EngineLoop.RunFrames(int.Parse(arg)); break;
				case "wait": EngineLoop.RunSeconds(float.Parse(arg)); break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); EngineLoop.Step(); break;
				case "quit": return 0;
				case "click":
				case "type":
				case "drag":
					var parts = arg.Split(" = ", 2);
					var target = TextScreen.Find(parts[0]);
					if (target == null) { Console.WriteLine("no active object " + parts[0]); break; }
					if (words[0] == "click") TextScreen.Click(target);
					else if (words[0] == "drag") { var d = (parts.Length > 1 ? parts[1] : "0 0").Split(' ', StringSplitOptions.RemoveEmptyEntries); TextScreen.Drag(target, new Vector2(float.Parse(d[0]), float.Parse(d[1]))); }
					else TextScreen.Type(target, parts.Length > 1 ? parts[1] : "");
					EngineLoop.RunSeconds(1f);
					break;
				default: Console.WriteLine("commands: click PATH | type PATH = TEXT | drag PATH = DX DY | key NAME | frames N | wait SECONDS | print | quit"); break;
			}
		}
		return 0;
	}
}
