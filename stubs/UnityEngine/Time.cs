// Stand-in for UnityEngine.Time: game time advanced by EngineHost's frames; inside FixedUpdate
// deltaTime is the fixed step, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		static float frameDelta;
		internal static float levelLoadTime;

		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } internal set { frameDelta = value; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// Gives the last frame's delta unsmoothed here, while Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void ResetClock()
		{
			time = 0f; frameDelta = 0f; fixedTime = 0f; frameCount = 0; unscaledDeltaTime = 0f; unscaledTime = 0f;
			fixedDeltaTime = 0.02f; timeScale = 1f; inFixedStep = false; levelLoadTime = 0f;
		}
	}
}
