// Stand-in for UnityEngine.BitStream: the values a view's OnSerializeNetworkView writes or reads, in
// order; the host makes a stream for writing (and reads back what was written) or for reading given values.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class BitStream
	{
		readonly List<object> values = new List<object>();
		int next;

		// host: a stream to write into (isWriting) or one holding these values to read.
		public BitStream(bool isWriting, params object[] toRead)
		{
			this.isWriting = isWriting;
			if (toRead != null) values.AddRange(toRead);
		}
		// host: the values written or held so far.
		public object[] ToArray() { return values.ToArray(); }

		public bool isWriting { get; private set; }
		public bool isReading { get { return !isWriting; } }

		void Pass<T>(ref T value)
		{
			if (isWriting) { values.Add(value); return; }
			if (next < values.Count && values[next] is T t) value = t;
			next++;
		}
		public void Serialize(ref bool value) { Pass(ref value); }
		public void Serialize(ref char value) { Pass(ref value); }
		public void Serialize(ref short value) { Pass(ref value); }
		public void Serialize(ref int value) { Pass(ref value); }
		public void Serialize(ref float value) { Pass(ref value); }
		public void Serialize(ref Vector3 value) { Pass(ref value); }
		public void Serialize(ref Quaternion value) { Pass(ref value); }
		public void Serialize(ref NetworkViewID value) { Pass(ref value); }
	}
}
