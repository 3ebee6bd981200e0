// Unity engine stand-in: Debug, handing every line to the host's EngineLoop.LogHandler.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed to true here; Unity gives false in a non-development player build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { EngineLoop.LogHandler(LogType.Log, Convert.ToString(message)); }
		/// <summary>
		/// The context is dropped here; Unity uses it to select the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineLoop.LogHandler(LogType.Warning, Convert.ToString(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineLoop.LogHandler(LogType.Error, Convert.ToString(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineLoop.Report(exception); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
	}
}
