// Unity engine stand-in: Input. There is no keyboard or touch screen; the host presses keys, which are down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<KeyCode> queued = new List<KeyCode>();
		static readonly List<KeyCode> down = new List<KeyCode>();

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>Host side: the key counts as pressed during the next frame.</summary>
		public static void PressKey(KeyCode key) { queued.Add(key); }

		internal static void BeginFrame()
		{
			down.Clear();
			down.AddRange(queued);
			queued.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}
