// Stand-in for UnityEngine.Network (legacy networking): no connection is ever made; this peer is
// neither server nor client unless the host starts a server, Instantiate instantiates locally,
// view ids are allocated locally, Destroy destroys the object of a view id, and while a server runs
// each view sends OnSerializeNetworkView to its observed component at sendRate.
using System.Linq;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

	public static class Network
	{
		internal static int lastViewId;
		static bool server;
		static float lastSend;
		static Network() { EngineHost.onReset += () => { server = false; lastViewId = 0; sendRate = 15f; lastSend = 0f; }; }

		public static float sendRate = 15f;

		/// <summary>The network tick, once a frame: while a server runs, each view sends its observed component's state at sendRate.</summary>
		internal static void Tick()
		{
			if (!server || Time.time < lastSend + 1f / sendRate) return;
			lastSend = Time.time;
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
				if (view.enabled && view.observed != null && view.stateSynchronization != NetworkStateSynchronization.Off) view.Serialize();
		}

		// host: makes this peer a server (there are still no clients).
		public static void StartServer() { server = true; }

		public static bool isServer { get { return server; } }
		public static bool isClient { get { return false; } }

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++lastViewId); }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}
		public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
		public static void Destroy(NetworkViewID viewID)
		{
			NetworkView view = NetworkView.Find(viewID);
			if (view != null) Object.Destroy(view.gameObject);
		}
		public static void RemoveRPCs(NetworkViewID viewID) { }
	}

	public struct NetworkMessageInfo
	{
		public double timestamp { get { return Time.time; } }
		public NetworkView networkView { get; internal set; }
	}
}
