// Stand-in for UnityEngine.NetworkViewID: a view id allocated on this peer, so always its own.
namespace UnityEngine
{
	public struct NetworkViewID
	{
		readonly int id;
		internal NetworkViewID(int id) { this.id = id; }

		internal static NetworkViewID unassigned { get { return new NetworkViewID(0); } }
		public bool isMine { get { return true; } }

		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object other) { return other is NetworkViewID v && v.id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return "ViewID " + id; }
	}
}
