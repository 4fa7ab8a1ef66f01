// Stand-in for UnityEngine.RenderSettings: the scene's fog and ambient settings held as data,
// back to their defaults when the world resets.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static FogMode fogMode;
		public static Color ambientLight;
		public static Material skybox;

		static RenderSettings() { Defaults(); EngineHost.onReset += Defaults; }
		static void Defaults()
		{
			fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f;
			fogStartDistance = 0f; fogEndDistance = 300f; fogMode = FogMode.ExponentialSquared;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null;
		}
	}
}
