// Stand-in for UnityEngine.Application: LoadLevel loads, at the end of the frame, the scene whose
// builder the host registered with EngineHost; OpenURL is recorded in EngineHost.openedUrls.
namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, OSXPlayer = 1, LinuxPlayer = 13 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
		public static void LoadLevel(int index) { EngineHost.RequestLevel(index); }
		public static void OpenURL(string url) { EngineHost.openedUrls.Add(url); }
		public static void Quit() { }
	}
}
