// Stand-in for UnityEngine.NetworkView and the RPC attribute: each view gets its own local view
// id; RPC calls the [RPC] method of that name on the MonoBehaviours of its GameObject, here and at
// once (for All, and Server on a server; Others has no one to reach), converting numeric
// arguments to the parameter types; an IEnumerator result runs as a coroutine.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }

	public sealed class NetworkView : Behaviour
	{
		NetworkViewID id;
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;

		void Awake() { id = Network.AllocateViewID(); }

		public NetworkViewID viewID
		{
			get { if (id == NetworkViewID.unassigned) id = Network.AllocateViewID(); return id; }
			set { id = value; }
		}
		public bool isMine { get { return true; } }

		public static NetworkView Find(NetworkViewID viewID)
		{
			return FindObjectsOfType(typeof(NetworkView)).Cast<NetworkView>().FirstOrDefault(v => v.id == viewID && v.id != NetworkViewID.unassigned);
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered || mode == RPCMode.Server && !Network.isServer) return;
			if (args == null) args = new object[0];
			bool found = false;
			foreach (Component c in gameObject.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo m = FindRpc(c.GetType(), name, args);
				if (m == null) continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					call[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : new NetworkMessageInfo { networkView = this };
				object result;
				try { result = m.Invoke(c, call); }
				catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); continue; }
				if (result is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			if (!found) Debug.LogError("RPC call failed: no [RPC] method " + name + " with " + args.Length + " arguments on " + gameObject.name);
		}

		/// <summary>Sends OnSerializeNetworkView to the observed component: a writing stream, as every view here is mine.</summary>
		internal void Serialize()
		{
			MethodInfo m = observed.GetType().GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BitStream), typeof(NetworkMessageInfo) }, null);
			try { m?.Invoke(observed, new object[] { new BitStream(true), new NetworkMessageInfo { networkView = this } }); }
			catch (TargetInvocationException ex) { EngineHost.Report(ex.InnerException); }
		}

		static MethodInfo FindRpc(Type type, string name, object[] args)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (MethodInfo m in type.GetMethods(all))
			{
				if (m.Name != name || !m.GetBaseDefinition().IsDefined(typeof(RPC), true) && !m.IsDefined(typeof(RPC), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				int n = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) ? ps.Length - 1 : ps.Length;
				if (n == args.Length) return m;
			}
			return null;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
				return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
			return value;
		}
	}
}
