// Stand-in for UnityEngine.QualitySettings: the game's five quality levels, lowest first; the
// level in use starts at "Frogtastic" and goes back there when the world resets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		const int defaultLevel = 3;
		static readonly string[] levelNames = { "RaccoonCity", "LowFi", "Great", "Frogtastic", "Ultron" };
		static int level = defaultLevel;
		static QualitySettings() { EngineHost.onReset += () => level = defaultLevel; }

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
	}
}
