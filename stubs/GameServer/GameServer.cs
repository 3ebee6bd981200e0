// Stands in for the game's login server, game server and content server: one program on 127.0.0.1.
// API calls (POSTs, or GETs carrying the "Signature" header that RemoteServerProvider sends with a
// call without body) are answered with JSON that always carries "res" (the client's Result values);
// other GETs are the content server (Content.cs). State is in memory, fresh from seed.json per start.
//
//   tests:   using GameServerStandIn; ... var server = GameServer.Start(port: 0); server.Url, server.State,
//            server.Stop(). The namespace keeps Result, DataType and DataMode apart from the game's own.
//   by hand: dotnet run --project stubs/GameServer -- --port N [--data DIR] [--seed FILE]
//
// Adding an area: put a file in Handlers/ with a class deriving from Area whose Register adds the
// area's endpoints, e.g. routes.Add("/mailbox/get", MailClaim); the core finds every Area by
// reflection, so nothing here changes. Change the player through Player's block helpers
// (UpdateInfo, Append, Update, Remove) and send what they return as the reply's "data" list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStandIn;

/// <summary>The client's Result codes (src/Result.cs).</summary>
public enum Result
{
	OK = 0, ERR_UNKNOWN = -1, ERR_NOT_FOUND = -2, ERR_TIMEOUT = -3, ERR_INVALID_SESSION = -4,
	ERR_INCORRECT_DATA = -5, ERR_DB_FAILED = -6, ERR_REQUEST_FAILED = -7, ERR_INVALID_TOKEN = -8,
	ERR_INVALID_RECEIPT = -10, ERR_RECEIPT_PAID = -11, ERR_TOKEN_DUPLICATED = -12,
	ERR_INVALID_REQUEST = -13, ERR_INVALID_VERSION = -14, ERR_MAINTENANCE = -15, ERR_HANDLED = 1
}

/// <summary>The client's DataType and DataMode (src/GameEnums.cs) for the "data" blocks.</summary>
public enum DataType { PLAYER_INFO = 0, CARD_LIST = 1, ITEM_LIST = 2, QUEST_LIST = 7, SHIP_LIST = 9, CARD_SHARED_DATA = 10 }
public enum DataMode { REPLACE = 0, UPDATE = 1, APPEND = 2, REMOVE = 3 }

public delegate JsonObject Handler(Request request);

public class Request
{
	public GameServer Server;
	public PlayerState State { get { return Server.State; } }
	/// <summary>The session's player; null only on routes added with session: false.</summary>
	public Player Player;
	/// <summary>The posted JSON object; empty when the client posted no body.</summary>
	public JsonObject Body;
}

/// <summary>One area's endpoints (a file in Handlers/).</summary>
public abstract class Area
{
	public abstract void Register(Routes routes);
}

public class Routes
{
	internal readonly Dictionary<string, (Handler handler, bool session)> map = new Dictionary<string, (Handler, bool)>();

	/// <summary>With session true (the default) a call without a known "sid" cookie gets ERR_INVALID_SESSION.</summary>
	public void Add(string path, Handler handler, bool session = true) { map[path] = (handler, session); }
}

public class GameServer : IDisposable
{
	public int Port { get; private set; }
	public string Url { get { return "http://127.0.0.1:" + Port; } }
	public PlayerState State { get; private set; }
	public Content Content { get; private set; }

	/// <summary>Every endpoint; a test may replace one to answer as a failing server would.</summary>
	public Routes Routes { get { return routes; } }
	private readonly Routes routes = new Routes();
	private HttpListener listener;

	/// <summary>
	/// Port 0 picks a free loopback port. dataDir defaults to data/ beside the Game.sln found by
	/// walking up from the program's folder (else the current folder); seedFile to the seed.json
	/// beside the program.
	/// </summary>
	public static GameServer Start(int port = 0, string dataDir = null, string seedFile = null)
	{
		var server = new GameServer();
		server.Content = new Content(dataDir ?? FindDataDir());
		var seed = File.ReadAllText(seedFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
		server.State = new PlayerState(JsonNode.Parse(seed, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject());
		foreach (var type in typeof(GameServer).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(Area)) && !type.IsAbstract)
				((Area)Activator.CreateInstance(type)).Register(server.routes);
		}
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		server.Port = port;
		server.listener = new HttpListener();
		server.listener.Prefixes.Add(server.Url + "/");
		server.listener.Start();
		Task.Run(server.Loop);
		return server;
	}

