// Unity engine stand-in: Time, advanced by the host a fixed step each frame so that runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>Game clock of the host, not the wall clock, so that timeouts and timers repeat from run to run.</summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float smoothDeltaTime { get { return deltaTime; } }
		static float levelLoadTime;
		public static float fixedTime { get; private set; }

		/// <summary>Whether another fixed step fits in the game time so far; takes it if so.</summary>
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > time) return false;
			if (time - fixedTime > maximumDeltaTime) fixedTime = time - maximumDeltaTime;
			fixedTime += fixedDeltaTime;
			return true;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void OnLevelLoaded() { levelLoadTime = time; }

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = fixedTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
