// Unity engine stand-in: Application. Loading a level destroys the roots not kept by DontDestroyOnLoad (not when
// additive) and calls the builder that the host registered for that scene name.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string persistentPath;

		/// <summary>Set by the host; defaults to a folder under the user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
					persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameClient");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; }
		}

		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		public static void LoadLevel(string name) { EngineLoop.LoadScene(name, false, null); }
		public static void LoadLevelAdditive(string name) { EngineLoop.LoadScene(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var operation = new AsyncOperation();
			EngineLoop.LoadScene(name, false, operation);
			return operation;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var operation = new AsyncOperation();
			EngineLoop.LoadScene(name, true, operation);
			return operation;
		}

		public static void Quit() { EngineLoop.QuitRequested = true; }

		/// <summary>There is no browser: the host sees the address in EngineLoop.OpenedUrls.</summary>
		public static void OpenURL(string url)
		{
			EngineLoop.OpenedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}
	}
}