	public void Stop()
	{
		if (listener != null && listener.IsListening)
			listener.Close();
	}

	public void Dispose() { Stop(); }

	public static JsonObject Reply(Result res) { return new JsonObject { ["res"] = (int)res }; }

	/// <summary>A data block as ServerProxy.processServerData reads it.</summary>
	public static JsonObject Block(DataType type, DataMode mode, JsonNode data)
	{
		return new JsonObject { ["type"] = (int)type, ["mode"] = (int)mode, ["data"] = data == null ? null : data.DeepClone() };
	}

	private static string FindDataDir()
	{
		foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
					return Path.Combine(dir.FullName, "data");
			}
		}
		throw new DirectoryNotFoundException("no Game.sln above " + AppContext.BaseDirectory + " or the current folder; pass --data");
	}

	private async Task Loop()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(context));
		}
	}

	private void Serve(HttpListenerContext context)
	{
		var response = context.Response;
		try
		{
			byte[] bytes;
			// Every API call is signed; one without a body comes as a GET (WWW posts only with data).
			if (context.Request.HttpMethod == "POST" || context.Request.Headers["Signature"] != null)
			{
				bytes = Encoding.UTF8.GetBytes(Api(context.Request).ToJsonString());
				response.ContentType = "application/json; charset=utf-8";
			}
			else
			{
				bytes = Content.Get(context.Request.Url.AbsolutePath);
				if (bytes == null)
				{
					Console.Error.WriteLine("GameServer: no content " + context.Request.Url.AbsolutePath);
					response.StatusCode = 404;
					bytes = new byte[0];
				}
			}
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}
		catch (Exception ex)
		{
			Console.Error.WriteLine("GameServer: " + ex);
			try { response.StatusCode = 500; } catch (Exception) { }
		}
		finally
		{
			try { response.Close(); } catch (Exception) { }
		}
	}

	private JsonObject Api(HttpListenerRequest http)
	{
		var path = http.Url.AbsolutePath;
		(Handler handler, bool session) route;
		if (!routes.map.TryGetValue(path, out route))
		{
			Console.Error.WriteLine("GameServer: unknown endpoint " + path);
			return Reply(Result.ERR_INVALID_REQUEST);
		}
		JsonObject body;
		try
		{
			string text;
			using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
				text = reader.ReadToEnd();
			body = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text).AsObject();
		}
		catch (Exception)
		{
			Console.Error.WriteLine("GameServer: body of " + path + " is not a JSON object");
			return Reply(Result.ERR_INVALID_REQUEST);
		}
		lock (State)
		{
			var cookie = http.Cookies["sid"];
			var player = State.Session(cookie == null ? null : cookie.Value);
			if (route.session && player == null)
				return Reply(Result.ERR_INVALID_SESSION);
			JsonObject reply;
			try { reply = route.handler(new Request { Server = this, Player = player, Body = body }) ?? new JsonObject(); }
			catch (Exception ex)
			{
				Console.Error.WriteLine("GameServer: " + path + " failed: " + ex);
				return Reply(Result.ERR_UNKNOWN);
			}
			if (!reply.ContainsKey("res"))
				reply["res"] = (int)Result.OK;
			return reply;
		}
	}

	public static void Main(string[] args)
	{
		int port = 0;
		string dataDir = null, seedFile = null;
		for (var i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--data": dataDir = args[i + 1]; break;
				case "--seed": seedFile = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: GameServer --port N [--data DIR] [--seed FILE]"); return;
			}
		}
		using (var server = Start(port, dataDir, seedFile))
		{
			Console.WriteLine("GameServer on " + server.Url + " serving " + server.Content.Root);
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
		}
	}
}
